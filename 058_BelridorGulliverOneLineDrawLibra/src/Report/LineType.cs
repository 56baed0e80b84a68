namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    /// <summary>
    /// This is used when dispalying Lines on the diagram.
    /// </summary>
    public enum LineType
    {
        /// <summary>
        /// Solid lines are displayed for connection lines
        /// </summary>
        Solid,

        /// <summary>
        /// Dashed lines are displaued for lines between vectors
        /// </summary>
        Dashed
    }
}
