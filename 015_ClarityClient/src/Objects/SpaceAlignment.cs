/*
 * Declares four alignment sides, Top, Bottom, Right and Left, with default values 0 to 3.
 */
namespace ClarityClient.Objects;

public enum SpaceAlignment
{
    Top,

    Bottom,

    Right,

    Left
}
