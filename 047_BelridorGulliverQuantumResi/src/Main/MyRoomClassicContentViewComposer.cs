/*
 * Works out how a My Room project was opened, then registers only the main tabs and pop-ups that
 * mode needs. The constructor calls GetProjectOpenMode once and, for the template modes, hides
 * every other tab through SetApplicationMainTabVisibility. That method changes the shared
 * ApplicationMainTab.Values set and queues a background-priority selection event for the first tab
 * shown. Live-edit mode also queues the real-time command at the same priority, so it runs after
 * the views exist. Closing a project makes every tab visible again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class MyRoomClassicContentViewComposer : ClassicContentViewComposer
	{
		/// <summary>
		/// AthenaStyleMyRoom and Unknown have no case of their own in the constructor, so they take
		/// the default branch together with SupportFile.
		/// </summary>
		private enum myRoomXCProjectOpenMode
		{
			Unknown,
			SupportFile,     //similar to quantum, Technician opening a quantum project
			TemplateFile,    // Template file, shows Design, Program tabs
			TemplateSystemFile, // Template System files, does not show Design tab
			AthenaStyleMyRoom, // File from My Room online, is treated like Athena
			TemplateSystemLiveEditMode // Template System Files in RT mode does not show Design tab
		}

		public MyRoomClassicContentViewComposer(ClassicContentViewModel contentViewModel) : base(contentViewModel)
		{
			// The mode is read only once, here, and is not checked again for the life of this
			// composer.
			myRoomXCProjectOpenMode projMode = GetProjectOpenMode();

			switch (projMode)
			{
				case myRoomXCProjectOpenMode.TemplateFile:
					//if Template , add design viewcmposers
					AddDesignViewComposers(true);
					break;
				case myRoomXCProjectOpenMode.TemplateSystemFile:
					//if Template system, add system viewcmposers
					AddSystemViewComposers(true);
					break;
				case myRoomXCProjectOpenMode.TemplateSystemLiveEditMode:
					//if live edit of TP
					//Add design viewComposer as opening LiveEdit mode opens a copy of design project
					AddLiveEditViewComposer();
					EnterLiveEditModeInBackground();
					break;
				case myRoomXCProjectOpenMode.SupportFile:
				// All five standard tabs are registered here, and their visibility is left as it
				// was. A tab hidden earlier stays hidden until OnCloseProject resets it.
				default:
					//Quantum, Includes design, program, system
					AddDesignViewComposers();
					AddSystemViewComposers();
					break;
			}
			// This picks the first visible tab, not the first registered one. For example, after
			// TemplateSystemFile hides Design and Program, the Activate tab is selected. If no tab
			// is visible, FindIndex returns -1.
			contentViewModel.SelectedApplicationMainTabIndex = Array.FindIndex(ApplicationMainTab.Values, tab => tab.IsVisible);
		}

		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();
			EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnCloseProject, UICommunicationType.CloseProject);
		}

		private void OnCloseProject(UICommunicationEventArgs args)
		{
			// Without this reset, the default branch would inherit tabs hidden by an earlier
			// template project, because tab visibility lives in the shared
			// ApplicationMainTab.Values and not in this composer.
			foreach (ApplicationMainTab tab in ApplicationMainTab.Values)
			{
				tab.IsVisible = true;
			}
		}

		/// <summary>
		/// Method to add design viewComposers to show Design and Program tabs
		/// </summary>
		private void AddDesignViewComposers(bool setVisibility = false)
		{
			RegisterStandardDesignTab();
			RegisterStandardProgrammingTab();
			RegisterViewAsPopUp<VacationModeTimeClockEventsReportViewComposer>("VacationEventsReportWindow");
			RegisterViewAsPopUp<EngravingManagerMailDetailsViewModel, EngravingManagerMailDetailsView>("EngravingManagerEmailView");
			// The default branch passes false. Otherwise the next call, AddSystemViewComposers,
			// would hide Design and Program again, since each visibility call hides every tab not
			// in its own array.
			if (setVisibility)
				SetApplicationMainTabVisibility(new[] { ApplicationMainTab.Design, ApplicationMainTab.Program });
		}

		/// <summary>
		/// Method to add viewComposers required for live edit mode of a template project
		/// </summary>
		private void AddLiveEditViewComposer()
		{
			//Design would be disabled in the TP as we dont want to add floors/rooms in live edit mode.
			RegisterStandardProgrammingTab();
			// Only Program stays visible. This also queues the Program selection event before
			// EnterLiveEditModeInBackground queues its command at the same priority.
			SetApplicationMainTabVisibility(new[] { ApplicationMainTab.Program });
		}

		/// <summary>
		/// Method to add System viewComposers to show Activate, Transfer and Diagnostics tabs
		/// </summary>
		private void AddSystemViewComposers(bool setVisibility = false)
		{
			RegisterStandardActivateTab();
			RegisterStandardTransferTab();
			RegisterStandardDiagnosticsTab();
			if (setVisibility)
				SetApplicationMainTabVisibility(new[] { ApplicationMainTab.Activate, ApplicationMainTab.Transfer, ApplicationMainTab.Diagnostics });
		}
		/// <summary>
		/// Sets every tab to visible only if it is in tabsToBeShown, then publishes the first entry
		/// as the selected tab at Background priority, after the views are built. An empty array
		/// hides all tabs and publishes nothing.
		/// </summary>
		private void SetApplicationMainTabVisibility(ApplicationMainTab[] tabsToBeShown)
		{
			//Set Visibility True or False for all tabs
			ApplicationMainTab.Values.ForEach(tab => { tab.IsVisible = tabsToBeShown.Contains(tab); });
			//Publish Selected Tab once all views are created
			UtilityFunctions.RunOnUIThreadAsync(Dispatcher.CurrentDispatcher, () =>
			{
				ApplicationMainTab visibleApplicationMainTab = (tabsToBeShown.FirstOrDefault());
				if (visibleApplicationMainTab is not null)
					EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext.Application, visibleApplicationMainTab));
			}, DispatcherPriority.Background
			);
		}

		private myRoomXCProjectOpenMode GetProjectOpenMode()
		{
			bool isSystemFile;
			// A missing preference, or one whose value is not a bool, counts as false, so the file
			// is not treated as a support file.
			bool isSupportFile = (Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.enableTechnicianMyRoom, PreferenceTypes.ServerPreferences)?.PreferenceValue as bool?).GetValueOrDefault();
			if (isSupportFile)
			{
				return myRoomXCProjectOpenMode.SupportFile;
			}
			// The template check comes before the templated-system check. A database that reports
			// both is therefore opened as TemplateFile.
			bool isTPSystemFile = TemplateProjectFramework.TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB;
			if (isTPSystemFile)//if true its a TP file
			{
				return myRoomXCProjectOpenMode.TemplateFile;
			}
			//at this stage, its not a support file or a TP file
			isSystemFile = TemplateProjectFramework.TemplatedProjectServicesContainer.GetTemplatedSystemDBService().IsTemplatedSystemDB; //if true its My room template file
			// Live edit applies only to templated-system files. A template file in live edit still
			// returns TemplateFile above.
			if (isSystemFile == true)
			{
				//check if the file is opened in live edit mode
				if (ApplicationViewModel.Instance.IsTemplatedSystemInLiveEdit)
				{
					return myRoomXCProjectOpenMode.TemplateSystemLiveEditMode;
				}
				return myRoomXCProjectOpenMode.TemplateSystemFile;
			}
			else
			{
				// Anything that is not a support file, a template or a templated system ends here.
				return myRoomXCProjectOpenMode.AthenaStyleMyRoom;
			}
		}
		/// <summary>
		/// this methods enters live edit mode from My Room TP
		/// Entering live edit mode after a delay is necessary because 
		/// entering RT mode requires all the UI elements like program view,
		/// viewamanger to be already initialized.
		/// </summary>
		private void EnterLiveEditModeInBackground()
		{

			// Dispatcher work of equal priority runs in the order it was queued. So this command
			// runs after the tab selection queued during construction, and the ?. skips it when
			// the command was never created.
			UtilityFunctions.RunOnUIThreadAsync(Dispatcher.CurrentDispatcher, () =>
			{
				//RT and RP commands are created in order on classic content viewmodel
				((ClassicContentViewModel)ViewModel).RealTimeModeCommand?.Execute(null);
			}, DispatcherPriority.Background
			);
		}
	}
}
