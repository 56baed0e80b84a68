/*
 * Writes every dirty cached user account, account role and recovery-export record through the
 * supplied writer. StartVisit fixes the order of the types, and Visit initializes the writer for
 * each type before passing it that type's objects.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.ControlAndMonitoringDomainObjects
{
	public class UserVisitor : Visitor
	{
		public UserVisitor(IWriter writer)
			: base(writer)
		{
		}

		public void StartVisit()
		{
			Visit(ObjectType.User);
			Visit(ObjectType.UserAccountRole);
			Visit(ObjectType.ExportForRecoveryInformation);
		}

		protected override void Visit(ObjectType objectType)
		{
			Writer.Initialize(objectType);
			Dictionary<uint, IDomainObject> allDirtyItems = Cache.GetCache().GetAllDirtyItems(objectType);
			// The values are copied into a separate list, so the writes walk a snapshot rather
			// than the cache's own dictionary.
			List<IDomainObject> list = new List<IDomainObject>();
			list.AddRange(allDirtyItems.Values);
			for (int i = 0; i < list.Count; i++)
			{
				Writer.PerformWrites(list[i]);
			}
		}
	}
}
