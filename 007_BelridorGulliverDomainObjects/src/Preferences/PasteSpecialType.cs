namespace Belridor.Gulliver.DomainObjects.Preferences
{
	/// <summary>
	/// This enumeration represents the different types of paste operation which will be supported by the application
	/// </summary>
	public enum PasteSpecialType
	{
		/// <summary>
		/// It will create a new and paste data from clipboard with default name. Copy paste but with no user prompt.
		/// </summary>
		AddWithDefaultName = 0
	}
}
