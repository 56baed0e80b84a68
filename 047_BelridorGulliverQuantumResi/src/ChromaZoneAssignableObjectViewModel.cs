/*
 * Backs a WPF screen that edits the colour part of one scene assignment for a colour-tunable zone,
 * an area or a zone layer. Every colour property reads its value through a
 * LightingZoneAssignableObjectHandler. Every write goes through
 * AddUpdatePresetAssignmentForAssignableObject, which asks the shared-scene question once and
 * requests a preset assignment if the object has none. A ColorModel mirrors the stored CCT and CIE
 * values for the colour picker, and its change events flow back into the same setters. Saved
 * swatches, natural shows, animated displays and warm-dim curves exclude one another, so choosing
 * one clears the rest. Throughout, int.MinValue marks a value as unset.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CuratedContentLibrary;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Programming.Natural_Show.ProgrammingScreenView;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    ///     Class <c>ChromaZoneAssignableObjectViewModel</c> 
    ///     ViewModel for ChromaZone Assignable Object.
    /// </summary>
    [BelridorLogging]
    public class ChromaZoneAssignableObjectViewModel : ViewModelBase
    {
        private static ILogger Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Backing field for AssociatedPresetAssignmentModelView. Assign through the property so
        /// the PresetAssignment_PropertyChanged listener follows whichever assignment is current.
        /// </summary>
        private PresetAssignmentModelView associatedPresetAssignmentModelView;
        private AssignableObjectModelViewBase assignableObjectModelView;
        private ColorModel colorModel;
        private ModelViewModes initialModeOfAssignableObject;
        private ColorSwatchListItemViewModel selectedColorSwatch;
        private NaturalShowModelView selectedNaturalShowModelView;
        private NaturalShowDisplayViewModel selectedNaturalShowDisplayViewModel;
        private PresetModelView selectedPresetModelView;
        /// <summary>
        /// Passed with the selected preset to the shared-scene question in
        /// GetEditingSharedPresetUserAction.
        /// </summary>
        private PresetContainerModelView PresetContainerModelView;
        /// <summary>
        /// Together with presetEditingActionType, caches the answer from
        /// GetEditingSharedPresetUserAction. Once this is true, every later edit reuses the stored
        /// action for the life of this view model, so the shared-scene question is asked at most
        /// once.
        /// </summary>
        private bool isSharedSceneMessageShown;
        private PresetEditingActionType presetEditingActionType;
        private ControlType controlType;
        private ObservableCollection<KaleidoDisplayViewModel> kaleidoDisplayViewModelList;
        private KaleidoDisplayViewModel selectedKaleidoDisplay;
        /// <summary>
        /// Nullable so that CurrentProductType can tell "not read yet" apart from any real product
        /// type.
        /// </summary>
        private ProductType? currentProductType;
        /// <summary>
        /// Re-entry guard for DeselectColorSwatchTemplate, whose own setter calls lead back into
        /// it.
        /// </summary>
        private bool isDeselectingColorSwatchTemplate;
        private ContentTemplateInfo _selectedContentTemplate;
        private DelegateCommand<object> _applyContentCommand;
        /// <summary>
        /// An empty or null name makes the ColorSwatchName getter propose a fresh name on its next
        /// read.
        /// </summary>
        private string colorSwatchName = string.Empty;
        /// <summary>
        /// VIEW means no swatch is being named. AddNewSwatch switches this to NEW on the first
        /// click and back to VIEW once the swatch is saved.
        /// </summary>
        private ModelViewModes savingColorMode = ModelViewModes.View;
        /// <summary>
        /// Starts true and only ever turns false, when a listener cancels the add-assignment event.
        /// After that, InitializePresetAssignmentModelViewIfNull never publishes again for this
        /// instance.
        /// </summary>
        private bool canProceedWithAddingPresetAssignment = true;
        private ColorSwatchTemplatesCollectionProvider colorSwatchTemplatesCollectionProvider;

        /// <summary>
        /// Casts the generic handler looked up for AssignObjectType.LightingZone, so that lookup
        /// must return a LightingZoneAssignableObjectHandler or the cast throws. Initialize binds
        /// the assignment and attaches listeners first. InitializeColorModel then builds the colour
        /// model from the values the handler reports.
        /// </summary>
        public ChromaZoneAssignableObjectViewModel(AssignableObjectModelViewBase assignableObjectModelView, PresetModelView selectedPresetModelView,
           PresetContainerModelView presetContainerModelView)
        {
            this.assignableObjectModelView = assignableObjectModelView;
            this.AssignObjectTypeHandler = (LightingZoneAssignableObjectHandler)AssignableObjectTypeHandlerBase.GetAssignableObjectTypeHandlerForAssignObjectType(AssignObjectType.LightingZone);
            this.selectedPresetModelView = selectedPresetModelView;
            PresetContainerModelView = presetContainerModelView;
            Initialize();
            InitializeColorModel();
        }

        /// <summary>
        /// Chains to the main constructor with the assignment's own object, then sets that object's
        /// assignment. With a selected preset, it uses the preset's assignment whose object Id
        /// matches, which is null if the preset has none for it. Without a preset, it uses the
        /// given assignment. If the object raises a change for this property, the listener added in
        /// Initialize handles it.
        /// </summary>
        public ChromaZoneAssignableObjectViewModel(PresetAssignmentModelView presetAssignmentModelView, PresetModelView selectedPresetModelView,
            PresetContainerModelView presetContainerModelView) 
            : this(presetAssignmentModelView.AssignableObjectModelView, selectedPresetModelView, presetContainerModelView)
        {
            if (selectedPresetModelView != null)
            {
                assignableObjectModelView.AssociatedPresetAssignmentModelView = selectedPresetModelView.PresetAssignmentModelViewCollection.FirstOrDefault(p => p.AssignableObjectModelView.Id == assignableObjectModelView.Id);
            }
            else
            {
                assignableObjectModelView.AssociatedPresetAssignmentModelView = presetAssignmentModelView;
            }  
        }

        /// <summary>
        /// Only ConfigureCommands assigns these. AddNewColorSwatchCommand is the only one with a
        /// can-execute check, so the handlers below call RaiseCanExecuteChanged on it after any
        /// colour-source change.
        /// </summary>
        public ICommand AddNewColorSwatchCommand { get; private set; }
        public ICommand EditColorSwatchCommand { get; private set; }
        public ICommand ToggleAutoVibrancyCommand { get; private set; }
        public ICommand CancelNewColorSwatchCommand { get; private set; }
        public ICommand LogChromaUpdateCommand { get; private set; }
        public ICommand ChangeWarmDimCurveCommand { get; private set; }

        /// <summary>
        /// Performs every read and write of chroma parameters for the current object. Each colour
        /// property getter below delegates to it with assignableObjectModelView.
        /// </summary>
        private LightingZoneAssignableObjectHandler AssignObjectTypeHandler { get; set; }

        /// <summary>
        /// Gets the product type of the current configuration, read once and cached.
        /// </summary>
        private ProductType CurrentProductType
        {
            get
            {
                // Reads the configuration only on first use. Later calls return the cached value
                // even if the configuration changes.
                if (!currentProductType.HasValue)
                {
                    currentProductType = GulliverConfiguration.Instance.ProductType;
                }

                return currentProductType.Value;
            }
        }

        /// <summary>
        /// Initializes the presetAssignmentModelView in AssignableObjectModelViewBase if it is null
        /// </summary>
        /// <param name="assignableObject">AssignableObjectModelViewBase</param>
        private void InitializePresetAssignmentModelViewIfNull(AssignableObjectModelViewBase assignableObject)
        {
            // Because of the flag check, once a listener has cancelled, no further add request is
            // published for this view model.
            if (assignableObject.AssociatedPresetAssignmentModelView == null && this.canProceedWithAddingPresetAssignment)
            {
                // The event carries the object so a listener can create the assignment. A listener
                // refuses by setting Cancel, which is read right after publishing.
                var addPresetAssignmentEvent = new UICommunicationEventArgs(base.UIContext, (UICommunicationType)QuantumResiUICommunicationType.AddUpdatePresetAssignmentForChromaZone, assignableObject);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(addPresetAssignmentEvent);
                this.canProceedWithAddingPresetAssignment = !addPresetAssignmentEvent.Cancel;
            }
        }

        /// <summary>
        /// Activates the Day/Night mode naturalshow for the assignable object if the assignable object does not have any Natural Show in a day night mode.
        /// </summary>
        /// <param name="assignableObject">AssignableObjectModelViewBase</param>
        private void ActivateDayNightModeShow(AssignableObjectModelViewBase assignableObject)
        {
                // Looks up three shows by template ID: 202 is held as the day show, 201 as the
                // night show and 203 as the evening show. If any one of them is missing from the
                // project, the method does nothing at all.
                NaturalShowModelView dayModeNaturalShow = NaturalShowModelViewCollection.FirstOrDefault(show => show.NaturalShowTemplateID == 202);
                NaturalShowModelView nightModeNaturalShow = NaturalShowModelViewCollection.FirstOrDefault(show => show.NaturalShowTemplateID == 201);
                NaturalShowModelView evening = NaturalShowModelViewCollection.FirstOrDefault(show => show.NaturalShowTemplateID == 203);

            if (dayModeNaturalShow != null && nightModeNaturalShow != null && evening != null)
            {
                // Runs at every level of the recursion, so an area or zone layer also gets an
                // assignment requested before each of its zones is handled.
                this.InitializePresetAssignmentModelViewIfNull(assignableObject);
                if (assignableObject is ChromaZoneModelView chromazone)
                {
                    uint naturalShowId;
                    // The zone's load type picks the show. Day-mode loads get the day show,
                    // night-mode loads the night show, and every other load type the evening show.
                    switch (chromazone.LoadType)
                    {
                        case LoadType.LOAD_TYPE_TW_DAY_MODE:
                            naturalShowId = dayModeNaturalShow.Id;
                            break;

                        case LoadType.LOAD_TYPE_TW_NIGHT_MODE:
                            naturalShowId = nightModeNaturalShow.Id;
                            break;

                        default:
                            naturalShowId = evening.Id;
                            break;
                    }

                    // The uint Id is cast to int and written directly onto the zone's assignment,
                    // not through NaturalShowObjectId. So here no selection is cleared and no
                    // PropertyUpdate event is published.
                    chromazone.AssociatedPresetAssignmentModelView.NaturalShowObjectId = (int)naturalShowId;
                }
                else if (assignableObject is AreaModelView areaModelView)
                {
                    // For an area, only zones with a chroma control type are recursed into; for a
                    // zone layer, every active chroma zone is. Each recursive call repeats the
                    // three show lookups.
                    foreach (var zone in areaModelView.ZoneModelViewCollection.Where(zoneMV => zoneMV.ControlType.IsChromaZoneControlType()))
                    {
                        ActivateDayNightModeShow(zone);
                    }
                }
                else if (assignableObject is ZoneLayerModelView zoneLayerModelView)
                {
                    foreach (var zone in zoneLayerModelView.ActiveChromaZoneCollection)
                    {
                        ActivateDayNightModeShow(zone);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the fixed list of Kaleido displays.
        /// </summary>
        private void Temporary_InitializeKaleidoDisplayList()
        {
            // Builds a fixed list of seven named displays with Ids 1 to 7. SelectedKaleidoDisplay
            // stores the chosen Id through KaleidoDisplayID. Each call to Initialize replaces the
            // collection with a new instance.
            kaleidoDisplayViewModelList = new ObservableCollection<KaleidoDisplayViewModel>()
            {
                new KaleidoDisplayViewModel("Aurora", 1),
                new KaleidoDisplayViewModel("Candlelight", 2),
                new KaleidoDisplayViewModel("Candlelight Flicker", 3),
                new KaleidoDisplayViewModel("Northern Lights", 4),
                new KaleidoDisplayViewModel("Jubilee", 5),
                new KaleidoDisplayViewModel("Bioluminescence", 6),
                new KaleidoDisplayViewModel("Candle", 7)
            };
        }

        /// <summary>
        /// Copies the stored CCT and CIE values into the colour model, but only when the model
        /// exists and CIE X, CIE Y and CCT are all non-null. Otherwise the model keeps what it had.
        /// The swatch command's can-execute is refreshed in every case.
        /// </summary>
        private void InitializeColorModelProperties()
        {
            if (ColorModel != null)
            {
                if (CIE1931X != null)
                {
                    if (CIE1931Y != null)
                    {
                        if (CCTValue != null)
                        {
                            if (ColorModel.IsWhiteTuning)
                            {
                                // For white tuning, a CCT outside the model's range is replaced by
                                // its minimum. For example, with a range of 1800 to 4000, a stored
                                // 6500 becomes 1800, while 3000 is kept. Models that are not white
                                // tuning take the value unchecked.
                                if ((CCTValue >= ColorModel.MinimumCCTValue) && (CCTValue <= ColorModel.MaximumCCTValue))
                                {
                                    ColorModel.CCTColor = Convert.ToInt32(CCTValue);
                                }
                                else
                                {
                                    ColorModel.CCTColor = ColorModel.MinimumCCTValue;
                                }
                            }
                            else
                            {
                                ColorModel.CCTColor = Convert.ToInt32(CCTValue);
                            }

                            // The stored coordinates are integers. The utility converts each back
                            // to a chromaticity value, and both are set together in one
                            // UpdateCIE1931XY call.
                            ColorModel.CIE1931Color.UpdateCIE1931XY(
                                Utilities.ConvertFromAssignmentCommandParameterValueToCIE(
                                    Convert.ToInt32(CIE1931X.Value)),
                                Utilities.ConvertFromAssignmentCommandParameterValueToCIE(
                                    Convert.ToInt32(CIE1931Y.Value)));
                        }
                    }
                }
            }

            RaiseCanExecuteChanged(this.AddNewColorSwatchCommand);
        }

        /// <summary>
        /// Always discards the current model, unhooking its listener first, and builds a new one.
        /// The new model is filled from the stored values before it is hooked, so filling it is not
        /// written back into the assignment.
        /// </summary>
        private void InitializeColorModel()
        {
            DisposeColorModel();
            // Zone layers never take the emitter branch, whatever their control type reports.
            var isZoneLayerObject = assignableObjectModelView is ZoneLayerModelView;
            bool whiteTuneZoneColorModel;
            if (isZoneLayerObject)
            {
                whiteTuneZoneColorModel = false;
            }
            else
            {
                whiteTuneZoneColorModel = assignableObjectModelView.ControlType.IsWhiteTuneSmartLamp() ||
                                          assignableObjectModelView.ControlType == ControlType.ColorSmartLamp;
            }

            if (whiteTuneZoneColorModel)
            {
                // This branch casts the object to ChromaZoneModelView and its first associated
                // zonable to EmitterModelView. A white-tune or colour smart-lamp object must
                // therefore be a chroma zone with at least one emitter, or the cast or dereference
                // throws. The emitter's physical high and low ends become the model's range.
                var delegateEmitter = (EmitterModelView)((ChromaZoneModelView)assignableObjectModelView).AssociatedZonableModelViewCollection.FirstOrDefault();
                ColorModel = new ColorModel(assignableObjectModelView.ControlType, (int)delegateEmitter.PhysicalHighEnd, (int)delegateEmitter.PhysicalLowEnd);
            }
            else
            {
                // Every other object, including all zone layers, gets the same fixed control type,
                // with 10000 and 1400 in the high-end and low-end positions the emitter branch
                // uses.
                ColorModel = new ColorModel(ControlType.Oblania, 10000, 1400);
            }

            InitializeColorModelProperties();
            HookColorModelPropertyChange();
        }

        /// <summary>
        /// Unhooks before disposing so ColorModel_PropertyChanged cannot run against a disposed
        /// model. Afterwards ColorModel is null, which MinCCT, MaxCCT and CanAddNewColorSwatch all
        /// read.
        /// </summary>
        private void DisposeColorModel()
        {
            UnHookColorModelPropertyChange();
            if (ColorModel != null)
            {
                ColorModel.Dispose();
                ColorModel = null;
            }
        }

        /// <summary>
        /// Marks the model's CCT and both CIE coordinates as unset; the literal -2147483648 equals
        /// int.MinValue. Called when a natural show or animated display takes over the colour.
        /// While the model is hooked, any change it reports passes through
        /// ColorModel_PropertyChanged.
        /// </summary>
        private void ClearColorModelProperties()
        {
            if (ColorModel != null)
            {
                ColorModel.CCTColor = int.MinValue;
                ColorModel.CIE1931Color.UpdateCIE1931XY(-2147483648, -2147483648);
            }
        }

        /// <summary>
        /// Asks only on the first edit. Later calls, even for another object, return the cached
        /// answer. Other objects pass the default command group for their control type. A result of
        /// PresetEditingActionType.SharedPresetEditingCancelledAction makes callers drop the edit.
        /// </summary>
        private PresetEditingActionType GetEditingSharedPresetUserAction(AssignableObjectModelViewBase assignableObjectModelView)
        {
            if (isSharedSceneMessageShown)
            {
                return this.presetEditingActionType;
            }

            if (assignableObjectModelView is ZoneLayerModelView zoneLayerModelView)
            {
                this.presetEditingActionType = GetEditingSharedPresetUserActionForZoneLayer(zoneLayerModelView);
            }
            else
            {
                this.presetEditingActionType = QuantumResiUtilities.GetEditingSharedPresetUserAction(
                assignableObjectModelView,
                selectedPresetModelView,
                PresetContainerModelView,
                Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultControlToCommandGroupType(
                    assignableObjectModelView.ControlType),
                AssignObjectTypeHandler,
                AssignObjectType.LightingZone,
                true);
            }

            isSharedSceneMessageShown = true;
            return this.presetEditingActionType;
        }

        /// <summary>
        /// Gets the editing shared preset user action for zone layer model view.
        /// </summary>
        /// <param name="zoneLayerModelView">The zone layer model view.</param>
        /// <returns>PresetEditingActionType.</returns>
        private PresetEditingActionType GetEditingSharedPresetUserActionForZoneLayer(ZoneLayerModelView zoneLayerModelView)
        {
            // Asks the same question as for other objects, but passes
            // AssignmentCommandGroup.Unknown instead of a control-type default.
            return QuantumResiUtilities.GetEditingSharedPresetUserAction(zoneLayerModelView, selectedPresetModelView, PresetContainerModelView, AssignmentCommandGroup.Unknown,
                       AssignObjectTypeHandler, AssignObjectType.LightingZone, true);
        }

        /// <summary>
        /// Does nothing when the template is already the stored one. Otherwise it disposes the
        /// colour model, writes the template's auto-vibrancy flag and Id through the normal
        /// setters, and rebuilds the model from the values stored afterwards. While the model is
        /// gone, no picker callbacks can run during those writes.
        /// </summary>
        private void SelectColorSwatchTemplate(ColorSwatchTemplate colorSwatchTemplate)
        {
            if (this.ColorSwatchTemplateID != colorSwatchTemplate.Id)
            {
                var chromazone = this.assignableObjectModelView;
                DisposeColorModel();
                IsAutoVibrancyOn = colorSwatchTemplate.IsAutoVibrancyOn;

                if (null != assignableObjectModelView)
                {
                    ColorSwatchTemplateID = (int)colorSwatchTemplate.Id;
                }
                else if (chromazone is not null)
                {
                    AssignObjectTypeHandler.SetChromaParameterValue(chromazone,
                        AssignmentCommandParameterType.ColorSwatchTemplateID, (int?)(int)colorSwatchTemplate.Id);
                }

                InitializeColorModel();
            }
        }

        /// <summary>
        /// Turns a selected saved swatch into explicit values when the user edits a colour
        /// property, so the zone keeps the swatch's look after the template link is removed. The
        /// flag blocks re-entry from the Vibrancy, CCTValue and CIE setters called here. It is
        /// reset in finally, so an exception cannot leave deselection blocked.
        /// </summary>
        private void DeselectColorSwatchTemplate()
        {
            if (isDeselectingColorSwatchTemplate)
            {
                return;
            }

            if (IsSavedColorSelected)
            {
                try
                {
                    isDeselectingColorSwatchTemplate = true;
                    // Old values come from old Color Swatch Template Id and others are transient values to help deselect Color Swatch Template.
                    var oldselectedColorSwatch = this.SelectedColorSwatch;
                    // The swatch was captured first, because this line clears the stored template
                    // Id to the unset marker.
                    this.ColorSwatchTemplateID = int.MinValue;
                    this.Vibrancy = oldselectedColorSwatch.ColorSwatchTemplate.Vibrancy;

                    // A swatch holds either a CCT or a colour point. A CCTColor of int.MinValue
                    // means no CCT, so the CIE pair is taken from the swatch's colour model and
                    // converted to the stored integer form.
                    if (oldselectedColorSwatch.ColorSwatchTemplate.CCTColor != int.MinValue)
                    {
                        this.CCTValue = oldselectedColorSwatch.ColorSwatchTemplate.CCTColor;
                    }
                    else
                    {
                        this.CIE1931X = Utilities.GetCIE1931DatabaseFriendlyValue(
                            oldselectedColorSwatch.ColorModel.CIE1931Color.CIE1931X);
                        this.CIE1931Y = Utilities.GetCIE1931DatabaseFriendlyValue(
                            oldselectedColorSwatch.ColorModel.CIE1931Color.CIE1931Y);
                    }

                    // Clears only the local selection. A null value skips
                    // SelectColorSwatchTemplate in the setter.
                    SelectedColorSwatch = null;
                }
                finally
                {
                    isDeselectingColorSwatchTemplate = false;
                }
            }
        }

        /// <summary>
        /// Restores defaults when leaving the unaffected state. When the control type has no
        /// default CCT, DomainObjectUtilities returns int.MinValue and warm-dim curve Id 1 is
        /// written instead. WarmDimCurveId replaces 1 with the first offered curve if 1 is not
        /// offered. Auto vibrancy is then always turned on.
        /// </summary>
        private void SetToDefaultValues()
        {
            // Sets default ColorModel value for supported ControlType.
            var defaultCctValueToSet = DomainObjectUtilities.GetDefaultCCTValue(ControlType);

            if (defaultCctValueToSet != int.MinValue)
            {
                CCTValue = defaultCctValueToSet;
            }
            else
            {
                WarmDimCurveId = 1;
            }

            IsAutoVibrancyOn = true;
        }

        /// <summary>
        /// Inverts the stored flag. A null flag inverts to null under lifted bool rules, so the
        /// setter sees no change and writes nothing.
        /// </summary>
        private void ToggleAutoVibrancy(object param)
        {
            this.IsAutoVibrancyOn = !this.IsAutoVibrancyOn;
        }

        /// <summary>
        /// Calls the base first. LogChromaUpdateCommand binds to the object overload of
        /// LogChromaUpdate, so its command parameter is logged only if it is a string dictionary.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            this.AddNewColorSwatchCommand = new DelegateCommand<object>(AddNewSwatch, CanAddNewColorSwatch);
            this.EditColorSwatchCommand = new DelegateCommand<object>(EditColorSwatch);
            this.ToggleAutoVibrancyCommand = new DelegateCommand<object>(ToggleAutoVibrancy);
            this.CancelNewColorSwatchCommand = new DelegateCommand<object>(CancelNewColorSwatch);
            this.LogChromaUpdateCommand = new DelegateCommand<object>(LogChromaUpdate);
            this.ChangeWarmDimCurveCommand = new DelegateCommand<object>(ChangeWarmDimCurveID);
        }

        /// <summary>
        /// Leaves naming mode only when already in it. Resetting also drops the typed name, so the
        /// next attempt proposes a fresh one.
        /// </summary>
        private void CancelNewColorSwatch(object param)
        {
            if (SavingColorMode != ModelViewModes.View)
            {
                ResetSavingColorMode();
            }
        }

        /// <summary>
        /// Nulls the backing field directly, which skips the setter's duplicate and validity
        /// checks. The ColorSwatchName getter then generates the next free name on its next read,
        /// and raising the change makes the view read it.
        /// </summary>
        private void ResetSavingColorMode()
        {
            SavingColorMode = ModelViewModes.View;
            this.colorSwatchName = null;
            this.OnPropertyChanged("ColorSwatchName");
        }

        /// <summary>
        /// A two-click flow. In VIEW mode the first call only switches to NEW so a name can be
        /// entered. The next call, in NEW mode, saves the swatch, selects it and returns to VIEW.
        /// </summary>
        private void AddNewSwatch(object param)
        {
            try
            {
                if (SavingColorMode == ModelViewModes.NEW)
                {
                    ColorSwatchTemplate newColorSwatch = null;
                    // When a saved swatch is already applied, its stored template is fetched by Id
                    // and duplicated under the new name. Otherwise a swatch is built from the
                    // current colour model and vibrancy values. A null Vibrancy or
                    // IsAutoVibrancyOn throws InvalidOperationException at .Value, which the
                    // general catch logs.
                    if (IsSavedColorSelected)
                    {
                        var selectedColorSwatchTemplate = ColorSwatchTemplate.Fetch((uint)ColorSwatchTemplateID.Value);
                        newColorSwatch = this.colorSwatchTemplatesCollectionProvider.DuplicateColorSwatch(ColorSwatchName, selectedColorSwatchTemplate);
                    }
                    else
                    {
#pragma warning disable IDE0031
                        newColorSwatch = this.colorSwatchTemplatesCollectionProvider.AddNewSwatch(ColorSwatchName, ColorModel, Vibrancy.Value, IsAutoVibrancyOn.Value);
#pragma warning restore IDE0031
                    }
                    // Selecting the new swatch goes through the SelectedColorSwatch setter, which
                    // stores its template Id in the assignment.
                    SelectedColorSwatch = this.colorSwatchTemplatesCollectionProvider.GetColorSwatchListItemFromColorSwatch(newColorSwatch);
                    ResetSavingColorMode();
                }
                else
                {
                    SavingColorMode = ModelViewModes.NEW;
                }
            }
            catch (PreValidationException ex)
            {
                // A validation failure is shown to the user, and any other exception is only
                // logged. Either way the mode stays NEW, so the user can try again.
                MessageDialogService.ShowError(ex.Message);
            }
            catch (Exception saveColorEx)
            {
                Log.LogError(saveColorEx);
            }
        }

        /// <summary>
        /// A swatch can be saved only from a plain valid colour. Saving is blocked when there is no
        /// colour model, or when warm dim, a natural show, an animated display or an existing saved
        /// swatch is the current source.
        /// </summary>
        private bool CanAddNewColorSwatch(object param)
        {
            return this.ColorModel != null && this.ColorModel.IsValidColor && !this.UseWarmDimCurve && !this.IsNaturalShowSelected && !this.IsKaleidoDisplaySelected && !this.IsSavedColorSelected;
        }

        /// <summary>
        /// The edit event, with the command parameter as payload, is published before the dialog is
        /// shown modally with its localized title.
        /// </summary>
        private void EditColorSwatch(object param)
        {
            DialogHandle dialogHandle = PrepareDialog("SavedColorSwatchTemplatesWindow");
            var editColorSwatchEvent = new UICommunicationEventArgs(base.UIContext, (UICommunicationType)QuantumResiUICommunicationType.EditColorSwatchTemplate, param);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(editColorSwatchEvent);
            base.ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.LMStr_EDIT_SAVED_COLOR_SWATCH));
        }

        /// <summary>
        /// Wraps the changed property's name into the dictionary form that the object overload
        /// expects.
        /// </summary>
        private void LogChromaUpdate(string propertyName)
        {
            var parameters = new Dictionary<string, string>
            {
                { "PropertyName", propertyName }
            };
            LogChromaUpdate(parameters);
        }

        /// <summary>
        /// Skips everything in test mode and for any parameter that is not a string dictionary. The
        /// Level entry is the zone layer's display name, or the object type for areas and zones;
        /// other objects log no Level. Only the PropertyName key is copied, under the name
        /// "Property Updated", before sending to the app-monitoring event log.
        /// </summary>
        private void LogChromaUpdate(object parameters)
        {
            if (CoreInfrastructureUtilities.IsInTestMode)
            {
                return;
            }

            if (parameters is Dictionary<string, string> parametersDictionary)
            {
                IDictionary<string, string> values = new Dictionary<string, string>();

                if (this.assignableObjectModelView is ZoneLayerModelView zoneLayer)
                {
                    values.Add("Level", zoneLayer.DisplayName);
                }
                else if (this.assignableObjectModelView is AreaModelView area)
                {
                    values.Add("Level", area.ObjectType.ToString());
                }
                else if (this.assignableObjectModelView is ZoneModelView zone)
                {
                    values.Add("Level", zone.ObjectType.ToString());
                }

                if (parametersDictionary.ContainsKey("PropertyName"))
                {
                    values.Add("Property Updated", parametersDictionary["PropertyName"]);
                }

                DaldeVoUtilities.LogAppCenterEvent("Preset Assignment Updated", values);
            }
        }

        /// <summary>
        /// Expects the curve Id boxed as uint. Any other parameter type, int included, is ignored.
        /// </summary>
        private void ChangeWarmDimCurveID(object parameters)
        {
            if (parameters is uint warmdimcurveId)
            {
                SetWarmDimCurveAndLog((int)warmdimcurveId, "User Picked Curve");
            }
        }

        /// <summary>
        /// Reads WarmDimCurveId back after setting it, because the setter may substitute the first
        /// offered curve or the edit may be refused. It logs only the stored result. Example: old
        /// value 2, request 9, which is not offered, first offered curve 3, so 3 is stored and
        /// logged with the source. Nothing is logged when the stored value is unchanged, null or
        /// the int.MinValue no-curve marker.
        /// </summary>
        private void SetWarmDimCurveAndLog(int? warmDimCurveId, string source)
        {
            int? oldWarmDimCurveId = this.WarmDimCurveId;
            this.WarmDimCurveId = warmDimCurveId;

            if (this.WarmDimCurveId == oldWarmDimCurveId || this.WarmDimCurveId == null || this.WarmDimCurveId == int.MinValue)
            {
                return;
            }

            var dict = new Dictionary<string, string>()
            {
                { "Warm Dim Curve Name", ((WarmDimCurveName)this.WarmDimCurveId).ToString() },
                { "Applied By", source }
            };

            DaldeVoUtilities.LogAppCenterEvent("Warm Dim Curves | Curve Applied to Preset", dict);
        }

        /// <summary>
        /// The single write path for every colour parameter. It stops if the shared-scene answer is
        /// None, requests an assignment if the object has none, and then lets the handler store the
        /// value.
        /// </summary>
        private void AddUpdatePresetAssignmentForAssignableObject<T>(AssignmentCommandParameterType assignmentCommandParameterType, T value)
        {
            var zoneModelView = this.assignableObjectModelView;

            if (GetEditingSharedPresetUserAction(zoneModelView) == PresetEditingActionType.SharedPresetEditingCancelledAction)
            {
                return;
            }

            InitializePresetAssignmentModelViewIfNull(zoneModelView);
            AssignObjectTypeHandler.SetChromaParameterValue(zoneModelView, assignmentCommandParameterType, value);
        }

        /// <summary>
        /// Areas and zone layers can mix zone types, so their control type is the most limited one
        /// present. A null object leaves ControlType as it was, and any other object uses its own
        /// control type. Capability properties that depend on it are raised at the end.
        /// </summary>
        private void SetControlTypeForViewModel()
        {
            // If ControlType is of CCT only type - hides the DimCurves
            // If ControlType has a color capability - enable kaleidoscope and hides Dim Curve
            // As the actual value of DimCurve for the zones is not known for the LightingZone, the UI updates based on the ControlType.

            bool isOblaniaPresent = false;
            bool isDaliCCTPresent = false;
            bool isSmartLampWhiteTunePresent = false;

            bool isColorSmartLampPresent = false;
            switch (this.assignableObjectModelView)
            {
                case AreaModelView areaModelView:
                    {
                        isOblaniaPresent = areaModelView.HasOblaniaZone;
                        isDaliCCTPresent = areaModelView.HasDaliCCTOnlyZone;
                        isSmartLampWhiteTunePresent = areaModelView.HasWhiteTuneSmartLampZone;
                        isColorSmartLampPresent = areaModelView.HasColorSmartLampZone;

                        SetControlTypeForLowestCommonFunctionality(isOblaniaPresent, isDaliCCTPresent, isSmartLampWhiteTunePresent, isColorSmartLampPresent);
                    }
                    break;

                case ZoneLayerModelView zoneLayerModelView:
                    {
                        isOblaniaPresent = zoneLayerModelView.HasOblaniaZone;
                        isDaliCCTPresent = zoneLayerModelView.HasDaliCCTOnlyZone;
                        isSmartLampWhiteTunePresent = zoneLayerModelView.HasWhiteTuneSmartLampZone;
                        isColorSmartLampPresent = zoneLayerModelView.HasColorSmartLampZone;

                        SetControlTypeForLowestCommonFunctionality(isOblaniaPresent, isDaliCCTPresent, isSmartLampWhiteTunePresent, isColorSmartLampPresent);
                    }
                    break;

                case null:
                    break;

                default:
                    this.ControlType = assignableObjectModelView.ControlType;
                    break;
            }

            OnPropertyChanged("IsWarmDimSupported");
            OnPropertyChanged("IsCCTOnly");
            OnPropertyChanged("IsKaleidoscopeActive");
            OnPropertyChanged("IsNaturalShowSupported");
        }

        /// <summary>
        /// If a AreaModelView or ZoneLayerModelView instance contains Lightingzones of different types,
        /// the one with lowest Functionality needs to set for the UI Logic as the product make Preset Assignment based on it.
        /// </summary>
        /// <param name="isOblaniaPresent">Sets the ControlType as Oblania if no other type is present.</param>
        /// <param name="isDaliCCTPresent">Sets the ControlType as CCT only if true.</param>
        /// <param name="isSmartLampWhiteTunePresent">Sets the ControlType as WTSL if isDaliCCTPresent is false.</param>
        /// <param name="isColorSmartLampPresent">Sets the ControlType as Color if isDaliCCTPresent and isSmartLampWhiteTunePresent are false.</param>
        private void SetControlTypeForLowestCommonFunctionality(bool isOblaniaPresent, bool isDaliCCTPresent, bool isSmartLampWhiteTunePresent, bool isColorSmartLampPresent)
        {
            // Checks run from the least capable type upwards, and the first true flag wins. An
            // area with a DALI CCT zone and a colour smart-lamp zone becomes
            // DALICCTOnly. If no flag is true, ControlType keeps its current value, but
            // the change events are still raised.
            if (isDaliCCTPresent)
            {
                this.ControlType = ControlType.DALICCTOnly;
            }
            else if (isSmartLampWhiteTunePresent)
            {
                this.ControlType = ControlType.WhiteTuneSmartLamp;
            }
            else if (isColorSmartLampPresent)
            {
                this.ControlType = ControlType.ColorSmartLamp;
            }
            else if (isOblaniaPresent)
            {
                this.ControlType = ControlType.Oblania;
            }

            OnPropertyChanged("IsCCTOnly");
            OnPropertyChanged("IsWarmDimSupported");
        }

        /// <summary>
        /// Carries picker edits into the assignment by writing each model change through the
        /// matching setter. That setter deselects a swatch, stores the value and clears show and
        /// display selections. CIE coordinates are converted to the stored integer form first.
        /// Other model properties are ignored.
        /// </summary>
        private void ColorModel_PropertyChanged(PropertyChangeEventArgs e)
        {
            switch (e.Value.PropertyName)
            {
                case "CIE1931X":
                    this.CIE1931X = Utilities.GetCIE1931DatabaseFriendlyValue(this.colorModel.CIE1931Color.CIE1931X);
                    RaiseCanExecuteChanged(this.AddNewColorSwatchCommand);
                    return;
                case "CIE1931Y":
                    this.CIE1931Y = Utilities.GetCIE1931DatabaseFriendlyValue(this.colorModel.CIE1931Color.CIE1931Y);
                    RaiseCanExecuteChanged(this.AddNewColorSwatchCommand);
                    return;

                case "CCTColor":
                    this.CCTValue = this.colorModel.CCTColor;
                    RaiseCanExecuteChanged(this.AddNewColorSwatchCommand);
                    return;
            }
        }

        /// <summary>
        /// Both methods do nothing when there is no model. They read the current field, so the old
        /// model must be unhooked before the field is replaced, as DisposeColorModel does.
        /// </summary>
        private void HookColorModelPropertyChange()
        {
            if (colorModel != null)
            {
                AddPropertyChangeListener(colorModel, ColorModel_PropertyChanged);
            }
        }

        private void UnHookColorModelPropertyChange()
        {
            if (colorModel != null)
            {
                RemovePropertyChangeListener(colorModel, ColorModel_PropertyChanged);
            }
        }

        /// <summary>
        /// Event Handler for PropertyChanged on assignableObjectModelView
        /// </summary>
        /// <param name="e">PropertyChangeEventArgs</param>
        private void AssignableObjectModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Relays changes on the object to this view model's bindings. This includes derived
            // values such as IsColorSetToUnaffected and DisplayString, which depend on several
            // stored values.
            switch (e.Value.PropertyName)
            {
                case "AssociatedPresetAssignmentModelView":
                    // When an assignment appears, the listener moves to it. Unless it is a
                    // secondary command, the colour model is then refilled from its values with
                    // the listener off, so the refill is not written back. When the assignment
                    // disappears, the show, display and swatch selections are cleared before the
                    // reference is dropped.
                    if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                    {
                        this.AssociatedPresetAssignmentModelView = assignableObjectModelView.AssociatedPresetAssignmentModelView;
                        if (this.AssociatedPresetAssignmentModelView.AssignmentCommandType != AssignmentCommandType.SECONDARY_COMMAND)
                        {
                            this.UnHookColorModelPropertyChange();
                            this.InitializeColorModelProperties();
                            this.HookColorModelPropertyChange();
                        }
                    }
                    else
                    {
                        SelectedNaturalShowModelView = null;
                        SelectedKaleidoDisplay = null;
                        SelectedColorSwatch = null;
                        this.AssociatedPresetAssignmentModelView = null;
                    }

                    OnPropertyChanged("AssociatedPresetAssignmentModelView");
                    OnPropertyChanged("Level");
                    OnPropertyChanged("DisplayString");
                    RaiseAllPropertyChange();
                    break;

                case "IsVaryingLevelValue":
                    OnPropertyChanged("Level");
                    OnPropertyChanged("DisplayString");
                    break;

                case "CCTValue":
                    OnPropertyChanged("CCTValue");
                    OnPropertyChanged("IsColorSetToUnaffected");
                    OnPropertyChanged("DisplayString");
                    break;

                case "CIE1931X":
                    OnPropertyChanged("CIE1931X");
                    OnPropertyChanged("IsColorSetToUnaffected");
                    OnPropertyChanged("DisplayString");
                    break;

                case "CIE1931Y":
                    OnPropertyChanged("CIE1931Y");
                    OnPropertyChanged("IsColorSetToUnaffected");
                    OnPropertyChanged("DisplayString");
                    break;

                case "Vibrancy":
                case "IsAutoVibrancyOn":
                    OnPropertyChanged("Vibrancy");
                    OnPropertyChanged("IsColorSetToUnaffected");
                    OnPropertyChanged("DisplayString");
                    break;

                case "ColorSwatchTemplateID":
                    OnPropertyChanged("ColorSwatchTemplateID");
                    OnPropertyChanged("IsColorSetToUnaffected");
                    OnPropertyChanged("CIE1931X");
                    OnPropertyChanged("CIE1931Y");
                    OnPropertyChanged("DisplayString");
                    RaiseCanExecuteChanged(this.AddNewColorSwatchCommand);
                    break;

                case "WarmDimCurveId":
                    OnPropertyChanged("UseWarmDimCurve");
                    OnPropertyChanged("WarmDimCurveId");
                    OnPropertyChanged("IsChromaZoneHasWarmDimCurveID");
                    OnPropertyChanged("SelectedWarmDimCurveIDs");
                    OnPropertyChanged("IsChromaZoneHasVaryingWarmDimCurveID");
                    RaiseCanExecuteChanged(this.AddNewColorSwatchCommand);
                    OnPropertyChanged("CIE1931X");
                    OnPropertyChanged("IsColorSetToUnaffected");
                    OnPropertyChanged("DisplayString");
                    break;

                case "NaturalShowObjectId":
                    OnPropertyChanged("NaturalShowObjectId");
                    RaiseCanExecuteChanged(AddNewColorSwatchCommand);
                    OnPropertyChanged("CIE1931X");
                    OnPropertyChanged("CIE1931Y");
                    OnPropertyChanged("CCTValue");
                    OnPropertyChanged("WarmDimCurveId");
                    OnPropertyChanged("IsChromaZoneHasWarmDimCurveID");
                    OnPropertyChanged("SelectedWarmDimCurveIDs");
                    OnPropertyChanged("IsChromaZoneHasVaryingWarmDimCurveID");
                    OnPropertyChanged("IsColorSetToUnaffected");
                    OnPropertyChanged("DisplayString");
                    OnPropertyChanged("KaleidoDisplayID");
                    break;

                case "KaleidoDisplayID":
                    OnPropertyChanged("KaleidoDisplayID");
                    OnPropertyChanged("NaturalShowObjectId");
                    RaiseCanExecuteChanged(AddNewColorSwatchCommand);
                    OnPropertyChanged("CIE1931X");
                    OnPropertyChanged("CIE1931Y");
                    OnPropertyChanged("CCTValue");
                    OnPropertyChanged("WarmDimCurveId");
                    OnPropertyChanged("IsChromaZoneHasWarmDimCurveID");
                    OnPropertyChanged("SelectedWarmDimCurveIDs");
                    OnPropertyChanged("IsChromaZoneHasVaryingWarmDimCurveID");
                    OnPropertyChanged("IsColorSetToUnaffected");
                    OnPropertyChanged("DisplayString");
                    break;
                case "ControlType":
                // A new control type or a changed set of descendant zones can change the lowest
                // common control type, so it is recomputed.
                case "DescendantDimmedAndSwitchedZones":
                    {
                        SetControlTypeForViewModel();
                        break;
                    }
            }
        }

        /// <summary>
        /// Event Handler for PropertyChanged on AssociatedPresetAssignmentModelView
        /// </summary>
        /// <param name="e">PropertyChangeEventArgs</param>
        private void PresetAssignment_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Relays changes on the bound assignment. Plain colour values re-raise only their own
            // name plus the unaffected flag. Curve, show and display changes can shift many
            // derived values, so everything is re-raised. DisplayString is raised after every
            // change, including names not listed here.
            switch (e.Value.PropertyName)
            {
                case "CIE1931X":
                case "CIE1931Y":
                case "Vibrancy":
                case "CCTValue":
                case "ColorSwatchTemplateID":
                case "IsAutoVibrancyOn":
                    this.OnPropertyChanged(e.Value.PropertyName);
                    OnPropertyChanged("IsColorSetToUnaffected");
                    RaiseCanExecuteChanged(this.AddNewColorSwatchCommand);
                    break;

                case "WarmDimCurveId":
                    RaiseAllPropertyChange();
                    RaiseCanExecuteChanged(this.AddNewColorSwatchCommand);
                    break;

                case "KaleidoDisplayID":
                case "NaturalShowObjectId":
                    RaiseAllPropertyChange();
                    OnPropertyChanged("IsColorSetToUnaffected");
                    RaiseCanExecuteChanged(this.AddNewColorSwatchCommand);
                    break;

                case "Level":
                    OnPropertyChanged("Level");
                    OnPropertyChanged("IsColorSettingDisabled");
                    break;
            }

            OnPropertyChanged("DisplayString");
        }

        /// <summary>
        /// Raises the stored chroma properties and the warm-dim flags derived from them. Callers
        /// raise DisplayString and IsColorSetToUnaffected themselves where needed.
        /// </summary>
        private void RaiseAllPropertyChange()
        {
            this.OnPropertyChanged("CCTValue");
            this.OnPropertyChanged("CIE1931X");
            this.OnPropertyChanged("CIE1931Y");
            this.OnPropertyChanged("IsAutoVibrancyOn");
            this.OnPropertyChanged("Vibrancy");
            this.OnPropertyChanged("ColorSwatchTemplateID");
            this.OnPropertyChanged("IsChromaZoneHasWarmDimCurveID");
            this.OnPropertyChanged("SelectedWarmDimCurveIDs");

            this.OnPropertyChanged("IsChromaZoneHasVaryingWarmDimCurveID");
            this.OnPropertyChanged("WarmDimCurveId");
            this.OnPropertyChanged("UseWarmDimCurve");
            this.OnPropertyChanged("NaturalShowObjectId");
            this.OnPropertyChanged("KaleidoDisplayID");
        }

        #region AddNewSavingColor

        #region ColorSwatchTemplateID

        /// <summary>
        /// Passes through the provider's view. The provider is created in Initialize for this
        /// object's LoadType and released in OnDispose.
        /// </summary>
        public ListCollectionView SavedColorSwatches
        {
            get
            {
                return this.colorSwatchTemplatesCollectionProvider.SavedColorSwatches;
            }
        }

        #endregion ColorSwatchTemplateID

        #region ColorSwatchName

        /// <summary>
        /// When no name is held, asks the project for the next available swatch name and keeps it,
        /// so the first read already proposes a name.
        /// </summary>
        public string ColorSwatchName
        {
            get
            {
                if (string.IsNullOrEmpty(this.colorSwatchName))
                {
                    this.colorSwatchName = Project.Fetch().GetNextAvailableNameInList(ObjectType.ColorSwatchTemplate, 3);
                }

                return this.colorSwatchName;
            }

            // The duplicate check runs before validation, so a name already used by a saved swatch
            // throws a localized exception even if it is also invalid. A name that fails
            // NameValidationHelper is dropped silently, and the previous name stays.
            set
            {
                if (this.colorSwatchName != value)
                {
                    if (this.colorSwatchTemplatesCollectionProvider.SavedColorSwatchesSource.Any(colorSwatch => colorSwatch.ColorSwatchTemplate.Name == value))
                    {
                        throw new BelridorException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LMStr_DUPLICATE_COLOR_SWATCH_NAME_ERROR_MESSAGE));
                    }

                    if (NameValidationHelper.ValidateName(value))
                    {
                        this.colorSwatchName = value;
                        OnPropertyChanged("ColorSwatchName");
                    }
                }
            }
        }

        #endregion ColorSwatchName

        #region SelectedColorSwatch

        /// <summary>
        /// Gets or sets the SelectedColorSwatch for the Selected AssignableObject.
        /// </summary>
        public ColorSwatchListItemViewModel SelectedColorSwatch
        {
            // Resolves lazily. With no cached item but a stored template Id, the saved list is
            // searched by Id. An Id missing from the list leaves the result null, and the search
            // repeats on the next read.
            get
            {
                if (this.selectedColorSwatch == null && IsSavedColorSelected)
                {
                    this.selectedColorSwatch = colorSwatchTemplatesCollectionProvider.SavedColorSwatchesSource.FirstOrDefault(vm => vm.ColorSwatchTemplate.Id == ColorSwatchTemplateID);
                }

                return this.selectedColorSwatch;
            }

            // A swatch value applies its template. Null clears only the local selection and leaves
            // the stored template Id; clearing the template itself takes a write to
            // ColorSwatchTemplateID. The field is set first, so reads inside
            // SelectColorSwatchTemplate already see the new item.
            set
            {
                if (this.selectedColorSwatch != value)
                {
                    this.selectedColorSwatch = value;
                    if (value != null)
                    {
                        SelectColorSwatchTemplate(this.selectedColorSwatch.ColorSwatchTemplate);
                    }

                    OnPropertyChanged("SelectedColorSwatch");
                }
            }
        }

        #endregion SelectedColorSwatch

        /// <summary>
        /// Gets and sets the ControlType of the zone assoiciated with the view model.
        /// </summary>
        public ControlType ControlType
        {
            get
            {
                return controlType;
            }

            // Raises both notifications even when the value is unchanged, so every
            // SetControlTypeForViewModel run refreshes the vibrancy flag.
            private set
            {
                if (controlType != value)
                {
                    controlType = value;
                }

                OnPropertyChanged("ControlType");
                OnPropertyChanged("SupportsVibrancyProgramming");
            }
        }

        /// <summary>
        /// This Property is used to enable /disable the control based on Product type and show/hide the control of based on the ControlType
        /// </summary>
        public LoadType LoadType
        {
            // Only a chroma zone has a load type. Areas and zone layers report Unknown, which
            // is what the swatch provider receives for them in Initialize.
            get 
            {
                LoadType loadType = LoadType.Unknown;
                if (this.assignableObjectModelView is ChromaZoneModelView chromazone)
                {
                    loadType = chromazone.LoadType;
                }

                return loadType;
            }
        }

        /// <summary>
        /// This property will be used to compare whether the chromazone in viewmodel belongs to current selected object type or not.
        /// </summary>
        public ObjectType AssignableObjectType => assignableObjectModelView.ObjectType;

        /// <summary>
        /// Gets or sets the associated preset assignment model view
        /// </summary>
        public PresetAssignmentModelView AssociatedPresetAssignmentModelView
        {
            get
            {
                return this.associatedPresetAssignmentModelView;
            }
            // Moves the listener from the old assignment to the new one, so this view model
            // listens to at most one assignment at a time.
            private set
            {
                if (value != this.associatedPresetAssignmentModelView)
                {
                    if (this.associatedPresetAssignmentModelView != null)
                    {
                        RemovePropertyChangeListener(this.associatedPresetAssignmentModelView, PresetAssignment_PropertyChanged);
                    }

                    this.associatedPresetAssignmentModelView = value;
                    if (this.associatedPresetAssignmentModelView != null)
                    {
                        AddPropertyChangeListener(this.associatedPresetAssignmentModelView, PresetAssignment_PropertyChanged);
                    }

                    OnPropertyChanged(nameof(this.AssociatedPresetAssignmentModelView));
                }
            }
        }

        /// <summary>
        /// Gets level of the concerned zone.
        /// </summary>
        public ParameterValueDisplayObject Level
        {
            get
            {
                // Computed by the handler on every read. IsColorSettingDisabled and DisplayString
                // both read it.
                return AssignObjectTypeHandler.GetSelectedLevelValue(assignableObjectModelView);
            }
        }

        /// <summary>
        /// Gets the default recommended DimCurve for the LightingZone.
        /// </summary>
        public DimCurve RecommendedDimCurve
        {
            // Areas use their own default curve, and zones the default of their parent area; zone
            // layers and other objects get null. The Id is then matched against
            // AvailableDimCurves, so a default that is not offered also yields null.
            get
            {
                int? defaultCurveId = null;

                if (assignableObjectModelView is AreaModelView areaModelView)
                {
                    defaultCurveId = areaModelView.Area.GetDefaultDimCurveId();
                }
                else if (assignableObjectModelView is ZoneModelView zoneModelView)
                {
                    defaultCurveId = zoneModelView.Zone.DimCurveForParentArea();
                }

                if (defaultCurveId == null)
                {
                    return null;
                }

                return AvailableDimCurves.FirstOrDefault(x => x.DimCurveInfo.Id == defaultCurveId);
            }
        }

        /// <summary>
        /// Gets the DimCurve list.
        /// </summary>
        public IEnumerable<DimCurve> AvailableDimCurves
        {
            // A chroma zone offers its own curves only when it supports warm dim. A leaf area
            // pools its own chroma zones; a non-leaf area pools the chroma zones of all leaf areas
            // below it, through the handler. A zone layer pools its chroma zones, and anything
            // else gets an empty list.
            get
            {
                IEnumerable<DimCurve> availableDimCurves = new List<DimCurve>();
                if (assignableObjectModelView is ChromaZoneModelView chromaZoneModelView && chromaZoneModelView.IsWarmDimSupported)
                {
                    availableDimCurves = chromaZoneModelView.AvailableWarmDimCurves;
                }
                else if (assignableObjectModelView is AreaModelView areaModelView)
                {
                    if (areaModelView.IsLeaf)
                    {
                        availableDimCurves = ChromaZoneModelView.FindSupportedWarmDimCurves(areaModelView.ZoneModelViewCollection.OfType<ChromaZoneModelView>().ToList());
                    }
                    else
                    {
                        availableDimCurves = ChromaZoneModelView.FindSupportedWarmDimCurves(this.AssignObjectTypeHandler.GetLeafAreaChromaZoneModelViews(areaModelView));
                    }
                }
                else if (assignableObjectModelView is ZoneLayerModelView zoneLayerModelView)
                {
                    availableDimCurves = ChromaZoneModelView.FindSupportedWarmDimCurves(zoneLayerModelView.ZoneCollection.OfType<ChromaZoneModelView>().ToList());
                }

                return availableDimCurves;
            }
        }

        /// <summary>
        /// Gets or sets the CIE1931X key.
        /// </summary>
        public int? CIE1931X
        {
            get
            {
                return AssignObjectTypeHandler.GetCIE1931XValue(assignableObjectModelView);
            }

            set
            {
                // Compares against the stored value, so writing the same value does nothing. A
                // saved swatch is turned into explicit values first, so its other values survive
                // this change. Then the value is stored and any show or display selection is
                // cleared. CIE1931Y, Vibrancy and CCTValue follow the same order.
                if (CIE1931X != value)
                {
                    DeselectColorSwatchTemplate();

                    AddUpdatePresetAssignmentForAssignableObject(AssignmentCommandParameterType.CIE1931_X_INFO, value);
                    SelectedNaturalShowModelView = null;
                    SelectedKaleidoDisplay = null;
                    OnPropertyChanged("CIE1931X");
                    OnPropertyChanged("DisplayString");
                }
            }
        }

        /// <summary>
        /// Gets or sets the CIE1931Y key.
        /// </summary>
        public int? CIE1931Y
        {
            get
            {
                return AssignObjectTypeHandler.GetCIE1931YValue(assignableObjectModelView);
            }

            set
            {
                if (CIE1931Y != value)
                {
                    DeselectColorSwatchTemplate();

                    AddUpdatePresetAssignmentForAssignableObject(AssignmentCommandParameterType.CIE1931_Y_INFO, value);
                    SelectedNaturalShowModelView = null;
                    SelectedKaleidoDisplay = null;
                    OnPropertyChanged("CIE1931Y");
                    OnPropertyChanged("DisplayString");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Vibrancy key.
        /// </summary>
        public int? Vibrancy
        {
            get
            {
                return AssignObjectTypeHandler.GetVibrancyValue(assignableObjectModelView);
            }

            set
            {
                // Besides user edits, DeselectColorSwatchTemplate writes here, and
                // IsColorSetToUnaffected writes int.MinValue here.
                if (Vibrancy != value)
                {
                    DeselectColorSwatchTemplate();

                    AddUpdatePresetAssignmentForAssignableObject(AssignmentCommandParameterType.VIBRANCY_INFO, value);
                    SelectedNaturalShowModelView = null;
                    SelectedKaleidoDisplay = null;
                    OnPropertyChanged("Vibrancy");
                    OnPropertyChanged("DisplayString");
                }
            }
        }

        /// <summary>
        /// Gets or sets the ColorSwatchTemplateID key.
        /// </summary>
        public int? ColorSwatchTemplateID
        {
            get
            {
                return AssignObjectTypeHandler.GetColorSwatchTemplateIDValue(assignableObjectModelView);
            }

            set
            {
                // Unlike the colour setters, this one does not deselect first, because it is how a
                // swatch is chosen or cleared. It logs the change and clears show and display
                // selections. Raising ColorModel lets the view rebind to the model that
                // SelectColorSwatchTemplate rebuilds.
                if (ColorSwatchTemplateID != value)
                {
                    AddUpdatePresetAssignmentForAssignableObject(AssignmentCommandParameterType.ColorSwatchTemplateID, value);
                    LogChromaUpdate(AssignmentCommandParameterType.ColorSwatchTemplateID.ToString());
                    SelectedNaturalShowModelView = null;
                    SelectedKaleidoDisplay = null;
                    OnPropertyChanged("ColorSwatchTemplateID");
                    OnPropertyChanged("ColorModel");
                    OnPropertyChanged("DisplayString");
                }
            }
        }

        /// <summary>
        /// Gets or sets the NaturalShowObjectId.
        /// </summary>
        public int? NaturalShowObjectId
        {
            get
            {
                return AssignObjectTypeHandler.GetNaturalShowObjectId(assignableObjectModelView);
            }

            private set
            {
                if (NaturalShowObjectId != value)
                {
                    // Only non-null values are stored. The null that SelectedNaturalShowModelView
                    // sends on deselection changes nothing in the assignment but still raises the
                    // notifications. A stored show clears swatch and display selections and marks
                    // the colour model's values as unset.
                    if (value != null)
                    {
                        // setting preset assignment now to enforce same assignment pipeline as others (CCT, vibrancy, color swatch, CIE1931X etc).
                        AddUpdatePresetAssignmentForAssignableObject(AssignmentCommandParameterType.NaturalShowObjectId, value);
                        LogChromaUpdate(AssignmentCommandParameterType.NaturalShowObjectId.ToString());
                        SelectedColorSwatch = null;
                        SelectedKaleidoDisplay = null;
                        ClearColorModelProperties();
                    }

                    OnPropertyChanged("NaturalShowObjectId");
                    OnPropertyChanged("DisplayString");

                    // Published for every real change, selection or deselection, so listeners
                    // learn of both.
                    var uieEvent = new UICommunicationEventArgs(UICommunicationType.PropertyUpdate, "NaturalShowObjectId");
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uieEvent);
                }
            }
        }

        /// <summary>
        /// Gets the model view collection of NaturalShowModelView.
        /// </summary>
        public NaturalShowModelViewCollection NaturalShowModelViewCollection => ProjectModelView.GetInstance.NaturalShowModelViewCollection;

        /// <summary>
        /// Gets or sets the SelectedNaturalShowModelView.
        /// </summary>
        public NaturalShowModelView SelectedNaturalShowModelView
        {
            get
            {
                if (this.selectedNaturalShowModelView == null && IsNaturalShowSelected)
                {
                    // Resolves lazily from the stored show Id. An Id with no matching show leaves
                    // the result null and the lookup repeats on the next read.
                    this.selectedNaturalShowModelView = ProjectModelView.GetInstance.NaturalShowModelViewCollection.FirstOrDefault(show => show.Id == NaturalShowObjectId);
                }

                return this.selectedNaturalShowModelView;
            }

            set
            {
                if (this.selectedNaturalShowModelView != value)
                {
                    this.selectedNaturalShowModelView = value;

                    // The field is set before the Id, so the getter does not look the show up
                    // again. A null stores nothing in the assignment.
                    this.NaturalShowObjectId = value != null ? (int)value.Id : null;
                    this.OnPropertyChanged("SelectedNaturalShowModelView");
                    OnPropertyChanged("IsNaturalShowSelected");
                }
            }
        }

        /// <summary>
        /// Builds the collection of NaturalShowDisplayViewModel based on the NaturalShowModelViewCollection.
        /// </summary>
        public IEnumerable<NaturalShowDisplayViewModel> NaturalShowViewModelCollection
        {
            get
            {
                foreach (var naturalShowModelView in NaturalShowModelViewCollection)
                {
                    // An iterator: each enumeration builds new display view models with the
                    // current CCT range, so items from two enumerations are never the same
                    // instance.
                    yield return new NaturalShowDisplayViewModel(naturalShowModelView, this.assignableObjectModelView, MinCCT, MaxCCT);
                }
            }
        }

        /// <summary>
        /// Gets or sets the SelectedNaturalShowViewModel
        /// </summary>
        public NaturalShowDisplayViewModel SelectedNaturalShowViewModel
        {
            get
            {
                return this.selectedNaturalShowDisplayViewModel;
            }

            set
            {
                // Null is ignored, so this selection cannot be cleared from the view. Choosing an
                // item selects its show model view, which stores the show Id.
                if (value != null && this.selectedNaturalShowDisplayViewModel != value)
                {
                    this.selectedNaturalShowDisplayViewModel = value;

                    this.SelectedNaturalShowModelView = this.selectedNaturalShowDisplayViewModel.NaturalShowModelView;
                    this.OnPropertyChanged("SelectedNaturalShowViewModel");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsAutoVibrancyOn.
        /// </summary>
        public bool? IsAutoVibrancyOn
        {
            get
            {
                return AssignObjectTypeHandler.GetAutoVibrancyValue(assignableObjectModelView);
            }

            set
            {
                // Also raises Vibrancy, because auto mode affects the vibrancy shown. Like the
                // colour setters, it deselects a saved swatch first.
                if (IsAutoVibrancyOn != value)
                {
                    DeselectColorSwatchTemplate();

                    AddUpdatePresetAssignmentForAssignableObject(AssignmentCommandParameterType.IsAutoVibrancyOn, value);
                    LogChromaUpdate(AssignmentCommandParameterType.IsAutoVibrancyOn.ToString());
                    SelectedNaturalShowModelView = null;
                    SelectedKaleidoDisplay = null;
                    OnPropertyChanged("IsAutoVibrancyOn");
                    OnPropertyChanged("Vibrancy");
                    OnPropertyChanged("DisplayString");
                }
            }
        }

        /// <summary>
        /// Gets or sets the WarmDimCurveId for ChromaZone.
        /// </summary>
        public int? WarmDimCurveId
        {
            get
            {
                return AssignObjectTypeHandler.GetWarmDimCurveIdValue(assignableObjectModelView);
            }

            set
            {
                // A curve replaces every other colour source, so show, display and swatch
                // selections are all cleared after the value is stored.
                if (WarmDimCurveId != value)
                {
                    // If the WarmDimCurveId selected is MinValue, we won't check if the value is available in the list as we are noting no dim curve.
                    // If the selected WarmDimCurve is not available in the curve list, we use the first curve in the list.
                    if (value != int.MinValue && value != null && !AvailableDimCurves.Any(curve => curve.DimCurveInfo.Id == value))
                    {
                        // Example: offered curves are 3 and 5. Setting 7 stores 3 and setting 5
                        // stores 5; with no curves offered, 7 becomes null. Null and int.MinValue
                        // bypass this check.
                        value = (int?)AvailableDimCurves.FirstOrDefault()?.DimCurveInfo?.Id;
                    }

                    AddUpdatePresetAssignmentForAssignableObject(AssignmentCommandParameterType.WarmDimCurveId, value);
                    LogChromaUpdate(AssignmentCommandParameterType.WarmDimCurveId.ToString());
                    SelectedNaturalShowModelView = null;
                    SelectedKaleidoDisplay = null;
                    SelectedColorSwatch = null;
                    OnPropertyChanged("WarmDimCurveId");
                    OnPropertyChanged("DisplayString");
                    OnPropertyChanged("IsAutoVibrancyOn");
                    OnPropertyChanged("SelectedWarmDimCurveIDs");
                    OnPropertyChanged("IsChromaZoneHasVaryingWarmDimCurveID");
                    OnPropertyChanged("UseWarmDimCurve");
                }
            }
        }

        /// <summary>
        /// Gets or sets the CCT value key.
        /// </summary>
        public int? CCTValue
        {
            get
            {
                return AssignObjectTypeHandler.GetCCTValue(assignableObjectModelView);
            }

            set
            {
                if (CCTValue != value)
                {
                    DeselectColorSwatchTemplate();

                    AddUpdatePresetAssignmentForAssignableObject(AssignmentCommandParameterType.CCT_VALUE_INFO, value);
                    SelectedNaturalShowModelView = null;
                    SelectedKaleidoDisplay = null;
                    OnPropertyChanged("CCTValue");
                    OnPropertyChanged("DisplayString");
                }
            }
        }

        /// <summary>
        /// Gets or sets  a value indicating whether UseWarmDimCurve.
        /// </summary>
        public bool UseWarmDimCurve
        {
            get
            {
                // True only when every relevant zone shares one real curve, as worked out by
                // IsChromaZoneHasWarmDimCurveID.
                return this.IsChromaZoneHasWarmDimCurveID;
            }

            set
            {
                // Turning on applies the area's default curve; for a zone layer, that is the area
                // of its first active zone. Turning off restores the model's default CCT, the
                // vibrancy for the default colour and auto vibrancy. Either way the colour model
                // is rebuilt afterwards.
                if (value)
                {
                    int curveId = assignableObjectModelView is ZoneLayerModelView zoneLayerModelView ?
                        zoneLayerModelView.ActiveZoneCollection.FirstOrDefault().AreaModelView.Area.GetDefaultDimCurveId() :
                        this.assignableObjectModelView.AreaModelView.Area.GetDefaultDimCurveId();

                    SetWarmDimCurveAndLog(curveId, "Warm Dim Turned On (Area Default)");
                    this.InitializeColorModel();
                }
                else
                {
                    // Written into the current model while it is hooked, so the value reaches
                    // CCTValue through ColorModel_PropertyChanged if the model reports the change.
                    this.ColorModel.CCTColor = ColorModel.DefaultCCTValue;
                    this.Vibrancy = ColorModel.VibrancyValueForDefaultColor;
                    this.IsAutoVibrancyOn = true;
                    this.InitializeColorModel();
                }

                OnPropertyChanged("UseWarmDimCurve");
                OnPropertyChanged("IsChromaZoneHasWarmDimCurveID");
                OnPropertyChanged("SelectedWarmDimCurveIDs");
                OnPropertyChanged("IsChromaZoneHasVaryingWarmDimCurveID");
                OnPropertyChanged("AvailableDimCurves");
            }
        }

        /// <summary>
        ///  Gets a value indicating whether IsChromazoneHasWarmDimCurveId.
        ///  Returns true - if all supported chromazones present in Area/ZoneLayer has same non-zero WarmDimCurve id else return false.
        /// </summary>
        public bool IsChromaZoneHasWarmDimCurveID
        {
            get
            {
                // Areas check their direct chroma zones. A single chroma zone checks itself when
                // it has an assignment. Other objects report false.
                var isChromaZoneHasWarmDimCurveID = false;
                if (assignableObjectModelView is AreaModelView areaModelView)
                {
                    isChromaZoneHasWarmDimCurveID = this.IsAssignableObjectHasWarmDimCurveID(areaModelView.ZoneModelViewCollection.OfType<ChromaZoneModelView>());
                }
                else if (assignableObjectModelView is ZoneLayerModelView zoneLayerModelView)
                {
                    if (zoneLayerModelView.ActiveChromaZoneCollection.OfType<ChromaZoneModelView>().ToList() is List<ChromaZoneModelView> activeChromaZoneModelViews && activeChromaZoneModelViews.All(zone => zone.IsWarmDimSupported))
                    {
                        isChromaZoneHasWarmDimCurveID = this.IsAssignableObjectHasWarmDimCurveID(zoneLayerModelView.ActiveChromaZoneCollection.OfType<ChromaZoneModelView>());
                    }
                }
                else if (assignableObjectModelView is ChromaZoneModelView chromaZoneModelView && chromaZoneModelView.AssociatedPresetAssignmentModelView != null)
                {
                    isChromaZoneHasWarmDimCurveID = this.IsAssignableObjectHasWarmDimCurveID(new List<ChromaZoneModelView>() { chromaZoneModelView });
                }

                return isChromaZoneHasWarmDimCurveID;
            }
        }

        /// <summary>
        /// Returns true - if all supported chromazones present in AssignableObject has same non-zero WarmDimCurve id else return false.
        /// </summary>
        /// <param name="chromaZoneModelViews">IEnumerable<ChromaZoneModelView></param>
        private bool IsAssignableObjectHasWarmDimCurveID(IEnumerable<ChromaZoneModelView> chromaZoneModelViews)
        {
            // Requires every zone to support warm dim and have an assignment, then compares all
            // curve Ids with the first zone's. Ids 4, 4, 4 give true and 4, 4, 6 give false. All
            // int.MinValue gives false, because that marks no curve.
            var isChromaZoneHasWarmDimCurveID = false;

            if (chromaZoneModelViews.Any() && chromaZoneModelViews.All(zone => zone.IsWarmDimSupported && zone.AssociatedPresetAssignmentModelView != null))
            {
                var warmDimCurveID = chromaZoneModelViews.FirstOrDefault().AssociatedPresetAssignmentModelView.WarmDimCurveId;
                isChromaZoneHasWarmDimCurveID = chromaZoneModelViews.All(chromaZone => chromaZone.AssociatedPresetAssignmentModelView.WarmDimCurveId == warmDimCurveID && chromaZone.AssociatedPresetAssignmentModelView.WarmDimCurveId != int.MinValue);
            }

            return isChromaZoneHasWarmDimCurveID;
        }

        /// <summary>
        /// Gets a value indicating whether IsChromazoneHasVaryingWarmDimCurveID to check whether the chromazones present in the selected area/zonelayer has same the warmdimcurve id or not.
        /// </summary>
        public bool IsChromaZoneHasVaryingWarmDimCurveID
        {
            get
            {
                // True only with more than one distinct real curve Id. A single chroma zone, or
                // any object other than an area or zone layer, yields an empty list and so false.
                return this.SelectedWarmDimCurveIDs.ToList().Count > 1;
            }
        }

        /// <summary>
        /// This property gets unique warmdimcurveId's from the chromazones.
        /// </summary>
        public IEnumerable<uint> SelectedWarmDimCurveIDs
        {
            get
            {
                // A leaf area collects from its direct chroma zones, and a non-leaf area from the
                // chroma zones of all leaf areas below it. A zone layer collects from its active
                // chroma zones.
                IEnumerable<uint> warmDimCurveIDs = new List<uint>();
                if (assignableObjectModelView is AreaModelView areaModelView)
                {
                    if (areaModelView.IsLeaf)
                    {
                        warmDimCurveIDs = GetWarmDimCurveIDs(areaModelView.ZoneModelViewCollection.OfType<ChromaZoneModelView>());
                    }
                    else
                    {
                        warmDimCurveIDs = GetWarmDimCurveIDs(this.AssignObjectTypeHandler.GetLeafAreaChromaZoneModelViews(areaModelView));
                    }
                }
                else if (assignableObjectModelView is ZoneLayerModelView zoneLayerModelView)
                {
                    warmDimCurveIDs = GetWarmDimCurveIDs(zoneLayerModelView.ActiveChromaZoneCollection.OfType<ChromaZoneModelView>());
                }

                return warmDimCurveIDs;
            }
        }

        /// <summary>
        /// Returns a list of unique warmdimcurveId's from the chromazones present in areamodelview or zonelayermodelview.
        /// </summary>
        /// <param name="chromaZoneModelViews">IEnumerable<ChromaZoneModelView></param>
        /// <returns>IEnumerable<uint>.</returns>
        private IEnumerable<uint> GetWarmDimCurveIDs(IEnumerable<ChromaZoneModelView> chromaZoneModelViews)
        {
            // Keeps distinct Ids in first-seen order, skipping zones with no assignment and the
            // int.MinValue marker. Zones holding 2, 2, unset and 5 give [2, 5]. If any zone lacks
            // warm-dim support, the result is empty.
            List<uint> warmDimCurveIDs = new List<uint>();
            if (chromaZoneModelViews.All(zone => zone.IsWarmDimSupported))
            {
                foreach (var chromaZone in chromaZoneModelViews)
                {
                    if (chromaZone.AssociatedPresetAssignmentModelView is not null && chromaZone.AssociatedPresetAssignmentModelView.WarmDimCurveId != int.MinValue && !warmDimCurveIDs.Contains((uint)chromaZone.AssociatedPresetAssignmentModelView.WarmDimCurveId))
                    {
                        warmDimCurveIDs.Add((uint)chromaZone.AssociatedPresetAssignmentModelView.WarmDimCurveId);
                    }
                }
            }

            return warmDimCurveIDs;
        }

        /// <summary>
        /// Gets a value indicating whether IsCCTOnly.
        /// </summary>
        public bool IsCCTOnly
        {
            get
            {
                // Non-area objects decide from this view model's ControlType. An area needs every
                // descendant chroma zone to be a white-tune smart lamp, which also holds for an
                // area with no chroma zones at all.
                if (this.assignableObjectModelView is not AreaModelView areaModelView)
                {
                    return ControlType.IsWhiteTuneSmartLamp();
                }

                return areaModelView.DescendantDimmedAndSwitchedZones.Where(zone => zone.ObjectType == ObjectType.ChromaZone).All(zone => zone.ControlType.IsWhiteTuneSmartLamp());

            }
        }

        /// <summary>
        /// Follows ControlType, whose setter raises this name.
        /// </summary>
        public bool SupportsVibrancyProgramming => this.ControlType.SupportsVibrancyProgramming();

        public bool IsNaturalShowSupported
        {
            get
            {
                // A zone answers for itself. An area or zone layer needs at least one zone that
                // supports natural-show programming. Anything else is false.
                if (this.assignableObjectModelView is ZoneModelView zoneModelView)
                {
                    return zoneModelView.Zone.DoesSupportNaturalShowProgramming;
                }

                if (this.assignableObjectModelView is AreaModelView areaModelView)
                {
                    return areaModelView.ZonesCollection.Any(zoneModelView => zoneModelView.Zone.DoesSupportNaturalShowProgramming);
                }

                if (this.assignableObjectModelView is ZoneLayerModelView zoneLayerModelView)
                {
                    return zoneLayerModelView.ZoneCollection.Any(zoneModelView => zoneModelView.Zone.DoesSupportNaturalShowProgramming);
                }

                return false;
            }
        }

        public bool IsWarmDimSupported
        {
            get
            {
                // Needs both a warm-dim capable control type and at least one offered curve.
                return this.controlType.IsWarmDimSupported() && this.AvailableDimCurves.Any();
            }
        }

        /// <summary>
        /// Needs the feature flag, a control type that is not CCT-only, and real-time mode off.
        /// </summary>
        public bool IsKaleidoscopeActive => FeatureFlagType.Kaleidoscope_Support.IsFeatureFlagEnabled()
            && !this.IsCCTOnly && !ProjectModelView.GetInstance.IsRealTimeModeEnabled;

        public ColorModel ColorModel
        {
            get
            {
                return this.colorModel;
            }

            // Also raises MinCCT and MaxCCT, because both read the model. This includes the null
            // set after disposal.
            private set
            {
                if (this.colorModel != value)
                {
                    this.colorModel = value;

                    OnPropertyChanged("ColorModel");
                    OnPropertyChanged("MinCCT");
                    OnPropertyChanged("MaxCCT");
                }
            }
        }

        public bool ShouldUseNaturalShowTemplate
        {
            get
            {
                // True only for a chroma zone whose control type is a white-tune or colour smart
                // lamp.
                return assignableObjectModelView is ChromaZoneModelView
                  && (assignableObjectModelView.ControlType == ControlType.WhiteTuneSmartLamp || assignableObjectModelView.ControlType == ControlType.ColorSmartLamp);
            }
        }

        /// <summary>
        /// Reads straight from the current colour model, as MaxCCT does.
        /// </summary>
        public int MinCCT => this.ColorModel.MinimumCCTValue;

        public int MaxCCT => this.ColorModel.MaximumCCTValue;

        /// <summary>
        /// Gets or sets a value indicating whether the selected chromazone / areamodelview / zonelayermodelview is in Day Night Mode.
        /// </summary>
        public bool IsInDayNightMode
        {
            get
            {
                // Checks if the selected assignable object has all activechromazones with natural show ids that are in daynight mode.
                if (this.assignableObjectModelView is AreaModelView areaModelView)
                {
                    // Only zones whose assignment is chroma programming count, and an area with
                    // none answers false. Each counted zone needs a show Id that is neither
                    // int.MinValue nor 0.
                    var activeLeafChromaZones = areaModelView.ZonesCollection.Where(zone => zone.AssociatedPresetAssignmentModelView != null && zone.AssociatedPresetAssignmentModelView.IsChromaZoneProgramming);
                    if (activeLeafChromaZones.Any())
                    {
                        return activeLeafChromaZones.All(activeZone => activeZone.AssociatedPresetAssignmentModelView.NaturalShowObjectId != int.MinValue && activeZone.AssociatedPresetAssignmentModelView.NaturalShowObjectId != 0) && IsDayNightModeVisible;
                    }

                    return false;
                }
                else if (this.assignableObjectModelView is ZoneLayerModelView zoneLayerModelView)
                {
                    // An empty active set passes All, leaving IsDayNightModeVisible to decide. A
                    // single object needs a non-null, non-unset show Id instead.
                    return zoneLayerModelView.ActiveChromaZoneCollection.All(activeZone => activeZone.AssociatedPresetAssignmentModelView.NaturalShowObjectId != int.MinValue && activeZone.AssociatedPresetAssignmentModelView.NaturalShowObjectId != 0) && IsDayNightModeVisible;
                }

                return this.NaturalShowObjectId != int.MinValue && this.NaturalShowObjectId != null && this.IsDayNightModeVisible;
            }

            set
            {
                // Asks the shared-scene question first and stops on None. Turning on from off
                // assigns the day, night or evening show to each zone. Every other call, whether
                // turning off or setting true again, passes the zones to
                // UpdateAssignmentCommandTypeOfZones with NATURAL_SHOW_DAY_NIGHT_MODE_COMMAND.
                var zoneModelView = this.assignableObjectModelView;
                var action = GetEditingSharedPresetUserAction(zoneModelView);
                if (action == PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    return;
                }

                // dimmer has natureshow DayNight Mode or didnt have before this action in any zone of the area
                if (IsInDayNightMode != value && value)
                {
                    ActivateDayNightModeShow(zoneModelView);
                }
                else
                {
                    AssignObjectTypeHandler.UpdateAssignmentCommandTypeOfZones(zoneModelView, this.ControlType, AssignmentCommandType.NATURAL_SHOW_DAY_NIGHT_MODE_COMMAND);
                }

                OnPropertyChanged("IsInDayNightMode");
                OnPropertyChanged("Level");
                OnPropertyChanged("IsColorSetToUnaffected");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsDayNightModeVisible. Temp fix to hide Day Night Checkbox for Color Tunable LED.
        /// </summary>
        public bool IsDayNightModeVisible
        {
            get
            {
                // Visible only when the configured product type passes the product-family check,
                // the control type is a white-tune or colour smart lamp, and real-time mode is
                // off.
                if (CurrentProductType.IsRadioRa3Product())
                {
                    if ((this.ControlType == ControlType.WhiteTuneSmartLamp || this.ControlType.IsColorSmartLamp()) && !ProjectModelView.GetInstance.IsRealTimeModeEnabled)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the selected chromazone / areamodelview / zonelayermodelview is in Color Set ToUnaffected or not.
        /// </summary>
        public bool IsColorSetToUnaffected
        {
            get
            {
                // True only when every chroma parameter holds int.MinValue. A null value does not
                // count as unaffected.
                return (this.CIE1931X == int.MinValue)
                    && (this.CIE1931Y == int.MinValue)
                    && (this.CCTValue == int.MinValue)
                    && (this.Vibrancy == int.MinValue)
                    && (this.CCTValue == int.MinValue)
                    && (this.ColorSwatchTemplateID == int.MinValue)
                    && (this.WarmDimCurveId == int.MinValue)
                    && (this.NaturalShowObjectId == int.MinValue)
                    && (this.KaleidoDisplayID == int.MinValue);

            }

            set
            {
                // Setting true first converts an active show or display through
                // UpdateAssignmentCommandTypeOfZones with a fixed control type. It then writes
                // int.MinValue to every value through the normal setters, turns auto vibrancy off
                // and disposes the colour model. Setting false restores defaults and rebuilds the
                // model.
                if (value)
                {
                    if (this.IsNaturalShowSelected)
                    {
                        AssignObjectTypeHandler.UpdateAssignmentCommandTypeOfZones(assignableObjectModelView, ControlType.Oblania, AssignmentCommandType.NATURAL_SHOW_DAY_NIGHT_MODE_COMMAND);
                    }

                    if (this.IsKaleidoDisplaySelected)
                    {
                        AssignObjectTypeHandler.UpdateAssignmentCommandTypeOfZones(assignableObjectModelView, ControlType.Oblania, AssignmentCommandType.NATURAL_SHOW_DAY_NIGHT_MODE_COMMAND);
                    }

                    // Each of these writes uses the shared write path, so a None answer to the
                    // shared-scene question leaves the values as they were.
                    this.CCTValue = int.MinValue;
                    this.CIE1931X = int.MinValue;
                    this.CIE1931Y = int.MinValue;

                    this.ColorSwatchTemplateID = int.MinValue;
                    this.WarmDimCurveId = int.MinValue;
                    this.Vibrancy = int.MinValue;
                    this.IsAutoVibrancyOn = false;
                    this.DisposeColorModel();
                }
                else
                {
                    this.SetToDefaultValues();
                    InitializeColorModel();
                }

                OnPropertyChanged("ColorModel");
                OnPropertyChanged("IsColorSetToUnaffected");
                OnPropertyChanged("DisplayString");
                OnPropertyChanged("IsInDayNightMode");
            }
        }

        /// <summary>
        /// Gets  or sets  a value indicating whether it is to Save Color or not
        /// </summary>
        public ModelViewModes SavingColorMode
        {
            get
            {
                return this.savingColorMode;
            }

            set
            {
                // Raises only on a real change; the view switches the name box on this mode.
                if (this.savingColorMode != value)
                {
                    this.savingColorMode = value;
                    OnPropertyChanged("SavingColorMode");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Saved ColorSwatch is selected
        /// </summary>
        public bool IsSavedColorSelected
        {
            get
            {
                // A null Id and int.MinValue both mean no swatch. IsNaturalShowSelected and
                // IsKaleidoDisplaySelected apply the same rule to their Ids.
                if (ColorSwatchTemplateID != null)
                {
                    return ColorSwatchTemplateID != int.MinValue;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Natural Show is selected
        /// </summary>
        public bool IsNaturalShowSelected
        {
            get
            {
                if (NaturalShowObjectId != null)
                {
                    return NaturalShowObjectId != int.MinValue;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Natural Show tab is shown on open.
        /// </summary>
        public bool ShowNaturalShowTabOnOpen
        {
            get
            {
                // Opens on the show tab when a show is stored, except for the product family that
                // IsDayNightModeVisible checks for.
                return IsNaturalShowSelected && !CurrentProductType.IsRadioRa3Product();
            }
        }

        /// <summary>
        /// Gets a value indicating whether color settings are disable or not.
        /// </summary>
        public bool IsColorSettingDisabled
        {
            get
            {
                var isDisabled = false;

                // Disabled only when a level is known and its display value is 0. A null level
                // leaves colour settings enabled.
                if (this.Level != null)
                {
                    isDisabled = this.Level.DisplayValue == 0;
                }

                return isDisabled;
            }
        }

        /// <summary>
        /// Gets the display string for the parameters set for the ChromaZone.
        /// </summary>
        public string DisplayString
        {
            get
            {
                // Delegates formatting, passing the level's display value (or null without a
                // level), every stored chroma value and the vibrancy capability.
                return ChromaZoneDisplayStringCalculator.GetDisplayString(Level != null ? (int?)Level.DisplayValue : null, CCTValue, CIE1931X, CIE1931Y, WarmDimCurveId,  Vibrancy, ColorSwatchTemplateID, IsAutoVibrancyOn, NaturalShowObjectId, KaleidoDisplayID, this.SupportsVibrancyProgramming);
            }
        }
        #endregion AddNewSavingColor

        #region KaleidoDisplay

        /// <summary>
        /// Gets the collection of KaleidoDisplayViewModel.
        /// </summary>
        public System.Collections.Generic.IEnumerable<KaleidoDisplayViewModel> KaleidoDisplayViewModelList
        {
            get
            {
                // Holds the fixed list built in Temporary_InitializeKaleidoDisplayList.
                return this.kaleidoDisplayViewModelList;
            }
        }

        /// <summary>
        /// Gets or sets the SelectedKaleidoDisplay.
        /// </summary>
        public KaleidoDisplayViewModel SelectedKaleidoDisplay
        {
            get
            {
                return this.selectedKaleidoDisplay;
            }

            set
            {
                // Mirrors SelectedNaturalShowModelView: the field is set first, then the Id is
                // stored, and null stores nothing. Unlike the show, the getter never looks an item
                // up from the stored Id.
                if (this.selectedKaleidoDisplay != value)
                {
                    this.selectedKaleidoDisplay = value;

                    this.KaleidoDisplayID = value != null ? (int)value.Id : null;
                    OnPropertyChanged(nameof(this.SelectedKaleidoDisplay));
                    OnPropertyChanged(nameof(this.IsKaleidoDisplaySelected));
                }
            }
        }

        /// <summary>
        /// Gets or sets the KaleidoDisplayID.
        /// </summary>
        public int? KaleidoDisplayID
        {
            get
            {
                return AssignObjectTypeHandler.GetKaleidoDisplayID(assignableObjectModelView);
            }

            private set
            {
                // Follows the same pattern as NaturalShowObjectId. A non-null Id is stored, clears
                // swatch and show selections, and marks the model's values unset. A PropertyUpdate
                // event goes out for any change.
                if (KaleidoDisplayID != value)
                {
                    if (value != null)
                    {
                        AddUpdatePresetAssignmentForAssignableObject(AssignmentCommandParameterType.KaleidoDisplayID, value);
                        LogChromaUpdate(AssignmentCommandParameterType.KaleidoDisplayID.ToString());
                        SelectedColorSwatch = null;
                        SelectedNaturalShowModelView = null;
                        ClearColorModelProperties();
                        this.selectedKaleidoDisplay = this.kaleidoDisplayViewModelList.FirstOrDefault(display => display.Id == value);
                    }

                    OnPropertyChanged("KaleidoDisplayID");
                    OnPropertyChanged("DisplayString");

                    var uieEvent = new UICommunicationEventArgs(UICommunicationType.PropertyUpdate, "KaleidoDisplayID");
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uieEvent);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Kaleido Display is selected
        /// </summary>
        public bool IsKaleidoDisplaySelected
        {
            get
            {
                if (KaleidoDisplayID != null)
                {
                    return KaleidoDisplayID != int.MinValue;
                }

                return false;
            }
        }

        #endregion KaleidoDisplay

        #region CuratedContent

        /// <summary>
        /// Gets a value indicating whether the curated content tab is visible.
        /// </summary>
        public bool IsCuratedContentTabVisible => FeatureFlagType.CuratedContent_Support.IsFeatureFlagEnabled()
            && CurrentProductType.IsQuantumOrMyRoomOrHWQS();

        /// <summary>
        /// Gets all available content templates.
        /// </summary>
        public IReadOnlyList<ContentTemplateInfo> ContentTemplates => ContentTemplateStore.Instance.AllTemplates;

        /// <summary>
        /// Gets or sets the selected content template. Defaults to the template applied to the area.
        /// </summary>
        public ContentTemplateInfo SelectedContentTemplate
        {
            get
            {
                // With nothing chosen yet, defaults to the template recorded on the content area,
                // if it has one and the store still holds it. Otherwise returns null.
                if (_selectedContentTemplate == null && ContentTemplateArea?.CuratedContentTemplateId is int appliedTemplateId)
                {
                    _selectedContentTemplate = ContentTemplates.FirstOrDefault(template => template.Id == appliedTemplateId);
                }

                return _selectedContentTemplate;
            }

            set
            {
                // SetProperty reports whether the value changed. Only then is the apply command
                // asked to re-check, and only if it has already been created.
                if (SetProperty(ref _selectedContentTemplate, value, "SelectedContentTemplate"))
                {
                    _applyContentCommand?.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets the area the content template applies to.
        /// </summary>
        private AreaModelView ContentTemplateArea
        {
            get
            {
                // Uses the object's own area. A zone layer without one takes the area of its first
                // zone that has an area. After OnDispose, the null-conditional makes this null.
                var area = assignableObjectModelView?.AreaModelView;
                if (area == null && assignableObjectModelView is ZoneLayerModelView zoneLayerModelView)
                {
                    area = zoneLayerModelView.ZoneCollection.Select(zone => zone.AreaModelView).FirstOrDefault(zoneArea => zoneArea != null);
                }

                return area;
            }
        }

        /// <summary>
        /// Gets the command that applies the selected content template.
        /// </summary>
        public DelegateCommand<object> ApplyContentCommand =>
            _applyContentCommand ??= new DelegateCommand<object>(ApplyContent, _ => SelectedContentTemplate != null);

        /// <summary>
        /// Returns quietly unless a template, an area and a preset all exist and the area has at
        /// least one descendant zone on an assigned zone layer.
        /// </summary>
        private void ApplyContent(object param)
        {
            var template = SelectedContentTemplate;
            if (template == null)
            {
                return;
            }

            var area = ContentTemplateArea;
            if (area == null)
            {
                return;
            }

            var preset = selectedPresetModelView;
            if (preset == null)
            {
                return;
            }

            var lightingZones = area.DescendantDimmedAndSwitchedZones.Where(zone => zone.Zone.ZoneLayer != ZoneLayerType.Unassigned).ToList();
            if (lightingZones.Count == 0)
            {
                return;
            }

            // Zones are written first, then the template is recorded on the preset for the area.
            // Only after that are area counts and zone-layer aggregates refreshed, so they include
            // the new assignments.
            WriteTemplateToZones(template, preset, lightingZones, out var affectedAreas, out var affectedZoneLayers);
            preset.Preset.SetCuratedContentTemplate(template.Id, area.Area.Id);
            RefreshAreaActiveCounts(affectedAreas);
            CuratedContentTemplateWriter.RefreshZoneLayerAggregates(affectedZoneLayers);
        }

        /// <summary>
        /// Skips zones whose layer the template does not cover and zones for which the preset
        /// returns no new assignment. Each written zone gets the new assignment attached. Its area
        /// and zone layer are recorded once each in the hash sets for the later refresh.
        /// </summary>
        private void WriteTemplateToZones(ContentTemplateInfo template, PresetModelView preset, List<ZoneModelView> lightingZones, out HashSet<AreaModelView> affectedAreas, out HashSet<ZoneLayerModelView> affectedZoneLayers)
        {
            affectedAreas = new HashSet<AreaModelView>();
            affectedZoneLayers = new HashSet<ZoneLayerModelView>();

            foreach (var zone in lightingZones)
            {
                if (!template.LayerDefaults.TryGetValue(zone.Zone.ZoneLayer, out ContentLayerSetting layerSetting))
                {
                    continue;
                }

                var presetAssignment = preset.AddNewPresetAssignment(zone);
                if (presetAssignment == null)
                {
                    continue;
                }

                zone.AssociatedPresetAssignmentModelView = presetAssignment;

                var zoneArea = zone.AreaModelView;
                if (zoneArea != null)
                {
                    affectedAreas.Add(zoneArea);
                }

                var zoneLayer = zone.ZoneLayerModelView;
                if (zoneLayer != null)
                {
                    affectedZoneLayers.Add(zoneLayer);
                }

                // The layer setting is applied after the assignment is attached to the zone.
                CuratedContentTemplateWriter.ApplyLayerSetting(presetAssignment, layerSetting);
            }
        }

        /// <summary>
        /// Walks from each affected area up through its parents, stopping after the root or at the
        /// first area already collected. Example: leaves A and B under parent P under root R give
        /// A, P and R, then B, whose walk stops at P. Each collected area then recounts its zones
        /// that have an assignment and raises its template-name change.
        /// </summary>
        private void RefreshAreaActiveCounts(HashSet<AreaModelView> affectedAreas)
        {
            var areasToRefresh = new HashSet<AreaModelView>();
            foreach (var affectedArea in affectedAreas)
            {
                for (var area = affectedArea; area != null && areasToRefresh.Add(area); area = area.ParentAreaModelView)
                {
                    if (area.IsRoot)
                    {
                        break;
                    }
                }
            }

            foreach (var area in areasToRefresh)
            {
                area.DescendantActiveZoneObjectCount = area.DescendantDimmedAndSwitchedZones.Count(zone => zone.AssociatedPresetAssignmentModelView != null);
                area.RaiseCuratedContentTemplateNameChanged();
            }
        }

        #endregion CuratedContent

        /// <summary>
        /// Initializes view model
        /// </summary>
        public override void Initialize()
        {
            // Binds the existing assignment before the listener on the object is added. The swatch
            // provider is created with this object's LoadType. SetControlTypeForViewModel runs
            // after the display list is built.
            base.Initialize();
            if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                this.AssociatedPresetAssignmentModelView = assignableObjectModelView.AssociatedPresetAssignmentModelView;
            }

            this.colorSwatchTemplatesCollectionProvider = new ColorSwatchTemplatesCollectionProvider(this.LoadType);
            AddPropertyChangeListener(this.assignableObjectModelView, AssignableObjectModelView_PropertyChanged);
            this.initialModeOfAssignableObject = this.assignableObjectModelView.Mode;
            this.Temporary_InitializeKaleidoDisplayList();
            this.SetControlTypeForViewModel();
            OnPropertyChanged("IsColorSettingDisabled");
        }

        /// <summary>
        /// Method to perform clean up when the instance is disposed in the view-model
        /// </summary>
        protected override void OnDispose()
        {
            // Disposes the colour model and its listener, and drops the assignment, selection,
            // object, preset and container references. The swatch provider is cleaned up before
            // the base disposal runs.
            this.DisposeColorModel();

            if (this.associatedPresetAssignmentModelView != null)
            {
                this.associatedPresetAssignmentModelView = null;
            }

            this.selectedColorSwatch = null;
            this.assignableObjectModelView = null;
            this.selectedNaturalShowModelView = null;
            this.colorSwatchTemplatesCollectionProvider.CleanUp();
            this.colorSwatchTemplatesCollectionProvider = null;
            this.selectedPresetModelView = null;
            this.PresetContainerModelView = null;
            base.OnDispose();
        }
    }
}
