/*
 * Holds a module buffer and a write cursor that subclasses fill one run at a time. AppendBars
 * writes true and AppendSpaces writes false at the cursor, both advancing it. The digit pattern
 * methods turn each digit into four runs totalling seven modules. A right pattern is the left odd
 * pattern with true and false swapped, and a left even pattern is the right pattern in reverse
 * order. The supplemental methods reuse the left sets' run lengths.
 */
using System.Collections;

namespace Barcodes;

internal class UpcEncoderBase
{
    /// <summary>
    /// Fixed at 100 modules, all true until written, so anything beyond what a subclass appends
    /// stays true.
    /// </summary>
    private BitArray modules = new BitArray(100, defaultValue: true);

    /// <summary>
    /// Next module to write. Only the three run writers advance it, and nothing resets it.
    /// </summary>
    private int position;

    /// <summary>
    /// Returns the buffer itself, so later appends change what an earlier caller already holds.
    /// </summary>
    internal BitArray Data => modules;

    /// <summary>
    /// Runs go bar, space, bar, space and always sum to 7. Every odd pattern has an even number of
    /// true modules, 2 or 4.
    /// </summary>
    internal void AppendLeftOddPattern(char digit)
    {
        switch (digit)
        {
            // Digit 0 yields true, true, true, false, false, true, false.
            case '0':
                AppendBars(3);
                AppendSpaces(2);
                AppendBars(1);
                AppendSpaces(1);
                break;
            case '1':
                AppendBars(2);
                AppendSpaces(2);
                AppendBars(2);
                AppendSpaces(1);
                break;
            case '2':
                AppendBars(2);
                AppendSpaces(1);
                AppendBars(2);
                AppendSpaces(2);
                break;
            case '3':
                AppendBars(1);
                AppendSpaces(4);
                AppendBars(1);
                AppendSpaces(1);
                break;
            case '4':
                AppendBars(1);
                AppendSpaces(1);
                AppendBars(3);
                AppendSpaces(2);
                break;
            case '5':
                AppendBars(1);
                AppendSpaces(2);
                AppendBars(3);
                AppendSpaces(1);
                break;
            case '6':
                AppendBars(1);
                AppendSpaces(1);
                AppendBars(1);
                AppendSpaces(4);
                break;
            case '7':
                AppendBars(1);
                AppendSpaces(3);
                AppendBars(1);
                AppendSpaces(2);
                break;
            case '8':
                AppendBars(1);
                AppendSpaces(2);
                AppendBars(1);
                AppendSpaces(3);
                break;
            case '9':
                AppendBars(3);
                AppendSpaces(1);
                AppendBars(1);
                AppendSpaces(2);
                break;
            // A bad digit throws before writing anything for itself. Modules from earlier digits
            // remain and the cursor is not moved back.
            default:
                throw new BarcodeDataException("Invalid UPC characters.");
        }
    }

    /// <summary>
    /// Bar-first like the odd set, but every pattern here has an odd number of true modules, 3 or
    /// 5. Each is the right pattern's runs in reverse: '0' is 1,1,2,3 here against 3,2,1,1 in
    /// AppendRightPattern.
    /// </summary>
    internal void AppendLeftEvenPattern(char digit)
    {
        switch (digit)
        {
            case '0':
                AppendBars(1);
                AppendSpaces(1);
                AppendBars(2);
                AppendSpaces(3);
                break;
            case '1':
                AppendBars(1);
                AppendSpaces(2);
                AppendBars(2);
                AppendSpaces(2);
                break;
            case '2':
                AppendBars(2);
                AppendSpaces(2);
                AppendBars(1);
                AppendSpaces(2);
                break;
            case '3':
                AppendBars(1);
                AppendSpaces(1);
                AppendBars(4);
                AppendSpaces(1);
                break;
            case '4':
                AppendBars(2);
                AppendSpaces(3);
                AppendBars(1);
                AppendSpaces(1);
                break;
            case '5':
                AppendBars(1);
                AppendSpaces(3);
                AppendBars(2);
                AppendSpaces(1);
                break;
            case '6':
                // Digit 6 is the only pattern in this set that opens with a 4-module bar run.
                AppendBars(4);
                AppendSpaces(1);
                AppendBars(1);
                AppendSpaces(1);
                break;
            case '7':
                AppendBars(2);
                AppendSpaces(1);
                AppendBars(3);
                AppendSpaces(1);
                break;
            case '8':
                AppendBars(3);
                AppendSpaces(1);
                AppendBars(2);
                AppendSpaces(1);
                break;
            case '9':
                AppendBars(2);
                AppendSpaces(1);
                AppendBars(1);
                AppendSpaces(3);
                break;
            default:
                throw new BarcodeDataException("Invalid UPC characters.");
        }
    }

    /// <summary>
    /// Space-first runs, each being the left odd pattern for the same digit with bars and spaces
    /// swapped. So '0' becomes false, false, false, true, true, false, true, and every pattern here
    /// holds 3 or 5 true modules.
    /// </summary>
    internal void AppendRightPattern(char digit)
    {
        switch (digit)
        {
            case '0':
                AppendSpaces(3);
                AppendBars(2);
                AppendSpaces(1);
                AppendBars(1);
                break;
            case '1':
                AppendSpaces(2);
                AppendBars(2);
                AppendSpaces(2);
                AppendBars(1);
                break;
            case '2':
                AppendSpaces(2);
                AppendBars(1);
                AppendSpaces(2);
                AppendBars(2);
                break;
            case '3':
                AppendSpaces(1);
                AppendBars(4);
                AppendSpaces(1);
                AppendBars(1);
                break;
            case '4':
                AppendSpaces(1);
                AppendBars(1);
                AppendSpaces(3);
                AppendBars(2);
                break;
            case '5':
                AppendSpaces(1);
                AppendBars(2);
                AppendSpaces(3);
                AppendBars(1);
                break;
            case '6':
                AppendSpaces(1);
                AppendBars(1);
                AppendSpaces(1);
                AppendBars(4);
                break;
            case '7':
                AppendSpaces(1);
                AppendBars(3);
                AppendSpaces(1);
                AppendBars(2);
                break;
            case '8':
                AppendSpaces(1);
                AppendBars(2);
                AppendSpaces(1);
                AppendBars(3);
                break;
            case '9':
                AppendSpaces(3);
                AppendBars(1);
                AppendSpaces(1);
                AppendBars(2);
                break;
            default:
                throw new BarcodeDataException("Invalid UPC characters.");
        }
    }

    /// <summary>
    /// Same run lengths as AppendLeftOddPattern, with spaces written through
    /// AppendSupplementalSpaces and a different message for a bad digit.
    /// </summary>
    internal void AppendSupplementalOddPattern(char digit)
    {
        switch (digit)
        {
            case '0':
                AppendBars(3);
                AppendSupplementalSpaces(2);
                AppendBars(1);
                AppendSupplementalSpaces(1);
                break;
            case '1':
                AppendBars(2);
                AppendSupplementalSpaces(2);
                AppendBars(2);
                AppendSupplementalSpaces(1);
                break;
            case '2':
                AppendBars(2);
                AppendSupplementalSpaces(1);
                AppendBars(2);
                AppendSupplementalSpaces(2);
                break;
            case '3':
                AppendBars(1);
                AppendSupplementalSpaces(4);
                AppendBars(1);
                AppendSupplementalSpaces(1);
                break;
            case '4':
                AppendBars(1);
                AppendSupplementalSpaces(1);
                AppendBars(3);
                AppendSupplementalSpaces(2);
                break;
            case '5':
                AppendBars(1);
                AppendSupplementalSpaces(2);
                AppendBars(3);
                AppendSupplementalSpaces(1);
                break;
            case '6':
                AppendBars(1);
                AppendSupplementalSpaces(1);
                AppendBars(1);
                AppendSupplementalSpaces(4);
                break;
            case '7':
                AppendBars(1);
                AppendSupplementalSpaces(3);
                AppendBars(1);
                AppendSupplementalSpaces(2);
                break;
            case '8':
                AppendBars(1);
                AppendSupplementalSpaces(2);
                AppendBars(1);
                AppendSupplementalSpaces(3);
                break;
            case '9':
                AppendBars(3);
                AppendSupplementalSpaces(1);
                AppendBars(1);
                AppendSupplementalSpaces(2);
                break;
            default:
                throw new BarcodeDataException("Invalid UPC Supplemental characters.");
        }
    }

    /// <summary>
    /// Matches AppendLeftEvenPattern run for run, again writing spaces through
    /// AppendSupplementalSpaces.
    /// </summary>
    internal void AppendSupplementalEvenPattern(char digit)
    {
        switch (digit)
        {
            case '0':
                AppendBars(1);
                AppendSupplementalSpaces(1);
                AppendBars(2);
                AppendSupplementalSpaces(3);
                break;
            case '1':
                AppendBars(1);
                AppendSupplementalSpaces(2);
                AppendBars(2);
                AppendSupplementalSpaces(2);
                break;
            case '2':
                AppendBars(2);
                AppendSupplementalSpaces(2);
                AppendBars(1);
                AppendSupplementalSpaces(2);
                break;
            case '3':
                AppendBars(1);
                AppendSupplementalSpaces(1);
                AppendBars(4);
                AppendSupplementalSpaces(1);
                break;
            case '4':
                AppendBars(2);
                AppendSupplementalSpaces(3);
                AppendBars(1);
                AppendSupplementalSpaces(1);
                break;
            case '5':
                AppendBars(1);
                AppendSupplementalSpaces(3);
                AppendBars(2);
                AppendSupplementalSpaces(1);
                break;
            case '6':
                AppendBars(4);
                AppendSupplementalSpaces(1);
                AppendBars(1);
                AppendSupplementalSpaces(1);
                break;
            case '7':
                AppendBars(2);
                AppendSupplementalSpaces(1);
                AppendBars(3);
                AppendSupplementalSpaces(1);
                break;
            case '8':
                AppendBars(3);
                AppendSupplementalSpaces(1);
                AppendBars(2);
                AppendSupplementalSpaces(1);
                break;
            case '9':
                AppendBars(2);
                AppendSupplementalSpaces(1);
                AppendBars(1);
                AppendSupplementalSpaces(3);
                break;
            default:
                throw new BarcodeDataException("Invalid UPC Supplemental characters.");
        }
    }

    /// <summary>
    /// Writes count false modules from the cursor; a count of zero or less writes nothing.
    /// </summary>
    internal void AppendSpaces(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Once position reaches 100 the BitArray indexer throws ArgumentOutOfRangeException
            // before position++ runs, so the cursor stays at the failing slot.
            modules[position] = false;
            position++;
        }
    }

    /// <summary>
    /// Writes count true modules from the cursor, with the same bounds behaviour as AppendSpaces.
    /// </summary>
    internal void AppendBars(int count)
    {
        for (int i = 0; i < count; i++)
        {
            modules[position] = true;
            position++;
        }
    }

    /// <summary>
    /// Writes exactly what AppendSpaces writes: count false modules at the shared cursor.
    /// </summary>
    internal void AppendSupplementalSpaces(int count)
    {
        for (int i = 0; i < count; i++)
        {
            modules[position] = false;
            position++;
        }
    }

    /// <summary>
    /// Weights the first five characters 3, 9, 3, 9, 3 and keeps the last decimal digit. Example
    /// '12345': 3 + 18 + 9 + 36 + 15 = 81, which gives 1. Fewer than five characters throws
    /// IndexOutOfRangeException. Characters are not checked to be digits; one below '0' can make
    /// the sum negative, and C#'s % then returns a negative result.
    /// </summary>
    internal int ComputeFiveDigitChecksum(char[] value)
    {
        return (0 + (value[0] - 48) * 3 + (value[1] - 48) * 9 + (value[2] - 48) * 3 + (value[3] - 48) * 9 + (value[4] - 48) * 3) % 10;
    }
}
