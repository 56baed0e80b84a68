/*
 * Narrows the device picker to equipment by overriding the list type it loads and the filters it
 * offers.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// This class is similar to DevicePickerViewModel, however it lists only equipment.
    /// </summary>
    public class EquipmentPickerViewModel : DevicePickerViewModel
    {
        /// <summary>
        /// Defines selected toolbox type for equipment.
        /// </summary>
        protected override ModelInfoListType SelectedToolBoxType
        {
            get
            {
                return ModelInfoListType.Equipment;
            }
        }

        /// <summary>
        /// Only the search-box query and platform filters apply here. The selector-based filters
        /// for system type, device style and family type are left out.
        /// </summary>
        protected override DeviceFilter[] ApplicableFilters
        {
            get
            {
                // A new array is built on every read, so callers cannot change the set another
                // caller sees.
                return new DeviceFilter[] {
                DeviceFilter.SearchBoxQuery,
                    DeviceFilter.PlatformType

                };
            }
        }
    }
}
