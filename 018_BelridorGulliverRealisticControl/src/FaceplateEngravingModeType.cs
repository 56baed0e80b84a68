namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// enum specifying the type of faceplate engraving mode.
	/// </summary>
	public enum FaceplateEngravingModeType
	{
		/// <summary>No engraving.</summary>
		None,

		/// <summary>Always show the Engraving Editor.</summary>
		AlwaysEngravable,

		/// <summary>Show the Engraving Editor on mouse over.</summary>
		EngravableOnMouseOver,

        /// <summary>Single gang style faceplate.</summary>
        SingleGangFaceplate,
        // named by 018, written here; numbers not in the first commit
        NotEngravable = 4
    }
}
