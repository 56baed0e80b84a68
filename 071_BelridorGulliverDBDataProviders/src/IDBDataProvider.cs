/*
 * Exposes a provider's loaded records as a sequence, and makes the provider disposable so those
 * records are released together.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
	public interface IDBDataProvider : IDisposable
	{
		IEnumerable<DBDataBase> DBDataObjects { get; }

	}

}
