/*
 * Shows the circuit selector panel preference category and keeps the project's circuit selector
 * panel flag in step with it. Initialize and the project loaded handler fetch the category, then
 * walk the global and the current project preference collections. For each project-preference item
 * they attach a change listener and copy the matching item's value onto the project. When an
 * item's PreferenceValue later changes, the listener refreshes its display value, updates the
 * project flag and publishes a communication event for other screens. Project loaded and closed
 * events keep ProjectExists current, and a settings import re-walks only the global collections.
 */
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// View Model class for Project <see cref="Circuit Selector Panel" />
    /// </summary>
    public class CircuitSelectorPanelPreferencesViewModel : ViewModelBase
    {
        /// <summary>
        /// Id of the circuit selector panel enabled preference
        /// </summary>
        private const uint CircuitSelectorPanelEnabledPreferenceId = 509u;

        /// <summary>
        /// Property that holds the preferences category model view of circuit selector panel support category
        /// </summary>
        private PreferencesCategoryModelView circuitSelectorPanelSupportCategory;

        /// <summary>
        /// Holds a boolean value indicating whether project exists or not.
        /// </summary>
        private bool projectExists;


        /// <summary>
        /// Property that holds the preferences category model view of circuit selector panel support category
        /// </summary>
        public PreferencesCategoryModelView CircuitSelectorPanelSupportPreferenceCategory
        {
            get
            {
                return circuitSelectorPanelSupportCategory;
            }
            private set
            {
                circuitSelectorPanelSupportCategory = value;
                // Notifies on every assignment, even when the same category instance is set again.
                // Each project load therefore makes the view rebind.
                OnPropertyChanged("CircuitSelectorPanelSupportPreferenceCategory");
            }
        }

        /// <summary>
        /// Data bound property that returns the Boolean value indicating whether project exists or not.
        /// </summary>
        public bool ProjectExists
        {
            get
            {
                return projectExists;
            }
            set
            {
                // Notifies only on an actual change, so repeated loads or closes do not notify
                // again.
                if (this.projectExists != value)
                {
                    this.projectExists = value;
                    OnPropertyChanged("ProjectExists");
                }

            }
        }


        /// <summary>
        /// Initialize event for the view model
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            //retrieve the pref category for Circuit Selector Panel Support
            CircuitSelectorPanelSupportPreferenceCategory = PreferencesCategoryModelView.GetCategoryModelViewById((uint)Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.PreferenceCategoryType.CircuitSelectorPanel.Code);

            //Initialize Global Project Preferences
            InitializeDisplayPreferenceValues(Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.Global);


            //Load preferences from project
            if (!ProjectModelView.IsProjectNull)
            {
                //Initialize Current Project Preferences
                InitializeDisplayPreferenceValues(Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.Project);
                // Global values are processed before project values. When both collections hold
                // the panel preference, the project's value is the one left on the project flag.
                ProjectExists = true;
            }

        }


        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            //Trigger it whenever the project settings are imported
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnProjectSettingsChanged,
                QuantumResiUICommunicationType.ProjectSettingsImported);
            // Every project load re-walks the preferences, replacing values left over from a
            // project that was open earlier.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectLoaded,
                UICommunicationType.ProjectLoaded);
            // Only close events raised in the application context clear ProjectExists.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectClosed,
                UICommunicationType.CloseProject, args => args.UIContext == UIContext.Application);
        }

        /// <summary>
        /// Method which process all the preferences for its current type of either project or global, to 
        /// display its value in the UI properties.
        /// </summary>
        /// <param name="preferenceType">Preference type to process i.e. Either <see cref="InfoObjects.ReferenceInfo.PreferenceTypes.Global" /> 
        /// or <see cref="InfoObjects.ReferenceInfo.PreferenceTypes.Project" /></param>
        private void InitializeDisplayPreferenceValues(Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes preferenceType)
        {
            // Both branches walk the same groups and differ only in which collection they pass.
            // Any other preference type does nothing.
            if (preferenceType == Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.Global)
            {
                foreach (PreferencesGroupModelView group in CircuitSelectorPanelSupportPreferenceCategory.GroupsCollection)
                {
                    InitializePreferenceCollection(group.GlobalPreferencesCollection);
                }
            }
            else if (preferenceType == InfoObjects.ReferenceInfo.PreferenceTypes.Project)
            {
                foreach (PreferencesGroupModelView group in CircuitSelectorPanelSupportPreferenceCategory.GroupsCollection)
                {
                    InitializePreferenceCollection(group.CurrentPreferencesCollection);

                }

            }
        }

        /// <summary>
        /// Method which will process all the preferences for the current preference collection.
        /// </summary>
        /// <param name="preferenceCollection">List of preferences <see cref="PreferenceModelViewBase" /> in group</param>
        private void InitializePreferenceCollection(List<PreferenceModelViewBase> preferenceCollection)
        {
            // Items that are not ProjectPreferenceModelView are skipped entirely: they get no
            // listener and never touch the project flag.
            foreach (PreferenceModelViewBase preferenceModelView in preferenceCollection)
            {
                if (preferenceModelView is ProjectPreferenceModelView)
                {
                    // Removing before adding keeps a single listener per item, even though this
                    // runs on every Initialize, project load and settings import. Without it each
                    // pass would stack another handler, and one value change would publish the
                    // event once per handler.
                    RemovePropertyChangeListener(preferenceModelView, PreferenceModelView_PropertyChanged);
                    AddPropertyChangeListener(preferenceModelView, PreferenceModelView_PropertyChanged);
                    // Runs for both the global and the project collections, so the project flag
                    // ends up holding the value of whichever matching item was processed last.
                    ToggleCircuitSelectorPanelPreference((ProjectPreferenceModelView)preferenceModelView);
                }
            }
        }

        /// <summary>
        /// Method which will be fired whenever preference model view as property changed e.g. value changed
        /// or preference selected changed
        /// </summary>
        /// <param name="e">Event args</param>
        private void PreferenceModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            //Check whether property changed is preference value or not
            if (e.Value.PropertyName == "PreferenceValue")
            {
                // Only PreferenceValue changes reach here. A sender that is not a
                // ProjectPreferenceModelView is ignored by the null check below.
                ProjectPreferenceModelView preferenceModelView = e.Sender as ProjectPreferenceModelView;
                if (preferenceModelView != null)
                {
                    //To update the display value
                    preferenceModelView.DisplayPreferenceValue = preferenceModelView.PreferenceValue;
                    // The project flag is updated before the event is built, because the published
                    // value is read back from the project rather than from the preference.
                    ToggleCircuitSelectorPanelPreference(preferenceModelView);

                    // For the panel preference the event carries the panel communication type and
                    // the project's flag. For any other id both the type and the value come back
                    // null, and the event is still published.
                    var communicationEventArgs = new UICommunicationEventArgs(this.UIContext,
                        GetUICommunicationType(preferenceModelView), GetProjectPreferenceValue(preferenceModelView));
                    EventMessenger.PublishUICommunicationEvent(communicationEventArgs);
                }
            }
        }

        /// <summary>
        /// Action method that occurs on project loaded
        /// </summary>
        /// <param name="eventArgs">UIEventArgs</param>
        private void OnProjectLoaded(UIEventArgs eventArgs)
        {
            //Refreshing the project when the project loads so that when a new project is loaded while the preference 
            //manager is opened, the check boxes do not retain the last project loaded preferences
            CircuitSelectorPanelSupportPreferenceCategory = PreferencesCategoryModelView.GetCategoryModelViewById((uint)Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.PreferenceCategoryType.CircuitSelectorPanel.Code);
            // Runs global values first and project values second, in the same order as Initialize,
            // so the project's value wins for the panel flag.
            InitializeDisplayPreferenceValues(Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.Global);
            //Load preferences from project
            InitializeDisplayPreferenceValues(Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.Project);
            // Set unconditionally here, without the IsProjectNull check that Initialize makes.
            ProjectExists = true;
        }

        /// <summary>
        ///  Action method that occurs when project is closed 
        /// </summary>
        /// <param name="args">UI event args</param>
        private void OnProjectClosed(UICommunicationEventArgs args)
        {
            // Only the flag changes. The category and the project-preference listeners stay as
            // they were.
            ProjectExists = false;
        }

        /// <summary>
        /// Action method that occurs on the project settings changed
        /// </summary>
        /// <param name="uiEventArgs">UIEventArgs</param>
        private void OnProjectSettingsChanged(UIEventArgs uiEventArgs)
        {
            // Re-walks only the global collections, which re-attaches their listeners and
            // reapplies any matching global item to the project flag. Project collections are left
            // untouched.
            InitializeDisplayPreferenceValues(Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.Global);
        }

        /// <summary>
        /// Toggles the Circuit selector panel preference for the current project based on the preference value
        /// </summary>
        /// <param name="preferenceModelView">Preference Model View</param>
        private static void ToggleCircuitSelectorPanelPreference(ProjectPreferenceModelView preferenceModelView)
        {
            // Any other id leaves the project unchanged. For the matching id the value must be a
            // boolean, or the cast throws InvalidCastException.
            if (preferenceModelView.Id == CircuitSelectorPanelEnabledPreferenceId)
            {
                ProjectModelView.GetInstance.IsCircuitSelectorPanelEnabled = (bool)preferenceModelView.PreferenceValue;
            }
        }

        /// <summary>
        /// Used to find the UI communication type for the passed in Preference Model view
        /// </summary>
        /// <param name="preferenceModelView">Preference Model View</param>
        /// <returns>UI Communication type</returns>
        private static UICommunicationType GetUICommunicationType(ProjectPreferenceModelView preferenceModelView)
        {
            // Maps only the panel preference id; every other preference gets null.
            if (preferenceModelView.Id == CircuitSelectorPanelEnabledPreferenceId)
            {
                return QuantumResiUICommunicationType.CircuitSelectorPanel;
            }
            return null;
        }

        /// <summary>
        /// Used to retrieve the Project preference value to be sent in the event for the passed in preference
        /// </summary>
        /// <param name="preferenceModelView">Project preference Model view</param>
        /// <returns>preference value</returns>
        private static object GetProjectPreferenceValue(ProjectPreferenceModelView preferenceModelView)
        {
            if (preferenceModelView.Id == CircuitSelectorPanelEnabledPreferenceId)
            {
                // Reads the project flag rather than the preference, so the event reports the
                // value that ToggleCircuitSelectorPanelPreference has just written.
                return ProjectModelView.GetInstance.IsCircuitSelectorPanelEnabled;
            }
            return null;
        }

    }
}
