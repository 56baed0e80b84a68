/*
 * Kinds of contact information: installer (value 0), client or engraving.
 */
namespace Belridor.Gulliver.ModelViews
{
	public enum ContactInformationType
	{
		Installer = 0,
		Client,
		Engraving
	}
}
