/*
 * Common contract for every data object: disposable, with an identifying ObjectID.
 */
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public interface IDataObject : IDisposable
    {
        long ObjectID { get; }
    }
}
