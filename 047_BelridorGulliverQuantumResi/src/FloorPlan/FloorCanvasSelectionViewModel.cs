/*
 * Drives a modal dialog that either adds new drawing sheets from document pages or replaces the
 * image of one existing sheet. UI events open it: each sets the mode, loads the source document
 * name and date, resets state and shows the view. Pick, drag-drop and add-sheet commands turn
 * files into previews in Floors. Each preview is hooked so that selection, naming and error
 * changes rerun ValidateFloor, which sets CanImport and the error text. Import may show a privacy
 * notice, closes the dialog, writes rotated pages to a temporary folder and hands the selected
 * pages to the import manager before the list is cleared; any other close asks the user to confirm
 * and can veto it.
 */
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Import;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// View model behind the dialog named "FloorCanvasSelectionView"; that name is used both to
    /// open the view and to recognise its own close requests.
    /// </summary>
    [BelridorLogging]
	public class FloorCanvasSelectionViewModel : ViewModelBase
	{
	    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
	    private class LogT { }

		/// <summary>
		/// Set to true just before the import closes the dialog, so that
		/// OnClosingImportFloorPlanWizard skips the cancel confirmation; it is reset to false each
		/// time the dialog opens.
		/// </summary>
		private bool isPopupClosedByImportButton;
		private ObservableCollection<FloorPlanPreview> floors;
		private bool hasError;
		private string errorString;
		private bool canImport = true;
		/// <summary>
		/// Chooses between Import and Change, which decides the import path,
		/// the one-page selection rule and the check against existing area names.
		/// </summary>
		private ImportFloorPlanWizardViewMode viewMode;
		/// <summary>
		/// The sheet whose image is replaced; it is assigned only by OnChangeFloorPlan, from the
		/// event data.
		/// </summary>
		private GraphicalSheet changeGraphicalFloorPlan;
		private bool isAnyPageSmaller;
		private string basedOnDocumentName;
		private DateTime? basedOnDocumentDate;
		private bool isFileDraggingOver;
		/// <summary>
		/// Three states: null means the onboarding popup has never been opened by this instance,
		/// true means open and false means closed. OpenFloorPlanPreviews opens it only while the
		/// value is null, so it appears once.
		/// </summary>
		private bool? isOnBoardingPopupOpen;
		private FloorPlanPreview selectedFloorPlanPreview;
		/// <summary>
		/// Read from the project preference on every reset and given to each newly added preview as
		/// its starting zoom.
		/// </summary>
		private double defaultZoomLevel;
		private bool isPanModeSelected;
		/// <summary>
		/// All commands are created once in ConfigureCommands; the private setters keep bindings
		/// from replacing them.
		/// </summary>
		public ICommand ImportFloorPlansCommand { get; private set; }
		public ICommand CancelCommand { get; private set; }
		public ICommand SelectOrClearAllCommand { get; private set; }
		public ICommand RotateCommand { get; private set; }
		public ICommand PanCommand { get; private set; }
		public ICommand ZoomInCommand { get; private set; }
		public ICommand ZoomOutCommand { get; private set; }
		public ICommand OpenFileCommand { get; private set; }
		public ICommand DragOverFileCommand { get; private set; }
		public ICommand DropFileCommand { get; private set; }
		public ICommand DraggedOutCommand { get; private set; }
		public ICommand CloseOnBoardingPopViewCommand { get; private set; }
		public ICommand AddSheetCommand { get; private set; }
		public ICommand FitToContainerCommand { get; private set; }

		

		public bool IsFileDraggingOver
		{
			// The setter raises the change on every assignment, even when the value is unchanged.
			get => isFileDraggingOver; set
			{
				isFileDraggingOver = value;
				OnPropertyChanged("IsFileDraggingOver");
			}
		}

		public bool IsOnBoardingPopupOpen
		{
			// A null value, meaning never opened, reads as closed.
			get => isOnBoardingPopupOpen != null && (bool)isOnBoardingPopupOpen;
			set
			{
				if (isOnBoardingPopupOpen != value)
				{
					isOnBoardingPopupOpen = value;
					OnPropertyChanged("IsOnBoardingPopupOpen");
				}
			}
		}

		public ObservableCollection<FloorPlanPreview> Floors
		{
			get
			{
				// Created on first read, so bindings and the LINQ queries in this class never see
				// a null list.
				floors ??= new ObservableCollection<FloorPlanPreview>();
				return floors;
			}
			set
			{
				// OpenFloorPlanPreviews replaces the whole collection instead of adding items, so
				// the view gets one Floors notification per batch.
				if (floors != value)
				{
					floors = value;
					OnPropertyChanged("Floors");
				}
			}
		}

		/// <summary>
		/// Queried again from the current project on every read, so the list follows areas added
		/// elsewhere.
		/// </summary>
		public IEnumerable FloorAreas => Project.Fetch().GetNonLeafAreasWithoutSheet();

		public uint AreaWithoutFloorPlanCount => (uint)Project.Fetch().GetNonLeafAreasWithoutSheet().Count();

		public bool HasError
        {
            get => hasError;
            // Written only through SetError, which keeps it in step with ErrorString.
            private set
            {
                if (hasError != value)
                {
                    hasError = value;
                    OnPropertyChanged("HasError");
                }
            }
        }

        public string ErrorString
        {
            get => errorString;
			private set
            {
                // Raises the change only when the text differs; the first SetError(null) turns the
                // initial null into an empty string and notifies once.
                if (string.Compare(errorString, value) != 0)
                {
                    errorString = value;
                    OnPropertyChanged("ErrorString");
                }
            }
        }

        public bool CanImport
        {
            // Always notifies; ValidateFloor assigns it after every relevant preview change.
            get => canImport; set
            {
                canImport = value;
                OnPropertyChanged("CanImport");
            }
        }

        /// <summary>
        /// True while at least one preview is unselected, and false for an empty list.
        /// SelectOrClearAllPages uses this same value as the state it applies, so one button
        /// selects all or clears all.
        /// </summary>
        public bool IsSelectAllVisible => Floors.Any(floor => !floor.NeedImport);

        /// <summary>
        /// Depends only on the configured product type, not on the pages loaded.
        /// </summary>
        public bool IsPrivacyDisclaimerNeeded => GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures();

        public ImportFloorPlanWizardViewMode ViewMode
        {
            get => viewMode;
            // The setter always notifies, including the selection button visibility that the view
            // may show per mode.
            set
            {
                viewMode = value;
                OnPropertyChanged("ViewMode");
                OnPropertyChanged("IsSelectAllVisible");
                OnPropertyChanged("IsClearAllVisible");
            }
        }

        public bool IsAnyPageSmaller
        {
            get => isAnyPageSmaller; set
            {
                if (isAnyPageSmaller != value)
                {
                    isAnyPageSmaller = value;
                    OnPropertyChanged(nameof(IsAnyPageSmaller));
                }
            }
        }

		/// <summary>
		/// An empty string is always accepted. Any other value must pass
		/// NameValidationHelper.ValidateName; a rejected value is dropped without an error and the
		/// previous name stays.
		/// </summary>
		public string BasedOnDocumentName
		{
			get => basedOnDocumentName;
			set
			{
				if (value != basedOnDocumentName)
				{
					if (string.Empty.Equals(value) || NameValidationHelper.ValidateName(value))
					{
						basedOnDocumentName = value;
						OnPropertyChanged("BasedOnDocumentName");
					}
				}
			}
		}

		/// <summary>
		/// A null assignment is ignored, so the date cannot be cleared through this setter. A date
		/// later than today throws PreValidationException; today and earlier are stored.
		/// </summary>
		public DateTime? BasedOnDocumentDate
		{
			get => basedOnDocumentDate;
			set
			{
				if (value != null && value != basedOnDocumentDate)
				{
					if (value.Value > DateTime.Today)
					{
						throw new PreValidationException(I18NStringKey.FutureDateNotSupported);
					}

					basedOnDocumentDate = value;
					OnPropertyChanged("BasedOnDocumentDate");
				}
			}
		}

		public FloorPlanPreview SelectedFloorPlanPreview
		{
			get
			{
				// Falls back to the first preview when nothing has been selected yet.
				selectedFloorPlanPreview ??= Floors.FirstOrDefault();
				return selectedFloorPlanPreview;
			}
			set
			{
				selectedFloorPlanPreview = value;
				OnPropertyChanged("SelectedFloorPlanPreview");
			}
		}

		public bool IsPanModeSelected
        {
            get => isPanModeSelected;
            set
            {
                // Compares through the property getter, which returns the same field.
                if (IsPanModeSelected != value)
                {
                    isPanModeSelected = value;
                    OnPropertyChanged(nameof(IsPanModeSelected));
                }
            }
        }

        /// <summary>
        /// One blocked range, from tomorrow to DateTime.MaxValue, so the date picker offers only
        /// today and earlier, matching the setter rule. The list is rebuilt on every read, and the
        /// openers raise the change so that tomorrow is worked out again each time.
        /// </summary>
        public IEnumerable<CalendarDateRange> BlackoutDates =>
    new List<CalendarDateRange>
    {
       new CalendarDateRange(DateTimeHelper.Tomorrow, DateTime.MaxValue)
    };


        /// <summary>
        /// Two events open the dialog in either mode; the third, ClearModalDialog, is filtered by
        /// view name in the handler.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnImportFloorPlan, QuantumResiUICommunicationType.ImportFloorPlan);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnChangeFloorPlan, QuantumResiUICommunicationType.ChangeFloorPlan);
            SubscribeToUICommunicationEvent<ModalDialogOpenClose>(OnClosingImportFloorPlanWizard, UICommunicationType.ClearModalDialog);
        }

        /// <summary>
        /// Each command wraps a private handler that receives the raw command parameter.
        /// </summary>
        protected override void ConfigureCommands()
        {
            ImportFloorPlansCommand = new DelegateCommand<object>(ImportFloorPlans);
            CancelCommand = new DelegateCommand<object>(CancelImport);
            SelectOrClearAllCommand = new DelegateCommand<object>(SelectOrClearAllPages);
            RotateCommand = new DelegateCommand<object>(RotatePage);
            PanCommand = new DelegateCommand<object>(PanPage);
            ZoomInCommand = new DelegateCommand<object>(ZoomInPage);
            ZoomOutCommand = new DelegateCommand<object>(ZoomOutPage);
            OpenFileCommand = new DelegateCommand<object>(OnOpenFile);
            DragOverFileCommand = new DelegateCommand<object>(OnDragOverFile);
            DropFileCommand = new DelegateCommand<object>(OnDropFile);
            DraggedOutCommand = new DelegateCommand<object>(OnDraggedOutFile);
            CloseOnBoardingPopViewCommand = new DelegateCommand<object>(CloseOnBoardingPopView);
            AddSheetCommand = new DelegateCommand<object>(AddSheet);
            FitToContainerCommand = new DelegateCommand<object>(OnFitToContainer);
        }

        /// <summary>
        /// SetError(null) runs first, so any old error text is cleared before the import starts.
        /// </summary>
        private void ImportFloorPlans(object parameter)
        {
            SetError(null);
            if (HasError == false)
            {
                try
                {
                    // The notice comes before the dialog closes. The flag must be set before
                    // ClosePopupView, or the close handler would ask the user to confirm
                    // cancelling.
                    ShowPrivacyDisclaimerIfNeeded();
                    isPopupClosedByImportButton = true;
                    ClosePopupView("FloorCanvasSelectionView");

                    // A deferred query: it is enumerated inside ImportGraphicalFloorPlan, after
                    // sourcePDFRotation may have replaced each FloorDocument and before Floors is
                    // cleared.
                    var filteredFloors = Floors.Where((preview) => preview.NeedImport);
                    OnPopupClosed();

                    ImportGraphicalFloorPlan(filteredFloors);
                    RaiseOpenScaleFloorPlanOnBoardingPopUp();
					DaldeVoUtilities.LogAppCenterEvent("Floor plan uploaded");
				}
                catch (PreValidationException exception)
                {
                    // A PreValidationException from any step shows its message; the dialog may
                    // already be closed by then.
                    MessageDialogService.ShowError(exception.Message);
                }
            }
        }

        /// <summary>
        /// Shows the notice when it was never dismissed, or when the dismissal is older than
        /// AppConfiguration.NoOfDaysForPrivacyNoticeDismiss days. With a limit of 30 days, a
        /// dismissal 10 days ago suppresses it and one 40 days ago shows it again.
        /// </summary>
        private void ShowPrivacyDisclaimerIfNeeded()
        {
            if (IsPrivacyDisclaimerNeeded)
            {
                var isMessageDismissRequired = true;
                var preferenceReference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.FloorplanImportDisclaimerDismissDate, PreferenceTypes.Global);

                if (preferenceReference == null || preferenceReference.PreferenceValue == null)
                {
                    Log.LogInformation("Privacy message will be shown to the user since message is never dismissed and Preference value is null");
                }
                else
                {
                    Log.LogInformation("User dismissed the Privacy message while floor plan import on: {DismissalDate}", preferenceReference.PreferenceValue);

                    // A blank stored value leaves isMessageDismissRequired true, so it counts as
                    // never dismissed.
                    if (!string.IsNullOrWhiteSpace(preferenceReference.PreferenceValue.ToString()))
                    {
                        DateTime dismissedDate = Convert.ToDateTime(preferenceReference.PreferenceValue);
                        if (DateTime.Now.Subtract(dismissedDate) < TimeSpan.FromDays(AppConfiguration.NoOfDaysForPrivacyNoticeDismiss))
                        {
                            isMessageDismissRequired = false;
                        }
                    }
                }

                if (isMessageDismissRequired)
                {
                    // The dialog result only decides whether the dismissal date is saved; the
                    // import that called this continues either way.
                    if (MessageDialogService.ShowCustomContinueCancelShowAgainMessageBox(
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorplanPrivacyDisclaimerHeading),
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PrivacyDisclaimerText),
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ConfirmationMessageBoxContinueButtonText), string.Empty, CustomDialogIcons.Information,
                        CustomDialogProminentButton.CancelButton, dialogWidth: 600) == ContinueCancelShowAgainResult.ContinueDontShowAgain)
                    {
                        // Only Continue stores the current time and saves the global preferences
                        // at once, which starts a new suppression period.
                        PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.FloorplanImportDisclaimerDismissDate, PreferenceTypes.Global, DateTime.Now);
                        PreferenceManager.Instance.SaveGlobalPreferences();
                    }
                }
            }
        }

        /// <summary>
        /// Closing here leaves isPopupClosedByImportButton false, so the close handler asks the
        /// user to confirm.
        /// </summary>
        private void CancelImport(object parameter)
        {
            ClosePopupView("FloorCanvasSelectionView");
        }

        private void SelectOrClearAllPages(object parameter)
        {
            // Captured once before the loop: each NeedImport change can alter IsSelectAllVisible
            // while the loop runs, and every preview must get the same value.
            var needsImport = IsSelectAllVisible;
            PreformFloorPlanPreviewAction((FloorPlanPreview floor) =>
       {
           floor.NeedImport = needsImport;
       });
        }

        private void RotatePage(object parameter)
        {
            // The parameter text must name a RotateFlipType member, or Enum.Parse throws.
            // Rotate270FlipNone turns the page 90 degrees the other way (-90); any other value
            // adds 90.
            var rotateParameter = (System.Drawing.RotateFlipType)Enum.Parse(typeof(System.Drawing.RotateFlipType), parameter.ToString());
            var rotationAmount = rotateParameter.Equals(System.Drawing.RotateFlipType.Rotate270FlipNone) ? -90 : 90;
            PreformFloorPlanPreviewAction((FloorPlanPreview floor) =>
      {
          if (floor.NeedImport)
          {
              // Only selected pages turn. RotationAmount accumulates, and sourcePDFRotation later
              // combines it with the page's own rotation.
              floor.RotationAmount += rotationAmount;
              floor.RotatePDFImage();
          }
      });
        }

        private void PanPage(object obj)
        {
            // Any parameter that is not a bool is ignored. The mode is applied to every preview,
            // selected or not.
            if (obj is bool)
            {
                bool isInPanMode = (bool)obj;
                PreformFloorPlanPreviewAction((FloorPlanPreview floor) =>
              {
                  floor.InPanMode = isInPanMode;
              });
            }
        }

        private void ZoomInPage(object obj)
        {
            PreformFloorPlanPreviewAction((FloorPlanPreview floor) =>
            {
                if (floor.NeedImport)
                {
                    // Only selected previews step to the next level from FloorPlanUtilities;
                    // unselected ones keep their zoom.
                    floor.ZoomLevel = FloorPlanUtilities.GetNextZoomLevel(floor.ZoomLevel);
                }
            });
        }

        private void ZoomOutPage(object obj)
        {
            PreformFloorPlanPreviewAction((FloorPlanPreview floor) =>
            {
                if (floor.NeedImport)
                {
                    floor.ZoomLevel = FloorPlanUtilities.GetPreviousZoomLevel(floor.ZoomLevel);
                }
            });
        }

        private void OnOpenFile(object obj)
        {
            // Differs from AddSheet only in the flag passed to GetFloorPlanPreviews;
            // TryPerformAction reports failures.
            TryPerformAction(() =>
            {
                var floorPlanPreviews = FloorPlanManager.Instance.GetFloorPlanPreviews(ViewMode, true);
                OpenFloorPlanPreviews(floorPlanPreviews);
            });
        }

        /// <summary>
        /// Allows a move effect and turns on the drag highlight only when the drag carries a
        /// file-drop list. Otherwise the effect is None.
        /// </summary>
        private void OnDragOverFile(object obj)
        {
            var dragArgs = GetDragEventArgs(obj);
            var files = GetFiles(dragArgs);

            var dragDropEffect = DragDropEffects.None;
            if (files != null && files.Any())
            {
                dragDropEffect = DragDropEffects.Move;
                IsFileDraggingOver = true;
            }

            dragArgs.Effects = dragDropEffect;
        }

        private void OnDropFile(object obj)
        {
            // The highlight is cleared before loading, so it goes off even if loading the files
            // fails.
            IsFileDraggingOver = false;
            TryPerformAction(() =>
            {
                var files = GetFiles(GetDragEventArgs(obj));
                var previews = FloorPlanManager.Instance.GetFloorPlanPreviews(ViewMode, files, true);
                OpenFloorPlanPreviews(previews);
            });
        }

        private void OnDraggedOutFile(object obj)
        {
            IsFileDraggingOver = false;
        }
        private void CloseOnBoardingPopView(object obj)
        {
            IsOnBoardingPopupOpen = false;
        }
        private void AddSheet(object obj)
        {
            // Loads previews in the current mode with the flag set to false, unlike OnOpenFile.
            TryPerformAction(() =>
            {
                var floorPlanPreviews = FloorPlanManager.Instance.GetFloorPlanPreviews(ViewMode, false);
                OpenFloorPlanPreviews(floorPlanPreviews);
            });
        }

        private void OnFitToContainer(object parameter)
        {
            PreformFloorPlanPreviewAction((FloorPlanPreview floor) =>
            {
                if (floor.NeedImport)
                {
                    // Toggled rather than set, so every invocation changes the value, whatever it
                    // held before.
                    floor.FitToContainerCommandInvoker = !floor.FitToContainerCommandInvoker;
                }
            });
        }

        private void OnImportFloorPlan(UIEventArgs args)
        {
            // The mode is set first, so the loading, validation and preview handling that follow
            // run under Import.
            ViewMode = ImportFloorPlanWizardViewMode.Import;
            OnPropertyChanged(nameof(BlackoutDates));

            TryPerformAction(() =>
            {
                // Get the basedOnDocumentName from Preferences
                BasedOnDocumentName = (string)PreferenceManager.Instance.GetPreference(PreferenceInfoType.DefaultBasedOnDocumentName, PreferenceTypes.Project).PreferenceValue;
                // Set the basedOnDocumentDate to the value from the preferences or to the current date
                BasedOnDocumentDate = (DateTime?)PreferenceManager.Instance.GetPreference(PreferenceInfoType.DefaultBasedOnDocumentDate, PreferenceTypes.Project).PreferenceValue;
                // A stored date that is null falls back to today.
                if (BasedOnDocumentDate == null || BasedOnDocumentDate.Value > DateTime.Today)
                {
                    BasedOnDocumentDate = DateTime.Today;
                }
            });

            // ResetViewModelProperties(true) empties any previous list before the view is shown,
            // and also raises BlackoutDates again.
            ResetViewModelProperties(true);

            DialogHandle dialog = PrepareDialog("FloorCanvasSelectionView");
            ShowViewAsModalDialog(dialog, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ImportFloorPlan));
        }

        private void OnChangeFloorPlan(UIEventArgs args)
        {
            ViewMode = ImportFloorPlanWizardViewMode.Change;

            TryPerformAction(() =>
            {
                // The event data must be a GraphicalSheet, or the cast throws and TryPerformAction
                // reports it. The sheet's first image supplies the current name and date.
                changeGraphicalFloorPlan = (GraphicalSheet)((UIEventArgs<Object>)args).Data;

                BasedOnDocumentName = changeGraphicalFloorPlan.ObservableFloorPlanImages[0].BasedOnDocumentName;
                BasedOnDocumentDate = changeGraphicalFloorPlan.ObservableFloorPlanImages[0].BasedOnDocumentDate;
                if (BasedOnDocumentDate == null || BasedOnDocumentDate.Value > DateTime.Today)
                {
                    BasedOnDocumentDate = DateTime.Today;
                }
                
            });

            // Runs even if loading the sheet failed, so the dialog still opens with cleared state.
            ResetViewModelProperties(true);

            DialogHandle dialog = PrepareDialog("FloorCanvasSelectionView");
            ShowViewAsModalDialog(dialog, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ChangeFloorPlan));
        }

        private void OnClosingImportFloorPlanWizard(UICommunicationEventArgs args)
        {
            // Ignores close requests for any other dialog, and requests with no data.
            if (((UIEventArgs<object>)args).Data == null || ((UIEventArgs<object>)args).Data.ToString() != "FloorCanvasSelectionView")
            {
                return;
            }

            // When the import button closed the dialog, nothing more happens here.
            if (isPopupClosedByImportButton is false)
            {
                bool shouldCancelImport = ConfirmFromUserForCancelImport();
                if (!shouldCancelImport)
                {
                    // Publishing CancelClosingDialog keeps the dialog open after the user declines
                    // to cancel.
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UICommunicationType.CancelClosingDialog));
                    return;
                }
                // After confirmation, previews are stopped and the dialog is told to clear.
                OnPopupClosed();
                    EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(new UICommunicationEventArgs(UICommunicationType.ClearModalDialog));
            }
        }
        /// <summary>
        /// Publishes the scale onboarding popup only when the current user's IsOnlyViveChannel
        /// check holds and the ScaleFloorPlan entry is not yet marked as shown on the canvas view.
        /// First throws if no such entry exists.
        /// </summary>
        private void RaiseOpenScaleFloorPlanOnBoardingPopUp()
        {
            if (UserManager.Instance.GetCurrentUser().ChannelTypes.IsOnlyViveChannel())
            {

                var scaleFloorPlanPopUpstatus = !FloorPlanViewCommonData.Instance.OnBoardingPopUpStatus.First(popUp => popUp.Key == (int)OnBoardingMessageLocation.ScaleFloorPlan).IsShownOnCanvasView;
                if (scaleFloorPlanPopUpstatus)
                {
                    FloorPlanViewCommonData.Instance.OnBoardingPopUp = OnBoardingMessageLocation.ScaleFloorPlan;
                    UICommunicationEventArgs openScaleFloorPlanPopUp = new UICommunicationEventArgs(QuantumResiUIContext.OnBoardingPopUpView, QuantumResiUICommunicationType.ScaleFloorPlanOnboardingPopUp, scaleFloorPlanPopUpstatus);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(openScaleFloorPlanPopUp);
                }
            }
        }

        /// <summary>
        /// The command parameter must be an object array whose second element is the DragEventArgs.
        /// A non-array parameter throws, and any other element type yields null.
        /// </summary>
        private DragEventArgs GetDragEventArgs(object obj)
        {
            return (obj as object[])[1] as DragEventArgs;
        }

        /// <summary>
        /// WPF GetData returns null when the drag carries no FileDrop data.
        /// </summary>
        private string[] GetFiles(DragEventArgs dragArgs)
        {
            return (string[])dragArgs.Data.GetData(DataFormats.FileDrop);
        }

        /// <summary>
        /// The temporary folder lives until the method returns, through the using declaration.
        /// Rotation runs first, so rotated copies replace FloorDocument before any import reads
        /// them.
        /// </summary>
        private void ImportGraphicalFloorPlan(IEnumerable<FloorPlanPreview> floors)
        {
            ReadOnlyCollection<GraphicalSheet> importedFloorPlans = null;

            using TempDirectory tmpDir = new TempDirectory();
            sourcePDFRotation(tmpDir);

            if (ViewMode == ImportFloorPlanWizardViewMode.Import)
            {
                importedFloorPlans = FloorPlanImportManager.Instance.ImportFloorPlan(floors);
                // Each new sheet gets the dialog's name and date on its first image. Value assumes
                // the opener set a date, which it does by falling back to today. The first sheet
                // is then announced as selected.
                if (importedFloorPlans != null && importedFloorPlans.Count > 0 && importedFloorPlans[0] != null)
                {
                    foreach (GraphicalSheet gsheet in importedFloorPlans)
                    {
                        gsheet.ObservableFloorPlanImages[0].BasedOnDocumentName = BasedOnDocumentName;
                        gsheet.ObservableFloorPlanImages[0].BasedOnDocumentDate = BasedOnDocumentDate.Value;
                    }
                    SelectedFloorChanged(importedFloorPlans[0]);
                }
            }
            else
            {
                var filteredFloor = Floors.Where((preview) => preview.NeedImport);
                // ElementAt(0) takes the first selected preview, and CanImport requires at least
                // one. The sheet changes only when ChangeFloorPlanImage returns true.
                if (FloorPlanImportManager.Instance.ChangeFloorPlanImage(changeGraphicalFloorPlan, filteredFloor.ElementAt(0)))
                {
                    if (changeGraphicalFloorPlan != null)
                    {
                        changeGraphicalFloorPlan.ObservableFloorPlanImages[0].BasedOnDocumentName = BasedOnDocumentName;
                        changeGraphicalFloorPlan.ObservableFloorPlanImages[0].BasedOnDocumentDate = BasedOnDocumentDate.Value;
                        // Resetting the transform to identity drops the old pan and zoom, which
                        // belonged to the previous image.
                        changeGraphicalFloorPlan.CanvasTransformMatrix = Matrix.Identity;
                    }
                    UICommunicationEventArgs floorPlanChangeEventArgs = new(QuantumResiUIContext.FloorPlan, QuantumResiUICommunicationType.FloorPlanImageChanged, changeGraphicalFloorPlan);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(floorPlanChangeEventArgs);
                }
            }
            // Floors still holds every preview at this point; the list is emptied only after the
            // temporary files are handled.
            tempPDFClear(tmpDir);

            Floors.Clear();
        }

        /// <summary>
        /// Runs in parallel over all previews, and only pages with a nonzero RotationAmount are
        /// rewritten. Each uses its own ABCpdf Doc, adds the page's existing /Rotate value to the
        /// user's rotation and saves a copy into the temporary folder. That copy becomes the
        /// preview's FloorDocument.
        /// </summary>
        private void sourcePDFRotation(TempDirectory tmpDir)
        {
            var exceptions = new ConcurrentQueue<Exception>();
            Parallel.ForEach(Floors, floor =>
            {
                var sourcePath = floor.SourcePath;
                FileInfo fi = new FileInfo(sourcePath);
                if (floor.RotationAmount != 0)
                {
                    try
                    {
                        using (var theDoc = new WebSupergoo.ABCpdf13.Doc())
                        {
                            theDoc.Read(sourcePath);
                            theDoc.PageNumber = (int)floor.PageNumber;
                            var resultRotation = "0d";

                            var rotation = theDoc.GetInfo(theDoc.Page, "/Rotate");
                            var currentRotation = 0;
                            // A missing or empty /Rotate entry counts as 0.
                            if (rotation != null && rotation != "")
                            {
                                currentRotation = int.Parse(rotation);
                            }

                            // RotationAmount is changed in place. For example, a user rotation of
                            // 90 on a page already at 90 becomes 180.
                            floor.RotationAmount += currentRotation;

                            // The total is reduced to 0-359 degrees first; only 90, 180 and 270
                            // keep a rotation, and 0 writes 0 and keeps the "0d" suffix.
                            switch (((floor.RotationAmount % 360) + 360) % 360)
                            {
                                case 90:
                                    theDoc.SetInfo(theDoc.Page, "/Rotate", "90");
                                    resultRotation = "90d";
                                    break;
                                case 180:
                                    theDoc.SetInfo(theDoc.Page, "/Rotate", "180");
                                    resultRotation = "180d";
                                    break;
                                case 270:
                                    theDoc.SetInfo(theDoc.Page, "/Rotate", "270");
                                    resultRotation = "270d";
                                    break;
                                default: //0
                                    theDoc.SetInfo(theDoc.Page, "/Rotate", "0");
                                    break;
                            }


                            // The name is the source name up to its first dot, then the page
                            // number, the rotation and a unique suffix. Source "plan.v2.pdf",
                            // page 3, total 180 gives "plan_3_180d_<suffix>.pdf".
                            var tempName = Path.Combine(tmpDir.DirectoryName, fi.Name.Split('.')[0] + "_" + floor.PageNumber.ToString() + "_" + resultRotation + "_" + Guid.NewGuid().ToString("N") + ".pdf");
                            theDoc.Save(tempName);

                            var prevDoc = DocumentFactory.GetDocument(tempName);
                            floor.FloorDocument = prevDoc;
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures are collected, not thrown, and are logged together after the
                        // loop; that page keeps its original document.
                        exceptions.Enqueue(e);
                    }
                }
            });

            if (exceptions.Count > 0)
            {
                Log.LogError(new AggregateException(exceptions));
            }
        }

        /// <summary>
        /// Deletes a preview's document file only when the file's directory path contains the
        /// temporary folder path, so only the rotated copies made there go, and the file still
        /// exists.
        /// </summary>
        private void tempPDFClear(TempDirectory tmpDir)
        {
            var exceptions = new ConcurrentQueue<Exception>();

            Parallel.ForEach(Floors, floor =>
            {
                FileInfo fi = new(floor.SourcePath);
                if (fi.DirectoryName.Contains(tmpDir.DirectoryName))
                {
                    if (File.Exists(floor.FloorDocument.Path))
                    {
                        try
                        {
                            File.Delete(floor.FloorDocument.Path);
                        }
                        catch (IOException e)
                        {
                            exceptions.Enqueue(e);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Only selected previews are stopped; unselected ones are left as they are.
        /// </summary>
        private void OnPopupClosed()
        {
            foreach (var preview in Floors.Where(preview => preview.NeedImport))
            {
                preview.StopImagePreview();
            }
        }

        private void SetError(string error)
        {
            // Null and empty both clear the error; any other text sets both the message and
            // HasError.
            if (string.IsNullOrEmpty(error))
            {
                ErrorString = string.Empty;
                HasError = false;
            }
            else
            {
                ErrorString = error;
                HasError = true;
            }
        }

        private void SelectedFloorChanged(object graphicalFloorPlan)
        {
            // Published in the application context, so listeners outside this dialog can switch to
            // the imported sheet.
            UICommunicationEventArgs floorChanged = new UICommunicationEventArgs(UIContext.Application, QuantumResiUICommunicationType.SelectedFloorPlanChanged, graphicalFloorPlan, null);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(floorChanged);
        }

        private bool ConfirmFromUserForCancelImport()
        {
            // Returns true only when the user answers Yes.
            return MessageDialogService.ShowDialogBoxOnActiveWindow(
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExitImportFloorPlanWizardHeading),
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExitImportFloorPlanWizardMessage),
                        CustomDialogButtons.YesNo, CustomDialogIcons.Question) == CustomDialogResults.Yes;
        }

        /// <summary>
        /// clearFloorList is true when the dialog opens. It is false after the user picks the
        /// primary button in the small-page dialog: the existing list stays, but the flags and
        /// error are reset.
        /// </summary>
        private void ResetViewModelProperties(bool clearFloorList)
        {
            if (isOnBoardingPopupOpen != null && (bool)isOnBoardingPopupOpen)
            {
                IsOnBoardingPopupOpen = false;
            }

            IsPanModeSelected = false;

            if (clearFloorList)
            {
                Floors.Clear();
                // CanImport becomes false only together with an empty list, since there is nothing
                // to import.
                CanImport = false;
            }

            SetError(null);
            IsAnyPageSmaller = false;
            isPopupClosedByImportButton = false;
            // The zoom is read again here, so a changed project preference applies to the next
            // batch of previews.
            defaultZoomLevel = Convert.ToDouble(PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.ImportFloorPlanDefaultZoomLevel, PreferenceTypes.Project));

            OnPropertyChanged(nameof(BlackoutDates));
        }

        private void OpenFloorPlanPreviews(IEnumerable<FloorPlanPreview> previews)
        {
            // An empty batch changes nothing.
            if (previews.Any())
            {
                var quesResult = DualStateDialogResult.None;
                using (BusyAnimationIndicator.Instance)
                {
                    foreach (var preview in previews)
                    {
                        // Once one small page is found, later pages skip the media box check. The
                        // flag may already be true from an earlier batch, in which case the dialog
                        // shows again.
                        if (!IsAnyPageSmaller && FloorPlanUtilities.IsPDFMediaBoxSmallerThanThreshold(preview.GetPDFMediaBox()))
                        {
                            IsAnyPageSmaller = true;
                        }

                        // Previews are hooked before they join Floors, so the NeedImport changes
                        // below already reach FloorPlanPreview_PropertyChanged.
                        preview.PropertyChanged += FloorPlanPreview_PropertyChanged;
                    }
                }

                if (IsAnyPageSmaller)
                {
                    quesResult = MessageDialogService.ShowDualStateMessageBox(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ScaleImportHeading), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ScaleImportDescription), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LearnMaoreAboutScaling), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GotIt), CustomDialogIcons.Information);
                }

                // The primary button discards the new batch, although its previews stay hooked. A
                // secondary answer, or no dialog (None), adds the batch.
                if (quesResult == DualStateDialogResult.Button1)
                {
                    ResetViewModelProperties(false);
                }
                else
                {
                    // In change mode every new preview is deselected. If no existing preview is
                    // selected, the first new one is selected, so with an empty list the first
                    // page of the batch becomes the choice.
                    if (ViewMode == ImportFloorPlanWizardViewMode.Change)
                    {
                        previews.ForEach((preview) => preview.NeedImport = false);
                        if (Floors.All((floor) => !floor.NeedImport))
                        {
                            previews.First().NeedImport = true;
                        }
                    }
                    // New previews get the default zoom and the current pan mode, then are
                    // appended to a copy of the list.
                    var allFloors = Floors.ToList();

                    previews.ForEach((preview) =>
                    {
                        preview.ZoomLevel = defaultZoomLevel;
                        preview.InPanMode = IsPanModeSelected;
                        allFloors.Add(preview);
                    });

                    Floors = new ObservableCollection<FloorPlanPreview>(allFloors);
                    // Opens onboarding only the first time previews are added by this instance.
                    if (isOnBoardingPopupOpen == null)
                    {
                        IsOnBoardingPopupOpen = true;
                    }
                    SelectedFloorPlanPreview = previews.FirstOrDefault();
                }
            }
        }

        private void ShowInvalidDrawingSizeError(InvalidDrawingSizeException invalidDrawingSizeException)
        {
            // The size threshold is formatted in the project's drawing unit.
            MeasurementUnit measurementUnit = (MeasurementUnit)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.MeasurementUnit, PreferenceTypes.Project);
            string drawingSizeThresholdError = invalidDrawingSizeException.GetErrorMessage(measurementUnit);

            string message = "";
            // Only the two known error types produce a message; any other type shows nothing.
            if (invalidDrawingSizeException.ErrorType == InvalidDrawingSizeErrorType.TooSmallToImport)
            {
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MinimumDrawingSizeError, invalidDrawingSizeException.FileName, drawingSizeThresholdError);
            }
            else if (invalidDrawingSizeException.ErrorType == InvalidDrawingSizeErrorType.TooSmallAtSpecificPages)
            {
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MinimumDrawingSizeErrorWithPageNumber, invalidDrawingSizeException.Pages, invalidDrawingSizeException.FileName, drawingSizeThresholdError);
            }

            if (!string.IsNullOrEmpty(message))
            {
                MessageDialogService.ShowError(message);
            }
        }

        /// <summary>
        /// Reacts to preview changes that affect import readiness; other property names are
        /// ignored.
        /// </summary>
        private void FloorPlanPreview_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(FloorPlanPreview.NeedImport):
                    // Only one page is allowed to import when changing the Floor Plan
                    var floor = (FloorPlanPreview)sender;
                    if (ViewMode == ImportFloorPlanWizardViewMode.Change && floor.NeedImport)
                    {
                        // The others then raise NeedImport=false, which re-enters this handler,
                        // skips this branch and revalidates.
                        SelectOnlyOnePreview(floor);
                    }

                    // Notify UI when add sheet wizard page selection changes to update select/deselect all
                    if (ViewMode == ImportFloorPlanWizardViewMode.Import)
                    {
                        OnPropertyChanged(nameof(IsSelectAllVisible));
                    }

                    ValidateFloor();
                    break;

                case nameof(FloorPlanPreview.ImageSource):
                case nameof(FloorPlanPreview.FloorName):
                case nameof(FloorPlanPreview.AssociatedArea):
                case nameof(FloorPlanPreview.Error):
                case nameof(FloorPlanPreview.IsTransformInProgress):
                    ValidateFloor();
                    break;
            }
        }

        /// <summary>
        /// Clears NeedImport on every preview in Floors except the given one, so a preview not yet
        /// in Floors keeps its own selection.
        /// </summary>
        private void SelectOnlyOnePreview(FloorPlanPreview selectedPreview)
        {
            foreach (var preview in Floors)
            {
                if (!preview.Equals(selectedPreview))
                {
                    preview.NeedImport = false;
                }
            }
        }

        /// <summary>
        /// Runs checks in order and stops at the first failure, leaving its error shown: at least
        /// one page selected, unique names among the selected pages, no clash with existing areas,
        /// no preview errors, and every preview finished transforming.
        /// </summary>
        private void ValidateFloor()
        {
            bool canImport = true;

            SetError(null);

            canImport = Floors.Any(floor => floor.NeedImport) && canImport;
            var importingFloors = Floors.Where((preview) => preview.NeedImport);
            var uniqueNames = new HashSet<string>();

            //Uniqueness validation for sheet name ,Area/Level name combination
            if (canImport)
            {

                // The key is the associated area's FullPath, or the floor name when no area is
                // set. The HashSet uses ordinal, case-sensitive comparison, so "Ground" and
                // "ground" do not clash. Two pages named "Ground" with no area give
                // DuplicateFloorName.
                foreach (FloorPlanPreview preview in importingFloors)
                {
                    var name = preview.AssociatedArea != null ? preview.AssociatedArea.FullPath : preview.FloorName;
                    if (!uniqueNames.Add(name))
                    {
                        canImport = false;
                        var error = preview.AssociatedArea == null
                            ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DuplicateFloorName)
                            : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DuplicateAreaName);
                        SetError(error);
                        break;
                    }
                }
            }
            if (canImport)
            {
                // The set already holds the selected keys, so an existing area whose Name equals
                // one of them fails, but only in Import. For example, an existing area "Ground"
                // and a new page named "Ground" give DuplicateFloorName.
                foreach (Area area in Project.Fetch().GetDomains()[0].RootArea.GetAreas())
                {
                    if (!uniqueNames.Add(area.Name) && ViewMode == ImportFloorPlanWizardViewMode.Import)
                    {
                        canImport = false;
                        var error = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DuplicateFloorName);
                        SetError(error);
                        break;
                    }
                }
            }

            if (canImport)
            {
                // The message shown is the first non-empty Error found across all of Floors.
                if (importingFloors.Any((floor) => !string.IsNullOrEmpty(floor.Error)))
                {
                    canImport = false;
                    SetError(Floors.FirstOrDefault((floor) => !string.IsNullOrEmpty(floor.Error)).Error);
                }
            }

            // Check for preview generation completion as well.
            if (canImport)
            {
                // Covers every preview, selected or not, so any preview still being transformed
                // blocks the import.
                canImport = Floors.All((floor) => !floor.IsTransformInProgress);
            }

            CanImport = canImport;
        }

        /// <summary>
        /// Visits previews in list order. At the first missing source file it shows an error and
        /// stops, so earlier previews have been changed and later ones have not.
        /// </summary>
        private void PreformFloorPlanPreviewAction(Action<FloorPlanPreview> actionToPerform)
        {
            foreach (FloorPlanPreview floorPlanPreviewToPerformAction in Floors)
            {
                if (File.Exists(floorPlanPreviewToPerformAction.SourcePath))
                {
                    actionToPerform.Invoke(floorPlanPreviewToPerformAction);
                }
                else
                {
                    MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlanPreviewNotFound, floorPlanPreviewToPerformAction.SourcePath));
                    return;
                }
            }
        }

        /// <summary>
        /// Logs and shows any exception, then returns normally, so callers continue; this is why
        /// the dialog still opens after a failed load.
        /// </summary>
        private void TryPerformAction(Action actionToPerform)
        {
            try
            {
                actionToPerform.Invoke();
            }
            catch (InvalidDrawingSizeException invalidDrawingSizeException)
            {
                Log.LogError(invalidDrawingSizeException);
                ShowInvalidDrawingSizeError(invalidDrawingSizeException);
            }
            catch (Exception exception)
            {
                Log.LogError(exception);
                // ABCpdf PDFException and SEHException get a generic message about a corrupted or
                // protected file; any other exception shows its own message.
                string errorMessage = exception is WebSupergoo.ABCpdf13.Internal.PDFException || exception is SEHException
                       ? ViewModelBase.languageManager.GetString(I18NStringKey.InvalidFilePdfCorruptedOrProtected)
                       : exception.Message;

                MessageDialogService.ShowError(errorMessage);
            }
        }
    }
}
