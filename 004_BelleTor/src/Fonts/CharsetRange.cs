/*
 * Immutable pair describing one format 1 or 2 charset range: a starting SID and how many
 * consecutive SIDs follow it.
 */
namespace Fonts
{
    internal class CharsetRange
    {
        private ushort m_iSid;
        private ushort m_iNLeft;
        internal CharsetRange(ushort Sid, ushort NLeft)
        {
            m_iSid = Sid;
            m_iNLeft = NLeft;
        }
        internal ushort FirstSid
        {
            get
            {
                return m_iSid;
            }
        }
        internal ushort NLeft
        {
            get
            {
                return m_iNLeft;
            }
        }
    }
}
