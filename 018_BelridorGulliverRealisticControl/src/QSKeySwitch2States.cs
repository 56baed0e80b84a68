namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// The state of a two-position key switch.
    /// </summary>
    public enum QSKeySwitch2States
    {
        /// <summary>Middle button - OFF - pressed.</summary>
        Middle = 1,

        /// <summary>Right button - ON - pressed.</summary>
        Right = 2,
    }
}
