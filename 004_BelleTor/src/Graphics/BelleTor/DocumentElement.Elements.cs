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
    }
}
