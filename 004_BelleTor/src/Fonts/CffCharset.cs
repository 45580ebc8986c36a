/*
 * Holds a CFF charset table in one of three layouts and writes it into a FontFileStream. Format 0
 * stores one SID per glyph through Format0, while formats 1 and 2 store CharsetRange entries
 * appended by AddRange. ByteLength predicts what Write emits and GetLastSid gives the highest SID
 * covered. Both branch on the format byte, as Write does, so set it before calling them.
 */
using System;
using System.Collections.Generic;

namespace Fonts
{
    internal class CffCharset
    {
        private byte m_bFormat;
        private ushort[] m_iFormat0;
        private CharsetRange[] m_Format1_2 = new CharsetRange[0];
        /// <summary>
        /// Count of ranges; it equals m_Format1_2.Length, since the array starts empty and each
        /// AddRange grows it by one.
        /// </summary>
        private int m_iNoOfEntry = 0;
        internal CffCharset(byte bType)
        {
            m_bFormat = bType;
        }
        internal void AddRange(CharsetRange f1r)
        {

            // Copying into an array one slot longer keeps the ranges in insertion order, which is
            // the order Write emits them.
            CharsetRange[] temp = new CharsetRange[m_iNoOfEntry + 1];
            m_Format1_2.CopyTo(temp, 0);
            m_Format1_2 = temp;
            m_Format1_2[m_iNoOfEntry++] = f1r;

        }
        internal void Write(FontFileStream FSubset)
        {
            FSubset.WriteByte(m_bFormat);
            // The format byte goes first. Each range is a big-endian first SID plus the count of
            // SIDs after it, one byte wide in format 1 and two bytes wide in format 2 and any
            // format above 1.
            if (m_bFormat == 0)
            {
                for (int i = 0; i < m_iFormat0.Length; i++)
                {
                    FSubset.WriteUInt16(m_iFormat0[i]);
                }
            }
            else if (m_bFormat == 1)
            {
                for (int i = 0; i < m_Format1_2.Length; i++)
                {
                    FSubset.WriteUInt16(m_Format1_2[i].FirstSid);
                    FSubset.WriteByte((byte)m_Format1_2[i].NLeft);
                }
            }
            else
            {
                for (int i = 0; i < m_Format1_2.Length; i++)
                {
                    FSubset.WriteUInt16(m_Format1_2[i].FirstSid);
                    FSubset.WriteUInt16(m_Format1_2[i].NLeft);
                }
            }
        }
        internal int ByteLength
        {
            get
            {
                // One format byte plus 2, 3 or 4 bytes per entry, so three format 1 ranges take 1
                // + 3*3 = 10 bytes. A null table or an unknown format counts only the format byte.
                if (m_bFormat == 0)
                {
                    if (m_iFormat0 != null)
                    {
                        return (m_iFormat0.Length * 2 + 1);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else if (m_bFormat == 1)
                {
                    if (m_Format1_2 != null)
                    {
                        return (m_Format1_2.Length * 3 + 1);
                    }
                    else
                    {
                        return 1;
                    }

                }
                else if (m_bFormat == 2)
                {
                    if (m_Format1_2 != null)
                    {
                        return (m_Format1_2.Length * 4 + 1);
                    }
                    else
                    {
                        return 1;
                    }

                }
                else
                {
                    return 1;
                }

            }
        }

        /// <summary>
        /// A range covers FirstSid through FirstSid + NLeft, so range (100, 4) tops out at 104. The
        /// sum is an int, so it never wraps at 65535. An empty table returns 0.
        /// </summary>
        internal int GetLastSid()
        {
            int iMaxSid = 0;
            if (m_bFormat == 0)
            {
                if (m_iFormat0 != null)
                {
                    for (int i = 0; i < m_iFormat0.Length; i++)
                    {
                        if (iMaxSid < m_iFormat0[i])
                        {
                            iMaxSid = m_iFormat0[i];
                        }
                    }

                }
            }
            else
            {
                if (m_Format1_2 != null)
                {
                    for (int i = 0; i < m_Format1_2.Length; i++)
                    {
                        if (iMaxSid < (m_Format1_2[i].FirstSid + m_Format1_2[i].NLeft))
                        {
                            iMaxSid = m_Format1_2[i].FirstSid + m_Format1_2[i].NLeft;
                        }
                    }

                }

            }
            return iMaxSid;
        }
        internal byte Format
        {
            set
            {
                m_bFormat = value;
            }
        }
        internal int NoOfEntry
        {
            get
            {
                return m_iNoOfEntry;
            }
        }
        internal ushort[] Format0
        {
            get
            {
                return m_iFormat0;
            }
            set
            {
                m_iFormat0 = value;
            }
        }
        internal CharsetRange[] Format1_2
        {
            get
            {
                return m_Format1_2;
            }

        }
    }
}
