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
        Dashed,
        // members named by 047, written here; numbers not in the first commit
        Normal = 2,
        RiserMainShell = 3
    }
}
