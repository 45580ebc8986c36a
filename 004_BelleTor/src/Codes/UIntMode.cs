/*
 * None is zero; the other four are distinct nonzero uint codes.
 */
namespace Codes;

internal enum UIntMode : uint
{
    None = 0x00000000u,
    Apple = 0x4150504Cu,
    Microsoft = 0x4D534654u,
    SiliconGraphics = 0x53474920u,
    Sun = 0x53554E57u,
}
