namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// enum specifying the type of keypad engraving mode.
    /// </summary>
    public enum DeviceButtonEngravingModeType
    {
        /// <summary>No engraving</summary>
        None,

        /// <summary>Always show the Engraving Editor</summary>
        AlwaysEngravable,

        /// <summary>Show the Engraving Editor on mouse over</summary>
        EngravableOnMouseOver
    }
}
