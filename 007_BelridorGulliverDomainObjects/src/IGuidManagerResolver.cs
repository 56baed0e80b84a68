/*
 * Gives internal callers the IGuidManager without binding them to its implementation.
 */
namespace Belridor.Gulliver.DomainObjects
{
	internal interface IGuidManagerResolver
	{
		public IGuidManager ResolveGuidManager();
	}
}
