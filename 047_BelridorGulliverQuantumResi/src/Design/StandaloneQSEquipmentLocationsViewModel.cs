/*
 * Specialises the shared equipment-locations view model for standalone keypad projects. It wires
 * the same button-group command as the standard Quantum variant, but delegates accessor support to
 * a per-device-class check. It decides when the customise column appears for ESNs, hides AFCI, and
 * reuses the ESN Eco option list for the non-US case. It also narrows the DfcEco DALI device set
 * to three classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design{
    /// <summary>
    /// Class providing the view model behavior of the StandAlone QuantumSeeTouch
    /// </summary>
    public class StandaloneQSEquipmentLocationsViewModel : EquipmentLocationsViewModel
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
            // Base commands must exist before this subclass adds the button-group command
            // alongside them.
            base.ConfigureCommands();
            StandAloneQSTemplateButtonGroupInfoChangedCommand = new DelegateCommand<IList<object>>(StandAloneQSTemplateButtonGroupInfoChanged);
        }

        /// <summary>
        /// Enclosure supports accessors or not
        /// </summary>
        /// <param name="enclosure"></param>
        /// <returns></returns>
        public override bool IsEnclosureSupportAccesors(EnclosureModelView enclosure)
        {
            // The base answer wins if it is true; otherwise the enclosure's first device class
            // decides through DoesEnclosureSupportAccessors. An empty device collection skips the
            // index and leaves only the base answer.
            return  base.IsEnclosureSupportAccesors(enclosure) ||
                (enclosure.DeviceModelViewCollection.Count > 0 &&
                 enclosure.DeviceModelViewCollection[0].DeviceClassType.DoesEnclosureSupportAccessors());
        }

        /// <summary>
        /// Print Column is Visible for ESNs
        /// </summary>
        public override bool IsCustomizeColumnVisibleForESNs
        {
            get
            {
                // The first test wins: if a device is selected and it supports an interface, the
                // column shows without looking at the accessor.
                if (SelectedEnclosureDeviceModelView != null && SelectedEnclosureDeviceModelView.IsESNSupportsInterface)
                    return true;

                // Otherwise the enclosure's selected accessor must be an InputOutputAccessor,
                // because the explicit cast throws for any other type.
                var opoType = (InputOutputAccessor) SelectedEnclosureModelView.SelectedAccessor;

                // Only these five loop and link option types show the column. For example, an
                // accessor of type Link returns true, while any type outside this set falls
                // through to false.
                if (opoType.Type == InputOutputOptionType.Loop1
                    || opoType.Type == InputOutputOptionType.Loop2
                    || opoType.Type == InputOutputOptionType.OutputLoop
                    || opoType.Type == InputOutputOptionType.Link
                    || opoType.Type == InputOutputOptionType.LoadLinkOutput)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value if the Dali Correction AFCI Voltage Drop should be visible or not.
        /// </summary>
        public override bool IsAFCIHidden
        {
            // Always true, so the AFCI voltage-drop item is reported as hidden in every standalone
            // project.
            get { return true; }
        }

        /// <summary>
        /// Adds the options list for eco nonus.
        /// </summary>
        /// <param name="optionTypes">The option types.</param>
        /// <param name="device">The device.</param>
        protected override void AddOptionsListForESNEcoNonUS(IList<InputOutputOptionType> optionTypes, DeviceModelViewBase device)
        {
            // The non-US ESN Eco case builds exactly the same option list as the general ESN Eco
            // case, by appending to the caller's optionTypes list for the given device.
            AddOptionsListForESNEco(optionTypes, (DeviceModelViewBase)device);
        }

        /// <summary>
        /// Checks whether the device selected from pull down supports
        ///  a option dropped by the user
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        protected override bool IsDfcEcoDaliSystemDeviceType(DeviceClass deviceClassType)
        {
            // This set is narrower than in the standard Quantum variant: only DfcEco24, DfcEco32
            // and DfcEco45 return true here. DfcEco8 and DfcEco20 fall to the default branch and
            // return false.
            switch (deviceClassType)
            {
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
            // These flags are fixed constants and are not affected by the selected enclosure or
            // device.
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
                return true;
            }
        }
    }
}
