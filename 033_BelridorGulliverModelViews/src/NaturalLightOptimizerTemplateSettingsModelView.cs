/*
 * Lets the UI edit an area template's default stage levels, tilt flag and override choice. It uses
 * the same times-100 integer storage and 65280 pass-through as the show view model.
 * InitializeMyself caches the typed settings object and the list of override choices, so every
 * property depends on it having run first. Unlike the show, the level setters apply no range
 * check, and nothing here pushes values into preset assignments.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;



namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// ModelView class that encapsulates logic & properties related to a NaturalLightOptimizerTemplateSettings.
    /// This class encapsulates common logic and properties that are edited by the user in the GUI.
    /// </summary>
    public class NaturalLightOptimizerTemplateSettingsModelView : DomainObjectModelViewBase, IParentModelViewType<AreaTemplateModelView, AreaTemplate>
    {
        /// <summary>
        /// Null until InitializeMyself sets it, so reading any property before then throws.
        /// </summary>
        internal NaturalLightOptimizerTemplateSettings NaturalLightOptimizerTemplateSettings { get; private set; }

        /// <summary>
        /// Fadefighter Lift percent level setting.
        /// </summary>
        public double FadefighterLiftLevel
        {
            // A stored 2500 reads as 25, and 65280 is returned unscaled.
            get => ConvertNLOShowLevelToPresetLevel(NaturalLightOptimizerTemplateSettings.FadefighterLiftLevel);
            set
            {
                // Only the equality check guards the write. There is no range check, so 150 would
                // be stored as 15000.
                if (FadefighterLiftLevel != value)
                {
                    NaturalLightOptimizerTemplateSettings.FadefighterLiftLevel = ConvertPresetLevelToNLOShowLevel(value);
                    OnPropertyChanged(nameof(FadefighterLiftLevel));
                }
            }
        }

        /// <summary>
        /// Fadefighter Tilt percent level setting.
        /// </summary>
        public double FadefighterTiltLevel
        {
            // Uses the same conversion and unchecked range as the lift level. A stored 7525 reads
            // as 75.25.
            get => ConvertNLOShowLevelToPresetLevel(NaturalLightOptimizerTemplateSettings.FadefighterTiltLevel);
            set
            {
                if (FadefighterTiltLevel != value)
                {
                    NaturalLightOptimizerTemplateSettings.FadefighterTiltLevel = ConvertPresetLevelToNLOShowLevel(value);
                    OnPropertyChanged(nameof(FadefighterTiltLevel));
                }
            }
        }

        /// <summary>
        /// View Lift percent level setting.
        /// </summary>
        public double ViewLiftLevel
        {
            get => ConvertNLOShowLevelToPresetLevel(NaturalLightOptimizerTemplateSettings.ViewLiftLevel);
            set
            {
                // Re-entering the value currently shown after rounding causes no write and no
                // event.
                if (ViewLiftLevel != value)
                {
                    NaturalLightOptimizerTemplateSettings.ViewLiftLevel = ConvertPresetLevelToNLOShowLevel(value);
                    OnPropertyChanged(nameof(ViewLiftLevel));
                }
            }
        }

        /// <summary>
        /// View Tilt percent level setting.
        /// </summary>
        public double ViewTiltLevel
        {
            get => ConvertNLOShowLevelToPresetLevel(NaturalLightOptimizerTemplateSettings.ViewTiltLevel);
            set
            {
                if (ViewTiltLevel != value)
                {
                    NaturalLightOptimizerTemplateSettings.ViewTiltLevel = ConvertPresetLevelToNLOShowLevel(value);
                    OnPropertyChanged(nameof(ViewTiltLevel));
                }
            }
        }

        /// <summary>
        /// Privacy Lift percent level setting.
        /// </summary>
        public double PrivacyLiftLevel
        {
            get => ConvertNLOShowLevelToPresetLevel(NaturalLightOptimizerTemplateSettings.PrivacyLiftLevel);
            set
            {
                // Like the other level setters, this one accepts any value and stores it times
                // 100, rounded.
                if (PrivacyLiftLevel != value)
                {
                    NaturalLightOptimizerTemplateSettings.PrivacyLiftLevel = ConvertPresetLevelToNLOShowLevel(value);
                    OnPropertyChanged(nameof(PrivacyLiftLevel));
                }
            }
        }

        /// <summary>
        /// Privacy Tilt percent level setting.
        /// </summary>
        public double PrivacyTiltLevel
        {
            get => ConvertNLOShowLevelToPresetLevel(NaturalLightOptimizerTemplateSettings.PrivacyTiltLevel);
            set
            {
                if (PrivacyTiltLevel != value)
                {
                    NaturalLightOptimizerTemplateSettings.PrivacyTiltLevel = ConvertPresetLevelToNLOShowLevel(value);
                    OnPropertyChanged(nameof(PrivacyTiltLevel));
                }
            }
        }

        /// <summary>
        /// If the Natural Light Optimizer Template supports tilt.
        /// </summary>
        public bool NLOTemplateSupportsTilt
        {
            get => NaturalLightOptimizerTemplateSettings.NLOTemplateSupportsTilt;
            set
            {
                // The change is raised only when the flag actually changes.
                if(NLOTemplateSupportsTilt != value)
                {
                    NaturalLightOptimizerTemplateSettings.NLOTemplateSupportsTilt = value;
                    OnPropertyChanged(nameof(NLOTemplateSupportsTilt));
                }
            }
        }

        /// <summary>
        /// Template Natural Light Optimizer Template Override list.
        /// </summary>
        public IEnumerable<NaturalLightOptimizerTemplateOverride> AllNaturalLightOptimizerTemplateOverrides { get; private set; }

        /// <summary>
        /// Backing method for NaturalLightOptimizerTemplateSettings.NLOTemplateOverride property.
        /// </summary>
        public NaturalLightOptimizerTemplateOverride SelectedNaturalLightOptimizerTemplateOverride
        {
            // Reads and writes the settings directly with no equality check and no change event.
            get => NaturalLightOptimizerTemplateSettings.NLOTemplateOverride;
            set => NaturalLightOptimizerTemplateSettings.NLOTemplateOverride = value;
        }

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // Base initialization runs before DomainObject is read and cast.
            base.InitializeMyself(domainObject);
            NaturalLightOptimizerTemplateSettings = (NaturalLightOptimizerTemplateSettings)DomainObject;
            // Lists every value of the enum as the choices for the override selector.
            AllNaturalLightOptimizerTemplateOverrides = Enum.GetValues<NaturalLightOptimizerTemplateOverride>();
        }

        /// <summary>
        /// Static copies of the show view model's conversions that share its MaxLevelValue of 100.
        /// </summary>
        private static double ConvertNLOShowLevelToPresetLevel(int level)
            {
            return level == 65280 ? level : Math.Round(level / NaturalLightOptimizerShowModelView.MaxLevelValue, 2);
        }

        private static int ConvertPresetLevelToNLOShowLevel(double value)
            {
            // The product is rounded to the nearest integer, so 12.34 is stored as 1234.
            return (int)(value == 65280d ? value : Math.Round(value * NaturalLightOptimizerShowModelView.MaxLevelValue));
        }
    }
}
