namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// When a NumericUpDownControl writes its value back: when it loses focus, or on every text change.
    /// </summary>
    public enum ValueUpdatedOn
    {
        LostFocus,
        TextChanged,
    }
}
