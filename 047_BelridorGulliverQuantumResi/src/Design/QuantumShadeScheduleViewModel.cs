/*
 * Sets the options of the Quantum shade schedule table by overriding the capability flags of
 * ShadeScheduleViewModel with constants. Shade names, fabric and top treatment are offered. Group
 * numbers cannot be customized, and side channel, power supply, mount type and power type are
 * turned off. The instance keeps no state, so the answer never changes for the life of the view
 * model.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// View Model class for Quantum shade schedule view.
    /// </summary>
    public class QuantumShadeScheduleViewModel : ShadeScheduleViewModel
    {

        #region  --Shade Schedule Options--

        /// <summary>
        /// Gets a value indicating whether Shade group number is customizable.
        /// </summary>
        public override bool IsShadeGroupNumberCustomizable
        {
            // Constant false, so the group number is shown but never editable in this schedule.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether Shade Name is supported.
        /// </summary>
        public override bool IsShadeNameSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates whether Fabric selection is supported.
        /// </summary>
        public override bool IsFabricSelectionSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates whether Top treatment is supported.
        /// </summary>
        public override bool IsTopTreatmentSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates whether side-channel is supported.
        /// </summary>
        public override bool IsSideChannelSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the power supply section should be available in the panel.
        /// </summary>
        public override bool IsPowerSupplySupported
        {
            // False for the schedule even though StandaloneQSShadeControllableOutputViewModel
            // returns true. Power supply settings are available only in the output panel.
            get { return false; }
        }

        
        /// <summary>
        /// Gets a value indicating whether the MountType is supported
        /// </summary>
        public override bool IsMountTypeSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the power type is supported.
        /// </summary>
        public override bool IsPowerTypeSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the preferences supported by this View Model for Customizing Define Shade Groups.
        /// </summary>
        public override Dictionary<PreferenceInfoType, GlobalPreferenceModelView> CustomizeColumnDefineShadeGroupsPreferences
        {
            // Returns null instead of an empty dictionary. Any code reading this property must
            // handle null, meaning there are no preferences for customizing the Define Shade
            // Groups columns.
            get { return null; }
        }
        #endregion
    }
}
