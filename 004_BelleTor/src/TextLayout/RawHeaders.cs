namespace TextLayout
{
    internal struct RawHeaderA
    {
        internal uint Field0;

        internal uint Field1;

        internal uint Field2;

        internal uint Field3;

        internal uint Field4;
    }

    internal struct RawHeaderB
    {
        internal uint Field0;

        internal uint Field1;

        internal uint Field2;

        internal uint Field3;

        internal uint Field4;
    }
}
