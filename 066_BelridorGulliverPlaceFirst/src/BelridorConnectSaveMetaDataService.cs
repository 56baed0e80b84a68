/*
 * Holds the single mutable SaveMetadata that save requests read. The constructor sets a default
 * value, so it is never null once created. SetSaveMetaData replaces it with a fresh value built
 * from a milestone type and optional notes. ResetSaveMetaData first clears the preparation
 * service's upload state and then restores the default.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst.Services;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace Belridor.Gulliver.PlaceFirst
{
    [BelridorLogging]
    public class BelridorConnectSaveMetaDataService
    {
        #region Constructor
        public BelridorConnectSaveMetaDataService()
        {
            SetSaveMetaData(VersionOperationTypes.None, false);
        }
        #endregion Constructor

        #region Properties
        public PlaceFirstUploadMetaData SaveMetadata { get; private set; }

        private static ILogger<BelridorConnectSaveMetaDataService> Log
        {
            get
            {
                return BelridorLogging<BelridorConnectSaveMetaDataService>.Log;
            }
        }
        #endregion Properties

        public void ResetSaveMetaData()
        {
            // The preparation service is cleared before the default is rebuilt, so the new value
            // is created from reset state.
            UploadMetaDataPreparationService.ResetUploadMetaData();
            SetSaveMetaData(VersionOperationTypes.None, false);
            Log.LogInformation("Place-first | Save Meta data has been reset");
        }

        public void SetSaveMetaData(VersionOperationTypes milestoneType, bool isOlderOrLocalFile, [Optional] string notes)
        {
            UploadMetaData uploadMetaData = UploadMetaDataPreparationService.CreateUploadMetaData(milestoneType, notes);

            // A new object is created on every call. A caller that kept the previous SaveMetadata
            // still sees the old values.
            SaveMetadata = new PlaceFirstUploadMetaData(uploadMetaData) { IsOlderOrLocalFile = isOlderOrLocalFile };
            Log.LogInformation("Place-first | Created Save Meta data: {SaveMetadata}", JsonConvert.SerializeObject(SaveMetadata));
        }
    }
}
