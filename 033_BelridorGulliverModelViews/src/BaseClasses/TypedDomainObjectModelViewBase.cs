using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews.BaseClasses
{
	/// <summary>
	/// The base typed class for LEA model view
	/// </summary>
	public class TypedDomainObjectModelViewBase<T> : DomainObjectModelViewBase where T : DomainObjectBase
	{
		/// <summary>
		/// The domain object as its own type.
		/// </summary>
		protected T TypedDomainObject => (T)DomainObject;
	}
}
