/*
 * Exposes the read-only identity of a processor record: its own ID plus its optional parent's ID
 * and type, and makes the record disposable.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
	public interface IProcessorDBData : IDisposable
	{
		uint ObjectID { get; }
		uint? ParentID { get; }
		ObjectType ParentType { get; }
	}
}
