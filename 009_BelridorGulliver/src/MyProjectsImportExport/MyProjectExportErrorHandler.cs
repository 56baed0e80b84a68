using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    /// <summary>
    /// A process-wide collector of per-device export errors. The list is created on first access,
    /// and each error is numbered from 1 in the order it was added. OnCleanUp drops the list, so
    /// numbering starts again at 1 afterwards.
    /// </summary>
    public class MyProjectExportErrorHandler : Singleton<MyProjectExportErrorHandler>
    {
        private List<ErrorResponse> errorResponses;
        public List<ErrorResponse> ErrorResponses {
            get
            {
                if (errorResponses == null) {
                    errorResponses = new List<ErrorResponse>();
                }
                return errorResponses;
            }
        }

        private MyProjectExportErrorHandler()
        {
        }

        public void AddError(string areaPath, string deviceType, string deviceName,
            string modelNumber, string error)
        {
            // The number is the list size plus one. For example, the third error added gets 3. The
            // last argument is always an empty string.
            ErrorResponses.Add(new ErrorResponse(ErrorResponses.Count + 1, areaPath, deviceType, deviceName, modelNumber, error, string.Empty));
        }
        protected override void OnCleanUp() {
            if (errorResponses != null)
            {
                errorResponses.Clear();
                errorResponses = null;
            }
        }
    }
}
