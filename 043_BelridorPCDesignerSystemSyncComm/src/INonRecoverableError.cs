/*
 * An error that no remedy can fix: the diagnostic collector lists it apart from the recoverable
 * ones.
 */
namespace Belridor.PCDesigner.SystemSyncCommon
{
    public interface INonRecoverableError : IError
    {
    }
}
