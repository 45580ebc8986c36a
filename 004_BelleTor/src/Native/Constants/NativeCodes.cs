namespace Native.Constants
{
    /// <summary>
    /// How the records of a multi-column report part are placed: balanced over the columns,
    /// flowing down one column and on to the next, or in columns of a fixed height (filled over
    /// then down). The values are the hashes of the layout's keywords, as the reader makes them.
    /// </summary>
    internal enum NativeCodes
    {
        Balanced = 117727766,

        Flowing = 353494321,

        FixedHeight = 361136425
    }
}
