/*
 * Shows the hospitality preference category and reacts to edits. Library values are prepared at
 * initialization, and project values are prepared whenever a project exists. The toggle command
 * writes user changes into DisplayPreferenceValue, with a consent prompt for one preference.
 * Listeners on project preferences then push the hospitality-device flag onto the current project
 * and publish a communication event. Project load rebuilds everything, settings import refreshes
 * only library values, and an application-level project close clears ProjectExists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Preferences;


namespace Belridor.Gulliver.QuantumResi.ProjectSetting;

public class HospitalityPreferencesViewModel : ViewModelBase
{
	private PreferencesCategoryModelView hospitalityPreferenceCategory;
	/// <summary>
	/// True once project preferences have been prepared; cleared when the application's project
	/// closes.
	/// </summary>
	private bool projectExists;

	public PreferencesCategoryModelView HospitalityPreferenceCategory
	{
		get
		{
			return hospitalityPreferenceCategory;
		}
		private set
		{
			hospitalityPreferenceCategory = value;
			OnPropertyChanged("HospitalityPreferenceCategory");
		}
	}
	public bool ProjectExists
	{
		get
		{
			return projectExists;
		}
		set
		{
			if (projectExists != value)
			{
				projectExists = value;
				OnPropertyChanged("ProjectExists");
			}
		}
	}
	public ICommand PreferenceValueModifiedCommand { get; private set; }

	protected override void ConfigureCommands()
	{
		base.ConfigureCommands();
		// The command parameter must be a List<object> holding the new bool at index 0 and the
		// preference at index 1, the layout PreferenceValueModified reads.
		PreferenceValueModifiedCommand = new DelegateCommand<object> ( PreferenceValueModified, CanExecutePreferenceValue );
	}

	public override void Initialize()
	{
		base.Initialize();
		// The category is fetched fresh by the hospitality category code; library values are
		// always prepared, project values only when a project is open.
		HospitalityPreferenceCategory = PreferencesCategoryModelView.GetCategoryModelViewById((uint)PreferenceEnumerations.PreferenceCategoryType.Hospitality.Code);
		InitializeDisplayPreferenceValues(PreferenceTypes.Library);

		if (!ProjectModelView.IsProjectNull)
		{
			InitializeDisplayPreferenceValues(PreferenceTypes.Project);
			ProjectExists = true;
		}
	}

	protected override void ConfigureEventSubscriptions()
	{
		base.ConfigureEventSubscriptions();

		SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectSettingsChanged, 
			QuantumResiUICommunicationType.ProjectSettingsImported);
		SubscribeToUICommunicationEvent<UICommunicationEvent> ( OnProjectLoaded , UICommunicationType.ProjectLoaded );
		// Close events are taken only from the application context; closes raised in other UI
		// contexts are ignored.
		SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectClosed, UICommunicationType.CloseProject, args => args.UIContext == UIContext.Application);
	}

	private void InitializeDisplayPreferenceValues(PreferenceTypes preferenceType)
	{
		if (preferenceType == PreferenceTypes.Library)
		{
			foreach (PreferencesGroupModelView preferenceGroup in HospitalityPreferenceCategory.GroupsCollection)
			{
				InitializePreferenceCollection(preferenceGroup.GlobalPreferencesCollection);
			}
		}
		else if (preferenceType == PreferenceTypes.Project)
		{
			foreach (PreferencesGroupModelView preferenceGroup in HospitalityPreferenceCategory.GroupsCollection)
			{
				InitializePreferenceCollection(preferenceGroup.CurrentPreferencesCollection);
			}
		}
	}

	private void InitializePreferenceCollection(List<PreferenceModelViewBase> preferenceCollection)
	{
		foreach(PreferenceModelViewBase preferenceBase in preferenceCollection)
		{
			// Every preference gets its display value recomputed, but only project preferences get
			// a listener and push their value to the project.
			preferenceBase.DisplayPreferenceValue = preferenceBase.CalculateDisplayPreferenceValue();
			if (preferenceBase is ProjectPreferenceModelView projectPreference)
			{
				// Removing before adding keeps a single listener per preference, because this runs
				// again on every project load.
				RemovePropertyChangeListener(preferenceBase, PreferenceModelView_PropertyChanged);
				AddPropertyChangeListener(preferenceBase, PreferenceModelView_PropertyChanged);
				SetPreferenceValue(projectPreference);
			}
		}
	}

	private void PreferenceModelView_PropertyChanged(PropertyChangeEventArgs e)
	{
		if (e.Value.PropertyName == "PreferenceValue" && (e.Sender is ProjectPreferenceModelView projectPreferenceModelView))
		{
			projectPreferenceModelView.DisplayPreferenceValue = projectPreferenceModelView.PreferenceValue;
			SetPreferenceValue(projectPreferenceModelView);

			// The payload is read back from ProjectModelView after SetPreferenceValue, so it
			// carries the flag as stored; for any Id other than 629, both the type and the payload
			// are null.
			UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(base.UIContext, GetUICommunicationType(projectPreferenceModelView),
				GetProjectPreferenceValue(projectPreferenceModelView));
			EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);
		}
	}

	private void OnProjectLoaded ( UIEventArgs eventArgs )
	{
		// Rebuilds the category object and prepares both value sets, without the IsProjectNull
		// check that Initialize makes.
		HospitalityPreferenceCategory = PreferencesCategoryModelView.GetCategoryModelViewById ( (uint)PreferenceEnumerations.PreferenceCategoryType.Hospitality.Code );
		InitializeDisplayPreferenceValues ( PreferenceTypes.Library );
		InitializeDisplayPreferenceValues ( PreferenceTypes.Project );
		ProjectExists = true;
	}

	private void OnProjectClosed(UICommunicationEventArgs args)
	{
		ProjectExists = false;
	}

	private void OnProjectSettingsChanged(UIEventArgs uiEventArgs)
	{
		// An import refreshes library display values only; project values and their listeners stay
		// as they are.
		InitializeDisplayPreferenceValues(PreferenceTypes.Library);
	}

	private static void SetPreferenceValue(ProjectPreferenceModelView preferenceModelView)
	{
		// Only preference 629 maps to project state, and its display value must be a boxed bool or
		// the cast throws. The flag is written only when it differs, so re-initializing with the
		// same value leaves the project untouched.
		if (preferenceModelView.Id == 629u)
		{
			bool hospitalityDevicesFeatureValue = (bool)preferenceModelView.DisplayPreferenceValue;
			if (ProjectModelView.GetInstance.IsHospitalityDevicesFeatureEnabled != hospitalityDevicesFeatureValue)
			{
				ProjectModelView.GetInstance.IsHospitalityDevicesFeatureEnabled = hospitalityDevicesFeatureValue;
			}
		}
	}

	private static UICommunicationType GetUICommunicationType(ProjectPreferenceModelView preferenceModelView)
	{
		if (preferenceModelView.Id == 629u)
		{
			return QuantumResiUICommunicationType.ToggleHospitalityDeviceSupport;
		}
		return null;
	}

	private static object GetProjectPreferenceValue(ProjectPreferenceModelView preferenceModelView)
	{
		if (preferenceModelView.Id == 629u)
		{
			return ProjectModelView.GetInstance.IsHospitalityDevicesFeatureEnabled;
		}
		return null;
	}

	private bool CanExecutePreferenceValue(object parameters)
	{
		// For a List<object>, every element must be non-null, so an empty list passes; any other
		// parameter only needs to be non-null.
		bool canCommandExeute = false;
		List<object> param = parameters as List<object>;
		if (param == null)
		{
			canCommandExeute = parameters != null;
		}
		else
		{
			canCommandExeute = param.All(parameter => parameter != null);
		}
		return canCommandExeute;
	}
	private void PreferenceValueModified(object parameters)
	{
		var paramCollection = parameters as List<object>;
		// Relies on the layout checked by CanExecutePreferenceValue: index 0 is a boxed bool and
		// index 1 is the preference.
		var items = paramCollection[1] as PreferenceModelViewBase;
		bool value = (bool)paramCollection[0];

		bool updateValue = true;

		// Preference 638 asks for consent only when it is being turned on; turning it off goes
		// straight through.
		if (items.Id == 638u)
		{
			if (value)
			{
				if (MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CabinetAmpsTailoredMigrationConsentDialogText), CustomDialogIcons.Information, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CabinetAmpsTailoredMigrationConsentDialogTitle)) == CustomDialogResults.Cancel)
				{
					updateValue = false;
					// On Cancel the value stays unchanged, and a change notification makes
					// bindings re-read DisplayPreferenceValue so the toggle snaps back.
					items.OnPropertyChanged("DisplayPreferenceValue");
				}
			}
		}

		if (updateValue)
		{
			items.DisplayPreferenceValue = value;
		}	
	}
}
