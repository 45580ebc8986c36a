namespace BelleTor.Forms
{
	#region Enums

    /// <summary>
    /// Matches DocumentOutputMode in its first three values; Inherit, 3, has no counterpart there.
    /// </summary>
    internal enum OutputMode
    {
        Flatten,
        Remove,
        Retain,
        Inherit
    };

    internal enum FieldAlignment
    {
        Left,
        Center,
        Right
    }

    internal enum DocumentOutputMode
    {
        Flatten,
        Remove,
        Retain
    }

    internal enum SignatureStatus
    {
        None,
        SignatureExists,
        AppendOnly
    }

	#endregion Enums
}
