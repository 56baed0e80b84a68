/*
 * Drives the scene programming screen. It tracks the area and the scene chosen elsewhere in the UI
 * and holds the user's pending dim, switched, DMX, colour, vibrancy, fade and delay choices. The
 * set-all command then writes those choices into every matching preset assignment of the scene.
 * Area and scene selections arrive through ObjectSelectedEvent, and action-change events run
 * Reset; both rebuild the pending values from the scene's defaults and re-tick the apply flags the
 * area supports. The colour choices exclude one another: picking a swatch, natural show, display,
 * warm-dim curve or raw colour clears the rest, and int.MinValue is the shared "not set" marker.
 * Each apply flag gates one SetAll step and reloads its own value from defaults when it is
 * switched on.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming.Natural_Show.ProgrammingScreenView;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
  /// <summary>
  /// Programming screen viewmodel for Pass2 Area Scenes.
  /// </summary>
  [BelridorLogging]
  public class SceneDetailViewModel : ViewModelBase
  {
    /// <summary>
    /// Backing field for the natural show choice. While it is non-null the show is the active
    /// colour choice, and assigning it clears the curve, the colour model, the swatch and the
    /// display.
    /// </summary>
    private NaturalShowModelView selectedNaturalShowModelView;
    private const int UnaffectedLevelValue = -1;
    private SceneModelView selectedSceneModelView;
    private ParameterValueDisplayObject selectedLevel;
    private ParameterValueDisplayObject selectedSwitchedLevelValue;
    /// <summary>
    /// DelayValue and FadeValue keep these two fields within 0 to 57600, because their setters
    /// throw outside that range before storing anything.
    /// </summary>
    private int selectedDelayValue;
    private int selectedFadeValue;
    private ParameterValueDisplayObject selectedColorLevelValue;
    /// <summary>
    /// Filled on the first read of SwitchedLevelValues and never rebuilt, so later reads return the
    /// same list object in the same order.
    /// </summary>
    private List<ParameterValueDisplayObject> sortedSwitchedLevelValues;
    private ColorSwatchListItemViewModel selectedColorSwatch;
    /// <summary>
    /// int.MinValue means no vibrancy is stored. That is the value for CCT-only areas, for
    /// unaffected colour and for the moment a swatch is picked.
    /// </summary>
    private int vibrancy;
    /// <summary>
    /// int.MinValue means no saved swatch is chosen. Any other value is the Id of the selected
    /// swatch template, and the SelectedColorSwatch getter compares it against template Ids.
    /// </summary>
    private int colorSwatchTemplateId;
    private bool isAutoVibrancyOn;
    private bool isColorSetToUnaffected;
    /// <summary>
    /// int.MinValue means no warm-dim curve, and UseWarmDimCurve is true for any other value.
    /// </summary>
    private int warmDimCurveId;
    /// <summary>
    /// Swatch-saving state. It is View after Initialize, Add while a new name is being entered, and
    /// Edit after a save or a cancel. AddNewSwatch reads it to decide whether to open name entry or
    /// to save.
    /// </summary>
    private ModelViewModes savingColorMode;
    /// <summary>
    /// A null or empty value makes the ColorSwatchName getter generate the next free project name
    /// and keep it here.
    /// </summary>
    private string colorSwatchName;
    private AreaModelView selectedAreaModelView;
    private NaturalShowDisplayViewModel selectedNaturalShowDisplayViewModel;
    /// <summary>
    /// Shared colour state. ColorModel_PropertyChanged is attached to it in Initialize, and it is
    /// normally cleared in place by ResetColorModel rather than replaced. Only swatch deletion
    /// swaps in a new instance.
    /// </summary>
    private ColorModel colorModel;
    /// <summary>
    /// These five flags choose which SetAll steps run and enable SetAllOptionsCommand. Switching
    /// any of them on reloads that group's value from the scene defaults.
    /// </summary>
    private bool setDMXZoneColorLevelValues;
    private bool setLevelValues;
    private bool setColorAndVibrancy;
    private bool setFadeValues;
    private bool setDelayValues;
    private const int defaultDelayValue = 0;
    private const int defaultFadeValue = 8;
    /// <summary>
    /// Source of saved swatches. It is created in Initialize and cleaned up in OnDispose, and most
    /// swatch members dereference it without a null check.
    /// </summary>
    private ColorSwatchTemplatesCollectionProvider colorSwatchTemplatesCollectionProvider;
    /// <summary>
    /// Filled once in Initialize. The Id of SelectedKaleidoDisplay is what gets written into chroma
    /// assignments.
    /// </summary>
    private ObservableCollection<KaleidoDisplayViewModel> kaleidoDisplayViewModelList;
    private KaleidoDisplayViewModel selectedKaleidoDisplay;

    /// <summary>
    /// Read from the generic logging helper on each access rather than stored in a field.
    /// </summary>
    private static ILogger<SceneDetailViewModel> Log => BelridorLogging<SceneDetailViewModel>.Log;

    /// <inheritdoc/>
    public override void Initialize()
    {
      base.Initialize();
      // The colour model is built with the control type shown and the arguments 10000 and 1400.
      // Its MinimumCCTValue and MaximumCCTValue are later passed to every natural show wrapper.
      this.colorModel = new ColorModel(ControlType.Oblania, 10000, 1400);
      // The model is cleared before ColorModel_PropertyChanged is attached, so this reset cannot
      // run that handler's deselection logic.
      this.ResetColorModel();
      this.AddPropertyChangeListener(this.colorModel, new Action<PropertyChangeEventArgs>(this.ColorModel_PropertyChanged));
      // The provider must exist before SavedColorSwatches, SelectedColorSwatch or ColorSwatchName
      // is read, because those members use it directly.
      this.colorSwatchTemplatesCollectionProvider = new ColorSwatchTemplatesCollectionProvider();
      this.savingColorMode = ModelViewModes.View;
      this.colorSwatchName = string.Empty;
      this.Temporary_InitializeKaleidoDisplayList();
    }

    /// <inheritdoc />
    protected override void ConfigureCommands()
    {
      base.ConfigureCommands();
      // Only the set-all and add-swatch commands have a can-execute check. The property setters
      // call RaiseCanExecuteChanged on them whenever the flags or colour choices they depend on
      // change.
      this.SetAllOptionsCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.SetAllOptions), new Func<object, bool>(this.CanSetAllOptions));
      this.AddNewColorSwatchCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.AddNewSwatch), new Func<object, bool>(this.CanExecuteAddNewSwatch));
      this.EditColorSwatchCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.EditColorSwatch));
      this.ToggleAutoVibrancyCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.ToggleAutoVibrancy));
      this.SelectAllCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.SelectAll));
      this.ClearAllCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.ClearAll));
      this.CancelNewColorSwatchCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.CancelNewColorSwatch));
      this.RefreshCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.RefreshSettings));
      this.ChangeWarmDimCurveCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.ChangeWarmDimCurveID));
    }

    /// <inheritdoc/>
    protected override void ConfigureEventSubscriptions()
    {
      // Selection events count only when their UI context is AreaScenes. An area payload and a
      // scene payload are routed separately in OnObjectSelected.
      this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(new Action<UIEventArgs>(this.OnObjectSelected), (Predicate<UIEventArgs>) (args => Equals(args.UIContext, (object) QuantumResiUIContext.AreaScenes)), false);
      // Switching to the DefineAreaScenes program action, or to the design action of the same
      // name, runs Reset, which rebuilds every pending value for the current scene and area.
      this.SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(new Action<UIEventArgs<ProgramAction>>(this.OnProgramActionChanged), (Predicate<UIEventArgs<ProgramAction>>) (eventArguments => eventArguments.Data == ProgramAction.DefineAreaScenes), false);
      this.SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(new Action<UIEventArgs<DesignAction>>(this.OnDesignActionChanged), (Predicate<UIEventArgs<DesignAction>>) (eventArguments => eventArguments.Data == DesignAction.DefineAreaScenes), false);
    }

    /// <inheritdoc/>
    protected override void OnDispose()
    {
      // The provider is null if Initialize never ran, so it is checked before CleanUp is called.
      if (this.colorSwatchTemplatesCollectionProvider != null)
        this.colorSwatchTemplatesCollectionProvider.CleanUp();
      base.OnDispose();
    }

    /// <summary>
    /// Gets the NaturalShowModelViewCollection from ProjectModelView.
    /// </summary>
    public NaturalShowModelViewCollection NaturalShowModelViewCollection => ProjectModelView.GetInstance.NaturalShowModelViewCollection;

    /// <summary>
    /// The selected NaturalShowModelView or null
    /// </summary>
    public NaturalShowModelView SelectedNaturalShowModelView
    {
      get => this.selectedNaturalShowModelView;
      set
      {
        // Stops on the same reference, which also stops any cycle between this setter and the
        // setters it calls.
        if (this.selectedNaturalShowModelView == value)
          return;
        // The field is stored before the clearing calls below run, so code they trigger sees the
        // new show.
        this.selectedNaturalShowModelView = value;
        // A natural show replaces every other colour choice. Setting the curve to int.MinValue
        // does not run the curve's own clearing branch, and the swatch and display setters leave
        // the show untouched.
        if (value != null)
        {
          this.WarmDimCurveId = int.MinValue;
          this.ResetColorModel();
          this.DeselectColorSwatchTemplate();
          this.SelectedKaleidoDisplay = (KaleidoDisplayViewModel) null;
        }
        else
          this.SelectedNaturalShowViewModel = (NaturalShowDisplayViewModel) null;
        this.OnPropertyChanged("SelectedNaturalShowModelView");
        this.OnPropertyChanged("ColorAndShowText");
        // Adding a swatch is disabled while a show is selected, so availability is refreshed on
        // every change.
        this.RaiseCanExecuteChanged(this.AddNewColorSwatchCommand);
      }
    }

    /// <summary>
    /// Gets or sets the selected switched level value
    /// </summary>
    public ParameterValueDisplayObject SelectedSwitchedLevelValue
    {
      get => this.selectedSwitchedLevelValue;
      set
      {
        if (this.selectedSwitchedLevelValue == value)
          return;
        this.selectedSwitchedLevelValue = value;
        this.RaisePropertyChangedEvent("SelectedSwitchedLevelValue");
        this.RaisePropertyChangedEvent("IntensityLevelText");
      }
    }

    /// <summary>
    /// Gets or sets the selected area model view.
    /// </summary>
    public AreaModelView SelectedAreaModelView
    {
      get => this.selectedAreaModelView;
      private set
      {
        if (value == this.selectedAreaModelView)
          return;
        this.selectedAreaModelView = value;
        // Changing the area re-ticks the apply flags the new area supports. A flag that actually
        // turns on reloads its default, but the reset methods return early while no scene is
        // selected.
        this.SelectAll((object) null);
        this.RaisePropertyChangedEvent("SelectedAreaModelView");
        this.RaisePropertyChangedEvent("IsCCTOnly");
        this.RaisePropertyChangedEvent("SupportsVibrancyProgramming");
      }
    }

    /// <summary>
    /// Gets a value indicating whether all zones of the area are white tune smart lamps.
    /// </summary>
    public bool IsCCTOnly => this.selectedAreaModelView.DescendantDimmedAndSwitchedZones.Where<ZoneModelView>((Func<ZoneModelView, bool>) (zone => zone.ObjectType == ObjectType.Zone)).All<ZoneModelView>((Func<ZoneModelView, bool>) (zone => zone.ControlType.IsWhiteTuneSmartLamp()));

    /// <summary>
    /// Gets the bool value indicating whether IsNaturalShowSupported
    /// </summary>
    public bool IsNaturalShowSupported => this.selectedAreaModelView.ZonesCollection.Any<ZoneModelView>((Func<ZoneModelView, bool>) (zoneModelView => zoneModelView.Zone.DoesSupportNaturalShowProgramming));

    /// <summary>
    /// Gets a value indicating whether to show control panel day night mode options
    /// </summary>
    public bool IsDayNightModeVisible
    {
      get
      {
        // Shown only when the configured product type passes the product check and the area has a
        // smart lamp or a colour smart lamp zone. Even then it is hidden while real-time mode is
        // on.
        if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product() && selectedAreaModelView.DescendantDimmedAndSwitchedZones.Any<ZoneModelView>((Func<ZoneModelView, bool>) (zone => zone.ControlType == ControlType.SMARTLAMP || zone.ControlType.IsColorSmartLamp())))
          return !ProjectModelView.GetInstance.IsRealTimeModeEnabled;
        return false;
      }
    }

    /// <summary>
    /// Gets the selected NaturalShowDisplayViewModel or null.
    /// </summary>
    public NaturalShowDisplayViewModel SelectedNaturalShowViewModel
    {
      get => this.selectedNaturalShowDisplayViewModel;
      set
      {
        if (value == this.selectedNaturalShowDisplayViewModel)
          return;
        this.selectedNaturalShowDisplayViewModel = value;
        // A non-null wrapper pushes its NaturalShowModelView into SelectedNaturalShowModelView,
        // which applies the show's exclusivity rules. A null wrapper leaves the show selection as
        // it is.
        if (value != null)
          this.SelectedNaturalShowModelView = this.selectedNaturalShowDisplayViewModel.NaturalShowModelView;
        this.OnPropertyChanged("SelectedNaturalShowViewModel");
      }
    }

    /// <summary>
    /// Gets a value indicating whether kaleidoscope programming is active.
    /// </summary>
    public bool IsKaleidoscopeActive => FeatureFlagType.BridgeKaleidoscopeFlag.IsFeatureFlagEnabled() && !this.IsCCTOnly;

    /// <summary>
    /// Gets or sets the ColorModel.
    /// </summary>
    public ColorModel ColorModel
    {
      get => this.colorModel;
      set
      {
        // Replacing the model does not move the ColorModel_PropertyChanged listener. The
        // swatch-deletion handler detaches the listener before calling this setter and reattaches
        // it afterwards.
        if (this.colorModel == value)
          return;
        this.colorModel = value;
        this.OnPropertyChanged(nameof (ColorModel));
        this.OnPropertyChanged("ColorAndShowText");
      }
    }

    /// <summary>
    /// Gets or sets the list of NaturalShowModelViews.
    /// </summary>
    public IEnumerable<NaturalShowDisplayViewModel> NaturalShowViewModelCollection
    {
      get
      {
        // Builds new wrappers on every enumeration. Each one gets a null colour model and the
        // current minimum and maximum CCT from ColorModel.
        foreach (NaturalShowModelView naturalShowModelView in (Collection<NaturalShowModelView>) this.NaturalShowModelViewCollection)
          yield return new NaturalShowDisplayViewModel(naturalShowModelView, (AssignableObjectModelViewBase) null, this.ColorModel.MinimumCCTValue, this.ColorModel.MaximumCCTValue);
      }
    }

    /// <summary>
    /// Gets or sets the selected vibrancy value.
    /// </summary>
    public int Vibrancy
    {
      get => this.vibrancy;
      set
      {
        if (this.vibrancy == value)
          return;
        // Any vibrancy change drops the swatch, show and display before storing the value. For
        // that reason SelectColorSwatchTemplate sets vibrancy before it stores the swatch Id.
        this.DeselectColorSwatchTemplateNaturalShowKaleidoDisplay();
        this.vibrancy = value;
        this.RaisePropertyChangedEvent("Vibrancy");
        this.OnPropertyChanged("ColorAndShowText");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether auto vibrancy is on.
    /// </summary>
    public bool IsAutoVibrancyOn
    {
      get => this.isAutoVibrancyOn;
      set
      {
        if (this.isAutoVibrancyOn == value)
          return;
        this.DeselectColorSwatchTemplateNaturalShowKaleidoDisplay();
        this.isAutoVibrancyOn = value;
        // Turning auto on picks a vibrancy: 25 while a warm-dim curve is in use, otherwise the
        // value ColorConversion computes from the current CCT. Turning auto off leaves Vibrancy
        // unchanged.
        if (this.isAutoVibrancyOn)
        {
          if (this.UseWarmDimCurve)
            this.Vibrancy = 25;
          else
            this.Vibrancy = ColorConversion.GetVibrancyForOptimalCRIFromCCT(this.ColorModel.CCTColor);
        }
        this.RaisePropertyChangedEvent(nameof (IsAutoVibrancyOn));
        this.OnPropertyChanged("ColorAndShowText");
      }
    }

    /// <summary>
    /// Gets or sets the ColorSwatchTemplateID.
    /// </summary>
    /// <value>
    /// The ColorSwatchTemplateID.
    /// </value>
    public int ColorSwatchTemplateID
    {
      get => this.colorSwatchTemplateId;
      set
      {
        // The Id is stored without checking that a template with it exists. SelectedColorSwatch
        // resolves it lazily when that property is read.
        if (this.colorSwatchTemplateId == value)
          return;
        this.colorSwatchTemplateId = value;
        this.RaisePropertyChangedEvent(nameof (ColorSwatchTemplateID));
        this.OnPropertyChanged("ColorAndShowText");
      }
    }

    /// <summary>
    /// Gets or sets the WarmDimCurveId.
    /// </summary>
    public int WarmDimCurveId
    {
      get => this.warmDimCurveId;
      set
      {
        if (this.warmDimCurveId != value)
        {
          this.warmDimCurveId = value;
          // Picking a real curve clears the colour model and the swatch, show and display, forces
          // auto vibrancy on and sets Vibrancy to 25. Because the field is already stored, the
          // auto setter also sees UseWarmDimCurve as true and picks 25.
          if (this.warmDimCurveId != int.MinValue)
          {
            this.ResetColorModel();
            this.DeselectColorSwatchTemplateNaturalShowKaleidoDisplay();
            this.IsAutoVibrancyOn = true;
            this.Vibrancy = 25;
          }
          this.OnPropertyChanged("WarmDimCurveId");
          this.OnPropertyChanged(nameof (UseWarmDimCurve));
          this.OnPropertyChanged("ColorAndShowText");
        }
        // Raised even when the Id did not change, so add-swatch availability is refreshed on every
        // assignment.
        this.RaiseCanExecuteChanged(this.AddNewColorSwatchCommand);
      }
    }

    /// <summary>
    /// Gets the available dim curves.
    /// </summary>
    public IEnumerable<DimCurve> AvailableDimCurves => ChromaZoneModelView.FindSupportedWarmDimCurves(this.selectedAreaModelView.DescendantDimmedAndSwitchedZones.OfType<ChromaZoneModelView>().ToList<ChromaZoneModelView>());

    /// <summary>
    /// Gets or sets a value indicating whether we use warm dim curve.
    /// </summary>
    public bool UseWarmDimCurve
    {
      get => this.WarmDimCurveId != int.MinValue;
      set
      {
        // Turning this on picks the first available curve's Id. If there is no curve, or its info
        // or Id is null, the Id stays int.MinValue and UseWarmDimCurve still reads false.
        if (value)
        {
          uint? nullable = this.AvailableDimCurves.FirstOrDefault<DimCurve>()?.DimCurveInfo?.Id;
          this.WarmDimCurveId = nullable.HasValue ? (int) nullable.Value : int.MinValue;
        }
        else
        {
          // Turning this off restores the default CCT and its vibrancy and forces auto vibrancy
          // on. If auto was off, that last step replaces the default vibrancy with the one
          // ColorConversion derives from the default CCT.
          this.WarmDimCurveId = int.MinValue;
          this.ColorModel.CCTColor = ColorModel.DefaultCCTValue;
          this.Vibrancy = ColorModel.VibrancyValueForDefaultColor;
          this.IsAutoVibrancyOn = true;
        }
      }
    }

    /// <summary>
    /// Gets the collection of saved color swatch templates.
    /// </summary>
    public ListCollectionView SavedColorSwatches => this.colorSwatchTemplatesCollectionProvider.SavedColorSwatches;

    /// <summary>
    /// Gets or sets the selected color swatch.
    /// </summary>
    public ColorSwatchListItemViewModel SelectedColorSwatch
    {
      get
      {
        // With no swatch cached, this looks up the saved swatch whose template Id equals
        // ColorSwatchTemplateID. The lookup repeats on every read until it finds one.
        if (this.selectedColorSwatch == null && this.SavedColorSwatches != null)
          this.selectedColorSwatch = this.colorSwatchTemplatesCollectionProvider.SavedColorSwatchesSource.FirstOrDefault<ColorSwatchListItemViewModel>((Func<ColorSwatchListItemViewModel, bool>) (colorSwatch => (long) colorSwatch.ColorSwatchTemplate.Id == this.ColorSwatchTemplateID));
        return this.selectedColorSwatch;
      }
      set
      {
        if (this.selectedColorSwatch == value)
          return;
        // Detaches the listener from the swatch previously held. A new swatch clears the show and
        // display and applies its template. Null only clears the field and leaves
        // ColorSwatchTemplateID as it was, so callers clear that themselves.
        this.UnhookColorSwatchPropertyChange();
        this.selectedColorSwatch = value;
        if (this.selectedColorSwatch != null)
        {
          this.SelectedNaturalShowModelView = (NaturalShowModelView) null;
          this.SelectedKaleidoDisplay = (KaleidoDisplayViewModel) null;
          this.SelectColorSwatchTemplate(this.selectedColorSwatch.ColorSwatchTemplate);
        }
        this.OnPropertyChanged("SelectedColorSwatch");
        this.RaiseCanExecuteChanged(this.AddNewColorSwatchCommand);
      }
    }

    /// <summary>
    /// Gets a value indicating whether AddSwatch Or Cancel is being executed.
    /// </summary>
    public ModelViewModes SavingColorMode
    {
      get => this.savingColorMode;
      private set
      {
        if (this.savingColorMode == value)
          return;
        this.savingColorMode = value;
        this.OnPropertyChanged(nameof (SavingColorMode));
      }
    }

    /// <summary>
    /// Gets or sets the ColorSwatch Name.
    /// </summary>
    public string ColorSwatchName
    {
      get
      {
        // An empty name is replaced by the next free project name for ColorSwatchProcessed, with 3
        // passed to the name generator. That name is kept until ResetSavingColorMode clears it.
        if (string.IsNullOrEmpty(this.colorSwatchName))
          this.colorSwatchName = Project.Fetch().GetNextAvailableNameInList(ObjectType.ColorSwatchProcessed, 3);
        return this.colorSwatchName;
      }
      set
      {
        if (this.colorSwatchName == value)
          return;
        // A name already used by a saved swatch throws a localized exception. A name that
        // NameValidationHelper rejects is dropped silently, and the previous name stays.
        if (this.colorSwatchTemplatesCollectionProvider.SavedColorSwatchesSource.Any<ColorSwatchListItemViewModel>((Func<ColorSwatchListItemViewModel, bool>) (colorSwatch => colorSwatch.ColorSwatchTemplate.Name == value)))
          throw new BelridorException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NAMEINUSEUSEANOTHERNAME));
        if (!NameValidationHelper.ValidateName(value))
          return;
        this.colorSwatchName = value;
        this.OnPropertyChanged("ColorSwatchName");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether SetLevelValues.
    /// </summary>
    public bool SetLevelValues
    {
      get => this.setLevelValues;
      set
      {
        if (this.setLevelValues == value)
          return;
        this.setLevelValues = value;
        // Ticking reloads the scene's default dim and switched levels. Unticking keeps the chosen
        // values, but they disappear from IntensityLevelText and SetAllOptions skips them.
        if (this.setLevelValues)
          this.ResetIntensityLevelToDefaultValues();
        this.RaiseCanExecuteChanged(this.SetAllOptionsCommand);
        this.OnPropertyChanged("SetLevelValues");
        this.OnPropertyChanged("IntensityLevelText");
        this.OnPropertyChanged("ColorAndShowText");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether SetColorAndVibrancy.
    /// </summary>
    public bool SetColorAndVibrancy
    {
      get => this.setColorAndVibrancy;
      set
      {
        if (this.setColorAndVibrancy == value)
          return;
        this.setColorAndVibrancy = value;
        // Ticking rebuilds the colour state from the area's defaults, which also clears any
        // unaffected, swatch, show or display choice.
        if (this.setColorAndVibrancy)
          this.ResetColorVibrancyToDefaultValues();
        this.RaiseCanExecuteChanged(this.SetAllOptionsCommand);
        this.RaisePropertyChangedEvent("SetColorAndVibrancy");
        this.RaisePropertyChangedEvent("ColorAndShowText");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether SetFadeValues.
    /// </summary>
    public bool SetFadeValues
    {
      get => this.setFadeValues;
      set
      {
        if (this.setFadeValues == value)
          return;
        this.setFadeValues = value;
        // Ticking puts FadeValue back to 8, and the delay flag below puts DelayValue back to 0.
        // Both resets need a selected scene and area.
        if (this.setFadeValues)
          this.ResetFadeValue();
        this.RaiseCanExecuteChanged(this.SetAllOptionsCommand);
        this.RaisePropertyChangedEvent("SetFadeValues");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether SetDelayValues.
    /// </summary>
    public bool SetDelayValues
    {
      get => this.setDelayValues;
      set
      {
        if (this.setDelayValues == value)
          return;
        this.setDelayValues = value;
        if (this.setDelayValues)
          this.ResetDelayValue();
        this.RaiseCanExecuteChanged(this.SetAllOptionsCommand);
        this.RaisePropertyChangedEvent("SetDelayValues");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether SetDMXZoneColorLevelValues.
    /// </summary>
    public bool SetDMXZoneColorLevelValues
    {
      get => this.setDMXZoneColorLevelValues;
      set
      {
        if (this.setDMXZoneColorLevelValues == value)
          return;
        this.setDMXZoneColorLevelValues = value;
        // Ticking picks the first DMX colour level when the area has a DMX channel load, and
        // clears the choice otherwise.
        if (this.setDMXZoneColorLevelValues)
          this.ResetDMXLevelToDefault();
        this.RaiseCanExecuteChanged(this.SetAllOptionsCommand);
        this.RaisePropertyChangedEvent(nameof (SetDMXZoneColorLevelValues));
        this.OnPropertyChanged("ColorLevelText");
      }
    }

    /// <summary>
    /// Gets or sets the selected scene model view.
    /// </summary>
    public SceneModelView SelectedSceneModelView
    {
      get => this.selectedSceneModelView;
      private set
      {
        if (this.selectedSceneModelView == value)
          return;
        this.selectedSceneModelView = value;
        // A new scene first links each assignable object to its assignment in this scene. Every
        // pending value is then rebuilt from that scene's defaults and the flags are re-ticked.
        // With a null scene the resets return early and the old values remain.
        if (this.selectedSceneModelView != null)
        {
          this.UpdateAssociatedPresetAssignment();
          this.RaisePropertyChangedEvent("SelectedAreaModelView");
        }
        this.ResetIntensityLevelToDefaultValues();
        this.ResetColorVibrancyToDefaultValues();
        this.ResetDMXLevelToDefault();
        this.ResetDelayValue();
        this.ResetFadeValue();
        this.SelectAll((object) null);
        this.RaisePropertyChangedEvent("SelectedSceneModelView");
        this.RaisePropertyChangedEvent("IsCurrentSceneOff");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether ColorIsSetToUnaffected.
    /// </summary>
    /// <value>
    ///   <c>true</c> if [Color Is Set To Unaffected]; otherwise, <c>false</c>.
    /// </value>
    public bool IsColorSetToUnaffected
    {
      get => this.isColorSetToUnaffected;
      set
      {
        if (this.isColorSetToUnaffected == value)
          return;
        this.isColorSetToUnaffected = value;
        // Unaffected clears the colour model, curve, swatch, show and display, turns auto vibrancy
        // off and stores int.MinValue vibrancy. Turning it off rebuilds the defaults; that path
        // sets this flag false again, which the equality check ignores.
        if (this.isColorSetToUnaffected)
        {
          this.ResetColorModel();
          this.WarmDimCurveId = int.MinValue;
          this.DeselectColorSwatchTemplate();
          this.SelectedNaturalShowModelView = (NaturalShowModelView) null;
          this.SelectedKaleidoDisplay = (KaleidoDisplayViewModel) null;
          this.IsAutoVibrancyOn = false;
          this.Vibrancy = int.MinValue;
        }
        else
          this.ResetColorVibrancyToDefaultValues();
        this.OnPropertyChanged("IsColorSetToUnaffected");
      }
    }

    /// <summary>
    /// Gets a value indicating whether IsCurrentSceneOff.
    /// </summary>
    /// <value>
    ///   <c>true</c> if [is current scene off]; otherwise, <c>false</c>.
    /// </value>
    public bool IsCurrentSceneOff => this.selectedSceneModelView.Number == Singleton<Belridor.Gulliver.DomainObjects.DefaultAssignableObjectValues>.Instance.OffSceneNumber;

    /// <summary>
    /// Gets or sets the selected level.
    /// </summary>
    public ParameterValueDisplayObject SelectedLevel
    {
      get => this.selectedLevel;
      set
      {
        if (this.selectedLevel == value)
          return;
        this.selectedLevel = value;
        // CurrentLevelValue has no field of its own and shows this selection as text, so it is
        // re-raised here too.
        this.RaisePropertyChangedEvent("SelectedLevel");
        this.RaisePropertyChangedEvent("IntensityLevelText");
        this.RaisePropertyChangedEvent("ColorAndShowText");
        this.RaisePropertyChangedEvent("CurrentLevelValue");
      }
    }

    /// <summary>
    /// Text view of SelectedLevel for an editable field. Text that parses to a listed dimmed value
    /// selects that list entry. Any other parsed value becomes a new FadeToLevel entry whose label
    /// goes through ConvertToPercentString. Text that fails to parse is ignored.
    /// </summary>
    public string CurrentLevelValue
    {
      get => this.SelectedLevel?.DisplayString;
      set
      {
        int displayValue;
        if (!PresetAssignmentDisplayParameterConverter.ConvertLevelValueFromStringToInt32(value, out displayValue))
          return;
        ParameterValueDisplayObject parameterValueDisplayObject = this.DimmedLevelValues.FirstOrDefault<ParameterValueDisplayObject>((Func<ParameterValueDisplayObject, bool>) (dimmedValue => dimmedValue.DisplayValue == displayValue));
        if (parameterValueDisplayObject != null)
          this.SelectedLevel = parameterValueDisplayObject;
        else
          this.SelectedLevel = new ParameterValueDisplayObject(this.ConvertToPercentString(value), displayValue, AssignmentCommandType.FadeToLevel);
      }
    }

    /// <summary>
    /// Text that already ends in the current culture's percent symbol after trimming is returned as
    /// typed. Any other text is passed through I18NUtilities.ConvertToPercentString.
    /// </summary>
    private string ConvertToPercentString(string levelValue)
    {
      if (!levelValue.Trim().EndsWith(I18NManager.CurrentCulture.NumberFormat.PercentSymbol))
        levelValue = I18NUtilities.ConvertToPercentString(levelValue, false);
      return levelValue;
    }

    /// <summary>
    /// Gets the description for the intensity(dim) level.
    /// </summary>
    public string IntensityLevelText
    {
      get
      {
        string text = string.Empty;
        // Empty while level values are unticked. When both a dim and a switched level are chosen,
        // the localized switched-level string is placed between their labels. When only one is
        // chosen, its label stands alone.
        if (this.SetLevelValues && this.SelectedLevel != null)
          text = this.SelectedLevel.DisplayString;
        if (this.SetLevelValues && this.SelectedSwitchedLevelValue != null)
        {
          if (text != string.Empty)
            text += ViewModelBase.languageManager.GetString(I18NStringKey.LOADTYPESWITCHEDLEVEL);
          text += this.SelectedSwitchedLevelValue.DisplayString;
        }
        return text;
      }
    }

    /// <summary>
    /// Gets the description for the color and show.
    /// </summary>
    public string ColorAndShowText
    {
      get
      {
        string colorAndShowText = string.Empty;
        if (this.SetColorAndVibrancy)
        {
          // A colour description needs a selected dim level. It is built from the level, CCT, CIE
          // x and y, curve, vibrancy, swatch, auto flag, show Id and display Id, with int.MinValue
          // for an absent show or display. The unaffected label is used only when no level or no
          // colour model exists.
          if (this.SelectedLevel != null && this.ColorModel != null)
          {
            int naturalShowObjectId = this.SelectedNaturalShowModelView != null ? (int) this.SelectedNaturalShowModelView.Id : int.MinValue;
            int kaleidoDisplayId = this.SelectedKaleidoDisplay != null ? (int) this.SelectedKaleidoDisplay.Id : int.MinValue;
            colorAndShowText = ChromaZoneDisplayStringCalculator.GetDisplayString(new int?(this.SelectedLevel.DisplayValue), new int?(this.ColorModel.CCTColor), new int?(Utilities.GetCIE1931DatabaseFriendlyValue(this.ColorModel.CIE1931Color.CIE1931X)), new int?(Utilities.GetCIE1931DatabaseFriendlyValue(this.ColorModel.CIE1931Color.CIE1931Y)), new int?(this.WarmDimCurveId), new int?(this.Vibrancy), new int?(this.ColorSwatchTemplateID), new bool?(this.IsAutoVibrancyOn), new int?(naturalShowObjectId), new int?(kaleidoDisplayId), true);
          }
          else if (this.IsColorSetToUnaffected)
            colorAndShowText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.COLOR_UNAFFECTED);
        }
        return colorAndShowText;
      }
    }

    /// <summary>
    /// Gets the description for the color.
    /// </summary>
    public string ColorLevelText
    {
      get
      {
        string str = string.Empty;
        if (this.SetDMXZoneColorLevelValues && this.SelectedColorLevelValue != null)
          str = this.SelectedColorLevelValue.DisplayString;
        return str;
      }
    }

    /// <summary>
    /// Gets or sets the selected color level value.
    /// </summary>
    public ParameterValueDisplayObject SelectedColorLevelValue
    {
      get => this.selectedColorLevelValue;
      set
      {
        if (this.selectedColorLevelValue == value)
          return;
        this.selectedColorLevelValue = value;
        this.RaisePropertyChangedEvent("SelectedColorLevelValue");
        this.OnPropertyChanged("ColorLevelText");
      }
    }

    /// <summary>
    /// Gets the Dimmed Intensity values.
    /// </summary>
    public List<ParameterValueDisplayObject> DimmedLevelValues => AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Dimmed, AssignmentCommandType.GotoLevel);

    /// <summary>
    /// Gets the Switched Intensity values sorted by descending
    /// </summary>
    public List<ParameterValueDisplayObject> SwitchedLevelValues
    {
      get
      {
        // Sorted by DisplayValue, highest first, and cached. ResetIntensityLevelToDefaultValues
        // picks from this list by matching DisplayValue.
        if (this.sortedSwitchedLevelValues == null)
          this.sortedSwitchedLevelValues = ((IEnumerable<ParameterValueDisplayObject>) AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Switched, false)).OrderByDescending<ParameterValueDisplayObject, int>((Func<ParameterValueDisplayObject, int>) (switchedLevelValue => switchedLevelValue.DisplayValue)).ToList<ParameterValueDisplayObject>();
        return this.sortedSwitchedLevelValues;
      }
    }

    /// <summary>
    /// Gets the Color Level values
    /// </summary>
    public List<ParameterValueDisplayObject> ColorLevelValues
    {
      get
      {
        // Starts from the DMX3ChannelLighting defaults. Per-zone DMX values are appended only when all
        // controller-assigned switch legs of the scene's DMX zones have one shared controller
        // parent. Those values come from the zone of the first such leg, so legs under two
        // different parents add nothing.
        List<ParameterValueDisplayObject> parameterValueDisplayObjectList = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.DMX3ChannelLighting);
        if (this.SelectedSceneModelView != null)
        {
          bool flag = true;
          DomainObjectModelViewBase domainObjectModelViewBase = (DomainObjectModelViewBase) null;
          ZoneModelView zoneModelView = (ZoneModelView) null;
          IEnumerable<SwitchLegModelView> source = ((PresetModelView) this.SelectedSceneModelView).PresetAssignmentModelViewCollection.Where<PresetAssignmentModelView>((Func<PresetAssignmentModelView, bool>) (presetAssignment => presetAssignment.AssignmentControlType == ControlType.DMX3ChannelLighting && presetAssignment.AssignableObjectModelView is ZoneModelView)).SelectMany<PresetAssignmentModelView, SwitchLegModelView>((Func<PresetAssignmentModelView, IEnumerable<SwitchLegModelView>>) (presetAssignment => ((ZoneModelView) presetAssignment.AssignableObjectModelView).GetAssignedSwitchLegModelViews().Where<SwitchLegModelView>((Func<SwitchLegModelView, bool>) (swlc => swlc.SwitchLegControllerAssignedTo != null))));
          // If no leg has a controller, zoneModelView stays null and only the defaults are
          // returned.
          if (source.FirstOrDefault<SwitchLegModelView>() != null)
          {
            domainObjectModelViewBase = source.First<SwitchLegModelView>().SwitchLegControllerAssignedTo.ParentModelView;
            zoneModelView = source.First<SwitchLegModelView>().AssociatedZone;
            // Stops at the first leg whose controller has a different parent, and that leaves the
            // defaults unextended.
            foreach (SwitchLegModelView switchLegModelView in source)
            {
              if (domainObjectModelViewBase != switchLegModelView.SwitchLegControllerAssignedTo.ParentModelView)
              {
                flag = false;
                break;
              }
            }
          }
          if (flag && zoneModelView != null)
            parameterValueDisplayObjectList.AddRange((IEnumerable<ParameterValueDisplayObject>) zoneModelView.DMXZoneDisplayParameterValues);
        }
        return parameterValueDisplayObjectList;
      }
    }

    /// <summary>
    /// Gets or sets the selected Fade value.
    /// </summary>
    public int FadeValue
    {
      get => this.selectedFadeValue;
      set
      {
        if (this.selectedFadeValue == value)
          return;
        // Accepts 0 to 57600 inclusive. Any other value throws PreValidationException with the
        // fade message and leaves the old value in place.
        if (value < 0 || value > 57600)
          throw new PreValidationException(I18NStringKey.FADEISOUTOFRANGE);
        this.selectedFadeValue = value;
        this.RaisePropertyChangedEvent("FadeValue");
      }
    }

    /// <summary>
    /// Gets or sets the selected Delay value.
    /// </summary>
    public int DelayValue
    {
      get => this.selectedDelayValue;
      set
      {
        if (this.selectedDelayValue == value)
          return;
        // Uses the same 0 to 57600 range as fade, but with its own message key.
        if (value < 0 || value > 57600)
          throw new PreValidationException(I18NStringKey.DELAYISOUTOFRANGE);
        this.selectedDelayValue = value;
        this.RaisePropertyChangedEvent("DelayValue");
      }
    }

    /// <summary>
    /// Gets a value indicating whether saved color swatch selected.
    /// </summary>
    /// <value>
    /// The selection type.
    /// </value>
    public bool IsSavedColorSelected => this.SelectedColorSwatch != null;

    /// <summary>
    /// Gets a Temporary list of KaleidoDisplayViewModels.
    /// </summary>
    public IEnumerable<KaleidoDisplayViewModel> KaleidoDisplayViewModelList => (IEnumerable<KaleidoDisplayViewModel>) this.kaleidoDisplayViewModelList;

    /// <summary>
    /// Gets or sets the selected KaleidoDisplayViewModel.
    /// </summary>
    public KaleidoDisplayViewModel SelectedKaleidoDisplay
    {
      get => this.selectedKaleidoDisplay;
      set
      {
        if (this.selectedKaleidoDisplay == value)
          return;
        this.selectedKaleidoDisplay = value;
        // A display replaces the curve, the colour model, the swatch and the natural show.
        // Clearing it to null changes nothing else.
        if (value != null)
        {
          this.WarmDimCurveId = int.MinValue;
          this.ResetColorModel();
          this.DeselectColorSwatchTemplate();
          this.SelectedNaturalShowModelView = (NaturalShowModelView) null;
        }
        this.OnPropertyChanged("SelectedKaleidoDisplay");
        this.OnPropertyChanged("ColorAndShowText");
        this.RaiseCanExecuteChanged(this.AddNewColorSwatchCommand);
      }
    }

    /// <summary>
    /// Gets or sets the set all options Command.
    /// </summary>
    public ICommand SetAllOptionsCommand { get; private set; }

    /// <summary>
    /// Gets or sets the Select all command.
    /// </summary>
    public ICommand SelectAllCommand { get; private set; }

    /// <summary>
    /// Gets or sets the Clear all command.
    /// </summary>
    public ICommand ClearAllCommand { get; private set; }

    /// <summary>
    /// Gets or sets the AddNewColorSwatchCommand.
    /// </summary>
    public ICommand AddNewColorSwatchCommand { get; private set; }

    /// <summary>
    /// Gets or sets the EditColorSwatchCommand.
    /// </summary>
    public ICommand EditColorSwatchCommand { get; private set; }

    /// <summary>
    /// Gets or sets the ToggleAutoVibrancyCommand.
    /// </summary>
    public ICommand ToggleAutoVibrancyCommand { get; private set; }

    /// <summary>
    /// Gets or sets the CancelNewColorSwatchCommand.
    /// </summary>
    public ICommand CancelNewColorSwatchCommand { get; private set; }

    /// <summary>
    /// Gets or sets the RefreshCommand.
    /// </summary>
    public ICommand RefreshCommand { get; private set; }

    /// <summary>
    /// Gets or sets the ChangeWarmDimCurveCommand.
    /// </summary>
    public ICommand ChangeWarmDimCurveCommand { get; private set; }

    /// <summary>
    /// Fills the display list with seven fixed name and Id pairs. Only the Ids are written to
    /// assignments.
    /// </summary>
    private void Temporary_InitializeKaleidoDisplayList() => this.kaleidoDisplayViewModelList = new ObservableCollection<KaleidoDisplayViewModel>()
    {
      new KaleidoDisplayViewModel("Aurora", 1U),
      new KaleidoDisplayViewModel("Candlelight", 2U),
      new KaleidoDisplayViewModel("Candlelight Flicker", 3U),
      new KaleidoDisplayViewModel("Northern Lights", 4U),
      new KaleidoDisplayViewModel("Jubilee", 5U),
      new KaleidoDisplayViewModel("Bioluminescence", 6U),
      new KaleidoDisplayViewModel("Candle", 7U)
    };

    /// <summary>
    /// Points each assignable object's AssociatedPresetAssignmentModelView at its assignment in the
    /// current scene, overwriting any link it held from another scene.
    /// </summary>
    private void UpdateAssociatedPresetAssignment()
    {
      if (this.SelectedSceneModelView == null)
        return;
      foreach (PresetAssignmentModelView assignmentModelView in (Collection<PresetAssignmentModelView>) ((PresetModelView) this.SelectedSceneModelView).PresetAssignmentModelViewCollection)
        assignmentModelView.AssignableObjectModelView.AssociatedPresetAssignmentModelView = assignmentModelView;
    }

    /// <summary>
    /// Clears both level selections. It then reselects the switched level when the area has
    /// Switched zones, and the dim level when it has Dimmed or chroma zones. Each match compares
    /// DisplayValue with the scene's default command parameter, and a null parameter matches
    /// nothing, so the selection stays null.
    /// </summary>
    private void ResetIntensityLevelToDefaultValues()
    {
      if (this.SelectedSceneModelView == null || this.SelectedAreaModelView == null)
        return;
      this.SelectedSwitchedLevelValue = (ParameterValueDisplayObject) null;
      this.SelectedLevel = (ParameterValueDisplayObject) null;
      if (SceneDetailViewModel.DoesAreaContainsZoneOfControlType(this.SelectedAreaModelView, ControlType.Switched))
      {
        ControlCommandParameterValue defaultParam = this.SelectedSceneModelView.GetDefaultControlCommandParameter(ControlType.Switched, AssignmentCommandType.GotoSwitchedLevel, AssignmentCommandParameterType.SwitchedLevel);
        this.SelectedSwitchedLevelValue = this.SwitchedLevelValues.FirstOrDefault<ParameterValueDisplayObject>((Func<ParameterValueDisplayObject, bool>) (x =>
        {
          int displayValue = x.DisplayValue;
          int? parameterValue = defaultParam.ParameterValue;
          return displayValue == parameterValue.GetValueOrDefault() && parameterValue.HasValue;
        }));
      }
      if (!SceneDetailViewModel.DoesAreaContainsZoneOfControlType(this.selectedAreaModelView, ControlType.Dimmed) && !SceneDetailViewModel.DoesAreaContainsChromaZone(this.selectedAreaModelView))
        return;
      ControlCommandParameterValue defaultParam1 = this.SelectedSceneModelView.GetDefaultControlCommandParameter(ControlType.Dimmed, AssignmentCommandType.GotoLevel, AssignmentCommandParameterType.Level);
      this.SelectedLevel = this.DimmedLevelValues.FirstOrDefault<ParameterValueDisplayObject>((Func<ParameterValueDisplayObject, bool>) (x =>
      {
        int displayValue = x.DisplayValue;
        int? parameterValue = defaultParam1.ParameterValue;
        return displayValue == parameterValue.GetValueOrDefault() && parameterValue.HasValue;
      }));
    }

    /// <summary>
    /// Picks the control type whose default CCT applies, preferring SMARTDWNLGT, then SMARTLAMP,
    /// then MCTAPESTA, and otherwise keeping the initial type. A real default CCT is used without a
    /// curve. With no default CCT and no curves, the model's default CCT is used. Otherwise the
    /// first available curve is selected.
    /// </summary>
    private void ResetColorVibrancyToDefaultValues()
    {
      if (this.SelectedSceneModelView == null || this.SelectedAreaModelView == null)
        return;
      // Unaffected and the swatch are cleared before the defaults below are set, so those choices
      // no longer apply.
      this.IsColorSetToUnaffected = false;
      this.ResetColorModel();
      this.SelectedColorSwatch = (ColorSwatchListItemViewModel) null;
      ControlType controlType = ControlType.Oblania;
      if (SceneDetailViewModel.DoesAreaContainsZoneOfControlType(this.selectedAreaModelView, ControlType.SMARTDWNLGT))
        controlType = ControlType.SMARTDWNLGT;
      else if (SceneDetailViewModel.DoesAreaContainsZoneOfControlType(this.selectedAreaModelView, ControlType.SMARTLAMP))
        controlType = ControlType.SMARTLAMP;
      else if (SceneDetailViewModel.DoesAreaContainsZoneOfControlType(this.selectedAreaModelView, ControlType.MCTAPESTA))
        controlType = ControlType.MCTAPESTA;
      int defaultCctValue = DomainObjectUtilities.GetDefaultCCTValue(controlType);
      if (defaultCctValue != int.MinValue)
      {
        this.ColorModel.CCTColor = defaultCctValue;
        this.UseWarmDimCurve = false;
      }
      else if (this.AvailableDimCurves == null || !this.AvailableDimCurves.Any<DimCurve>())
      {
        this.ColorModel.CCTColor = ColorModel.DefaultCCTValue;
        this.UseWarmDimCurve = false;
      }
      else
        this.UseWarmDimCurve = true;
      // CCT-only areas store no vibrancy and have auto turned off. Other areas turn auto on, which
      // recomputes vibrancy only if auto was off.
      if (this.IsCCTOnly)
      {
        this.IsAutoVibrancyOn = false;
        this.Vibrancy = int.MinValue;
      }
      else
        this.IsAutoVibrancyOn = true;
      // The Id is cleared here directly, because setting SelectedColorSwatch to null above does
      // not clear it.
      this.ColorSwatchTemplateID = int.MinValue;
      this.SelectedNaturalShowModelView = (NaturalShowModelView) null;
      this.SelectedKaleidoDisplay = (KaleidoDisplayViewModel) null;
      this.OnPropertyChanged("ColorModel");
      this.OnPropertyChanged("ColorAndShowText");
    }

    /// <summary>
    /// Clears the DMX choice, then picks the first ColorLevelValues entry, but only when the area
    /// reports HasDMX3ChannelLoad.
    /// </summary>
    private void ResetDMXLevelToDefault()
    {
      if (this.SelectedSceneModelView == null || this.SelectedAreaModelView == null)
        return;
      this.SelectedColorLevelValue = (ParameterValueDisplayObject) null;
      if (!this.SelectedAreaModelView.HasDMX3ChannelLoad)
        return;
      this.SelectedColorLevelValue = this.ColorLevelValues.FirstOrDefault<ParameterValueDisplayObject>();
    }

    /// <summary>
    /// Needs a scene and an area. The value 8 passes through the range-checked FadeValue setter.
    /// </summary>
    private void ResetFadeValue()
    {
      if (this.SelectedSceneModelView == null || this.SelectedAreaModelView == null)
        return;
      this.FadeValue = 8;
    }

    /// <summary>
    /// Needs a scene and an area. The value 0 passes through the range-checked DelayValue setter.
    /// </summary>
    private void ResetDelayValue()
    {
      if (this.SelectedSceneModelView == null || this.SelectedAreaModelView == null)
        return;
      this.DelayValue = 0;
    }

    /// <summary>
    /// Needs a non-null area, and checks every zone in its DescendantDimmedAndSwitchedZones for an
    /// exact control type match.
    /// </summary>
    private static bool DoesAreaContainsZoneOfControlType(AreaModelView area, ControlType controlType) => area.DescendantDimmedAndSwitchedZones.Any<ZoneModelView>((Func<ZoneModelView, bool>) (z => z.ControlType == controlType));

    /// <summary>
    /// Chroma here means a zone of any of the four control types tested, which are the same four
    /// ResetColorVibrancyToDefaultValues chooses between.
    /// </summary>
    private static bool DoesAreaContainsChromaZone(AreaModelView area) => SceneDetailViewModel.DoesAreaContainsZoneOfControlType(area, ControlType.Oblania) || SceneDetailViewModel.DoesAreaContainsZoneOfControlType(area, ControlType.SMARTDWNLGT) || SceneDetailViewModel.DoesAreaContainsZoneOfControlType(area, ControlType.SMARTLAMP) || SceneDetailViewModel.DoesAreaContainsZoneOfControlType(area, ControlType.MCTAPESTA);

    /// <summary>
    /// Area and scene selections arrive as separate events, and any other payload type is ignored.
    /// </summary>
    private void OnObjectSelected(UIEventArgs args)
    {
      if (args.Data is AreaModelView)
        this.UpdateSelectedAreaModelView(args);
      else
      {
        if (!(args.Data is SceneModelView))
          return;
        this.OnUpdateSceneModelView(args);
      }
    }

    private void UpdateSelectedAreaModelView(UIEventArgs args) => this.SelectedAreaModelView = args.Data as AreaModelView;

    private void OnUpdateSceneModelView(UIEventArgs args) => this.SelectedSceneModelView = args.Data as SceneModelView;

    /// <summary>
    /// Both action changes run the same Reset. The event data is used only by the filter applied
    /// when subscribing.
    /// </summary>
    private void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs) => this.Reset();

    private void OnDesignActionChanged(UIEventArgs<DesignAction> eventArgs) => this.Reset();

    /// <summary>
    /// Applies the ticked groups in a fixed order: dimmed levels, switched levels, DMX levels,
    /// chroma colour, white tune, fade, delay. A PreValidationException stops the remaining steps,
    /// keeps what earlier steps wrote, and is logged and shown to the user. Other exceptions
    /// propagate.
    /// </summary>
    private void SetAllOptions(object parameter)
    {
      try
      {
        this.SetAllDimmedZoneLevelValues();
        this.SetAllSwitchedZoneLevelValues();
        this.SetAllDMXZoneColorLevelValues();
        this.SetAllColorAndVibrancyValues();
        this.SetAllWhiteTuneZoneLevelValues();
        this.SetAllFadeValues();
        this.SetAllDelayValues();
      }
      catch (PreValidationException ex)
      {
        SceneDetailViewModel.Log.LogError((Exception) ex);
        this.MessageDialogService.ShowError(ex.Message);
      }
    }

    /// <summary>
    /// Enabled when at least one apply flag is ticked. Each flag setter raises CanExecuteChanged
    /// for this command.
    /// </summary>
    private bool CanSetAllOptions(object param) => this.SetLevelValues || this.SetColorAndVibrancy || this.SetDMXZoneColorLevelValues || this.SetDelayValues || this.SetFadeValues;

    private void ToggleAutoVibrancy(object param) => this.IsAutoVibrancyOn = !this.IsAutoVibrancyOn;

    /// <summary>
    /// Does nothing once in Edit mode. From Add or View it moves to Edit and clears the pending
    /// name.
    /// </summary>
    private void CancelNewColorSwatch(object param)
    {
      if (this.SavingColorMode == ModelViewModes.Edit)
        return;
      this.ResetSavingColorMode();
    }

    /// <summary>
    /// Re-raises the curve Id and the curve list, so bindings read AvailableDimCurves again for the
    /// current area.
    /// </summary>
    private void RefreshSettings(object param)
    {
      this.OnPropertyChanged("WarmDimCurveId");
      this.OnPropertyChanged("AvailableDimCurves");
    }

    /// <summary>
    /// Only a uint parameter is accepted. It is cast to int without a check, so a value above
    /// int.MaxValue wraps to a negative Id.
    /// </summary>
    private void ChangeWarmDimCurveID(object parameters)
    {
      if (!(parameters is uint))
        return;
      uint num = (uint) parameters;
      this.WarmDimCurveId = (int) num;
    }

    /// <summary>
    /// Moves to Edit and nulls the stored name, so the next ColorSwatchName read generates a fresh
    /// default.
    /// </summary>
    private void ResetSavingColorMode()
    {
      this.SavingColorMode = ModelViewModes.Edit;
      this.colorSwatchName = (string) null;
      this.OnPropertyChanged("ColorSwatchName");
    }

    /// <summary>
    /// Two-step command. The first call switches to Add so a name can be entered. The second saves
    /// a swatch from the current name, colour model, vibrancy and auto flag, selects it and returns
    /// to Edit. Validation failures are shown to the user; other failures are only logged.
    /// </summary>
    private void AddNewSwatch(object param)
    {
      try
      {
        if (this.SavingColorMode == ModelViewModes.Add)
        {
          // SelectColorSwatchTemplate stores only the Id and leaves the swatch field null. The
          // SelectedColorSwatch getter later finds the new list item by that Id.
          this.SelectColorSwatchTemplate(this.colorSwatchTemplatesCollectionProvider.AddNewSwatch(this.ColorSwatchName, this.ColorModel, this.Vibrancy, this.IsAutoVibrancyOn));
          this.SavingColorMode = ModelViewModes.Edit;
          this.ResetSavingColorMode();
        }
        else
          this.SavingColorMode = ModelViewModes.Add;
      }
      catch (PreValidationException ex)
      {
        this.MessageDialogService.ShowError(ex.Message);
      }
      catch (Exception ex)
      {
        SceneDetailViewModel.Log.LogError(ex);
      }
    }

    /// <summary>
    /// Disabled while a warm-dim curve, a natural show or a saved swatch is selected. A selected
    /// display alone does not disable it.
    /// </summary>
    private bool CanExecuteAddNewSwatch(object param) => !this.UseWarmDimCurve && this.SelectedNaturalShowModelView == null && !this.IsSavedColorSelected;

    private void EditColorSwatch(object param)
    {
      // The dialog is prepared first. The edit request carrying the command parameter is then
      // published, and only after that is the window shown modally.
      DialogHandle handle = this.PrepareDialog("SavedColorSwatchTemplatesWindow");
      UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(this.UIContext, (UICommunicationType) QuantumResiUICommunicationType.EditColorSwatchTemplate, param);
      EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
      this.ShowViewAsModalDialog(handle, ViewModelBase.languageManager.GetString(I18NStringKey.EDITCOLORSWATCH));
    }

    /// <summary>
    /// Ticks level values for dimmed, chroma or switched loads, DMX levels when HasDMX3ChannelLoad
    /// is true, and colour for chroma or white tune loads. Fade and delay are always ticked. A
    /// setter resets its value only when its flag changes, so groups that were already ticked keep
    /// their current values.
    /// </summary>
    private void SelectAll(object param)
    {
      if (this.SelectedAreaModelView == null)
        return;
      if (this.SelectedAreaModelView.HasDimmedLoad || this.SelectedAreaModelView.HasChromaZone || this.SelectedAreaModelView.HasSwitchedLoad)
        this.SetLevelValues = true;
      else
        this.SetLevelValues = false;
      if (this.SelectedAreaModelView.HasDMX3ChannelLoad)
        this.SetDMXZoneColorLevelValues = true;
      else
        this.SetDMXZoneColorLevelValues = false;
      if (this.SelectedAreaModelView.HasChromaZone || this.SelectedAreaModelView.HasWhiteTuneLoad)
        this.SetColorAndVibrancy = true;
      else
        this.SetColorAndVibrancy = false;
      this.SetDelayValues = true;
      this.SetFadeValues = true;
    }

    /// <summary>
    /// Unticks all five groups but leaves the chosen values untouched, so ticking a group again
    /// reloads its defaults.
    /// </summary>
    private void ClearAll(object param)
    {
      this.SetLevelValues = false;
      this.SetColorAndVibrancy = false;
      this.SetDMXZoneColorLevelValues = false;
      this.SetDelayValues = false;
      this.SetFadeValues = false;
    }

    /// <summary>
    /// Picks the command type from the level about to be written. A level of -1 on a non-chroma
    /// assignment gives LevelToFadeFromLast. int.MaxValue gives FadeFromUnaffected. Any other level
    /// gives the default command type for the object's control type. For example, a chroma zone at
    /// -1 skips the first branch and gets the default.
    /// </summary>
    private void UpdateAssigmmentCommandType(PresetAssignmentModelView presetAssignmentModelView, int levelValue)
    {
      if (levelValue == -1 && !presetAssignmentModelView.AssignmentControlType.IsChromaZoneControlType())
      {
        presetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.LevelToFadeFromLast;
      }
      else
      {
        if (levelValue == int.MaxValue)
        {
          presetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.FadeFromUnaffected;
          return;
        }
        presetAssignmentModelView.AssignmentCommandType = Singleton<Belridor.Gulliver.DomainObjects.DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignmentModelView.AssignableObjectModelView.ControlType);
      }
    }

    private void SetAllDimmedZoneLevelValues()
    {
      // Runs only when level values are ticked and the area has a dimmed load or a chroma zone.
      if (!this.SetLevelValues || !this.SelectedAreaModelView.HasDimmedLoad && !this.SelectedAreaModelView.HasChromaZone)
        return;
      // A null SelectedLevel is logged at information level, and no assignment is changed.
      if (this.SelectedLevel == null)
      {
        SceneDetailViewModel.Log.LogInformation("SceneDetailViewModel - SetAllDimmedZoneLevelValues -  Select level is null");
      }
      else
      {
        foreach (PresetAssignmentModelView assignmentModelView in (Collection<PresetAssignmentModelView>) ((PresetModelView) this.SelectedSceneModelView).PresetAssignmentModelViewCollection)
        {
          if (assignmentModelView.IsLevelPropertyApplicable() && assignmentModelView.AssignableObjectModelView is ZoneModelView assignableObjectModelView && (assignableObjectModelView.ControlType == ControlType.Dimmed || assignableObjectModelView.ControlType.IsChromaZoneControlType()))
          {
            // Only Dimmed zones get a new command type. Chroma zones receive just the level.
            if (assignableObjectModelView.ControlType == ControlType.Dimmed)
              this.UpdateAssigmmentCommandType(assignmentModelView, this.SelectedLevel.DisplayValue);
            this.SetLevelValue(assignmentModelView);
          }
        }
      }
    }

    /// <summary>
    /// A chroma assignment given the -1 level stores 65280 instead. Every other case stores
    /// DisplayValue unchanged.
    /// </summary>
    private void SetLevelValue(PresetAssignmentModelView presetAssignmentModelView)
    {
      if (presetAssignmentModelView.AssignmentControlType.IsChromaZoneControlType() && this.SelectedLevel.DisplayValue == -1)
        presetAssignmentModelView.Level = 65280;
      else
        presetAssignmentModelView.Level = this.SelectedLevel.DisplayValue;
    }

    private void SetAllSwitchedZoneLevelValues()
    {
      // Requires SelectedSwitchedLevelValue when the area has a switched load. Each Switched
      // zone gets its command type from that value before the level is written.
      if (!this.SetLevelValues || !this.SelectedAreaModelView.HasSwitchedLoad)
        return;
      foreach (PresetAssignmentModelView assignmentModelView in (Collection<PresetAssignmentModelView>) ((PresetModelView) this.SelectedSceneModelView).PresetAssignmentModelViewCollection)
      {
        if (assignmentModelView.AssignableObjectModelView is ZoneModelView assignableObjectModelView && assignableObjectModelView.ControlType == ControlType.Switched)
        {
          this.UpdateAssigmmentCommandType(assignmentModelView, this.SelectedSwitchedLevelValue.DisplayValue);
          assignmentModelView.Level = this.SelectedSwitchedLevelValue.DisplayValue;
        }
      }
    }

    private void SetAllDMXZoneColorLevelValues()
    {
      // Runs whenever the DMX flag is ticked, whatever the area holds, and reads
      // SelectedColorLevelValue for every DMX3ChannelLighting zone.
      if (!this.SetDMXZoneColorLevelValues)
        return;
      foreach (PresetAssignmentModelView assignmentModelView in (Collection<PresetAssignmentModelView>) ((PresetModelView) this.SelectedSceneModelView).PresetAssignmentModelViewCollection)
      {
        if (assignmentModelView.AssignableObjectModelView is ZoneModelView assignableObjectModelView && assignableObjectModelView.ControlType == ControlType.DMX3ChannelLighting)
        {
          this.UpdateAssigmmentCommandType(assignmentModelView, this.SelectedColorLevelValue.DisplayValue);
          assignmentModelView.Level = this.SelectedColorLevelValue.DisplayValue;
        }
      }
    }

    private void SetAllColorAndVibrancyValues()
    {
      // Skipped when colour is unticked, when the area has no chroma zone, or when levels are
      // being set to 0. A null SelectedLevel does not count as a level of 0.
      if (!this.SetColorAndVibrancy || !this.SelectedAreaModelView.HasChromaZone || this.SelectedLevel?.DisplayValue == 0 && this.SetLevelValues)
        return;
      foreach (PresetAssignmentModelView assignmentModelView in (Collection<PresetAssignmentModelView>) ((PresetModelView) this.SelectedSceneModelView).PresetAssignmentModelViewCollection)
      {
        if (assignmentModelView.AssignableObjectModelView is ZoneModelView assignableObjectModelView && assignableObjectModelView.ControlType.IsChromaZoneControlType())
        {
          switch (assignableObjectModelView.ControlType)
          {
            // The choices are tried in priority order, and only the first one present is written:
            // unaffected, swatch, show, display, then curve, CCT, or CIE x and y. Only that last
            // group also writes vibrancy and the auto flag.
            case ControlType.Oblania:
              if (this.IsColorSetToUnaffected)
              {
                this.UpdatePresetAssignmentToUnaffectedValues(assignmentModelView);
                break;
              }
              if (this.ColorSwatchTemplateID != int.MinValue)
              {
                assignmentModelView.ColorSwatchTemplateID = this.ColorSwatchTemplateID;
                break;
              }
              if (this.SelectedNaturalShowModelView != null)
              {
                assignmentModelView.NaturalShowObjectId = (int) this.SelectedNaturalShowModelView.Id;
                break;
              }
              if (this.SelectedKaleidoDisplay != null)
              {
                assignmentModelView.KaleidoDisplayID = (int) this.SelectedKaleidoDisplay.Id;
                break;
              }
              if (this.UseWarmDimCurve)
                assignmentModelView.WarmDimCurveId = this.WarmDimCurveId;
              else if (this.colorModel.CCTColor != int.MinValue)
              {
                assignmentModelView.CCTValue = this.colorModel.CCTColor;
              }
              else
              {
                assignmentModelView.CIE1931X = Utilities.GetCIE1931DatabaseFriendlyValue(this.ColorModel.CIE1931Color.CIE1931X);
                assignmentModelView.CIE1931Y = Utilities.GetCIE1931DatabaseFriendlyValue(this.ColorModel.CIE1931Color.CIE1931Y);
              }
              assignmentModelView.Vibrancy = this.Vibrancy;
              assignmentModelView.IsAutoVibrancyOn = this.IsAutoVibrancyOn;
              break;
            // Unaffected only sets the command type and clears the swatch and CCT. A show is
            // written only if the zone supports natural show programming. A CCT that
            // IsValidCCTValue rejects for the first emitter's physical low and high ends is
            // replaced by the low end. With no CCT nothing is written.
            case ControlType.SMARTDWNLGT:
              if (this.IsColorSetToUnaffected)
              {
                assignmentModelView.AssignmentCommandType = AssignmentCommandType.FadeFromUnaffectedColor;
                assignmentModelView.ColorSwatchTemplateID = int.MinValue;
                assignmentModelView.CCTValue = int.MinValue;
                break;
              }
              if (this.SelectedNaturalShowModelView != null && assignableObjectModelView.Zone.DoesSupportNaturalShowProgramming)
              {
                assignmentModelView.NaturalShowObjectId = (int) this.SelectedNaturalShowModelView.Id;
                break;
              }
              if (this.colorModel.CCTColor != int.MinValue)
              {
                EmitterModelView emitterModelView = (EmitterModelView) ((ChromaZoneModelView) assignmentModelView.AssignableObjectModelView).AssociatedZonableModelViewCollection.FirstOrDefault<IZonableModelView>();
                if (!ColorModel.IsValidCCTValue(this.colorModel.CCTColor, (int) emitterModelView.PhysicalLowEnd, (int) emitterModelView.PhysicalHighEnd))
                {
                  assignmentModelView.CCTValue = (int) emitterModelView.PhysicalLowEnd;
                  break;
                }
                assignmentModelView.CCTValue = this.colorModel.CCTColor;
                break;
              }
              break;
            // Both control types share the rules in SetSmartLampLoadsColorAndVibrancyValues.
            case ControlType.SMARTLAMP:
            case ControlType.MCTAPESTA:
              this.SetSmartLampLoadsColorAndVibrancyValues(assignmentModelView, assignableObjectModelView);
              break;
          }
          // Once colour is written, a ticked level that differs from the stored one is written
          // again. For the -1 level this always happens, because SetLevelValue stored 65280.
          if (assignmentModelView.IsLevelPropertyApplicable() && this.SetLevelValues && this.SelectedLevel != null && this.SelectedLevel.DisplayValue != assignmentModelView.Level)
            this.SetLevelValue(assignmentModelView);
        }
      }
    }

    /// <summary>
    /// Sets FadeFromUnaffectedColor and clears every colour field to int.MinValue, including
    /// vibrancy and the display, with auto vibrancy off.
    /// </summary>
    private void UpdatePresetAssignmentToUnaffectedValues(PresetAssignmentModelView presetAssignmentModelView)
    {
      presetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.FadeFromUnaffectedColor;
      presetAssignmentModelView.CCTValue = int.MinValue;
      presetAssignmentModelView.WarmDimCurveId = int.MinValue;
      presetAssignmentModelView.NaturalShowObjectId = int.MinValue;
      presetAssignmentModelView.ColorSwatchTemplateID = int.MinValue;
      presetAssignmentModelView.CIE1931X = int.MinValue;
      presetAssignmentModelView.CIE1931Y = int.MinValue;
      presetAssignmentModelView.IsAutoVibrancyOn = false;
      presetAssignmentModelView.Vibrancy = int.MinValue;
      presetAssignmentModelView.KaleidoDisplayID = int.MinValue;
    }

    /// <summary>
    /// Priority order: unaffected first. Next is the swatch, written only when
    /// IsValidForMultiChannelTapeControllerLoads accepts the zone. Then come show, curve and CCT,
    /// with the CCT limited by the first emitter's range as in the downlight case. Vibrancy is
    /// never written here.
    /// </summary>
    private void SetSmartLampLoadsColorAndVibrancyValues(
      PresetAssignmentModelView presetAssignmentModelView,
      ZoneModelView zoneModelView)
    {
      if (this.IsColorSetToUnaffected)
      {
        this.UpdatePresetAssignmentToUnaffectedValues(presetAssignmentModelView);
      }
      else
      {
        if (this.ColorSwatchTemplateID != int.MinValue && this.IsValidForMultiChannelTapeControllerLoads(zoneModelView))
        {
          presetAssignmentModelView.ColorSwatchTemplateID = this.ColorSwatchTemplateID;
        }
        else
        {
          if (this.SelectedNaturalShowModelView != null)
          {
            presetAssignmentModelView.NaturalShowObjectId = (int) this.SelectedNaturalShowModelView.Id;
            return;
          }
          if (this.UseWarmDimCurve)
          {
            presetAssignmentModelView.WarmDimCurveId = this.WarmDimCurveId;
            return;
          }
          if (this.colorModel.CCTColor == int.MinValue)
            return;
          EmitterModelView emitterModelView = (EmitterModelView) ((ChromaZoneModelView) presetAssignmentModelView.AssignableObjectModelView).AssociatedZonableModelViewCollection.FirstOrDefault<IZonableModelView>();
          if (!ColorModel.IsValidCCTValue(this.colorModel.CCTColor, (int) emitterModelView.PhysicalLowEnd, (int) emitterModelView.PhysicalHighEnd))
            presetAssignmentModelView.CCTValue = (int) emitterModelView.PhysicalLowEnd;
          else
            presetAssignmentModelView.CCTValue = this.colorModel.CCTColor;
        }
      }
    }

    private bool IsValidForMultiChannelTapeControllerLoads(ZoneModelView zoneModelView)
    {
      // Fetches the template by colorSwatchTemplateId on every call, once for each zone. The zone
      // must be MCTAPESTA and its load type must accept the template's CCT, so a SMARTLAMP zone
      // always gets false.
      ColorModel colorModel = ColorSwatchTemplate.Fetch((uint) this.colorSwatchTemplateId).ColorModel;
      return zoneModelView.ControlType == ControlType.MCTAPESTA && zoneModelView.LoadType.IsCCTColorValid(colorModel.CCTColor);
    }

    private void SetAllWhiteTuneZoneLevelValues()
    {
      if (!this.SetColorAndVibrancy || !this.SelectedAreaModelView.HasWhiteTuneLoad)
        return;
      // White tune zones take the CCT as their level. With no CCT, a warm-dim curve or a natural
      // show, the user is told the value can't be set and nothing is written.
      if (this.ColorModel != null && this.ColorModel.CCTColor == int.MinValue || this.UseWarmDimCurve || this.SelectedNaturalShowModelView != null)
      {
        this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(I18NStringKey.WHITETUNE_CANTSET));
      }
      else
      {
        // -1 is kept only when the colour model is null, and UpdateAssigmmentCommandType then
        // picks LevelToFadeFromLast.
        int num = -1;
        if (this.ColorModel != null)
          num = this.ColorModel.CCTColor;
        foreach (PresetAssignmentModelView assignmentModelView in (Collection<PresetAssignmentModelView>) ((PresetModelView) this.SelectedSceneModelView).PresetAssignmentModelViewCollection)
        {
          if (assignmentModelView.AssignableObjectModelView is ZoneModelView assignableObjectModelView && assignableObjectModelView.ControlType == ControlType.SPECTURNZONE)
          {
            // The previous command type is saved so that a rejected level can restore it before
            // the exception is rethrown to SetAllOptions.
            AssignmentCommandType assignmentCommandType = assignmentModelView.AssignmentCommandType;
            try
            {
              this.UpdateAssigmmentCommandType(assignmentModelView, num);
              assignmentModelView.Level = num;
            }
            catch (PreValidationException)
            {
              assignmentModelView.AssignmentCommandType = assignmentCommandType;
              throw;
            }
          }
        }
      }
    }

    /// <summary>
    /// Writes FadeValue only to zone assignments whose FadeEnabled is true, and does nothing
    /// without a scene.
    /// </summary>
    private void SetAllFadeValues()
    {
      if (!this.SetFadeValues || this.SelectedSceneModelView == null)
        return;
      foreach (PresetAssignmentModelView assignmentModelView in (Collection<PresetAssignmentModelView>) ((PresetModelView) this.SelectedSceneModelView).PresetAssignmentModelViewCollection)
      {
        if (assignmentModelView.AssignableObjectModelView is ZoneModelView && assignmentModelView.FadeEnabled)
          assignmentModelView.Fade = this.FadeValue;
      }
    }

    /// <summary>
    /// Writes DelayValue only to zone assignments whose IsDelayEnabled is true, and does nothing
    /// without a scene.
    /// </summary>
    private void SetAllDelayValues()
    {
      if (!this.SetDelayValues || this.SelectedSceneModelView == null)
        return;
      foreach (PresetAssignmentModelView assignmentModelView in (Collection<PresetAssignmentModelView>) ((PresetModelView) this.SelectedSceneModelView).PresetAssignmentModelViewCollection)
      {
        if (assignmentModelView.AssignableObjectModelView is ZoneModelView && assignmentModelView.IsDelayEnabled)
          assignmentModelView.Delay = this.DelayValue;
      }
    }

    /// <summary>
    /// Performs the same rebuild as a scene change, but for the current scene and area. It also
    /// re-raises the lists and flags that depend on the area. Each reset returns early without a
    /// scene and an area.
    /// </summary>
    private void Reset()
    {
      this.UpdateAssociatedPresetAssignment();
      this.ResetIntensityLevelToDefaultValues();
      this.ResetColorVibrancyToDefaultValues();
      this.ResetDMXLevelToDefault();
      this.ResetFadeValue();
      this.ResetDelayValue();
      this.SelectAll((object) null);
      this.RaisePropertyChangedEvent("SelectedAreaModelView");
      this.RaisePropertyChangedEvent("ColorLevelValues");
      this.RaisePropertyChangedEvent("IsCCTOnly");
      this.OnPropertyChanged("WarmDimCurveId");
      this.RaisePropertyChangedEvent("NaturalShowViewModelCollection");
    }

    private void ColorModel_PropertyChanged(PropertyChangeEventArgs e)
    {
      string propertyName = e.Value.PropertyName;
      // A change to CIE x, CIE y or CCT that leaves IsValidColor true clears the curve, swatch,
      // show and display. Every change re-raises the colour texts.
      if ((propertyName == "CIE1931X" || propertyName == "CIE1931Y" || propertyName == "CCTColor") && this.colorModel.IsValidColor)
      {
        this.WarmDimCurveId = int.MinValue;
        this.DeselectColorSwatchTemplateNaturalShowKaleidoDisplay();
      }
      this.OnPropertyChanged("ColorModel");
      this.OnPropertyChanged("ColorAndShowText");
    }

    private void SelectColorSwatchTemplate(ColorSwatchTemplate colorSwatchTemplate)
    {
      // Does nothing when that template is already selected. Vibrancy and the auto flag are set
      // before the Id, because their setters deselect any swatch; that ordering keeps the Id from
      // being cleared straight after it is stored.
      if ((long) this.ColorSwatchTemplateID == (long) colorSwatchTemplate.Id)
        return;
      this.UnhookColorSwatchPropertyChange();
      this.Vibrancy = int.MinValue;
      this.ResetColorModel();
      this.IsAutoVibrancyOn = colorSwatchTemplate.IsAutoVibrancyOn;
      this.ColorSwatchTemplateID = (int) colorSwatchTemplate.Id;
      // Listening on the template lets edits, renames and deletion of the swatch reach this screen
      // through SelectedColorSwatch_PropertyChanged.
      this.AddPropertyChangeListener(colorSwatchTemplate, new Action<PropertyChangeEventArgs>(this.SelectedColorSwatch_PropertyChanged));
      // Setting the curve to int.MinValue skips the curve setter's clearing branch, so the swatch
      // Id just stored stays.
      this.WarmDimCurveId = int.MinValue;
      this.OnPropertyChanged("SelectedColorSwatch");
      this.OnPropertyChanged("IsSavedColorSelected");
    }

    private void UnhookColorSwatchPropertyChange()
    {
      // Detaches from the template of the swatch currently in the field. Callers run this before
      // replacing the field.
      if (this.selectedColorSwatch == null)
        return;
      this.RemovePropertyChangeListener(this.selectedColorSwatch.ColorSwatchTemplate, new Action<PropertyChangeEventArgs>(this.SelectedColorSwatch_PropertyChanged));
    }

    private void DeselectColorSwatchTemplateNaturalShowKaleidoDisplay()
    {
      // Called by every raw colour, vibrancy or curve change to drop the three stored choices
      // together.
      this.DeselectColorSwatchTemplate();
      this.SelectedNaturalShowModelView = (NaturalShowModelView) null;
      this.SelectedKaleidoDisplay = (KaleidoDisplayViewModel) null;
    }

    private void DeselectColorSwatchTemplate()
    {
      // The Id is cleared only when a swatch is selected, and that check reads the lazy getter.
      // The field is then nulled through the setter.
      if (this.IsSavedColorSelected)
      {
        this.ColorSwatchTemplateID = int.MinValue;
        this.UnhookColorSwatchPropertyChange();
      }
      this.SelectedColorSwatch = (ColorSwatchListItemViewModel) null;
    }

    private void SelectedColorSwatch_PropertyChanged(PropertyChangeEventArgs e)
    {
      string propertyName = e.Value.PropertyName;
      // Colour edits re-raise the swatch, and a rename re-raises the text. On deletion the handler
      // builds a new colour model from the swatch's CCT and CIE values, moves the
      // ColorModel_PropertyChanged listener to it, takes the swatch's auto flag and vibrancy, and
      // then deselects the swatch.
      switch (propertyName)
      {
        case "CIE1931X":
        case "CIE1931Y":
        case "CCTColor":
          this.OnPropertyChanged("SelectedColorSwatch");
          break;
        case "Name":
          this.OnPropertyChanged("ColorAndShowText");
          break;
        case "IsDeleted":
          this.RemovePropertyChangeListener(this.colorModel, new Action<PropertyChangeEventArgs>(this.ColorModel_PropertyChanged));
          this.ColorModel = ColorModel.Create(this.selectedColorSwatch.ColorSwatchTemplate.CCTColor, this.selectedColorSwatch.ColorSwatchTemplate.CIE1931X, this.selectedColorSwatch.ColorSwatchTemplate.CIE1931Y);
          this.AddPropertyChangeListener(this.colorModel, new Action<PropertyChangeEventArgs>(this.ColorModel_PropertyChanged));
          ColorSwatchTemplate deletedTemplate = this.selectedColorSwatch.ColorSwatchTemplate;
          this.IsAutoVibrancyOn = deletedTemplate.IsAutoVibrancyOn;
          this.Vibrancy = deletedTemplate.Vibrancy;
          this.DeselectColorSwatchTemplate();
          this.OnPropertyChanged("SelectedColorSwatch");
          this.OnPropertyChanged("ColorModel");
          break;
      }
    }

    private void ResetColorModel()
    {
      // Clears the shared model in place rather than replacing it, so the listener attached in
      // Initialize stays on it.
      this.ColorModel.CCTColor = int.MinValue;
      this.ColorModel.CIE1931Color.UpdateCIE1931XY(int.MinValue, int.MinValue);
    }
  }
}
