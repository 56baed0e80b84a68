namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// The state of a one-position key switch.
    /// </summary>
    public enum QSKeySwitch1States
	{
		/// <summary>Right button pressed.</summary>
		Right = 1,
	}
}
