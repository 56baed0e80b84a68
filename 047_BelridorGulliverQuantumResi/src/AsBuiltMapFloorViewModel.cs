/*
 * Drives the floor-mapping step of the as-built merge wizard: commands bound from the view pair
 * each target-project floor with a source-project floor, add or delete target floors, and steer
 * the two side-by-side previews. Nearly all state lives in the shared AsBuiltWizardViewCommonData
 * singleton, whose MatchedFloorInfos and AvailableLDFloors collections the handlers read and
 * change. Preview commands act on a MatchedFloorInfo's target preview and, where one exists, on
 * the preview of its first selected source floor. Adding refuses with an error dialog while any
 * file is loading or has failed, when all source floors are taken, or once a merge has begun.
 * Deleting refuses only once a merge has begun.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.AsBuilt;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Import;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Text;
using System.IO.MemoryMappedFiles;
using System.IO.Pipes;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// ViewModel for the As-Built Map Floor step view.
    /// </summary>
    public class AsBuiltMapFloorViewModel : AsBuiltWizardStepViewModelBase
    {
        #region Public Properties
        /// <summary>
        ///  Represents select floor command.
        /// </summary>
        public ICommand SelectFloorCommand { get; private set; }

        /// <summary>
        ///  Represents add floor command.
        /// </summary>
        public ICommand AddFloorCommand { get; private set; }

        /// <summary>
        ///  Represents delete floor command.
        /// </summary>
        public ICommand DeleteFloorCommand { get; private set; }

        /// <summary>
        ///  Represents preview floor command.
        /// </summary>
        public ICommand PreviewFloorCommand { get; private set; }

        /// <summary>
        ///  Represents zoom in floor command.
        /// </summary>
        public ICommand ZoomInCommand { get; private set; }

        /// <summary>
        ///  Represents zoom out floor command.
        /// </summary>
        public ICommand ZoomOutCommand { get; private set; }

        /// <summary>
        ///  Represents pan floor command.
        /// </summary>
        public ICommand PanModeCommand { get; private set; }

        /// <summary>
        ///  Represents fit to container command.
        /// </summary>
        public ICommand FitToContainerCommand { get; private set; }

        /// <summary>
        ///  Gets the as-built wizard step.
        /// </summary>
        public override AsBuiltWizardStep AsBuiltWizardStep
        {
            get
            {
                // Fetched from the shared wizard data on the first read and kept in the field, so
                // later reads return the same step object without another lookup.
                if (asBuiltWizardStep == null)
                {
                    asBuiltWizardStep = AsBuiltWizardViewCommonData.Instance.GetAsBuiltStep(AsBuiltStepType.MapFloors);
                }

                return asBuiltWizardStep;
            }
        }

        /// <summary>
        /// Gets the available Belridor Designer floors.
        /// </summary>
        public ObservableCollection<FloorDisplayInfo> AvailableLDFloors
        {
            get
            {
                // Reads through to the shared wizard data on every access rather than keeping a
                // list of its own.
                return AsBuiltWizardViewCommonData.Instance.AvailableLDFloors;
            }
        }


        /// <summary>
        ///  Gets whether the zoom scale is visible.
        /// </summary>
        public bool IsZoomScaleVisible
        {
            get
            {
                // Always false, so any zoom scale bound to this stays hidden.
                return false;
            }
        }

        /// <summary>
        /// Starts as NoHandlerType; OnSelectFloor moves it to DefaultType after every well-formed
        /// selection change.
        /// </summary>
        private HandlerType selectedHandlerType = HandlerType.NONE;

        public HandlerType SelectedHandlerType
        {
            get
            {
                return selectedHandlerType;
            }
            set
            {
                // Raises PropertyChanged only when the value actually differs, so setting
                // Pointer again after each selection does not notify bindings a second time.
                if (selectedHandlerType != value)
                {
                    selectedHandlerType = value;
                    OnPropertyChanged(nameof(SelectedHandlerType));
                }
            }
        }

        #endregion

        #region Command Handlers
        /// <summary>
        /// Function for configure commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // Base commands are created first; the command properties here stay null until this
            // method runs.
            base.ConfigureCommands();

            SelectFloorCommand = new DelegateCommand<object>(OnSelectFloor);
            AddFloorCommand = new DelegateCommand<object>(OnAddFloor);
            PreviewFloorCommand = new DelegateCommand<object>(OnPreviewFloor);
            ZoomInCommand = new DelegateCommand<object>(OnZoomInFloor);
            ZoomOutCommand = new DelegateCommand<object>(OnZoomOutFloor);
            PanModeCommand = new DelegateCommand<object>(OnPanFloor);
            FitToContainerCommand = new DelegateCommand<object>(OnFitToContainer);
            DeleteFloorCommand = new DelegateCommand<object>(OnDeleteFloor);
        }

        /// <summary>
        /// Function for on fit to container floor.
        /// </summary>
        private void OnFitToContainer(object obj)
        {
            // Expects the MatchedFloorInfo itself; any other parameter is ignored.
            if (obj is MatchedFloorInfo matchedFloorInfo)
            {
                if (matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview != null)
                {
                    // The flag's value carries no meaning of its own: flipping it guarantees a new
                    // value on every call, so whatever observes it sees each request, even two
                    // fits in a row.
                    matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview.FitToContainerCommandInvoker = !matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview.FitToContainerCommandInvoker;
                }

                // Only the first selected source floor's preview is fitted; an empty selection
                // skips this side.
                if (matchedFloorInfo.SelectedBelridorDesignerFloorInfos.Count > 0 && matchedFloorInfo.SelectedBelridorDesignerFloorInfos[0].FloorPlanPreview != null)
                {
                    matchedFloorInfo.SelectedBelridorDesignerFloorInfos[0].FloorPlanPreview.FitToContainerCommandInvoker = !matchedFloorInfo.SelectedBelridorDesignerFloorInfos[0].FloorPlanPreview.FitToContainerCommandInvoker;
                }
            }
        }

        /// <summary>
        /// Event handler to set the pan mode command.
        /// </summary>
        private void OnPanFloor(object obj)
        {
            // The parameter must be a two-item list of the matched floor and the pan state, for
            // example [floor, true] to enter pan mode; anything else is ignored.
            if (obj is List<object> param && param.Count == 2 && param[0] is MatchedFloorInfo && param[1] is bool)
            {
                var matchedFloorInfo = (MatchedFloorInfo)param[0];

                if (matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview != null)
                {
                    matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview.InPanMode = (bool)param[1];
                }

                // Both previews get the same pan state so the side-by-side plans behave alike; on
                // the source side only the first selected floor is used.
                if (matchedFloorInfo.SelectedBelridorDesignerFloorInfos.Count > 0 && matchedFloorInfo.SelectedBelridorDesignerFloorInfos[0].FloorPlanPreview != null)
                {
                    matchedFloorInfo.SelectedBelridorDesignerFloorInfos[0].FloorPlanPreview.InPanMode = (bool)param[1];
                }
            }
        }

        /// <summary>
        /// Event handler to zoom out the floor.
        /// </summary>
        private void OnZoomOutFloor(object obj)
        {
            // Only the target-project preview is zoomed; FloorPlanUtilities supplies the previous
            // step from the current ZoomLevel.
            if (obj is MatchedFloorInfo matchedFloorInfo)
            {
                if (matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview != null)
                {
                    matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview.ZoomLevel = FloorPlanUtilities.GetPreviousZoomLevel(matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview.ZoomLevel);
                }
            }
        }

        /// <summary>
        /// Event handler to zoom in the floor.
        /// </summary>
        private void OnZoomInFloor(object obj)
        {
            if (obj is MatchedFloorInfo matchedFloorInfo)
            {
                if (matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview != null)
                {
                    // As with zoom out, only the target-project preview changes, here to the next
                    // step.
                    matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview.ZoomLevel = FloorPlanUtilities.GetNextZoomLevel(matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview.ZoomLevel);
                }
            }
        }

        /// <summary>
        /// Event handler to preview the floor.
        /// </summary>
        /// <param name="obj">The matched floor to preview.</param>
        private void OnPreviewFloor(object obj)
        {
            if (obj is MatchedFloorInfo matchedFloorInfo)
            {
                if (matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview != null)
                {
                    // The callback passed to LoadImageSource flips the fit flag, so the plan is
                    // fitted to its container when LoadImageSource invokes it.
                    matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview.LoadImageSource(() =>
                    {
                        matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview.FitToContainerCommandInvoker = !matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview.FitToContainerCommandInvoker;
                    });
                }

                if (matchedFloorInfo.SelectedBelridorDesignerFloorInfos.Count > 0 && matchedFloorInfo.SelectedBelridorDesignerFloorInfos[0].FloorPlanPreview != null)
                {
                    matchedFloorInfo.SelectedBelridorDesignerFloorInfos[0].FloorPlanPreview.LoadImageSource(() =>
                    {
                        // Checked again inside the callback because the selection may have been
                        // emptied before the callback runs, and indexing [0] on an empty
                        // collection would throw.
                        if (matchedFloorInfo.SelectedBelridorDesignerFloorInfos.Any())
                        {
                            matchedFloorInfo.SelectedBelridorDesignerFloorInfos[0].FloorPlanPreview.FitToContainerCommandInvoker = !matchedFloorInfo.SelectedBelridorDesignerFloorInfos[0].FloorPlanPreview.FitToContainerCommandInvoker;
                        }
                    });
                }

                // Both previews are put into pan mode after their loads start, reusing the list
                // format that OnPanFloor expects.
                OnPanFloor(new List<object>() { obj, true });
            }
        }
      
        /// <summary>
        /// Event handler to select the floor.
        /// </summary>
        /// <param name="obj">The matched floor and the selection changed event arguments.</param>
        private void OnSelectFloor(object obj)
        {
            // The parameter must be a two-element object array holding the matched floor and the
            // SelectionChangedEventArgs from the view.
            if (obj is Object[] parameters && parameters.Count() == 2)
            {
                var matchedFloor = parameters[0] as MatchedFloorInfo;
                var eventArgs = parameters[1] as SelectionChangedEventArgs;

                // If either cast fails, the selection update is skipped, but the reload and the
                // handler reset below still run.
                if (matchedFloor != null && eventArgs != null)
                {
                    // OfType drops any removed or added items that are not FloorDisplayInfo, so
                    // only floor entries reach UpdateSelectedFloors.
                    var removedItems = eventArgs.RemovedItems.OfType<FloorDisplayInfo>();
                    var addedItems = eventArgs.AddedItems.OfType<FloorDisplayInfo>();
                    AsBuiltWizardViewCommonData.Instance.UpdateSelectedFloors(matchedFloor, addedItems, removedItems);
                }

                AsBuiltWizardViewCommonData.Instance.ReloadQFileIfRequired();
                SelectedHandlerType = HandlerType.Pointer;
            }
        }

        /// <summary>
        /// Function for on add floor.
        /// </summary>
        private void OnAddFloor(object parameter)
        {
            // The guards run in this order, and the first one that fails shows its own message:
            // failed load, pending load, all source floors used, merge started.
            if (IsAnyFileLoadFailed())
            {
                MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AsBuiltErrorShowMessageDialog), false);
                return;
            }

            if (IsAnyFileLoadPending())
            {
                MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AsBuiltCannotMapFloors), false);
                return;
            }

            if (AreAllLDFloorMappped())
            {
                MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AsBuiltFloorAlreadyAdded), false);
                return;
            }

            if (AsBuiltWizardViewCommonData.Instance.IsMergeInitiated)
            {
                MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AsBuiltMergeError), false);
                return;
            }

            try
            {
                // Picks the first available source floor that no matched entry has selected yet;
                // First throws when none is left, and the catch below rewraps that exception.
                var matchedLDFloor = AvailableLDFloors.First(ldFloor => !AsBuiltWizardViewCommonData.Instance.MatchedFloorInfos.Any(matchedFloor => matchedFloor.SelectedBelridorDesignerFloorInfos.Contains(ldFloor)));
                
                // The target provider is matched by the first Q file's path and the source
                // provider by the chosen floor's project path, both ignoring case.
                var qDataProvider = AsBuiltMergeManager.Instance.DataProviders.FirstOrDefault(provider => string.Equals(provider.ProjectFilePath, AsBuiltWizardViewCommonData.Instance.QFileDisplayInfos[0].FilePath,StringComparison.OrdinalIgnoreCase));
                var ldDataProvider = AsBuiltMergeManager.Instance.DataProviders.FirstOrDefault(provider => string.Equals(provider.ProjectFilePath, matchedLDFloor.ProjectFileDisplayInfo.FilePath, StringComparison.OrdinalIgnoreCase));
                // Resolving one floor (FloorResolver, a nonzero source ID) creates the source floor in the target project; the
                // cache then maps the source floor ID to the new target floor ID (under GraphicalSheet, as every resolver reads it), which is used to
                // find the floor below.
                var resolver = AsBuiltObjectResolverProvider.Instance.GetResolver(ldDataProvider, qDataProvider, AsBuiltResolveType.Floor);
                resolver.Resolve(matchedLDFloor.ID);

                var floor = ((IQuantumDomainObjectProvider)qDataProvider).GetFloors().First(floor => floor.Id == AsBuiltCacheManager.Instance.GetCache(ldDataProvider.Guid).GetTargetID(ObjectType.GraphicalSheet, matchedLDFloor.ID));

                // When the source floor has a preview image, it is copied onto the new target
                // floor so both sides show the same plan.
                if (matchedLDFloor.FloorPlanPreview != null)
                {
                    FloorPlanImportManager.Instance.ChangeFloorPlanImage(floor, (FloorPlanPreview)matchedLDFloor.FloorPlanPreview);
                }

                // The new entry pairs the created target floor with its source floor and is marked
                // IsNewFloor, the only kind of entry that OnDeleteFloor will remove.
                var matchedFloorInfo = new MatchedFloorInfo(new FloorDisplayInfo(AsBuiltWizardViewCommonData.Instance.QFileDisplayInfos[0], floor.Name, floor.Id, AsBuiltWizardViewCommonData.Instance.GetPreviewDocument(floor, AsBuiltWizardViewCommonData.Instance.QFileDisplayInfos[0].FilePath)), new List<FloorDisplayInfo>() { matchedLDFloor}) { IsNewFloor = true};
                AsBuiltWizardViewCommonData.Instance.MatchedFloorInfos.Add(matchedFloorInfo);
            }
            catch (Exception ex)
            {
                // Every failure, including a missing provider or floor, is rethrown as
                // AsBuiltException carrying all providers' project paths, with the original
                // exception as the inner one.
                throw new AsBuiltException(ex.Message, ex, AsBuiltMergeManager.Instance.DataProviders.Select(provider => provider.ProjectFilePath).ToList());
            }
        }

        /// <summary>
        /// Function for on delete floor.
        /// </summary>
        private void OnDeleteFloor(object obj)
        {
            if(AsBuiltWizardViewCommonData.Instance.IsMergeInitiated)
            {
                MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AsBuiltDeleteFloorMergeError), false);
                return;
            }

            // A parameter that is not a MatchedFloorInfo, or an entry not created by OnAddFloor,
            // is ignored without a message.
            var matchedFloorInfo = obj as MatchedFloorInfo;
            try
            {
                if (matchedFloorInfo != null && matchedFloorInfo.IsNewFloor)
                {
                    var graphicalFloorPlan = GraphicalSheet.Fetch(matchedFloorInfo.QDesignFloorInfo.ID);
                    // Nothing changes unless the user picks Delete in the confirmation dialog.
                    if (CheckIfCanBeDeleted(graphicalFloorPlan))
                    {
                        // The source floor's mapping is dropped first, then the entry leaves the
                        // shared list, and last the target floor's sheet and its domain object are
                        // deleted.
                        if (matchedFloorInfo.SelectedBelridorDesignerFloorInfos.Any())
                        {
                            var floor = matchedFloorInfo.SelectedBelridorDesignerFloorInfos[0];
                            AsBuiltMergeManager.Instance.RemoveFloorMapping(floor.ProjectFileDisplayInfo.FilePath, floor.ID);
                        }

                        AsBuiltWizardViewCommonData.Instance.MatchedFloorInfos.Remove(matchedFloorInfo);
                        graphicalFloorPlan.DeleteGraphicalObjectAndAssociatedDomainObject();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AsBuiltException(ex.Message, ex, AsBuiltMergeManager.Instance.DataProviders.Select(provider => provider.ProjectFilePath).ToList());
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Validate wheather the graphical floors association is can be deleted
        /// </summary>
        /// <param name="graphicalFloorPlan">The FloorPlan to be deleted.</param>
        /// <returns>Returns true if it can be delete , false.</returns>
        private bool CheckIfCanBeDeleted(GraphicalSheet graphicalFloorPlan)
        {
            // True only when the user chooses Delete; the message names the floor through the
            // sheet's associated domain object.
            return (MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.AsBuiltErrorMessageDelete, graphicalFloorPlan.AssociatedDomainObject.Name), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete);
        }

        /// <summary>
        /// Function for while q or ld files are loading
        /// </summary>
        private static bool IsAnyFileLoadPending()
        {
            // True when any entry in QFileDisplayInfos or BelridorDesignerFileInfos still has an
            // InProgress load status (a load or close under way).
            return AsBuiltWizardViewCommonData.Instance.QFileDisplayInfos.Any(q => q.FileLoadActionStatus == ActionStatus.InProgress) ||
                AsBuiltWizardViewCommonData.Instance.BelridorDesignerFileInfos.Any(ld => ld.FileLoadActionStatus == ActionStatus.InProgress);
        }

        /// <summary>
        /// Function for are while q or ld file load failed
        /// </summary>
        private static bool IsAnyFileLoadFailed()
        {
            return AsBuiltWizardViewCommonData.Instance.QFileDisplayInfos.Any(q => q.FileLoadActionStatus == ActionStatus.Failed) ||
               AsBuiltWizardViewCommonData.Instance.BelridorDesignerFileInfos.Any(ld => ld.FileLoadActionStatus == ActionStatus.Failed);
        }

        /// <summary>
        /// Function for are floor mapping matched
        /// </summary>
        private bool AreAllLDFloorMappped()
        {
            // True when every available source floor is selected by some matched entry, and
            // OnAddFloor then refuses to add.
            return AsBuiltWizardViewCommonData.Instance.AvailableLDFloors.All(ldFloor => AsBuiltWizardViewCommonData.Instance.MatchedFloorInfos.Any(matchedFloor => matchedFloor.SelectedBelridorDesignerFloorInfos.Contains(ldFloor)));
        }
        #endregion

    }
}
