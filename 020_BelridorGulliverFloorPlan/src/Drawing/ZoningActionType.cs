namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    ///     Enumeration of ZoningActionType, where ZoningActionType as associated commands to execute.
    /// </summary>
    public enum ZoningActionType
    {
        // Shape selection
        Selection = 0,

        // Service to display/close popup on the shape.
        OpenPopup = 1,

        // Applies selection to the shape and opens popup on the shape
        SelectionAndOpenPopup = 2,

        /// Assigns choosen zone command eg. zoning with left button click
        Assignment = 3,
    }
}
