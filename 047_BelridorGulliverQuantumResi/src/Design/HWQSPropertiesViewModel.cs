/*
 * Properties view model for this keypad family; it changes two base-class decisions and one
 * visibility flag. Warnings are always requested for any device. Link assignment applies only to a
 * keypad model with link nodes and an existing link assignment. Backlight level change options are
 * hidden for four specific control station device types.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// HWQS properties view model
    /// </summary>
    /// <seealso cref="PropertiesViewModel" />
    public class HWQSPropertiesViewModel : PropertiesViewModel
    {
        #region Protected Methods
        /// <summary>
        /// Check is show warning for device
        /// </summary>
        /// <param name="selectedCSD">The selected control station device model view.</param>
        /// <returns></returns>
        protected override bool IsShowWarningForDevice(ControlStationDeviceModelView selectedCSD)
        {
            // Returns true for every device, including null, because the argument is never read.
            return true;
        }
        /// <summary>
        /// Check is selected keypad applicable for link assignment
        /// </summary>
        /// <param name="showWarning">The show warning.</param>
        /// <param name="model">The model.</param>
        /// <param name="selectedCSD">The selected control station device model view.</param>
        /// <returns></returns>
        protected override bool IsSelectedKeypadApplicableForLinkAssignment(bool showWarning, ModelInfoObjectBase model, ControlStationDeviceModelView selectedCSD)
        {
            // All four conditions must hold, and && short-circuits, so the cast and selectedCSD
            // are dereferenced only after the earlier checks pass; for example, showWarning false
            // returns false without touching selectedCSD, and a null LinkAssignedTo also gives
            // false.
            return showWarning && model is KeypadFilterInfo && (model as KeypadFilterInfo).ModelInfo.LinkNodeInfoList != null && selectedCSD.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo != null;
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets a value indicating whether [backlight level change options visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [backlight level change options visible]; otherwise, <c>false</c>.
        /// </value>
        public override bool BacklightLevelChangeOptionsVisible
        {
            get
            {
                // Visible is the default, so a null selection or a selected device that is not a
                // ControlStationDeviceModelView shows the options.
                bool isSOSDevice = true;
                var selectedKeypad = this.SelectedDevice as ControlStationDeviceModelView;

                if (selectedKeypad != null)
                {
                    // Only LHWKRP2_12B, HWQS, HWQSWS and QSWSU hide the options; for example, an
                    // HWQS keypad returns false, while any other device type returns true.
                    if (selectedKeypad.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.LHWKRP2_12B
                        || selectedKeypad.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HWQS
                        || selectedKeypad.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HWQSWS ||
                        selectedKeypad.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.QSWSU)
                    {
                        isSOSDevice = false;
                    }
                }

                return isSOSDevice;
            }
        }
        #endregion
        #region Public Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="HWQSPropertiesViewModel"/> class.
        /// </summary>
        public HWQSPropertiesViewModel()
        {
        }
        #endregion
    }
}
