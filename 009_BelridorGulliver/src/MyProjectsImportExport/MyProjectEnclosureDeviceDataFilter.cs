using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    /// <summary>
    /// Filters enclosure devices for export. A device must have a supported model, and then either
    /// be addable with its parent already added, or be a shade enclosure device.
    /// </summary>
    public class MyProjectEnclosureDeviceDataFilter : BelridorCloudEnclosureDeviceDataFilter
    {
        private readonly IModelFilter modelFilter;

        public MyProjectEnclosureDeviceDataFilter(IModelFilter modelFilter) : base() {
            this.modelFilter = modelFilter;
        }

        public override bool IsIncluded(EnclosureDevice enclosureDevice)
        {
            // A null device is always excluded, before any model check.
            if (enclosureDevice is null)
            {
                return false;
            }

            if (IsEnclosureDeviceModelSupported(enclosureDevice))
            {
                // A shade enclosure device is accepted even when it cannot be added or its parent
                // is not yet added.
                if (CanEnclosureDeviceBeAdded(enclosureDevice) && 
                    IsEnclosureDeviceParentAddedAlready(enclosureDevice))
                {
                    return true;
                }
                else if (IsEnclosureDeviceShadeEnclosureDevice(enclosureDevice))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsEnclosureDeviceModelSupported(EnclosureDevice enclosureDevice)
        {
            // A null model filter treats every model as supported.
            return modelFilter == null || modelFilter.IsModelSupported(enclosureDevice.ModelInfo, enclosureDevice);
        }
    }
}
