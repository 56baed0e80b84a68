/*
 * Exposes three legacy device support switches that read and write either the open project or the
 * global preferences, depending on a settings mode held in one field. Initialize sets that mode
 * when a project is open. A mode-change event from the project properties screen later replaces
 * it. Global reads and writes go through the preference manager. Project writes go to the project
 * instance and publish a UI communication event so other screens can react. Mode changes and
 * settings imports both raise property changed for all three switches, so bindings re-read them
 * under the current mode.
 */
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// View Model class for Project and Global Preferences <see cref="Legacy Support" />
    /// </summary>
    public class LegacySupportPreferenceViewModel : ViewModelBase
    {
        PreferenceManagerModelView preferenceManager = PreferenceManagerModelView.GetInstance;
        /// <summary>
        /// Decides whether each switch targets global preferences or the project. Until Initialize
        /// sets it or a mode event arrives, it holds the enum's default value.
        /// </summary>
        private ProjectSettingsMode selectedProjectSettingsMode;

        /// <summary>
        /// Returns null in global mode, so the switches never touch the project there. In any other
        /// mode it returns the shared project instance.
        /// </summary>
        private ProjectModelView Project
        {
            get
            {
                if (selectedProjectSettingsMode == ProjectSettingsMode.GlobalSettings)
                {
                    return null;
                }
                else
                {
                    return ProjectModelView.GetInstance;
                }

            }
        }
        /// <summary>
        /// In global mode it reads and writes the global preference. Otherwise it uses the project,
        /// reading false when no project is available. Only project writes publish a change event;
        /// global writes publish nothing.
        /// </summary>
        public bool IsHWIKeypadsFeatureEnabled
        {
            get
            {
                bool hwiKeypadsFeatureEnabled = false;
                
                if (selectedProjectSettingsMode == ProjectSettingsMode.GlobalSettings)
                {
                    hwiKeypadsFeatureEnabled = GetGlobalLegacyPreferenceValue(PreferenceInfoType.HWQSIlluminationKeypadsFeatureEnabled);
                }
                else if(Project != null)
                {
                    hwiKeypadsFeatureEnabled = Project.IsHWIKeypadsFeatureEnabled;
                }

                return hwiKeypadsFeatureEnabled;
            }
            set
            {
                if (selectedProjectSettingsMode == ProjectSettingsMode.GlobalSettings)
                {
                    SetGlobalPreferenceValue(PreferenceInfoType.HWQSIlluminationKeypadsFeatureEnabled, value);
                }
                else if (Project != null)
                {
                    Project.IsHWIKeypadsFeatureEnabled = value;
                    RaisePreferenceChangeEvent(value, QuantumResiUICommunicationType.ToggleHWIKeypadsSupport);
                }
            }
        }

        /// <summary>
        /// Chooses its target by testing Project for null rather than testing the mode. Global
        /// preferences are therefore used whenever Project is null, which always holds in global
        /// mode.
        /// </summary>
        public bool IsGRXAndGXIFeatureEnabled
        {
            get
            {
                bool grxAndGxiFeatureEnabled = false;
                if (Project != null)
                {
                    grxAndGxiFeatureEnabled = Project.IsGRXAndGXIFeatureEnabled;
                }
                else
                {
                    grxAndGxiFeatureEnabled = GetGlobalLegacyPreferenceValue(PreferenceInfoType.GRXAndGXIFeatureEnabled);
                }
                return grxAndGxiFeatureEnabled;
            }
            set
            {
                if (Project != null)
                {
                    Project.IsGRXAndGXIFeatureEnabled = value;
                    RaisePreferenceChangeEvent(value, QuantumResiUICommunicationType.ToggleGRXandGXISupport);
                }
                else
                {
                    SetGlobalPreferenceValue(PreferenceInfoType.GRXAndGXIFeatureEnabled, value);
                }
            }
        }

        /// <summary>
        /// Uses the same mode check as the keypads switch. It publishes a shade support toggle only
        /// for project writes.
        /// </summary>
        public bool IsQedQ96FeatureEnabled
        {
            get
            {
                bool qedQ96FeatureEnabled = false;
                if (selectedProjectSettingsMode == ProjectSettingsMode.GlobalSettings)
                {
                    qedQ96FeatureEnabled = GetGlobalLegacyPreferenceValue(PreferenceInfoType.QEDShadesQ96FeatureEnabled);
                }
                else if (Project != null)
                {
                    qedQ96FeatureEnabled = Project.IsQedQ96FeatureEnabled;
                }

                return qedQ96FeatureEnabled;
            }
            set
            {
                if (selectedProjectSettingsMode == ProjectSettingsMode.GlobalSettings)
                {
                    SetGlobalPreferenceValue(PreferenceInfoType.QEDShadesQ96FeatureEnabled, value);
                }
                else if (Project != null)
                {
                    Project.IsQedQ96FeatureEnabled = value;
                    RaisePreferenceChangeEvent(value, QuantumResiUICommunicationType.ToggleQEDShadeSupport);
                }
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // For "Current Project" mode verify if project is closed
            if (!ProjectModelView.IsProjectNull)
            {
                // When no project is open the mode is left as it was, so the switches keep
                // whatever target the field already held.
                selectedProjectSettingsMode = ProjectSettingsMode.CurrentProjectSettings;
            }

        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter accepts only events from the project properties context whose data is a
            // ProjectSettingsMode. That is what lets the handler cast the data without checking
            // it.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnProjectOptionsSettingsModeChanged,
                QuantumResiUICommunicationType.ProjectOptionsSettingsModeChanged,
                args => args.UIContext == QuantumResiUIContext.ProjectProperties && args.Data is ProjectSettingsMode);

            // An import can change stored values without any mode change, so this subscription
            // only refreshes the bindings.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnPreferencesImport,
                QuantumResiUICommunicationType.ProjectSettingsImported);
        }

        /// <summary>
        /// Action method for importing preferences
        /// </summary>
        /// <param name="uiEventArgs">EventArgs</param>
        private void OnPreferencesImport(UIEventArgs uiEventArgs)
        {
            RaiseGUIPropertyChanges();
        }

        /// <summary>
        /// Action performed when the mode has been changed
        /// </summary>
        /// <param name="uiEventArgs"></param>
        private void OnProjectOptionsSettingsModeChanged(UIEventArgs uiEventArgs)
        {
            // The cast cannot fail here, because the subscription filter has already checked the
            // data type.
            ProjectSettingsMode mode = (ProjectSettingsMode)uiEventArgs.Data;
            selectedProjectSettingsMode = mode;
            // Raising after the mode is updated makes each binding re-run its getter against the
            // new target.
            RaiseGUIPropertyChanges();
        }

        /// <summary>
        /// Method called to update display properties and raise GUI property changed events
        /// </summary>
        private void RaiseGUIPropertyChanges()
        {
            RaisePropertyChangedEvent(nameof(IsHWIKeypadsFeatureEnabled));
            RaisePropertyChangedEvent(nameof(IsQedQ96FeatureEnabled));
            RaisePropertyChangedEvent(nameof(IsGRXAndGXIFeatureEnabled));
        }

        /// <summary>
        /// Method which sets the passed in value to the Global Legacy preference with the passed in type
        /// </summary>
        /// <param name="preferenceInfoType"></param>
        /// <param name="preferenceValue"></param>
        private void SetGlobalPreferenceValue(PreferenceInfoType preferenceInfoType, bool preferenceValue)
        {
            // When the preference does not exist, the value is dropped without error and nothing
            // is written.
            if(preferenceManager.DoesPreferenceExist(preferenceInfoType))
            {
                preferenceManager.SetPreferenceValue(preferenceInfoType, 
                InfoObjects.ReferenceInfo.PreferenceTypes.Global, preferenceValue);
            }


        }

        /// <summary>
        /// Method which gets the Global Preference value for the passed in value
        /// </summary>
        /// <param name="preferenceInfoType"></param>
        /// <returns></returns>
        private bool GetGlobalLegacyPreferenceValue(PreferenceInfoType preferenceInfoType)
        {
            bool preferenceValue = false;
            PreferenceDomainObjectBase globalPreference = PreferenceManagerModelView.GetInstance.GetGlobalPreference(preferenceInfoType);
            // A missing global preference reads as false. An existing one must hold a boolean, or
            // the cast throws InvalidCastException.
            if (globalPreference != null)
            {
                preferenceValue = (bool)globalPreference.PreferenceValue;
            }

            return preferenceValue;
        }

        /// <summary>
        /// Method which raises the preference change events for the preference that are changed using the services
        /// </summary>
        /// <param name="preferenceValue"></param>
        /// <param name="communicationType"></param>
        private void RaisePreferenceChangeEvent(bool preferenceValue, UICommunicationType communicationType)
        {
            // The event carries this view model's UI context, the toggle type and the new value,
            // so listeners can tell which switch changed and to what.
            var communicationEventArgs = new UICommunicationEventArgs(this.UIContext,
                communicationType, preferenceValue);
            EventMessenger.PublishUICommunicationEvent(communicationEventArgs);
        }
    }
}
