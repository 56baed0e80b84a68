/*
 * Holds the single shared state of the as-built merge wizard and drives its four steps from their
 * status changes. Each load step's status change feeds Step_PropertyChanged, which expands later
 * steps and calls UpdateSteps to recompute which steps are enabled. When both load steps are
 * Completed, the floor-mapping step goes InProgress and AutoGenerateFloorMatching runs on a
 * background thread. That thread collects designer floors, resolves them against the Q-Designer
 * provider and rebuilds MatchedFloorInfos through the UI dispatcher, then marks mapping Completed.
 * Collection handlers prune matches and cached previews when files are removed, and OnCleanUp
 * detaches every handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using AsBuilt.DTO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.AsBuilt;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi
{
   public class AsBuiltWizardViewCommonData : Singleton<AsBuiltWizardViewCommonData>, INotifyPropertyChanged
   {
      public const Int32 BelridorProjectsMessage = 7134;
      #region Class Private Members
      /// <summary>
      /// Read by ReloadQFileIfRequired to decide whether to reload; ReloadQFile clears it, and
      /// OnCleanUp resets it without raising a change notification.
      /// </summary>
      private Boolean isMergeInitiated;
      private Boolean isMergedProjectAlreadySaved;
      private Boolean isBusyIndicatorVisible;
      /// <summary>
      /// Selected Q-Designer file
      /// </summary>
      private IndexedItemObservableCollection<ProjectFileDisplayInfo> qFileDisplayInfos;
      /// <summary>
      /// Selected Belridor designer files
      /// </summary>
      private IndexedItemObservableCollection<ProjectFileDisplayInfo> belridorDesignerFileInfos;
      /// <summary>
      /// Matched floors info
      /// </summary>
      private ObservableCollection<MatchedFloorInfo> matchedFloorInfo;
      /// <summary>
      /// Floors which can be selected from LD files
      /// </summary>
      private ObservableCollection<FloorDisplayInfo> availableLDFloors;
      /// <summary>
      /// Stays null until AsBuiltWizardSteps or GetAsBuiltStep is first used, which creates the
      /// steps and subscribes to them.
      /// </summary>
      private List<AsBuiltWizardStep> asBuiltWizardSteps;
      public event PropertyChangedEventHandler PropertyChanged;
      /// <summary>
      /// Raised on the UI thread at the end of AutoGenerateFloorMatching, after the map-floors step
      /// has been set to Completed.
      /// </summary>
      public event Action OnAutoGenerateFloorMatching;
      /// <summary>
      /// SetBusyIndicatorStatus turns a null or empty message into string.Empty, so bindings read
      /// an empty string rather than null.
      /// </summary>
      private string busyIndicatorStatus = string.Empty;
      #endregion
      #region Class Constructors
      /// <summary>
      /// Private constructor to prevent object creation outside the class
      /// </summary>
      private AsBuiltWizardViewCommonData()
      {
      }
      #endregion
      #region Class Public Properties
      /// <summary>
      /// Lazily builds the four steps on first read, so any call to GetAsBuiltStep also creates
      /// them and attaches Step_PropertyChanged.
      /// </summary>
      public List<AsBuiltWizardStep> AsBuiltWizardSteps
      {
         get
         {
            if (asBuiltWizardSteps == null)
            {
               InitializeAsBuiltWizardSteps();
            }
            return asBuiltWizardSteps;
         }
      }

      /// <summary>
      /// The Remove handler is attached only here, so callers must go through this property rather
      /// than the field to get match pruning.
      /// </summary>
      public IndexedItemObservableCollection<ProjectFileDisplayInfo> QFileDisplayInfos
      {
         get
         {
            if (qFileDisplayInfos == null)
            {
               qFileDisplayInfos = new IndexedItemObservableCollection<ProjectFileDisplayInfo>();
               qFileDisplayInfos.CollectionChanged += QFileDisplayInfos_CollectionChanged;
            }
            return qFileDisplayInfos;
         }
      }

      /// <summary>
      /// Removing a file from this collection drops its floors from matches and from
      /// AvailableLDFloors through BelridorDesignerFileInfos_CollectionChanged.
      /// </summary>
      public IndexedItemObservableCollection<ProjectFileDisplayInfo> BelridorDesignerFileInfos
      {
         get
         {
            if (belridorDesignerFileInfos == null)
            {
               belridorDesignerFileInfos = new IndexedItemObservableCollection<ProjectFileDisplayInfo>();
               belridorDesignerFileInfos.CollectionChanged += BelridorDesignerFileInfos_CollectionChanged;
            }
            return belridorDesignerFileInfos;
         }
      }

      /// <summary>
      /// Adding or removing a match resets a Completed merge step, so the merge has to be run again
      /// after the mapping changes.
      /// </summary>
      public ObservableCollection<MatchedFloorInfo> MatchedFloorInfos
      {
         get
         {
            if (matchedFloorInfo == null)
            {
               matchedFloorInfo = new ObservableCollection<MatchedFloorInfo>();
               matchedFloorInfo.CollectionChanged += MatchedFloorInfo_CollectionChanged;
            }
            return matchedFloorInfo;
         }
      }

      /// <summary>
      /// Pool of floors read from loaded designer files; AutoGenerateFloorMatching fills it and the
      /// designer-file Remove handler prunes it. No change handler is attached.
      /// </summary>
      public ObservableCollection<FloorDisplayInfo> AvailableLDFloors
      {
         get
         {
            if (availableLDFloors == null)
            {
               availableLDFloors = new ObservableCollection<FloorDisplayInfo>();
            }
            return availableLDFloors;
         }
      }

      /// <summary>
      /// Raises PropertyChanged on every assignment, even when the value is unchanged.
      /// </summary>
      public Boolean IsMergeInitiated
      {
         get
         {
            return isMergeInitiated;
         }
         set
         {
            isMergeInitiated = value;
            OnPropertyChanged();
         }
      }

      public Boolean IsMergedProjectAlreadySaved
      {
         get
         {
            return isMergedProjectAlreadySaved;
         }
         set
         {
            isMergedProjectAlreadySaved = value;
            OnPropertyChanged();
         }
      }

      public String BusyIndicatorStatus
      {
         get { return busyIndicatorStatus; }
         set
         {
            busyIndicatorStatus = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// Unlike the other setters, this one raises PropertyChanged only when the value actually
      /// changes.
      /// </summary>
      public bool IsBusyIndicatorVisible
      {
         get
         {
            return isBusyIndicatorVisible;
         }
         set
         {
            if (isBusyIndicatorVisible != value)
            {
               isBusyIndicatorVisible = value;
               OnPropertyChanged();
            }
         }
      }
      #endregion
      #region Class Public Methods
      /// <summary>
      /// First throws InvalidOperationException when no step has the type.
      /// InitializeAsBuiltWizardSteps creates exactly one step for each of the four types.
      /// </summary>
      public AsBuiltWizardStep GetAsBuiltStep(AsBuiltStepType asBuiltStepType)
      {
         return AsBuiltWizardSteps.First((step) => step.AsBuiltStepType == asBuiltStepType);
      }

      /// <summary>
      /// Removals are applied before additions, and the result keeps each designer floor under at
      /// most one Q-Designer floor. For example, if floor F is selected under Q floor A and is then
      /// added to B, F is removed from A's list, appended to B's list, and AddFloorMapping is
      /// called with F's file path, F.ID and B's ID.
      /// </summary>
      public void UpdateSelectedFloors(MatchedFloorInfo matchedFloorInfo, IEnumerable<FloorDisplayInfo> addedFloorsInfos, IEnumerable<FloorDisplayInfo> removedFloorInfos)
      {
         try
         {
            // Acts only on floors currently selected; clearing the preview's image data happens
            // before the floor leaves the list.
            removedFloorInfos.ForEach((floorInfo) =>
            {
               if (matchedFloorInfo.SelectedBelridorDesignerFloorInfos.Contains(floorInfo))
               {
                  if (floorInfo.FloorPlanPreview != null)
                  {
                     floorInfo.FloorPlanPreview.ClearImageData();
                  }
                  matchedFloorInfo.SelectedBelridorDesignerFloorInfos.Remove(floorInfo);
                  Singleton<AsBuiltMergeManager>.Instance.RemoveFloorMapping(floorInfo.ProjectFileDisplayInfo.FilePath, floorInfo.ID);
               }
            });
            addedFloorsInfos.ForEach((floorInfo) =>
            {
               // Floors that are already selected here are skipped, so repeated additions do
               // nothing.
               if (!matchedFloorInfo.SelectedBelridorDesignerFloorInfos.Contains(floorInfo))
               {
                  // Finds the match that currently holds this floor, if any, so the floor can be
                  // taken out of it.
                  MatchedFloorInfo item = MatchedFloorInfos.FirstOrDefault((info) => info.SelectedBelridorDesignerFloorInfos.Contains(floorInfo));

                  if (item != null)
                  {
                     item.SelectedBelridorDesignerFloorInfos.Remove(floorInfo);
                  }
                  matchedFloorInfo.SelectedBelridorDesignerFloorInfos.Add(floorInfo);
                  // With preview on, both previews are reset to 100% zoom and fit; the designer
                  // image is loaded before its view is reset.
                  if (matchedFloorInfo.PreviewFloorPlan)
                  {
                     if (matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview != null)
                     {
                        ResetFloorPreview(matchedFloorInfo.QDesignFloorInfo.FloorPlanPreview);
                     }
                     if (floorInfo.FloorPlanPreview != null)
                     {
                        floorInfo.FloorPlanPreview.LoadImageSource();
                        ResetFloorPreview(floorInfo.FloorPlanPreview);
                     }
                  }
                  Singleton<AsBuiltMergeManager>.Instance.AddFloorMapping(floorInfo.ProjectFileDisplayInfo.FilePath, floorInfo.ID, matchedFloorInfo.QDesignFloorInfo.ID);
               }
            });
            // Queued on the current thread's dispatcher at Render priority instead of run inline,
            // so the check sees the final selection after this call returns and then turns the
            // preview off if nothing is selected.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
               if (matchedFloorInfo.PreviewFloorPlan && matchedFloorInfo.SelectedBelridorDesignerFloorInfos.Count == 0)
               {
                  matchedFloorInfo.PreviewFloorPlan = false;
               }
            }), DispatcherPriority.Render, Array.Empty<object>());
         }
         catch (Exception ex)
         {
            // Any failure is rewrapped with the paths of every loaded project file for the
            // exception framework.
            throw new AsBuiltException(ex.Message, ex, Singleton<AsBuiltMergeManager>.Instance.DataProviders.Select((provider) => provider.ProjectFilePath).ToList());
         }
      }

      /// <summary>
      /// A reload happens only after a merge has been initiated; ReloadQFile then clears the flag,
      /// so a second call does nothing until the flag is set again.
      /// </summary>
      public void ReloadQFileIfRequired()
      {
         if (IsMergeInitiated)
         {
            ReloadQFile();
         }
      }

      /// <summary>
      /// Called from OnCleanUp. The step list itself is kept, so reading AsBuiltWizardSteps later
      /// will not reattach the handlers, and status changes stop cascading.
      /// </summary>
      public void StopListeningStepPropertyChange()
      {
         if (asBuiltWizardSteps != null)
         {
            foreach (AsBuiltWizardStep step in asBuiltWizardSteps)
            {
               step.PropertyChanged -= Step_PropertyChanged;
            }
         }
      }

      /// <summary>
      /// Both properties are assigned before DoEventsV2 runs, so their change notifications have
      /// already been raised when it is called.
      /// </summary>
      public void SetBusyIndicatorStatus(bool isVisible, string statusMessage = null)
      {
         IsBusyIndicatorVisible = isVisible;
         BusyIndicatorStatus = string.IsNullOrEmpty(statusMessage) ? string.Empty : statusMessage;
         Belridor.Gulliver.UIFramework.WpfCore.Utils.UtilityFunctions.DoEventsV2();
      }
      #endregion
      #region Class Private Methods

      /// <summary>
      /// Flipping the invoker flag instead of setting it guarantees that the value changes on every
      /// call, whatever it was before.
      /// </summary>
      private void ResetFloorPreview(AsBuiltFloorPlanPreview floorPlanPreview)
      {
         floorPlanPreview.ZoomLevel = 100;
         floorPlanPreview.FitToContainerCommandInvoker = !floorPlanPreview.FitToContainerCommandInvoker;
         floorPlanPreview.InPanMode = true;
      }

      /// <summary>
      /// Where is deferred: the filter runs against AvailableLDFloors and the merge manager's
      /// mappings only when the result is enumerated, which happens inside the UI-thread callbacks
      /// in AutoGenerateFloorMatching.
      /// </summary>
      private IEnumerable<FloorDisplayInfo> GetMappedFloors(GraphicalSheet floor)
      {
         return AvailableLDFloors.Where((flr) => Singleton<AsBuiltMergeManager>.Instance.IsFloorMapped(flr.ProjectFileDisplayInfo.FilePath, flr.ID, floor.Id));
      }
      /// <summary>
      /// Initializes steps for As built wizard
      /// </summary>
      private void InitializeAsBuiltWizardSteps()
      {
         // The steps are listed in wizard order, one per AsBuiltStepType; at the start only the
         // two load steps are enabled and only the Q-Designer load step is expanded.
         asBuiltWizardSteps = new List<AsBuiltWizardStep>()
         {
            new AsBuiltWizardStep(AsBuiltStepType.LoadQFile, true, true),
            new AsBuiltWizardStep(AsBuiltStepType.LoadLDFile, true, false),
            new AsBuiltWizardStep(AsBuiltStepType.MapFloors, false, false),
            new AsBuiltWizardStep(AsBuiltStepType.MergeFile, false, false)
         };
         asBuiltWizardSteps.ForEach((step) =>
         {
            step.PropertyChanged += Step_PropertyChanged;
         });
      }
      /// <summary>
      /// Only AsBuiltStepStatus changes are handled. The status assignments made below can re-enter
      /// this handler. For example, when Q-Designer load completes while LD load is already
      /// Completed, the map step is set to InProgress. That re-enters for MapFloors, which resets
      /// merge and calls UpdateSteps, before auto matching starts.
      /// </summary>
      private void Step_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         AsBuiltWizardStep step = sender as AsBuiltWizardStep;

         if (step != null && e.PropertyName == nameof(AsBuiltWizardStep.AsBuiltStepStatus))
         {
            AsBuiltWizardStep stepToBeUpdated = null;
            switch (step.AsBuiltStepType)
            {
               // A Q-Designer load can both expand the LD step, when it starts, and start floor
               // mapping, when it completes after LD.
               case AsBuiltStepType.LoadQFile:
                  UpdateLDFileLoadStep(step);
                  UpdateFloorMapStep(step, AsBuiltStepType.LoadLDFile);
                  break;
               case AsBuiltStepType.LoadLDFile:
                  UpdateFloorMapStep(step, AsBuiltStepType.LoadQFile);
                  break;
               // Any change in mapping status invalidates a previous merge; the merge step is
               // expanded only once mapping reaches Completed.
               case AsBuiltStepType.MapFloors:
                  stepToBeUpdated = GetAsBuiltStep(AsBuiltStepType.MergeFile);
                  stepToBeUpdated.AsBuiltStepStatus = ActionStatus.NotStarted;
                  if (step.AsBuiltStepStatus == ActionStatus.Successful)
                  {
                     stepToBeUpdated.IsExpanded = true;
                  }
                  break;
               case AsBuiltStepType.MergeFile:
                  break;
            }
            UpdateSteps();
         }

      }
      /// <summary>
      /// Updates steps based on current status of each step
      /// </summary>
      private void UpdateSteps()
      {
         AsBuiltWizardStep loadQFileStep = GetAsBuiltStep(AsBuiltStepType.LoadQFile);
         AsBuiltWizardStep loadLDFileStep = GetAsBuiltStep(AsBuiltStepType.LoadLDFile);
         AsBuiltWizardStep mapFloorsStep = GetAsBuiltStep(AsBuiltStepType.MapFloors);
         AsBuiltWizardStep mergeStep = GetAsBuiltStep(AsBuiltStepType.MergeFile);



         if (loadQFileStep.AsBuiltStepStatus == ActionStatus.Successful
             && loadLDFileStep.AsBuiltStepStatus == ActionStatus.Successful && mapFloorsStep.AsBuiltStepStatus == ActionStatus.Successful)
         {
            mergeStep.IsEnabled = true;
         }
         else
         {
            mergeStep.IsEnabled = false;
         }

         if (mergeStep.AsBuiltStepStatus == ActionStatus.InProgress || mapFloorsStep.AsBuiltStepStatus == ActionStatus.InProgress)
         {
            loadQFileStep.IsEnabled = false;
            loadLDFileStep.IsEnabled = false;
            mapFloorsStep.IsEnabled = false;
         }
         else
         {
            loadQFileStep.IsEnabled = true;
            loadLDFileStep.IsEnabled = true;
            mapFloorsStep.IsEnabled = loadLDFileStep.AsBuiltStepStatus == ActionStatus.Successful && loadQFileStep.AsBuiltStepStatus == ActionStatus.Successful;
         }
      }

      /// <summary>
      /// Only the InProgress status acts here; the completion of the Q-Designer load is handled by
      /// UpdateFloorMapStep.
      /// </summary>
      private void UpdateLDFileLoadStep(AsBuiltWizardStep step)
      {
         if (step.AsBuiltStepStatus == ActionStatus.InProgress)
         {  // to trigger load operation of LD file once q-design file is loaded
            AsBuiltWizardStep ldStep = GetAsBuiltStep(AsBuiltStepType.LoadLDFile);
            ldStep.IsExpanded = true;
         }
      }

      /// <summary>
      /// The otherLoadFileStep argument names the partner load step; mapping starts only when both
      /// are Completed. Any other combination, such as a reload that sets Q back to InProgress,
      /// resets mapping to NotStarted.
      /// </summary>
      private void UpdateFloorMapStep(AsBuiltWizardStep step, AsBuiltStepType otherLoadFileStep)
      {
         AsBuiltWizardStep mapFloorsStep = GetAsBuiltStep(AsBuiltStepType.MapFloors);
         if (step.AsBuiltStepStatus == ActionStatus.Successful && GetAsBuiltStep(otherLoadFileStep).AsBuiltStepStatus == ActionStatus.Successful)
         {
            mapFloorsStep.IsExpanded = true;
            mapFloorsStep.AsBuiltStepStatus = ActionStatus.InProgress;
            AutoGenerateFloorMatching();
         }
         else
         {
            mapFloorsStep.AsBuiltStepStatus = ActionStatus.NotStarted;
         }
      }

      /// <summary>
      /// Only Remove events are handled, and files are matched by reference because item is typed
      /// as object. The ToList copies let the loops remove from the same collections they are
      /// filtering without an enumeration exception.
      /// </summary>
      private void BelridorDesignerFileInfos_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null && e.OldItems.Count > 0)
         {
            foreach (var item in e.OldItems)
            {
               MatchedFloorInfos.ForEach((matchedFloorItem) =>
               {
                  foreach (FloorDisplayInfo flr in matchedFloorItem.SelectedBelridorDesignerFloorInfos.Where((flr) => flr.ProjectFileDisplayInfo == item).ToList())
                  {
                     if (flr.FloorPlanPreview != null)
                     {
                        FloorPreviewCache.Instance.RemoveFromCache(flr.FloorPlanPreview.PreviewID);
                     }
                     matchedFloorItem.SelectedBelridorDesignerFloorInfos.Remove(flr);
                  }
               });

               foreach (FloorDisplayInfo flr in AvailableLDFloors.Where((flr) => flr.ProjectFileDisplayInfo == item).ToList())
               {
                  AvailableLDFloors.Remove(flr);
               }
            }
            // Once no remaining designer file has Completed its load, every match is cleared,
            // including the Q-Designer side.
            if (!belridorDesignerFileInfos.Any((file) => file.FileLoadActionStatus == ActionStatus.Successful))
            {
               MatchedFloorInfos.Clear();
            }
         }
      }

      /// <summary>
      /// Cached Q-Designer previews are evicted before the matches are dropped. Clear raises a
      /// Reset event, which MatchedFloorInfo_CollectionChanged ignores, so a Completed merge status
      /// is left as it is.
      /// </summary>
      private void QFileDisplayInfos_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         if (e.Action == NotifyCollectionChangedAction.Remove)
         {
            MatchedFloorInfos.ForEach((item) =>
            {
               if (item.QDesignFloorInfo.FloorPlanPreview != null)
               {
                  FloorPreviewCache.Instance.RemoveFromCache(item.QDesignFloorInfo.FloorPlanPreview.PreviewID);
               }
            });
            MatchedFloorInfos.Clear();
         }
      }
      private void MatchedFloorInfo_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         // Clear raises Reset rather than Remove, so clearing the collection does not reset the
         // merge step.
         if (e.Action is NotifyCollectionChangedAction.Add or NotifyCollectionChangedAction.Remove)
         {
            AsBuiltWizardStep mergeStep = GetAsBuiltStep(AsBuiltStepType.MergeFile);
            if (mergeStep.AsBuiltStepStatus == ActionStatus.Successful)
            {
               mergeStep.AsBuiltStepStatus = ActionStatus.NotStarted; // to enable merge once floor mapping is changed
            }
         }
      }
      /// <summary>
      /// Returns null when the sheet has no image or the image file is missing on disk; the page
      /// number is cast to UInt32 for the preview.
      /// </summary>
      internal AsBuiltFloorPlanPreview GetPreviewDocumentForLD(GraphicalSheetDTO graphicalFloorPlan, string file)
      {
         FloorPlanImageDTO floorPlanImageDTO = graphicalFloorPlan.FloorPlanImage;

         if (floorPlanImageDTO != null && File.Exists(floorPlanImageDTO.AbsoluteImagePath))
         {
            return GetFloorPlanPreview(floorPlanImageDTO.AbsoluteImagePath, (UInt32)floorPlanImageDTO.PageNumber, graphicalFloorPlan.Id, file);
         }
         return null;
      }

      internal AsBuiltFloorPlanPreview GetPreviewDocument(GraphicalSheet graphicalFloorPlan, string file)
      {
         
         // Only a FloorPlanImage drawing yields a preview; any other DrawingData type, or a
         // missing file, returns null.
         FloorPlanImage floorPlanImage = graphicalFloorPlan.DrawingData as FloorPlanImage;

         if (floorPlanImage != null && File.Exists(floorPlanImage.AbsoluteImagePath))
         {
            return GetFloorPlanPreview(floorPlanImage.AbsoluteImagePath, (UInt32)floorPlanImage.PageNumber, graphicalFloorPlan.Id, file);
         }
         return null;
      }

      /// <summary>
      /// The file argument is the owning project's path, stored with the preview alongside the
      /// sheet ID and page.
      /// </summary>
      private AsBuiltFloorPlanPreview GetFloorPlanPreview(string absoluteImagePath, uint pageNumber, uint graphicalFloorPlanId, string file)
      {
         return new AsBuiltFloorPlanPreview(DocumentFactory.GetDocument(absoluteImagePath), pageNumber, graphicalFloorPlanId, file);
      }

      /// <summary>
      /// The UI dispatcher must be captured before switching threads, because
      /// Dispatcher.CurrentDispatcher on a background thread would return a new dispatcher for that
      /// thread.
      /// </summary>
      private void AutoGenerateFloorMatching()
      {
         Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
         UtilityFunctions.RunOnBackgroundThread(() =>
         {
            try
            {
               IQuantumDomainObjectProvider qDesignProvider = null;
               // Matching runs only when at least one file on each side is loaded; the Q-Designer
               // provider is the one whose path equals the first Q file's path, ignoring case.
               if (QFileDisplayInfos.Any((file) => file.FileLoadActionStatus == ActionStatus.Successful)
                   && BelridorDesignerFileInfos.Any((file) => file.FileLoadActionStatus == ActionStatus.Successful))
               {
                  qDesignProvider = Singleton<AsBuiltMergeManager>.Instance.DataProviders.FirstOrDefault((provider) =>
                     string.Equals(provider.ProjectFilePath, QFileDisplayInfos[0].FilePath, StringComparison.OrdinalIgnoreCase)) as IQuantumDomainObjectProvider;
                  // For each loaded designer file, sheets are read on the background thread, and
                  // pool updates are marshalled to the UI thread. A floor is skipped if the pool
                  // already has the same ID from the same file object.
                  foreach (ProjectFileDisplayInfo ldFile in BelridorDesignerFileInfos.Where((file) => file.FileLoadActionStatus == ActionStatus.Successful))
                  {
                     ILDPlusDomainObjectProvider? ldPlusProvider = Singleton<AsBuiltMergeManager>.Instance.DataProviders
                         .FirstOrDefault((provider) => string.Equals(provider.ProjectFilePath, ldFile.FilePath, StringComparison.OrdinalIgnoreCase)) as ILDPlusDomainObjectProvider;

                     List<GraphicalSheetDTO> ldFloors = ldPlusProvider!.GetGraphicalSheets();
                     UtilityFunctions.RunOnUIThread(dispatcher, () =>
                     {
                        ldFloors.ForEach((f) =>
                        {
                           if (!AvailableLDFloors.Any((flr) => flr.ID == f.Id && flr.ProjectFileDisplayInfo == ldFile))
                           {
                              AvailableLDFloors.Add(new FloorDisplayInfo(ldFile, f.Name, f.Id,
                                 GetPreviewDocumentForLD(f, ldFile.FilePath)));
                           }
                        });
                     });

                     // Every designer file's floors are paired with the target's (FloorResolver with source ID 0: pairing
                     // only, nothing copied) before the Q-Designer floors are matched below.
                     Singleton<AsBuiltObjectResolverProvider>.Instance.GetResolver(ldPlusProvider, qDesignProvider, AsBuiltResolveType.Floor).Resolve(0);
                  }
                  // Each Q-Designer floor gets one match, keyed by floor ID. A new match is
                  // created with its preview; an existing match has its selection replaced, so a
                  // floor previously mapped to X and now mapped to Y ends up holding only Y.
                  qDesignProvider.GetFloors().ForEach((floor) =>
                  {
                     IEnumerable<FloorDisplayInfo> matchedFloors = GetMappedFloors(floor);
                     MatchedFloorInfo matchedFloorInfo = MatchedFloorInfos.FirstOrDefault((flr) => flr.QDesignFloorInfo.ID == floor.Id);
                     UtilityFunctions.RunOnUIThread(dispatcher, () =>
                     {
                        if (matchedFloorInfo == null)
                        {
                           MatchedFloorInfos.Add(new MatchedFloorInfo(new FloorDisplayInfo(QFileDisplayInfos[0], floor.Name, floor.Id, GetPreviewDocument(floor, QFileDisplayInfos[0].FilePath)), matchedFloors));
                        }
                        else
                        {
                           matchedFloorInfo.SelectedBelridorDesignerFloorInfos.Clear();
                           foreach (FloorDisplayInfo info in matchedFloors)
                           {
                              matchedFloorInfo.SelectedBelridorDesignerFloorInfos.Add(info);
                           }
                        }
                     });
                  });
               }
               // This cleanup runs even when no files were loaded. New Q-Designer floors that have
               // no designer floor selected are removed from the matches and deleted from the
               // provider. ToList snapshots the matches because they are removed during the loop.
               UtilityFunctions.RunOnUIThread(dispatcher, () =>
               {
                  MatchedFloorInfos.ToList().ForEach((itemToDelete) => {
                     if (itemToDelete.IsNewFloor && !itemToDelete.SelectedBelridorDesignerFloorInfos.Any())
                     {
                        MatchedFloorInfos.Remove(itemToDelete);
                        if (qDesignProvider != null)
                        {
                           GraphicalSheet floorToDelete = qDesignProvider.GetFloors().FirstOrDefault(floor => floor.Id == itemToDelete.QDesignFloorInfo.ID);
                           if (floorToDelete != null)
                           {
                              floorToDelete.Delete();
                           }
                        }
                     }
                  });
                  // Setting Completed re-enters Step_PropertyChanged, which resets merge, expands
                  // it and re-enables the earlier steps through UpdateSteps, before subscribers
                  // are notified.
                  GetAsBuiltStep(AsBuiltStepType.MapFloors).AsBuiltStepStatus = ActionStatus.Successful;
                  if (OnAutoGenerateFloorMatching != null)
                  {
                     OnAutoGenerateFloorMatching();
                  }
               });
            }
            catch (Exception ex)
            {
               // The failure is wrapped with all loaded project paths, as in UpdateSelectedFloors.
               throw new AsBuiltException(ex.Message, ex, Singleton<AsBuiltMergeManager>.Instance.DataProviders.Select((provider) => provider.ProjectFilePath).ToList());
            }
         });

      }
      /// <summary>
      /// Reloads Q file if it is loaded to correct issue related to login after working with offline project
      /// </summary>
      private void ReloadQFile()
      {
         ProjectFileDisplayInfo qFileToBeReloaded = QFileDisplayInfos.FirstOrDefault();
         if (qFileToBeReloaded != null)
         {
            AsBuiltWizardStep loadQFileStep = GetAsBuiltStep(AsBuiltStepType.LoadQFile);
            qFileToBeReloaded.FileLoadActionStatus = ActionStatus.InProgress;
            loadQFileStep.AsBuiltStepStatus = ActionStatus.InProgress;
            IsMergeInitiated = false;
            Singleton<AsBuiltMergeManager>.Instance.ReloadProjectFile(qFileToBeReloaded.FilePath);
         }
      }
      #endregion
      #region INotifyPropertyChanged members

      /// <summary>
      /// CallerMemberName supplies the calling setter's property name, so setters pass no argument.
      /// </summary>
      internal void OnPropertyChanged([CallerMemberName] string propertyName = null)
      {
         if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }

      #endregion
      /// <summary>
      /// Performs all required clean up operations related to singleton class 
      /// </summary>
      protected override void OnCleanUp()
      {
         isMergeInitiated = false;
         isMergedProjectAlreadySaved = false;
         StopListeningStepPropertyChange();
         if (PropertyChanged != null)
         {
            // GetInvocationList returns an array snapshot, so unsubscribing inside the loop does
            // not disturb the iteration.
            foreach (PropertyChangedEventHandler handler in PropertyChanged.GetInvocationList())
            {
               PropertyChanged -= handler;
            }
         }
         if (OnAutoGenerateFloorMatching != null)
         {
            foreach (Action handler in OnAutoGenerateFloorMatching.GetInvocationList())
            {
               OnAutoGenerateFloorMatching -= handler;
            }
         }
         FloorPreviewCache.Instance.ClearCache();
         base.OnCleanUp();
      }
   }
}
