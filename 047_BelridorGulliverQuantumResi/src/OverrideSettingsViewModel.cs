/*
 * Backs the override and night-time page of the wizard. Initialize takes the project's
 * HyperionSettingsModelView, and every value property afterwards reads and writes straight through
 * to it, converting between the wider integer types the view uses and the stored ones. Four row
 * lists tell the settings grids which settings appear in the work environment, shade movement,
 * manual override and night-time sections. Two commands write edits from those grids back: one for
 * combo-box choices and one for the override time. No value property may be used before
 * Initialize, because the model view field is set only there.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
// The time-of-day codes compared here are the ones cast to AstronomicEventType beside them.
using EventType = Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Class that provides data to Override Settings View
    /// </summary>
    public class OverrideSettingsViewModel:ViewModelBase
    {
        /// <summary>
        /// Assigned only in Initialize; until then every wrapper property below dereferences null.
        /// </summary>
        private HyperionSettingsModelView hyperionSettingsModelView;

        /// <summary>
        /// Every HyperionBehavior value, in declaration order, as a combo-box source; a new array
        /// is created on each read.
        /// </summary>
        public Array HyperionMovementBehaviours => Enum.GetValues(typeof(HyperionBehavior));
        public HyperionSettingsModelView HyperionSettingsModelView => hyperionSettingsModelView;
        /// <summary>
        /// Each row list is rebuilt on every read and carries only the setting kind. The cell
        /// template selectors and the value converter use that kind to pick the editor and the
        /// display text.
        /// </summary>
        public List<HyperionSettingPropertyData> WorkEnvironmentPropertiesCollection
        {
            get
            {
                return new List<HyperionSettingPropertyData>
                       {
                           new HyperionSettingPropertyData(HyperionSettingProperty.OverrideTime),
                           new HyperionSettingPropertyData(HyperionSettingProperty.ShadeOverrideTime),
                           new HyperionSettingPropertyData(HyperionSettingProperty.CivilTwilight)
                       };
            }
        }
        public List<HyperionSettingPropertyData> ShadeMovementPropertiesCollection
        {
            get
            {
                return new List<HyperionSettingPropertyData>
                       {

                           new HyperionSettingPropertyData(HyperionSettingProperty.HyperionBehavior),
                           new HyperionSettingPropertyData(HyperionSettingProperty.HyperionLowerLimit),
                       };
            }
        }

        public List<HyperionSettingPropertyData> ManualOverridePropertiesCollection
        {
            get
            {
                return new List<HyperionSettingPropertyData>
                       {
                           new HyperionSettingPropertyData(HyperionSettingProperty.HyperionUpperLimit),
                          
                       };
            }
        }

        /// <summary>
        /// The night-time rows are the only ones that use the dedicated start and end time
        /// templates.
        /// </summary>
        public List<HyperionSettingPropertyData> NightTimePropertiesCollection
        {
            get
            {
                return new List<HyperionSettingPropertyData>
                       {
                           new HyperionSettingPropertyData(HyperionSettingProperty.StartHyperionTime),
                           new HyperionSettingPropertyData(HyperionSettingProperty.EndHyperionTime),
                           new HyperionSettingPropertyData(HyperionSettingProperty.EndHyperionBehaviour)
                       };
            }
        }

        public UInt16? OverrideTime
        {
            get
            {
                return HyperionSettingsModelView.OverrideTime;
            }

            set
            {
                // The value is written to the model view first and the notification follows, so a
                // bound reader sees the stored value.
                HyperionSettingsModelView.OverrideTime = value;
                RaisePropertyChangedEvent(nameof(OverrideTime));
            }
        }

        /// <summary>
        /// Wrapper method that provides Start time type.
        /// </summary>
        public BelridorTime HyperionStartTimeType
        {
            get
            {
                // Combines the stored time-of-day code, cast to AstronomicEventType, with the
                // signed start offset; the enum cast does not check that the code is a defined
                // member.
                return BelridorTime.GetBelridorTime((AstronomicEventType)HyperionStartTimeOfDay, OffsetStartTimeOfDay);
            }

        }

        /// <summary>
        /// Wrapper method that provides Start time clock event type.
        /// </summary>
        public TimeStandard HyperionStartTimeClockEventType
        {
            get
            {
                TimeStandard timeStandard = TimeStandard.Standard;

                // Midnight and Noon select the European standard; every other code uses Standard.
                if (HyperionStartTimeOfDay == (UInt32)EventType.Midnight ||
                        HyperionStartTimeOfDay == (UInt32)EventType.Noon)
                    timeStandard = TimeStandard.European;

                return timeStandard;
            }
        }

        /// <summary>
        /// Wrapper method that provides offset of start time.
        /// </summary>
        public Int32 OffsetStartTimeOfDay
        {
            get
            {
                return Convert.ToInt32(HyperionSettingsModelView.OffsetStartTimeOfDay);
            }

            set
            {
               // The getter widens the stored offset to Int32 for binding; here Convert.ToInt16
               // narrows it back and throws OverflowException outside -32768 to 32767.
               HyperionSettingsModelView.OffsetStartTimeOfDay = Convert.ToInt16(value);
            }
        }

        /// <summary>
        /// Wrapper method that provides hyperion start time.
        /// </summary>
        public UInt32 HyperionStartTimeOfDay
        {
            get
            {
                return Convert.ToUInt32(HyperionSettingsModelView.HyperionStartTimeOfDay);
            }
            set
            {
                // The value is stored narrower than it is exposed, and Convert.ToUInt16 throws
                // OverflowException for values above 65535.
                HyperionSettingsModelView.HyperionStartTimeOfDay = Convert.ToUInt16(value);
            }

        }

        /// <summary>
        /// Wrapper method that provides End time type.
        /// </summary>
        public BelridorTime HyperionEndTimeType
        {
            get
            {
                // Built the same way as HyperionStartTimeType, from the end code and the end
                // offset.
                return BelridorTime.GetBelridorTime((AstronomicEventType)HyperionEndTimeOfDay, OffsetEndTimeOfDay);
            }
        }

        /// <summary>
        /// Wrapper method that provides End time clock event type.
        /// </summary>
        public TimeStandard HyperionEndTimeClockEventType
        {
            get
            {
                TimeStandard timeStandard = TimeStandard.Standard;

                // Same rule as for the start time: only Midnight and Noon give European.
                if (HyperionEndTimeOfDay == (UInt32)EventType.Midnight ||
                        HyperionEndTimeOfDay == (UInt32)EventType.Noon)
                    timeStandard = TimeStandard.European;

                return timeStandard;
            }
        }

        /// <summary>
        /// Wrapper method that provides offset of End time.
        /// </summary>
        public Int32 OffsetEndTimeOfDay
        {
            get
            {
                return Convert.ToInt32(HyperionSettingsModelView.OffsetEndTimeOfDay);
            }
            set
            {
                // Same narrowing as OffsetStartTimeOfDay; values outside the Int16 range throw
                // OverflowException.
                HyperionSettingsModelView.OffsetEndTimeOfDay = Convert.ToInt16(value);
            }
        }

        /// <summary>
        /// Wrapper method that provides Hyperion End time.
        /// </summary>
        public UInt32 HyperionEndTimeOfDay
        {
            get
            {
                return Convert.ToUInt32(HyperionSettingsModelView.HyperionEndTimeOfDay);
            }
            set
            {
                // Same as HyperionStartTimeOfDay: values above 65535 throw OverflowException on
                // write.
                HyperionSettingsModelView.HyperionEndTimeOfDay = Convert.ToUInt16(value);
            }

        }



        /// <summary>
        /// Gets the <see cref="ICommand"/> used when an advanced setting property is modified.
        /// </summary>
        public ICommand AdvancedSettingsPropertyModifiedCommand { get; private set; }

        /// <summary>
        /// Gets the <see cref="ICommand"/> used to update the override time.
        /// </summary>
        public ICommand UpdateOverrideTimeCommand { get; private set; }

        #region Inherited members
        /// <summary>
        /// Defines the common initialization logic that all ViewModels should run after the ViewComposer has created the ViewModel but before the View is composed.
        /// </summary>
        /// <remarks>
        /// All derived classes should call this method as the first step in their <see cref="Initialize"/> methods.
        /// </remarks>
        /// <exception cref="ArgumentNullException">If <see cref="UIContext"/> is not assigned.</exception>
        /// <exception cref="InvalidOperationException">If this instance has already been initialized.</exception>
        public override void Initialize()
        {
            // The base initialization runs first and throws if this instance was already
            // initialized, so the model view is fetched only once.
            base.Initialize();
            // The null-forgiving operator only silences the compiler. If the project has no
            // Hyperion info, this line throws NullReferenceException and the page cannot
            // initialize.
            hyperionSettingsModelView = ProjectModelView.GetInstance.DomainModelView.HyperionInfoModelView!.HyperionSettingsModelView;
        }

        #region Command configuration methods
        /// <summary>
        /// Configures the <see cref="ICommand"/> objects for this instance.
        /// </summary>
        /// <remarks>
        /// This method is called immediately before the <see cref="ViewModelBase.Initialize"/> method.
        /// </remarks>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // AdvancedSettingsPropertyModified expects a two-item List<object>, and
            // UpdateOverrideTime expects a value convertible to UInt16.
            AdvancedSettingsPropertyModifiedCommand = new DelegateCommand<object>(AdvancedSettingsPropertyModified);
            UpdateOverrideTimeCommand=new DelegateCommand<object>(UpdateOverrideTime);
        }
        #endregion // Command configuration methods
        #endregion // Inherited members
        /// <summary>
        /// Method to get list type and value when the item is changed
        /// </summary>
        /// <param name="parameters"></param>
        private void AdvancedSettingsPropertyModified(object parameters)
        {
            // A parameter that is not a List<object> becomes null, and the index below then throws
            // NullReferenceException.
            var listItems = parameters as List<object>;//[0] is obj selected //[1] is quantum resi HyperionSettingPropertyData obj
            if (listItems![1] is HyperionSettingPropertyData data)
            {
                // Only the three settings edited in combo boxes are written here; text-edited
                // kinds such as the limits fall through unchanged.
                switch (data.HyperionSettingsProperty)
                {
                    case HyperionSettingProperty.HyperionBehavior:
                        // These are unboxing casts, so the selected item must be exactly the
                        // matching enum type or an InvalidCastException is thrown; the same holds
                        // for the end behaviour below.
                        HyperionSettingsModelView.HyperionBehavior = (HyperionBehavior)listItems[0];
                        break;
                    case HyperionSettingProperty.EndHyperionBehaviour:
                        HyperionSettingsModelView.HyperionEndBehaviour = (HyperionEndBehaviourEnum)listItems[0];
                        break;
                    case HyperionSettingProperty.CivilTwilight:
                        HyperionSettingsModelView.CivilTwilight = Convert.ToDouble(listItems[0]);
                        break;
                }
            }

        }

        protected void UpdateOverrideTime(object parameter)
        {
            // A null parameter is ignored and leaves the stored value unchanged.
            if (parameter != null)
            {
                // Example: "90" or 90 both give 90; text that is not a number throws
                // FormatException, and values above 65535 throw OverflowException.
                var overrideTime = Convert.ToUInt16(parameter);
                // Written straight to the model view, bypassing the OverrideTime property, so no
                // OverrideTime change notification is raised here.
                HyperionSettingsModelView.OverrideTime = overrideTime;
            }
        }
    }
}
