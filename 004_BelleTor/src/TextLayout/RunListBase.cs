namespace TextLayout
{
    /// <summary>
    /// Base of the run lists (ScriptRunList); it adds nothing of its own.
    /// </summary>
    internal abstract class RunListBase
    {
    }
}
