/*
 * uint codes; the five Status members share their upper three bytes and differ only in the low
 * byte.
 */
namespace Codes;

internal enum IntegerCodeGroup : uint
{
    StatusA = 0x53746141u,
    StatusE = 0x53746145u,
    StatusI = 0x53746149u,
    StatusT = 0x53746154u,
    StatusM = 0x5374614Du,
    Cn = 0x434E2020u,
    CnPolarized = 0x434E2050u,
    Cnn = 0x434E4E20u,
    CnnPolarized = 0x434E4E50u,
}
