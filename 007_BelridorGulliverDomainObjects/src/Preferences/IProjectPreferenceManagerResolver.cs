/*
 * Resolves the project preference manager instance when asked.
 */
namespace Belridor.Gulliver.DomainObjects.Preferences
{
	public interface IProjectPreferenceManagerResolver
	{
		IProjectPreferenceManager ResolveProjectPreferenceManager();
	}
}
