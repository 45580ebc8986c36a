namespace RichText
{
    /// <summary>
    /// The appearance state an appearance stream is drawn for: a check box's on, off and pressed
    /// states, a push button's normal, down and rollover states, or a widget drawn without a state.
    /// The second name of each state is the same value.
    /// </summary>
    internal enum CheckStyle
    {
        On,
        Off,
        DownOn,
        DownOff,
        Normal,
        Down,
        Rollover,
        Widget,
        PushButton,
        Checked = On,
        Unchecked = Off,
        OnDown = DownOn,
        OffDown = DownOff,
        ButtonNormal = Normal,
        ButtonDown = Down,
        ButtonRollover = Rollover
    }
}
