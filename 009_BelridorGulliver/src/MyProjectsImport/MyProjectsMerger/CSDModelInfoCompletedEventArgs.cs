/*
 * Event data carrying a ControlStationDevice together with the OpeningType and FamilyGroupType
 * passed in as its old values, so a handler receives both what the device is now and what those
 * two settings were before.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.Enum;
using static Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.SolutionOption;
using Microsoft.Extensions.Logging;
using System;
using Microsoft.Extensions.Logging.Abstractions;
using static Belridor.Gulliver.CoreInfrastructure.Singleton<Belridor.Gulliver.MyProjectsImportExport.MyProjectsMerger.LineItemGroupOwnerHandler>;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsMerger
{
    #region CSDModelInfoCompletedEventArgs Class
    public class CSDModelInfoCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the three values exactly as given, with no null or range checks. All three
        /// properties stay settable after construction.
        /// </summary>
        public CSDModelInfoCompletedEventArgs(ControlStationDevice device, OpeningType oldOpeningType, FamilyGroupType oldFamilyGroupType)
        {
            Device = device;
            OldOpeningType = oldOpeningType;
            OldFamilyGroupType = oldFamilyGroupType;
        }
        public ControlStationDevice Device { get; set; }
        public OpeningType OldOpeningType { get; set; }
        public FamilyGroupType OldFamilyGroupType { get; set; }
    }
    #endregion
}
