/*
 * Specialises the shared equipment-locations view model for standard Quantum projects by
 * overriding capability checks that the base class consults. It adds the standalone-template
 * button-group command, widens accessor support to two more device classes, and fixes several
 * feature flags to constant values. The base view model decides when each override is read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design{
    /// <summary>Quantum implementation class for EquipmentLocationsVm</summary>
    public class QuantumEquipmentLocationsViewModel : EquipmentLocationsViewModel
    {
        #region Commands

        /// <summary> Gets the Display Summary of a StandAlone QuantumSeeTouch </summary>
        /// <value><see cref="ICommand" />.</value>
        public ICommand StandAloneQSTemplateButtonGroupInfoChangedCommand {get; private set;}

        #endregion
        
        /// <summary>
        /// Configure the commands of this view model.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // The base commands are configured first, and this class then adds its own command on
            // top of them.
            base.ConfigureCommands();
            // The command takes a list of objects as its parameter and hands it to the inherited
            // StandAloneQSTemplateButtonGroupInfoChanged handler.
            StandAloneQSTemplateButtonGroupInfoChangedCommand = new DelegateCommand<IList<object>>(StandAloneQSTemplateButtonGroupInfoChanged);
        }


        /// <summary>
        /// Enclosure supports accessors or not
        /// </summary>
        /// <param name="enclosure"></param>
        /// <returns></returns>
        public override bool IsEnclosureSupportAccesors(EnclosureModelView enclosure)
        {
            // Accessors are allowed if the base class allows them, or if the first device in the
            // enclosure is MaiNetPower or MainetTemplateProject. The Count check stops the [0]
            // index from running on an empty enclosure, so in that case only the base answer
            // counts. For example, an enclosure whose first device is MainetTemplateProject
            // returns true even when the base returns false; devices after the first are never
            // examined.
            return base.IsEnclosureSupportAccesors(enclosure) ||
                (enclosure.DeviceModelViewCollection.Count > 0 &&
                (enclosure.DeviceModelViewCollection[0].DeviceClassType == DeviceClass.MaiNetPower ||
                 enclosure.DeviceModelViewCollection[0].DeviceClassType == DeviceClass.MainetTemplateProject)
               );
        }

        /// <summary>
        /// Checks whether the device selected from pull down supports
        ///  a option dropped by the user
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        protected override bool IsDfcEcoDaliSystemDeviceType(DeviceClass deviceClassType)
        {
            // Five device classes count as DfcEco DALI types here: DfcEco8, DfcEco20, DfcEco24,
            // DfcEco32 and DfcEco45. The last one is tested in the default branch rather than as a
            // case label. Every other class returns false.
            switch (deviceClassType)
            {
                case DeviceClass.DfcEco8:
                case DeviceClass.DfcEco20:
                case DeviceClass.DfcEco24:
                case DeviceClass.DfcEco32:
                    return true;
                default:
                    return (deviceClassType == DeviceClass.DfcEco45);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [supports view properties].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [supports view properties]; otherwise, <c>false</c>.
        /// </value>
        public override bool SupportsViewPorperties
        {
            // These flags are constants for every instance; no enclosure, device or selection
            // state is consulted.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether [supports wattage summary].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [supports wattage summary]; otherwise, <c>false</c>.
        /// </value>
        public override bool SupportsWattageSummary
        {
            // Always false, so the wattage summary is never reported as supported for this project
            // type.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is input name editable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is input name editable; otherwise, <c>false</c>.
        /// </value>
        public override bool IsInputNameEditable
        {
            // Always false, so input names are never reported as editable.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether [supports dmx warning message].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [supports dmx warning message]; otherwise, <c>false</c>.
        /// </value>
        public override bool SupportsDMXWarningMessage
        {
            get
            {
                // Always true, regardless of which devices the enclosures contain.
                return true;
            }
        }

    }
}
