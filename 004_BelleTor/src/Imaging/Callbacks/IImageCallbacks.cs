namespace Imaging.Callbacks
{
    /// <summary>
    /// Two parameterless notifications, one at a beginning and one at an end.
    /// </summary>
    internal interface IImageCallbacks
    {
        void OnBegin();
        void OnEnd();
    }
}
