namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// The faceplate style.
    /// </summary>
    public enum FaceplateStyles
    {
        /// <summary>Architectural.</summary>
        Architectural,

        /// <summary>Designer.</summary>
        Designer
    }
}
