namespace Graphics.BelleTor
{
    internal abstract partial class DocumentElement
    {
        /// <summary>
        /// Moves a placed element up by offset; like ApplyTop, an element without a position of
        /// its own has nothing to move.
        /// </summary>
        internal virtual void MoveUp(Units.Length2 offset)
        {
        }

        /// <summary>
        /// Moves the part of an element continued from the previous page up by the height used
        /// there; elements cut in two (lines) override it, the others move up as a whole.
        /// </summary>
        internal virtual void MoveUpAfterSplit(Units.Length2 offset)
        {
            MoveUp(offset);
        }
    }
}
