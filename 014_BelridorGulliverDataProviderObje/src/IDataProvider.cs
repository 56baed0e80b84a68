/*
 * Providers expose their data objects as lists grouped under uint keys, and are disposable.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DataProviderObjects
{
    public interface IDataProvider : IDisposable
    {
        Dictionary<uint, IList<IDataObject>> SystemDataObjects { get; }
    }
}
