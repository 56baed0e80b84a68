/*
 * An error the sync can go on from: the diagnostic collector keys it to the Remedy that tries to
 * fix it, and the report shows it with that remedy's outcome.
 */
namespace Belridor.PCDesigner.SystemSyncCommon
{
    public interface IRecoverableError : IError
    {
    }
}
