/*
 * Decides whether a panel device goes into the cloud export. A non-virtual device that passes
 * ReportUtilities.CanAddDevice is kept only when three things hold: its model has enclosure-device
 * info, ReportUtilities says to add it separately, and either its parent panel admits it or it is
 * packaged with its enclosure or component. A device failing the first test is still kept if it is
 * a shade enclosure device. The helpers are protected static so an override of IsIncluded can
 * reuse them.
 */
namespace Belridor.Gulliver.Quote.Common
{
    using Infrastructure.Configuration;
    using DomainObjects;
    using DomainObjects.Reports;
    using InfoObjects.ModelInfo;
    public class BelridorCloudEnclosureDeviceDataFilter : IBelridorCloudDataFilter<EnclosureDevice>
    {
        public virtual bool IsIncluded(EnclosureDevice enclosureDevice)
        {
            // Null is rejected before any ModelInfo is read.
            if (enclosureDevice == null)
            {
                return false;
            }

            if (CanEnclosureDeviceBeAdded(enclosureDevice))
            {
                // Either the panel rule or the packaging rule is enough, and the panel rule is
                // tried first.
                return IsEnclosureDeviceParentAddedAlready(enclosureDevice)
                    && (CanIncludePanelDevice(enclosureDevice) || CanAddDeviceToPackage(enclosureDevice));
            }

            // Reached for virtual models and for devices CanAddDevice rejects, so shade enclosure
            // devices are kept even then.
            return IsEnclosureDeviceShadeEnclosureDevice(enclosureDevice);
        }

        protected static bool CanEnclosureDeviceBeAdded(EnclosureDevice enclosureDevice)
        {
            return !enclosureDevice.ModelInfo.IsModelVirtual && ReportUtilities.CanAddDevice(enclosureDevice);
        }

        protected static bool IsEnclosureDeviceParentAddedAlready(EnclosureDevice enclosureDevice)
        {
            // A model without enclosure-device info returns false without calling ReportUtilities.
            return enclosureDevice.ModelInfo.EnclosureDeviceInfo != null &&
                ReportUtilities.ShouldEnclosureDeviceBeAddedSeparately(enclosureDevice);
        }

        protected static bool IsEnclosureDeviceShadeEnclosureDevice(EnclosureDevice enclosureDevice)
        {
            return enclosureDevice.ModelInfo.EnclosureDeviceInfo != null &&
                enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsShadeEnclosureDevice();
        }

        private static bool CanAddDeviceToPackage(EnclosureDevice enclosureDevice)
        {
            // Applies only for product types where IsQuantumResiOrRadioRa3 holds and the model is
            // grouped with its enclosure or a component.
            return GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()
              && (enclosureDevice.ModelInfo.PackagingRequirementType == PackagingRequirementType.IsGroupedWithEnclosure
                || enclosureDevice.ModelInfo.PackagingRequirementType == PackagingRequirementType.IsGroupedWithComponent);
        }

        private static bool CanIncludePanelDevice(EnclosureDevice enclosureDevice)
        {
            // Only the first FamilyCategoryInfoList entry of each model decides its family.
            var enclosure = enclosureDevice.BelridorParent as Enclosure;
            var enclosureModel = enclosure.ModelInfo;
            var panelModelType = enclosureModel.FamilyCategoryInfoList[0].FamilyType;
            // An HW0206 panel always admits an HWBL25SK device. Otherwise, a panel that is neither
            // a device container nor a TwoChannelQsWallbox admits devices only when
            // IsLVDinRailPanel is set, and every other panel admits them.
            if (panelModelType == FamilyType.HW0206
                  && enclosureDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWBL25SK)
            {
                return true;
            }
            else if (!enclosureModel.EnclosureInfo.EnclosureType.IsDeviceContainer()
                 && enclosureModel.EnclosureInfo.EnclosureType != EnclosureType.TwoChannelQsWallbox)
            {
                return enclosure.IsLVDinRailPanel;
            }

            return true;
        }
    }
}
