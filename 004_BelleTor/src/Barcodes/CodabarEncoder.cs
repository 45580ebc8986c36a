/*
 * Turns a Codabar text into a row of modules in a BitArray, where false marks a bar module and
 * true a space module, and moves an x coordinate across the same widths. Encode sizes the array
 * with GetModuleCount, then passes each character to EncodeChar, which calls the four Add methods
 * in that character's bar and space order. Spaces are not written when they are met: they only
 * record their width in pendingSpace, and the next bar writes that many space modules before its
 * own. A narrow element is one module and a wide one three, and characters are separated by a
 * one-module gap.
 */
using System.Collections;
using System.Text;

namespace Barcodes
{
    internal class CodabarEncoder
    {
        /// <summary>
        /// Module array built by Encode. Every bit starts true, so only bar modules need to be set
        /// false, but spaces are still written so that position moves past them.
        /// </summary>
        private BitArray bars;
        /// <summary>
        /// Index of the next module to write in bars. Each Encode call resets it to 0, and each bar
        /// method moves it by the space and bar modules it writes.
        /// </summary>
        private int position;
        /// <summary>
        /// Width in modules of the space the next bar must write before itself. It is 1 or 3, set
        /// by the two space methods and by the gap after each character.
        /// </summary>
        private float pendingSpace;
        /// <summary>
        /// Running horizontal position, moved by every bar, space and gap. Encode does not reset
        /// it, so a second call continues from where the first one ended.
        /// </summary>
        private float currentX;
        private float moduleWidth;
        private string text;
        /// <summary>
        /// True until the first bar of the text is written, so that bar gets no leading space
        /// modules.
        /// </summary>
        private bool firstBar = true;

        internal CodabarEncoder(string text, float startX, float moduleWidth)
        {
            this.text = text;
            currentX = startX;
            this.moduleWidth = moduleWidth;
        }

        /// <summary>
        /// Position after Encode: startX plus every element and gap passed, including the
        /// one-module gap that EncodeChar adds after the last character.
        /// </summary>
        internal float FltCurrentX => currentX;

        /// <summary>
        /// Each char is cast straight to a byte, so only ASCII characters can match a case in
        /// EncodeChar.
        /// </summary>
        internal BitArray Encode()
        {
            char[] array = text.ToCharArray();
            // GetModuleCount runs first and throws BarcodeDataException on any unknown character
            // before anything is written. An empty text makes it return -1, which the BitArray
            // constructor rejects.
            bars = new BitArray(GetModuleCount(), defaultValue: true);
            position = 0;
            // Resetting firstBar lets the same instance be encoded again with no space before its
            // opening bar.
            firstBar = true;
            foreach (char ch in array)
            {
                byte code = (byte)ch;
                EncodeChar(code, ref currentX);
            }
            return bars;
        }

        /// <summary>
        /// Example: "A0A" has 13 + 11 + 13 modules plus 2 gaps, 39 modules, so with a moduleWidth
        /// of 2 the width is 78.
        /// </summary>
        internal float GetWidth()
        {
            return (float)GetModuleCount() * moduleWidth;
        }

        /// <summary>
        /// Module total of one character, where narrow elements count 1 and wide ones 3. For
        /// example, '0' (48) has five narrow and two wide elements, 5 + 6 = 11. Any code not listed
        /// throws BarcodeDataException, and the listed codes are the same set that EncodeChar
        /// accepts.
        /// </summary>
        internal int GetCharModules(byte code)
        {
            return code switch
            {
                48 => 11,
                49 => 11,
                50 => 11,
                51 => 11,
                52 => 11,
                53 => 11,
                54 => 11,
                55 => 11,
                56 => 11,
                57 => 11,
                45 => 11,
                36 => 11,
                58 => 13,
                47 => 13,
                46 => 13,
                43 => 17,
                65 => 13,
                66 => 13,
                67 => 13,
                68 => 13,
                69 => 13,
                97 => 13,
                110 => 13,
                98 => 13,
                116 => 13,
                99 => 13,
                100 => 13,
                42 => 13,
                101 => 13,
                84 => 13,
                78 => 13,
                _ => throw new BarcodeDataException("Invalid Codabar character."),
            };
        }

        private int GetModuleCount()
        {
            // Encoding.ASCII turns non-ASCII characters into '?', which GetCharModules rejects.
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            // Starting from length - 1 counts the one-module gap between each pair of characters,
            // with no gap after the last one.
            int num = bytes.Length - 1;
            byte[] array = bytes;
            foreach (byte code in array)
            {
                num += GetCharModules(code);
            }
            return num;
        }

        /// <summary>
        /// Each case emits seven elements, bar first and bar last, alternating with spaces, and
        /// codes that share a pattern (for example 65, 84, 97 and 116) share a case. x moves by the
        /// width of every element, so '0' moves it 11 modules, plus the gap added below, 12 in all.
        /// </summary>
        private void EncodeChar(byte code, ref float x)
        {
            switch (code)
            {
                case 48:
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddWideBar(ref x);
                    break;
                case 49:
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    break;
                case 50:
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    break;
                case 51:
                    AddWideBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    break;
                case 52:
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    break;
                case 53:
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    break;
                case 54:
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    break;
                case 55:
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    break;
                case 56:
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    break;
                case 57:
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    break;
                case 45:
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    break;
                case 36:
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    break;
                case 58:
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    break;
                case 47:
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    break;
                case 46:
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    break;
                case 43:
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    break;
                case 65:
                case 84:
                case 97:
                case 116:
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    break;
                case 66:
                case 78:
                case 98:
                case 110:
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddWideBar(ref x);
                    break;
                case 42:
                case 67:
                case 99:
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddWideBar(ref x);
                    break;
                case 68:
                case 69:
                case 100:
                case 101:
                    AddNarrowBar(ref x);
                    AddNarrowSpace(ref x);
                    AddNarrowBar(ref x);
                    AddWideSpace(ref x);
                    AddWideBar(ref x);
                    AddWideSpace(ref x);
                    AddNarrowBar(ref x);
                    break;
                default:
                    throw new BarcodeDataException("Invalid Codabar character.");
            }
            // The gap is only recorded here. The first bar of the next character writes it as one
            // space module, and after the last character it is never written.
            x += moduleWidth;
            pendingSpace = 1f;
        }

        /// <summary>
        /// Writes the pending space modules, then three bar modules, and moves x by three modules.
        /// The space width was already added to x by the space method, so it is not added again
        /// here.
        /// </summary>
        private void AddWideBar(ref float x)
        {
            // The first bar of the whole barcode has no space before it, so pendingSpace is
            // ignored and not written.
            if (firstBar)
            {
                for (int i = 0; i < 3; i++)
                {
                    bars[position] = false;
                    position++;
                }
                x += moduleWidth * 3f;
                firstBar = false;
                return;
            }
            // pendingSpace is always 1 or 3 here, so this loop writes one or three space modules.
            for (int j = 0; (float)j < pendingSpace; j++)
            {
                bars[position] = true;
                position++;
            }
            for (int k = 0; k < 3; k++)
            {
                bars[position] = false;
                position++;
            }
            x += moduleWidth * 3f;
        }

        /// <summary>
        /// Same steps as AddWideBar but with a single bar module and a one-module move of x.
        /// </summary>
        private void AddNarrowBar(ref float x)
        {
            if (firstBar)
            {
                bars[position] = false;
                position++;
                x += moduleWidth;
                firstBar = false;
                return;
            }
            for (int i = 0; (float)i < pendingSpace; i++)
            {
                bars[position] = true;
                position++;
            }
            bars[position] = false;
            position++;
            x += moduleWidth;
        }

        /// <summary>
        /// Only records the width; the three space modules are written by the next bar. A space
        /// that no bar follows is left as the array's default true bits.
        /// </summary>
        private void AddWideSpace(ref float x)
        {
            x += moduleWidth * 3f;
            pendingSpace = 3f;
        }

        /// <summary>
        /// Records a one-module space for the next bar to write and moves x past it.
        /// </summary>
        private void AddNarrowSpace(ref float x)
        {
            x += moduleWidth;
            pendingSpace = 1f;
        }
    }
}
