namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// The state of a toggle key switch.
    /// </summary>
    public enum QSKeySwitch3States
    {
        /// <summary>Left toggle position.</summary>
        Left = 1,

        /// <summary>Right toggle position.</summary>
        Right = 2,
    }
}
