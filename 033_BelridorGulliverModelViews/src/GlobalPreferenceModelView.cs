/*
 * Global-preference model view. Whenever an enabling switch's stored value changes, it recomputes
 * the display of the preference that depends on that switch, so the dependent field shows Off or
 * its level at once. Each dependent view is found in ModelViewCache among its preference group's
 * global children. Its field is set from CalculateDisplayPreferenceValue and a
 * DisplayPreferenceValue change is raised. The base handler then runs for this view itself.
 */
using System.Collections;
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    //This class is used to represent global preferences collection.
    public class GlobalPreferenceModelView : PreferenceModelViewBase
    {
        /// <summary>
        /// Without a delegate, ValueSource stays null.
        /// </summary>
        public GlobalPreferenceModelView() { }

        /// <summary>
        /// The delegate becomes the list source behind ValueSource.
        /// </summary>
        public GlobalPreferenceModelView(Func<ICollection> valueSourceGeneratorDelegate)
            : base(valueSourceGeneratorDelegate) { }

        /// <summary>
        /// Runs before the base handler, so dependent views are refreshed before this view's own
        /// display update and notification.
        /// </summary>
        public override void OnPropertyChanged(string propertyName)
        {
            if (propertyName == "PreferenceValue")
            {
                if (this.Id == (uint)PreferenceInfoType.Device_ProtectedPresetEnabled) // ProtectedPresetEnabled
                {
                    // Group code 5 equals LOCKED_PRESET_PREFERENCE_GROUP. First throws
                    // InvalidOperationException if the group has no night light intensity
                    // preference.
                    var moduleView = ModelViewCache.GetModelView<GlobalPreferenceModelView>(PreferenceGroup.Fetch(5).ChildGlobalPreference.First(preference => preference.Id == (uint)PreferenceInfoType.PreferenceInfo_NightLightIntensity)); // present value percentage
                    moduleView.displayPreferenceValue = moduleView.CalculateDisplayPreferenceValue();
                    moduleView.OnPropertyChanged("DisplayPreferenceValue");
                }
                else if (this.Id == (uint)PreferenceInfoType.GrafikTHybridKeypadProtectedPresetEnabled)
                {
                    // The QRESI protected preset value is looked up in the GrafikTHybridKeypads
                    // group.
                    var moduleView = ModelViewCache.GetModelView<GlobalPreferenceModelView>(PreferenceGroup.Fetch(PreferenceEnumerations.PreferenceGroupType.GrafikTHybridKeypads.Code).ChildGlobalPreference.First(preference => preference.Id == (uint)PreferenceInfoType.GrafikTHybridKeypadProtectedPresetLevel)); // present value percentage
                    moduleView.displayPreferenceValue = moduleView.CalculateDisplayPreferenceValue();
                    moduleView.OnPropertyChanged("DisplayPreferenceValue");
                }
                else if (this.Id == (uint)PreferenceInfoType.PreferenceInfo_VentilationFan)
                {
                    // A ventilation fan change recomputes the fan speed option in group 5, which
                    // may switch between a named level and the Level_11 text.
                    var moduleView = ModelViewCache.GetModelView<GlobalPreferenceModelView>(PreferenceGroup.Fetch(5).ChildGlobalPreference.First(preference => preference.Id == (uint)PreferenceInfoType.PreferenceInfo_FanSpeedOption)); // Fan speed option
                    moduleView.displayPreferenceValue = moduleView.CalculateDisplayPreferenceValue();
                    moduleView.OnPropertyChanged("DisplayPreferenceValue");
                }
                else if (this.Id == (uint)PreferenceInfoType.ProtectedPresetEnabledForSunnataFanControl)
                {
                   // The shared helper refreshes the global PRD fan speed view.
                   EnableProtectedPresetForSunnataFanControl();
                }
                else if (this.Id == (uint)PreferenceInfoType.ProtectedPresetEnabledForDartDimmer) // ProtectedPresetEnabled
                {
                    // The PRD protected preset value is looked up in the RFDarterDimmers group.
                    var moduleView = ModelViewCache.GetModelView<GlobalPreferenceModelView>(PreferenceGroup.Fetch(PreferenceEnumerations.PreferenceGroupType.RFDarterDimmers.Code).ChildGlobalPreference.First(preference => preference.Id == (uint)PreferenceInfoType.ProtectedPresetLevelForDartDimmer)); // present value percentage
                    moduleView.displayPreferenceValue = moduleView.CalculateDisplayPreferenceValue();
                    moduleView.OnPropertyChanged("DisplayPreferenceValue");
                }
            }            
            // Raises the notification and runs the base mirroring of raw and display values for
            // this preference.
            base.OnPropertyChanged(propertyName);
        }
    }
}
