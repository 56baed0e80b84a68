/*
 * Backs the loop-layout report screen by forwarding layout mode, zoom levels, handler type and
 * selected page to a shared view-data object that a subclass supplies, and by turning that
 * object's change notifications back into property and command-state updates here. The zoom
 * setters keep each mode's level within the floor-plan utility bounds. The zoom, page-stepping and
 * mode commands re-check whether they can run whenever the level, the selected page or the page
 * collection changes. Fit-to-container is signalled by flipping a boolean that a view can watch.
 * PDF export hands the file dialog setup and the export work to subclass hooks, and the work runs
 * on a separate thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using CollectionChangeEventArgs = Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.CoreInfrastructure;
using System.Windows.Input;
using Belridor.Gulliver.FloorPlan.Drawing;
using System.Windows.Media;
using System.Windows;
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public abstract class GraphicalReportViewModel : ViewModelBase
    {
        /// <summary>
        /// Only its flips matter: each toggle changes the value, so the property setter always
        /// raises a change notification that a bound view can act on.
        /// </summary>
        bool fitToContainerCommandInvoker;
       
        /// <summary>
        /// Both abstract data properties are read here, so their overrides run before any derived
        /// constructor body and must not rely on fields that body sets.
        /// </summary>
        protected GraphicalReportViewModel()
        {
            // Every property change on the shared data is relayed through
            // ReportViewCommonData_PropertyChanged, which re-raises it under the same name on this
            // view model.
            GraphicalReportCommonDataForView.PropertyChanged += new PropertyChangedEventHandler(ReportViewCommonData_PropertyChanged);
            // Adding or removing pages can create or remove a previous or next page, so the
            // page-stepping commands are re-checked.
            AddCollectionChangeListener(GraphicalLayoutReportData.GraphicalLayoutPages, GraphicalFloorPlans_CollectionChanged);
        }

        public LoopLayoutMode LayoutMode
        {
            get
            {
                return GraphicalReportCommonDataForView.LayoutMode;
            }
            set
            {
                GraphicalReportCommonDataForView.LayoutMode = value;

            }
        }

        public IList<double> ZoomLevels
        {
            get
            {
                return FloorPlanUtilities.ZoomLevelOptions;
            }
        }

        /// <summary>
        /// Preview and editing keep separate zoom levels in the shared data, so switching mode
        /// brings back each mode's last level.
        /// </summary>
        public double PreviewModeZoomLevel
        {
            get
            {
                return GraphicalReportCommonDataForView.PreviewModeZoomLevel;
            }
            set
            {
                // Bounds are inclusive: a value equal to the minimum or maximum is stored, and
                // anything outside is rejected without changing the stored level.
                if (value >= FloorPlanUtilities.GetMinimumZoomLevel() && value <= FloorPlanUtilities.GetMaximumZoomLevel())
                {
                    GraphicalReportCommonDataForView.PreviewModeZoomLevel = value;
                    // Reaching a bound must disable the matching zoom direction, so both commands
                    // re-check CanExecute after every accepted change.
                    RaiseCanExecuteChanged(ZoomInCommand);
                    RaiseCanExecuteChanged(ZoomOutCommand);
                }
                else
                {
                    string errorMessage = languageManager.GetString(I18NStringKey.CheckboxErrorString, FloorPlanUtilities.GetMinimumZoomLevel(), FloorPlanUtilities.GetMaximumZoomLevel());
                    MessageDialogService.ShowError(errorMessage);
                    // The stored level is unchanged, so raising the property lets the bound
                    // control read back the last valid level instead of keeping the rejected
                    // input.
                    RaisePropertyChangedEventAsync("PreviewModeZoomLevel");
                }
            }
        }

        public double EditingModeZoomLevel
        {
            get
            {
                return GraphicalReportCommonDataForView.EditingModeZoomLevel;
            }
            set
            {
                // Same inclusive range check as PreviewModeZoomLevel; a rejected value leaves the
                // editing level unchanged and re-raises this property instead.
                if (value >= FloorPlanUtilities.GetMinimumZoomLevel() && value <= FloorPlanUtilities.GetMaximumZoomLevel())
                {
                    GraphicalReportCommonDataForView.EditingModeZoomLevel = value;
                    RaiseCanExecuteChanged(ZoomInCommand);
                    RaiseCanExecuteChanged(ZoomOutCommand);
                }
                else
                {
                    string errorMessage = languageManager.GetString(I18NStringKey.CheckboxErrorString, FloorPlanUtilities.GetMinimumZoomLevel(), FloorPlanUtilities.GetMaximumZoomLevel());
                    MessageDialogService.ShowError(errorMessage);
                    RaisePropertyChangedEventAsync("EditingModeZoomLevel");
                }
            }
        }      



        /// <summary>
        /// Flipped, never set to a chosen value, by RefreshReport and by fit-to-container in
        /// preview mode; editing mode flips the shared data's flag instead.
        /// </summary>
        public bool FitToContainerCommandInvoker 
        {
            get { return fitToContainerCommandInvoker; }
            private set 
            {
                if (fitToContainerCommandInvoker != value)
                {
                    fitToContainerCommandInvoker = value;
                    OnPropertyChanged("FitToContainerCommandInvoker");
                }
            }
        }

        public uint MinZoomLevel
        {
            get
            {
                // The cast to uint drops any fractional part of the bound.
                return (uint)FloorPlanUtilities.GetMinimumZoomLevel();
            }
        }

        public uint MaxZoomLevel
        {
            get
            {
                return (uint)FloorPlanUtilities.GetMaximumZoomLevel();
            }
        }
        
        /// <summary>
        /// Always false for this report.
        /// </summary>
        public bool IsPanOptionVisible
        {
            get { return false;}
        }

        public bool IsQuickZoomInModeVisible
        {
            get
            {
                // Re-raised whenever the shared data reports a LayoutMode change, since this value
                // follows the mode.
                return LayoutMode == LoopLayoutMode.Editing;
            }
        }

        public HandlerType SelectedHandlerType
        {
            get
            {
                return GraphicalReportCommonDataForView.SelectedHandlerType;
            }
            set
            {
                GraphicalReportCommonDataForView.SelectedHandlerType = value;
            }
        }

       


        public ObservableCollection<object> LoopLayoutPages
        {
            get
            {               
                // The constructor listens to this same collection, so any change to it re-checks
                // the page-stepping commands.
                return GraphicalLayoutReportData.GraphicalLayoutPages;
            }
        }
      
        public object SelectedPage
        {
            get
            {
                return GraphicalReportCommonDataForView.SelectedPage;
            }
            set
            {
                // The shared data's SelectedPage notification re-checks the navigation and mode
                // commands, and drops back to preview when the new page has no floor plan sheet.
                GraphicalReportCommonDataForView.SelectedPage = value;
            }
        }

        public FloorPlanReportPageInfo FloorPlanPageInfo
        {
            get { return GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo; }
        }

        public ICommand ChangeLayoutModeCommand { get; private set; }
        public ICommand ZoomInCommand { get; private set; }
        public ICommand ZoomOutCommand { get; private set; }
        public ICommand SelectPreviousFloorCommand { get; private set; }
        public ICommand SelectNextFloorCommand { get; private set; }
        public ICommand FitToContainerCommand { get; private set; }
        public ICommand PrintToPDFCommand { get; private set; }
        public ICommand PrintCommand { get; private set; }      

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The mode command receives a nullable mode, so a missing command parameter arrives as
            // null and is ignored.
            ChangeLayoutModeCommand = new DelegateCommand<Nullable<LoopLayoutMode>>(ChangeLayoutMode, ChangeLayoutModeCanExecute);
            ZoomInCommand = new DelegateCommand<Object>(OnZoomIn, ZoomInCanExecute);
            ZoomOutCommand = new DelegateCommand<Object>(OnZoomOut, ZoomOutCanExecute);
            SelectPreviousFloorCommand = new DelegateCommand<Object>(OnSelectPrevious, SelectPreviousCanExecute);
            SelectNextFloorCommand = new DelegateCommand<Object>(OnSelectNext, SelectNextCanExecute);
            // Fit, PDF and print have no CanExecute check and are always enabled.
            FitToContainerCommand = new DelegateCommand<object>(OnFitToContainer);
            PrintToPDFCommand = new DelegateCommand<Object>(OnPrintToPDF);
            PrintCommand = new DelegateCommand<Object>(OnPrint);
        }

        protected override void ConfigureEventSubscriptions()
        {
           base.ConfigureEventSubscriptions();
           // Only RefreshReport events whose UIContext equals this view model's are handled;
           // events for other contexts are filtered out.
           SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshReport, QuantumResiUICommunicationType.RefreshReport, query => query.UIContext == UIContext);            
        }

        /// <summary>
        /// Escape first steps back from editing to preview; it closes the report center popup only
        /// when the mode is not Editing.
        /// </summary>
        protected void ChangeLayoutModeOnEsc(UICommunicationEventArgs eventArgs)
        {
            if (LayoutMode == LoopLayoutMode.Editing)
                ChangeLayoutMode(LoopLayoutMode.Preview);
            else
                this.ClosePopupView("ReportCenterWindow");
        }

        protected abstract IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get;
        }

        protected abstract IGraphicalReportCommonDataForView GraphicalReportCommonDataForView
        {
            get;
        }  
        /// <summary>
        /// Chooses which layer infos the export parameters carry.
        /// </summary>
        protected abstract Belridor.Gulliver.FloorPlan.Drawing.Layers.LayerControlerType LayerControlerType
        {
            get;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // The base disposal runs first, then the shared view data is cleared.
            GraphicalReportCommonDataForView.ClearData();
            GraphicalReportCommonDataForView.PropertyChanged -= new PropertyChangedEventHandler(ReportViewCommonData_PropertyChanged);
        }

        void GraphicalFloorPlans_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            RaiseCanExecuteChanged(SelectPreviousFloorCommand);
            RaiseCanExecuteChanged(SelectNextFloorCommand);
        }

        void RefreshReport(UICommunicationEventArgs eventArgs)
        {
            
            // Only acts on a ReportOption that is visible; other payloads and hidden reports are
            // ignored. The page info is re-read, the fit flag is flipped so the preview can refit,
            // ReportCultureInfo is re-raised on the shared data for culture-dependent text, and
            // finally the pages are rebuilt.
            if (eventArgs.Data is ReportOption && (eventArgs.Data as ReportOption).IsReportVisible)
            {
                OnPropertyChanged("FloorPlanPageInfo");
                FitToContainerCommandInvoker = !FitToContainerCommandInvoker;
                GraphicalReportCommonDataForView.RaisePropertyChanged("ReportCultureInfo");
                GraphicalLayoutReportData.UpdateReportPages();
            }
        }
      
        private void ChangeLayoutMode(Nullable<LoopLayoutMode> layoutMode)
        {
            if (layoutMode.HasValue)
            {
                // LayoutMode is assigned only afterwards, so the fit runs under the current mode:
                // when coming from preview, it flips this class's own fit flag rather than the
                // shared one.
                if (layoutMode.Value == LoopLayoutMode.Editing)
                    FitToContainerCommand.Execute(null);
                LayoutMode = layoutMode.Value;
            }
        }

        private bool ChangeLayoutModeCanExecute(Nullable<LoopLayoutMode> layoutMode)
        {
            // Mode changes need a selected floor plan sheet; this is re-checked on every
            // SelectedPage change.
            return GraphicalReportCommonDataForView.SelectedGraphicalFloorPlan != null;
        }

        bool ZoomInCanExecute(object obj)
        {
            bool canZoom=false;
            // Any mode other than Preview uses the editing level.
            switch (LayoutMode)
            {
                case(LoopLayoutMode.Preview):
                {
                     // The level must be strictly below the maximum, so the command is disabled
                     // once the maximum is reached.
                     canZoom = PreviewModeZoomLevel < FloorPlanUtilities.GetMaximumZoomLevel();
                     break;
                }
                default:
                {
                     canZoom = EditingModeZoomLevel < FloorPlanUtilities.GetMaximumZoomLevel();
                     break;
                }
            }
            return canZoom;
        }

        void OnZoomIn(object parameter)
        {
            switch (LayoutMode)
            {
                case(LoopLayoutMode.Preview):
                {
                     // Assigning through the property reuses its range check and command refresh.
                     PreviewModeZoomLevel = FloorPlanUtilities.GetNextZoomLevel(PreviewModeZoomLevel);
                     break;
                }
                default:
                {
                    EditingModeZoomLevel = FloorPlanUtilities.GetNextZoomLevel(EditingModeZoomLevel);
                     break;
                }
            }
        }

        bool ZoomOutCanExecute(object obj)
        {
             bool canZoom=false;
            switch (LayoutMode)
            {
                case(LoopLayoutMode.Preview):
                {
                     // Mirror of ZoomInCanExecute: enabled only while the level is strictly above
                     // the minimum.
                     canZoom = PreviewModeZoomLevel > FloorPlanUtilities.GetMinimumZoomLevel();
                     break;
                }
                default:
                {
                     canZoom = EditingModeZoomLevel > FloorPlanUtilities.GetMinimumZoomLevel();
                     break;
                }
            }
            return canZoom;
        }

        void OnZoomOut(object parameter)
        {
             switch (LayoutMode)
            {
                case(LoopLayoutMode.Preview):
                {
                     // Goes through the property setter, so the previous level is range-checked
                     // like any input.
                     PreviewModeZoomLevel = FloorPlanUtilities.GetPreviousZoomLevel(PreviewModeZoomLevel);
                     break;
                }
                default:
                {
                    EditingModeZoomLevel = FloorPlanUtilities.GetPreviousZoomLevel(EditingModeZoomLevel);
                     break;
                }
            }
          
        }

        bool SelectPreviousCanExecute(object parameter)
        {
            bool canSelectPrevious;
            
             // IndexOf gives -1 when no page is selected or the selection isn't in the collection,
             // so previous is disabled then, just as it is on the first page (index 0).
             if (LoopLayoutPages.IndexOf(SelectedPage) > 0)
                 canSelectPrevious = true;
             else
                 canSelectPrevious = false;
            
            return canSelectPrevious;
        }

        void OnSelectPrevious(object parameter)
        {

            // Assumes the selection is at index 1 or more, which SelectPreviousCanExecute
            // guarantees for command callers.
            SelectedPage = LoopLayoutPages[LoopLayoutPages.IndexOf(SelectedPage) - 1 ];
            
        }

        bool SelectNextCanExecute(object parameter)
        {
            bool canSelectNext;
            // With 3 pages and the selection at index 2, the test 2 + 1 < 3 fails and next is
            // disabled; with no selection, -1 + 1 = 0 passes for any non-empty collection.
            if (LoopLayoutPages.IndexOf(SelectedPage) + 1 < LoopLayoutPages.Count)
                canSelectNext = true;
            else
                canSelectNext = false;
            return canSelectNext;
        }

        void OnSelectNext(object parameter)
        {
            // With no selection IndexOf yields -1, so this selects the first page.
            SelectedPage = LoopLayoutPages[LoopLayoutPages.IndexOf(SelectedPage) + 1];
           
        }

        void OnFitToContainer(object parameter)
        {
            // Modes other than Preview and Editing do nothing.
            switch (LayoutMode)
            {
                case(LoopLayoutMode.Preview):
                {
                    FitToContainerCommandInvoker = !FitToContainerCommandInvoker;
                    break;
                }
                case(LoopLayoutMode.Editing):
                {
                    GraphicalReportCommonDataForView.FitToContainerCommandInvoker = !GraphicalReportCommonDataForView.FitToContainerCommandInvoker;
                    break;
                }
            }
        }

        protected GraphicalReportExportPrintParameters GetExportPrintParameters()
        {
            // Builds a new parameter object on each call, copying the layer infos for this
            // report's controller type into a new list.
            var exportPrintParameters = new GraphicalReportExportPrintParameters(Singleton<LayerInfoManager>.Instance.GetLayerInfos(LayerControlerType).ToList(), 0.8, 0, 0, LayerControlerType);            
            return exportPrintParameters;
        }
        void OnPrintToPDF(object parameter)
        {            
            SetupSaveFileServiceForLoopLayoutReportExport(FloorPlanExportType.PDF);
            // Export starts only when the file service returns a non-empty file name; otherwise
            // nothing happens.
            if (!string.IsNullOrEmpty(UtilityFunctions.GetFileNameFromFileService(SaveFileService.Filter, SaveFileService.FileName,true, SaveFileService.DefaultExt)))
            {
                GraphicalReportCommonDataForView.SetBusyIndicatorStatus(true, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PrintingToPDFBusyMessage));
                UtilityFunctions.DoEventsV2();
                // A background thread doesn't keep the process alive, and STA is set before Start
                // because WPF objects the export may create require a single-threaded apartment.
                var printToPDF = new Thread(PrintToPDF_DoWork) {IsBackground=true};
                printToPDF.SetApartmentState(ApartmentState.STA);
                printToPDF.Start();                
            }
        }  
       
        private void ReportViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every name is re-raised here first, so bindings to the forwarded properties
            // (LayoutMode, SelectedPage, zoom levels and others) update.
            RaisePropertyChangedEvent(e.PropertyName);
            switch(e.PropertyName)
            {
                case "LayoutMode":
                {
                    OnPropertyChanged("IsQuickZoomInModeVisible");                    
                    RaiseCanExecuteChanged(ZoomInCommand);
                    RaiseCanExecuteChanged(ZoomOutCommand);
                    break;
                }

                case "SelectedPage":
                {
                    RaiseCanExecuteChanged(SelectPreviousFloorCommand);
                    RaiseCanExecuteChanged(SelectNextFloorCommand);
                    RaiseCanExecuteChanged(ChangeLayoutModeCommand);
                    // A page without a floor plan sheet can't be edited, so the mode falls back to
                    // preview.
                    if (GraphicalReportCommonDataForView.SelectedGraphicalFloorPlan == null)
                    {
                        LayoutMode = LoopLayoutMode.Preview;
                    }
                   
                    break;
                }
            }
        }

        protected abstract void OnPrint(object parameter);
        
        /// <summary>
        /// Called before the file name is read, so it must configure the SaveFileService filter,
        /// file name and default extension.
        /// </summary>
        protected abstract void SetupSaveFileServiceForLoopLayoutReportExport(FloorPlanExportType type);

        /// <summary>
        /// Runs on the background STA thread started by OnPrintToPDF, not on the UI thread.
        /// </summary>
        protected abstract void PrintToPDF_DoWork();
    }
}
