/*
 * Resolves the global preference manager instance when asked.
 */
namespace Belridor.Gulliver.DomainObjects.Preferences
{
	public interface IGlobalPreferenceManagerResolver
	{
		IGlobalPreferenceManager ResolveGlobalPreferenceManager();
	}
}
