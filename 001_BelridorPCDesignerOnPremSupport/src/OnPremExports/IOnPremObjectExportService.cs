/*
 * One interface serves any exported type through its type parameter, and the call is synchronous.
 */
namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    /// <summary>
    /// Defines a service that retrieves export data of type <typeparamref name="T"/> essential for OnPrem server setup
    /// for a specified place XID.
    /// </summary>
    /// <typeparam name="T">The type of object that the service will export.</typeparam>
    public interface IOnPremObjectExportService<T>
    {
        T GetExportData(string placeXid);
    }
}
