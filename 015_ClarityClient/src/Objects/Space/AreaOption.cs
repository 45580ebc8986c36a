/*
 * Declares three area options, Maximum, Minimum and Average, with default values 0 to 2.
 */
namespace ClarityClient.Objects.Space;

public enum AreaOption
{
    Maximum,

    Minimum,

    Average
}
