namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
	/// <summary>
	/// UserPermission Class for Internal User.
	/// </summary>
	public static class UserPermission
	{
		/// <summary>
		/// Class level variable for permission to Enable Dashboard
		/// </summary>
		public static readonly string CanEnableDashboard = "ConfigureConnectDashboard.Manage";
	}
}
