namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
	/// <summary>
	/// User to identify the rolle type for the shade.
	/// </summary>
	public enum ShadeRollerType
	{
		/// <summary>
		/// This enum value is used to represent unknown roller type of the shade.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// This enum value is used to represent 100 mm roller type of the shade.
		/// </summary>
		Roller100 = 1,

		/// <summary>
		/// This enum value is used to represent 225 mm roller type of the shade.
		/// </summary>
		Roller225 = 2,

		/// <summary>
		/// This enum value is used to represent Drapery D105 roller type of the shade.
		/// </summary>
		DraperyD105 = 3,

		/// <summary>
		/// This enum value is used to represent 20 mm roller type of the shade.
		/// </summary>
		Roller20 = 4,

		/// <summary>
		/// This enum value is used to represent 150 mm roller type of the shade.
		/// </summary>
		Roller150 = 5,

		/// <summary>
		/// This enum value is used to represent 30 mm roller type of the shade.
		/// </summary>
		Roller30 = 6,

		/// <summary>
		/// This enum value is used to represent Drapery D145 roller type of the shade.
		/// </summary>
		DraperyD145 = 7,

		/// <summary>
		/// This enum value is used to represent 64 mm roller type of the shade.
		/// </summary>
		Roller64 = 8,

		/// <summary>
		/// This enum value is used to represent 200 mm chain winder roller type of the shade.
		/// </summary>
		Roller200CW = 9,

		/// <summary>
		/// This enum value is used to represent Skylight roller type of the shade.
		/// </summary>
		Skylight = 10,

		/// <summary>
		/// This enum value is used to represent 64 Roman roller type of the shade.
		/// </summary>
		Roller64Roman = 11,

		/// <summary>
		/// This enum value is used to represent 300 mm roller type of the shade.
		/// </summary>
		Roller300 = 12,

		/// <summary>
		/// This enum value is used to represent 64 Coulisse roller type of the shade.
		/// </summary>
		Roller64Coulisse = 13,

		/// <summary>
		/// This enum value is used to represent 300 mm Heavy Duty Cassette Top (HDCT) roller type of the shade.
		/// </summary>
		Roller300HTXT = 14,
		
		/// <summary>
		/// This enum value is used to represent venetian balind roller.
		/// (Since Venetian is not supported in QS, it reused as place holder for HomeWorks Venetian)
		/// </summary>
		VenetianBlind = 1,

		/// <summary>
		/// This enum value is used to represent cellular shade roller type of the shade.
		/// It is reused as place holder as of now. It may be deleted in future.
		/// </summary>
		CellularShade = 1,

		/// <summary>
		/// This enum value is used to represent 60 mm Godwit roller type of the shade.
		/// </summary>
		GodwitRoller60 = 1,

		/// <summary>This enum value is used to represent Double Roller 64 of the shade.</summary>
		DoubleRoller64 = 1,

		/// <summary>This enum value is used to represent Horizontal Sheer Roller 64 of the shade.</summary>
		HorizontalSheerRoller64 = 1,

		/// <summary>This enum value is used to represent Horizontal Sheer Roller 100 of the shade.</summary>
		HorizontalSheerRoller100 = 2,

		/// <summary>This enum value is used to represent Horizontal Sheer Roller 30 of the shade.</summary>
		HorizontalSheerRoller30 = 3,
	}
}
