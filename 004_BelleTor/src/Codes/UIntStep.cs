/*
 * Nine uint steps from 0 to 8, with Step0 as the default.
 */
namespace Codes;

internal enum UIntStep : uint
{
    Step0 = 0x0,
    Step1 = 0x1,
    Step2 = 0x2,
    Step3 = 0x3,
    Step4 = 0x4,
    Step5 = 0x5,
    Step6 = 0x6,
    Step7 = 0x7,
    Step8 = 0x8,
}
