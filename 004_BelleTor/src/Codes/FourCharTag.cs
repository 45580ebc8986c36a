/*
 * Seven distinct uint tags; casting any other uint gives an unnamed value.
 */
namespace Codes;

internal enum FourCharTag : uint
{
    Scanner = 0x73636E72u,
    Monitor = 0x6D6E7472u,
    Printer = 0x70727472u,
    DeviceLink = 0x6C696E6Bu,
    ColorSpace = 0x73706163u,
    Abstract = 0x61627374u,
    NamedColor = 0x6E6D636Cu,
}
