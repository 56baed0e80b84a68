/*
 * Writes a place's export data to a path, taking a cancellation token source.
 */
using System.Threading;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    public interface IOnPremDataExportService
    {
        void ExportData(string exportPath, string placeXid, CancellationTokenSource cancellationTokenSource);
    }
}
