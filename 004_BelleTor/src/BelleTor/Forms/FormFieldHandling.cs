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

    /// <summary>
    /// The border styles of a field; each is the character of its /BS /S name, which is how a
    /// border style's type is stored and compared.
    /// </summary>
    internal static class BorderStyleType
    {
        internal const byte Solid = (byte)'S';
        internal const byte Dashed = (byte)'D';
        internal const byte Beveled = (byte)'B';
        internal const byte Inset = (byte)'I';
        internal const byte Underline = (byte)'U';
    }

    internal enum SignatureStatus
    {
        None,
        SignatureExists,
        AppendOnly
    }

	#endregion Enums
}
