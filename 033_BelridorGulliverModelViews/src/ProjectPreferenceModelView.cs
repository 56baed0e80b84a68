/*
 * Project-preference model view that mirrors the global one. When a project enabling switch's
 * stored value changes, it recomputes the display of the dependent project preference. Dependent
 * views are found in ModelViewCache among each group's project children, and are refreshed by
 * assigning the field and raising DisplayPreferenceValue. The Sunnata fan switch is the exception:
 * it goes through the shared base helper, which refreshes the global fan speed view instead. The
 * base handler runs last for this view itself.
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
    /// <summary>
    /// This class represents Preference Model View Object for Project Preferences
    /// </summary>
    public class ProjectPreferenceModelView : PreferenceModelViewBase
    {
        /// <summary>
        /// Without a delegate, ValueSource stays null.
        /// </summary>
        public ProjectPreferenceModelView() { }

        /// <summary>
        /// The delegate becomes the list source behind ValueSource.
        /// </summary>
        public ProjectPreferenceModelView(Func<ICollection> valueSourceGeneratorDelegate)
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
                    // InvalidOperationException if the group has no project night light intensity
                    // preference.
                    var moduleView = ModelViewCache.GetModelView<ProjectPreferenceModelView>(PreferenceGroup.Fetch(5).ChildProjectPreference.First(preference => preference.Id == (uint)PreferenceInfoType.PreferenceInfo_NightLightIntensity)); // present value percentage
                    moduleView.displayPreferenceValue = moduleView.CalculateDisplayPreferenceValue();
                    moduleView.OnPropertyChanged("DisplayPreferenceValue");
                }
                else if (this.Id == (uint)PreferenceInfoType.GrafikTHybridKeypadProtectedPresetEnabled)
                {
                    // The QRESI protected preset value is looked up among the GrafikTHybridKeypads
                    // group's project children.
                    var moduleView = ModelViewCache.GetModelView<ProjectPreferenceModelView>(PreferenceGroup.Fetch(PreferenceEnumerations.PreferenceGroupType.GrafikTHybridKeypads.Code).ChildProjectPreference.First(preference => preference.Id == (uint)PreferenceInfoType.GrafikTHybridKeypadProtectedPresetLevel)); // present value percentage
                    moduleView.displayPreferenceValue = moduleView.CalculateDisplayPreferenceValue();
                    moduleView.OnPropertyChanged("DisplayPreferenceValue");
                }
                else if (this.Id == (uint)PreferenceInfoType.PreferenceInfo_VentilationFan)
                {
                    // A ventilation fan change recomputes the project fan speed option in group 5.
                    var moduleView = ModelViewCache.GetModelView<ProjectPreferenceModelView>(PreferenceGroup.Fetch(5).ChildProjectPreference.First(preference => preference.Id == (uint)PreferenceInfoType.PreferenceInfo_FanSpeedOption)); // Fan speed option
                    moduleView.displayPreferenceValue = moduleView.CalculateDisplayPreferenceValue();
                    moduleView.OnPropertyChanged("DisplayPreferenceValue");
                }
                else if (this.Id == (uint)PreferenceInfoType.ProtectedPresetEnabledForSunnataFanControl)
                {
                    // The shared helper always refreshes the global PRD fan speed view, not a
                    // project one.
                    EnableProtectedPresetForSunnataFanControl();
                }
                else if (this.Id == (uint)PreferenceInfoType.ProtectedPresetEnabledForDartDimmer) // ProtectedPresetEnabled
                {
                    // The PRD protected preset value is looked up among the RFDarterDimmers
                    // group's project children.
                    var moduleView = ModelViewCache.GetModelView<ProjectPreferenceModelView>(PreferenceGroup.Fetch(PreferenceEnumerations.PreferenceGroupType.RFDarterDimmers.Code).ChildProjectPreference.First(preference => preference.Id == (uint)PreferenceInfoType.ProtectedPresetLevelForDartDimmer)); // present value percentage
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
