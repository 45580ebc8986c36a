namespace Native.Constants
{
    internal enum NativeCodes
    {
        CodeA = 117727766,

        CodeB = 353494321,

        CodeC = 361136425
    }
}
