/*
 * Drives the programming preferences screen: it loads the Programming preference category and
 * converts each preference's stored value into the value the screen shows. Edits come back through
 * PreferenceValueModifiedCommand and are converted to stored values. Global preferences are always
 * loaded; project preferences load only when a project is open. ProjectExists tracks that state so
 * IsNightlightSupportable can gate the nightlight section. After Initialize, project load, project
 * close and settings import events keep the screen current.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    public class ProgrammingPreferencesViewModel : ViewModelBase
    {
        private PreferencesCategoryModelView programmingPrefernceCategory;
        /// <summary>
        /// Starts false; Initialize or a project load sets it true, and a project close sets it
        /// false.
        /// </summary>
        private bool projectExists;

        /// <summary>
        /// Programming PreferenceCategory.
        /// </summary>
        public PreferencesCategoryModelView ProgrammingPreferenceCategory
        {
            get { return programmingPrefernceCategory; }
            private set
            {
                programmingPrefernceCategory = value;
                OnPropertyChanged("ProgrammingPreferenceCategory");
            }
        }

        /// <summary>
        /// Is Project Exists.
        /// </summary>
        public bool ProjectExists
        {
            get { return projectExists; }
            set
            {
                // The guard means repeated load or close events raise nothing when the state is
                // unchanged.
                if (projectExists != value)
                {
                    projectExists = value;
                    OnPropertyChanged("ProjectExists");
                    // Raising IsNightlightSupportable property change event here
                    // as the IsNightlightSupportable property will change
                    // dependent on the value of ProjectExists property.
                    OnPropertyChanged("IsNightlightSupportable");
                }
            }
        }

        /// <summary>
        /// Is Nightlight Supportable. 
        /// </summary>
        public bool IsNightlightSupportable
        {
            get
            {
                // True only with a project open and a product type other than those excluded here;
                // with no backing field, it relies on the ProjectExists setter to raise its
                // change.
                if (ProjectExists &&
                    !(GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()))
                {
                    //If not QuantumResi or RadioRA3 then Nightlight is supportable. 
                    return true;
                }
                return false;
            }
        }

        public ICommand PreferenceValueModifiedCommand { get; private set; }

        #region BaseProperties and Methods

        /// <summary>
        /// Intialize Programming Preference Category.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The category must be fetched before InitializeDisplayPreferenceValues, which
            // iterates the field set here.
            ProgrammingPreferenceCategory = PreferencesCategoryModelView.GetCategoryModelViewById((uint)PreferenceEnumerations.PreferenceCategoryType.Programming.Code);
            InitializeDisplayPreferenceValues(PreferenceTypes.Global);

            if (!ProjectModelView.IsProjectNull)
            {
                InitializeDisplayPreferenceValues(PreferenceTypes.Current);
                ProjectExists = true;
            }
        }

        /// <summary>
        /// Initializes the current plan preference Display values based on their Configured values.
        /// </summary>
        private void InitializeDisplayPreferenceValues(PreferenceTypes preferenceType)
        {
            // Each group carries separate global and current collections; the argument picks which
            // one is converted, and any other PreferenceTypes value converts nothing.
            if (preferenceType == PreferenceTypes.Global)
            {
                foreach (var preferenceGroup in programmingPrefernceCategory.GroupsCollection)
                {
                    InitializePreferenceCollection(((PreferencesGroupModelView)preferenceGroup).GlobalPreferencesCollection);
                }
            }
            else if (preferenceType == PreferenceTypes.Current)
            {
                foreach (var preferenceGroup in programmingPrefernceCategory.GroupsCollection)
                {
                    InitializePreferenceCollection(((PreferencesGroupModelView)preferenceGroup).CurrentPreferencesCollection);
                }
            }
        }

        /// <summary>
        /// Initializes the Collection of Preference Display values based on the configured Preferences.
        /// </summary>
        /// <param name="preferenceCollection"></param>
        private static void InitializePreferenceCollection(List<PreferenceModelViewBase> preferenceCollection)
        {
            // Works in place: only DisplayPreferenceValue is changed, plus
            // IsDisplayPreferenceValueManipulated for unlisted types.
            foreach (PreferenceModelViewBase preference in preferenceCollection)
            {
                switch ((PreferenceInfoType)preference.Id)
                {
                    case PreferenceInfoType.Greenmode:
                        // Greenmode stores an index into ValueSource as text; it is parsed with
                        // the current culture and used to pick the float shown. For example, a
                        // stored 2 shows the third entry of ValueSource. An index outside the list
                        // makes ElementAt throw.
                        float[] greenModeValues = new float[preference.ValueSource.Count];
                        preference.ValueSource.CopyTo(greenModeValues, 0);
                        preference.DisplayPreferenceValue = greenModeValues.ElementAt(int.Parse(preference.PreferenceValue.ToString(), I18NManager.CurrentCulture.NumberFormat));
                        break;
                    case PreferenceInfoType.HoldRaiseLowerRate:
                    case PreferenceInfoType.TapRaiseLowerRate:
                        // Rates are stored in quarter units, so a stored 6 is shown as 1.5.
                        preference.DisplayPreferenceValue = 0.25 * (int)preference.PreferenceValue;
                        break;
                    case PreferenceInfoType.MaxDimPercent:
                        // Shown as the string of the stored integer.
                        preference.DisplayPreferenceValue = ((int)preference.PreferenceValue).ToString();
                        break;
                    case PreferenceInfoType.RaiseLoweringWhilePressing:
                        // Shown as a checkbox value: Raise is true, and any other held-button
                        // action is false.
                        if (((HeldButtonActionType)preference.PreferenceValue) == HeldButtonActionType.Raise)
                        {
                            preference.DisplayPreferenceValue = true;
                        }
                        else
                        {
                            preference.DisplayPreferenceValue = false;
                        }
                        break;
                    default:
                        // Shown as stored; only this case clears
                        // IsDisplayPreferenceValueManipulated.
                        preference.DisplayPreferenceValue = preference.PreferenceValue;
                        preference.IsDisplayPreferenceValueManipulated = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Configure Commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // Builds PreferenceValueModifiedCommand below, whose execution is gated by
            // CanExecutePreferenceValue on the same parameter.
            base.ConfigureCommands();

            //Modify Preference Value Command
            PreferenceValueModifiedCommand = new DelegateCommand<object>(PreferenceValueModified, CanExecutePreferenceValue);
        }

        /// <summary>
        /// Configures Event Subscriptions
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Project load reruns the full initialization, close is handled only when raised for
            // the Application context, and an import refreshes only global values.
            base.ConfigureEventSubscriptions();

            //Subscribe to the Project Loaded event
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectLoaded, UICommunicationType.ProjectLoaded);

            //Subscribe to CloseProject Event
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectClosed, UICommunicationType.CloseProject, (args) => args.UIContext == UIContext.Application);

            // Subscribe to Project Settings Imported event
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectSettingsChanged, (UICommunicationType)QuantumResiUICommunicationType.ProjectSettingsImported);
        }

        /// <summary>
        /// Indicates whether the Preference Value can be modified (Can Execute).
        /// </summary>
        /// <returns></returns>
        private bool CanExecutePreferenceValue(object parameters)
        {
            // A list parameter is executable only when every element is non-null, so an empty list
            // counts as executable; any other parameter only needs to be non-null.
            bool flag = false;

            List<object> parameterList = parameters as List<object>;
            if (parameterList == null)
            {
                flag = parameters != null;
            }
            else
            {
                flag = parameterList.All(parameter => parameter != null);
            }

            return flag;
        }

        /// <summary>
        /// Executes the logic for modifying the preference value.
        /// </summary>
        private void PreferenceValueModified(object parameters)
        {
            PreferenceInfoType prefType;
            List<object> parameterList = parameters as List<object>;
            // Expects a List<object> indexed by PreferenceModelViewEventParameter, with the
            // preference at ModelView and the edited value at NewValue.
            PreferenceModelViewBase preferenceModelViewBase = parameterList[(int)PreferenceModelViewEventParameter.ModelView] as PreferenceModelViewBase;
            prefType = ((PreferenceInfoType)preferenceModelViewBase.Id);

            switch (prefType)
            {
                case PreferenceInfoType.Greenmode:
                    // Turns the chosen float back into its index with Array.IndexOf, which
                    // compares with Equals. The new value must therefore be a float equal to an
                    // entry; one that matches no entry stores -1. The chosen float itself becomes
                    // the shown value.
                    float[] greenModeValues = new float[preferenceModelViewBase.ValueSource.Count];
                    preferenceModelViewBase.ValueSource.CopyTo(greenModeValues, 0);
                    preferenceModelViewBase.PreferenceValue = (object)Array.IndexOf(greenModeValues, parameterList[(int)PreferenceModelViewEventParameter.NewValue]);
                    preferenceModelViewBase.DisplayPreferenceValue = parameterList[(int)PreferenceModelViewEventParameter.NewValue];
                    // Only a change to a project preference repopulates the shared default
                    // parameter values; a global change does not.
                    if (preferenceModelViewBase is ProjectPreferenceModelView)
                    {
                        RePopulateDefaultAssignableObjectParameterValuesDictionary();
                    }
                    break;
                case PreferenceInfoType.MaxDimPercent:
                    // The new value must be an int; it is stored as that int and shown as its
                    // string.
                    preferenceModelViewBase.DisplayPreferenceValue = ((int)parameterList[(int)PreferenceModelViewEventParameter.NewValue]).ToString();
                    preferenceModelViewBase.PreferenceValue = (int)parameterList[(int)PreferenceModelViewEventParameter.NewValue];
                    break;
                case PreferenceInfoType.RaiseLoweringWhilePressing:
                    // Inverse of the load conversion: true stores Raise, false stores Lower.
                    if ((bool)parameterList[(int)PreferenceModelViewEventParameter.NewValue])
                    {
                        preferenceModelViewBase.PreferenceValue = HeldButtonActionType.Raise;
                    }
                    else
                    {
                        preferenceModelViewBase.PreferenceValue = HeldButtonActionType.Lower;
                    }
                    preferenceModelViewBase.DisplayPreferenceValue = parameterList[(int)PreferenceModelViewEventParameter.NewValue];
                    break;
                case PreferenceInfoType.HoldRaiseLowerRate:
                case PreferenceInfoType.TapRaiseLowerRate:
                    // Inverse of the load conversion: the shown value is stored in quarter units.
                    preferenceModelViewBase.PreferenceValue = (int)Math.Round(Convert.ToDouble(parameterList[(int)PreferenceModelViewEventParameter.NewValue], I18NManager.CurrentCulture.NumberFormat) / 0.25);
                    preferenceModelViewBase.DisplayPreferenceValue = parameterList[(int)PreferenceModelViewEventParameter.NewValue];
                    break;
                default:
                    // Every other type stores and shows the new value unchanged.
                    preferenceModelViewBase.DisplayPreferenceValue = parameterList[(int)PreferenceModelViewEventParameter.NewValue];
                    preferenceModelViewBase.PreferenceValue = parameterList[(int)PreferenceModelViewEventParameter.NewValue];
                    break;
            }
        }

        /// <summary>
        /// On Project Load of the Application.
        /// </summary>
        private void OnProjectLoaded(UIEventArgs eventArgs)
        {
            // When the Project is loaded, Initialize the Programming Preferences category to initialize the Preference values from the loaded project.
            ProgrammingPreferenceCategory = PreferencesCategoryModelView.GetCategoryModelViewById((uint)PreferenceEnumerations.PreferenceCategoryType.Programming.Code);
            // Current values are initialized here without checking IsProjectNull, since this
            // handler runs on the project-loaded event.
            InitializeDisplayPreferenceValues(PreferenceTypes.Global);
            InitializeDisplayPreferenceValues(PreferenceTypes.Current);
            ProjectExists = true;
        }

        private void OnProjectClosed(UICommunicationEventArgs args)
        {
            // Preference values are left as they were; only ProjectExists changes, which also
            // raises IsNightlightSupportable.
            ProjectExists = false;
        }

        private void OnProjectSettingsChanged(UIEventArgs uiEventArgs)
        {
            //This is the only aspect of the programming preferences screen that is currently able to be imported, 
            //so we want to make sure it's reflected on this screen.
            InitializeDisplayPreferenceValues(PreferenceTypes.Global);
        }

        /// <summary>
        /// Repopulates the Default AssignableObject ParameterValue Dictionary.
        /// This needs to be done everytime the DimTop in Top is changed.
        /// </summary>
        private void RePopulateDefaultAssignableObjectParameterValuesDictionary()
        {
            // Rebuilds the dictionary held by the shared DefaultAssignableObjectValues instance.
            Singleton<DefaultAssignableObjectValues>.Instance.PopulateDefaultAssignableObjectParameterValuesDictionary();
        }

        #endregion
    }
}
