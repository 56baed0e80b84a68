/*
 * Contract for an item in a report tree. It exposes an id, a name, a path and a depth, returns its
 * children as a read-only collection for a given user object, and reaches its parent through
 * GetAncestor.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
	/// <summary>
	/// IReportable is an interface that defines objects that are DomainObjects in one way or another.
	/// </summary>
	public interface IReportable 
	{
		uint Id { get; }
		string Name { get; set; }
		string FullPath { get; }
		/// <summary>
		/// The depth is a byte, so it can only hold levels 0 to 255.
		/// </summary>
		byte HierarchyLevel {get;}
		ReadOnlyCollection<IReportable> GetChildren(IDomainObject user);
		IReportable GetAncestor();
		bool HasChildren {get;}

        /// <summary>
        /// 'UserUniqueId' for 'Device', 'DeviceGroup' and 'Repeater' will be 'SCPosition' use to uniqly identify a user item.
        /// </summary>
        string UserUniqueId { get; }
   }
}
