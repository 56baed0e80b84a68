/*
 * Backs the floor-plan popup that shows and edits the device under a selected canvas shape. A
 * selection event reaches OnGraphicalItemSelected, which clears the button-group cache and assigns
 * SelectedShape. That setter snapshots the underlying domain object, re-attaches listeners to the
 * enclosure's links, resets the switch-leg and zone state, picks the device for remote-area work
 * and raises change notifications for nearly every bound property. Most getters are computed on
 * demand from SelectedShape.UnderneathDomainObject, so they expect a shape to be selected. Edits
 * write straight through to domain objects; a PreValidationException from the domain is caught and
 * logged or shown in a dialog, usually placed next to the device on the canvas.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.ComponentModel;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Belridor.AppMonitorServices.Utilities;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
  [BelridorLogging]
  public class DevicePropertiesPopupViewModel : ProcessorSystemAssignmentViewModelBase
  {
    #region Fields
    /// <summary>
    /// The shape whose properties are shown; its UnderneathDomainObject drives almost every
    /// computed property below.
    /// </summary>
    IDrawableShape selectedShape;
    /// <summary>
    /// Lazily built by SelectedButtonGroups; null means "rebuild on next read".
    /// OnGraphicalItemSelected resets it to null before each new shape is assigned.
    /// </summary>
    private Dictionary<ButtonGroup, List<StandAloneQSTemplateButtonGroupInfo>> selectedButtonGroups;
    private FloorPlanViewCommonData floorPlanViewCommonData;
    /// <summary>
    /// Chosen in OnShapeSelected; it is the target of ControlAreas, HasRemoteArea and the edit and
    /// reset remote-area commands.
    /// </summary>
    private IRemoteAreaControllable selectedDevice;
    private SwitchLegController selectedSwitchLegController;
    /// <summary>
    /// Snapshot of the shape's domain object taken in the SelectedShape setter; SelectedEnclosure
    /// and SelectedControlStation read this field rather than the shape.
    /// </summary>
    private ProjectDomainObjectBase selectedUnderneathDomainObject;
    /// <summary>
    /// Runs the background processor-status fetch and is handed to each CcxChannelChangeManager, so
    /// tests can inject their own sequencer.
    /// </summary>
    private readonly IWorkSequencer sequencer;
    #endregion

    #region Ctor
    /// <summary>
    /// Without an injected sequencer, a default one bound to this view model's Dispatcher is
    /// created.
    /// </summary>
    public DevicePropertiesPopupViewModel(IWorkSequencer workSequencer = null)
    {
      workSequencer ??= new DefaultWorkSequencer(Dispatcher);

      sequencer = workSequencer;
    }
    #endregion

    #region Properties
    public IDrawableShape SelectedShape
    {
      get
      {
        return selectedShape;
      }
      set
      {
        // Acts only on a real change; OnGraphicalItemSelected sets null first when the same shape
        // is picked again, so a reselect still runs this whole block.
        if (selectedShape != value)
        {
          // Detaches the channel listener from the outgoing enclosure's PegasusLink so that link's
          // later channel changes no longer raise SelectedChannelNumber here.
          if (selectedShape?.UnderneathDomainObject is Enclosure previousEnclosure && previousEnclosure.PegasusLink != null)
          {
            RemovePropertyChangeListener(previousEnclosure.PegasusLink, SelectedLinkView_PropertyChanged);
          }
          if (selectedShape?.UnderneathDomainObject is Enclosure previousCcaEnclosure && GetAssociatedCCALink(previousCcaEnclosure) is Link previousCcaLink)
          {
            RemovePropertyChangeListener(previousCcaLink, SelectedCCALinkView_PropertyChanged);
          }

          selectedShape = value;
          // Must be updated before the notifications and the switch-leg lookup below, because
          // SelectedEnclosure, SelectedControlStation and ObservableSwitchLegControllers read this
          // field.
          selectedUnderneathDomainObject = selectedShape?.UnderneathDomainObject;

          if (selectedShape?.UnderneathDomainObject is Enclosure enclosure && enclosure.PegasusLink != null)
          {
            CcxLinkNode = LinkNodeModelView.GetModelView(enclosure.PegasusLink.GetOwnerLinkNode());
            // Removing before adding keeps exactly one registration, even when the same link was
            // already being listened to.
            RemovePropertyChangeListener(enclosure.PegasusLink, SelectedLinkView_PropertyChanged);
            AddPropertyChangeListener(enclosure.PegasusLink, SelectedLinkView_PropertyChanged);
            // Status fetching is queued on the sequencer instead of running inline; the link model
            // view is resolved when the queued work runs.
            sequencer.ScheduleBackgroundWork(() => CcxChannelChangeViewModel.StartFetchingProcStatus((PegasusLinkModelView)LinkModelView.GetModelView(enclosure.PegasusLink)));
          }
          else
          {
            // Clears any strategy left from a previous enclosure, so it is never passed to a
            // channel change for an unrelated selection.
            CcxChannelChangeViewModel.ChannelChangeStrategy = null;
          }

          // The CCA link is looked up through the enclosure's first processor; HasCCAChannel shows
          // or hides the wireless channel section to match.
          if (selectedShape?.UnderneathDomainObject is Enclosure ccaEnclosure && GetAssociatedCCALink(ccaEnclosure) is Link ccaLink)
          {
            CcaLinkNode = LinkNodeModelView.GetModelView(ccaLink.GetOwnerLinkNode());
            HasCCAChannel = Visibility.Visible;
            RemovePropertyChangeListener(ccaLink, SelectedCCALinkView_PropertyChanged);
            AddPropertyChangeListener(ccaLink, SelectedCCALinkView_PropertyChanged);
          }
          else
          {
            HasCCAChannel = Visibility.Collapsed;
          }

          // By default the first switch-leg controller and its zone are selected; with none, both
          // are cleared so the zone panel hides.
          if (ObservableSwitchLegControllers.Any())
          {
            AssignedZone = ObservableSwitchLegControllers[0].AssignedZonable?.AssociatedZone;
            SelectedSwitchLegController = ObservableSwitchLegControllers[0];
          }
          else
          {
            AssignedZone = null;
            SelectedSwitchLegController = null;
          }

          OnPropertyChanged(nameof(SelectedShape));
          OnPropertyChanged(nameof(SelectedButtonGroups));
          OnPropertyChanged(nameof(SelectedChannelNumber));
          OnPropertyChanged(nameof(SystemRFChannel));
          OnPropertyChanged(nameof(HasCCAChannel));
          // Runs before the HasRemoteArea and ControlAreas reads because it sets selectedDevice,
          // which those properties use; it also builds the button-group cache through
          // SelectedButtonGroups.
          OnShapeSelected();
          OnPropertyChanged(nameof(IsPanelIdSupported));
          OnPropertyChanged(nameof(CommercialQuotePanelId));
          OnPropertyChanged(nameof(IsConnectedToBuildingNetwork));
          OnPropertyChanged(nameof(SelectedPort));
          OnPropertyChanged(nameof(AvailablePoEPorts));
          OnPropertyChanged(nameof(SelectedProcessorSystem));
          OnPropertyChanged(nameof(IsMultiSystemVisible));
          OnPropertyChanged(nameof(IsRemoteAreaControlVisible));
          OnPropertyChanged(nameof(IsFunctionVisible));
          OnPropertyChanged(nameof(HasRemoteArea));
          OnPropertyChanged(nameof(SelectedTouchScreenDevice));
          OnPropertyChanged(nameof(IsSelectedShapeIsVCRXOrWPM));
          OnPropertyChanged(nameof(IsZoneDetailsVisible));
          OnPropertyChanged(nameof(AreasCollectionView));
          OnPropertyChanged(nameof(ObservableSwitchLegControllers));
          // Any subsystem error flag from the previous selection is cleared on every shape change.
          SubsystemError = false;
        }
      }
    }

    /// <summary>
    /// Backing value returned when the shape is not an enclosure, so the getter then yields the
    /// last panel ID it saw.
    /// </summary>
    string panelID = string.Empty;
    public string CommercialQuotePanelId
    {
      get
      {
        // SelectedShape is dereferenced directly, so this getter requires a selected shape.
        var enclosure = SelectedShape.UnderneathDomainObject as Enclosure;
        if (enclosure != null)
        {
          panelID = enclosure.CommercialQuotePanelId;
        }
        return panelID;
      }
      set
      {
        var enclosure = SelectedShape.UnderneathDomainObject as Enclosure;
        // Writes only when the shape is an enclosure and the ID actually differs.
        if (enclosure != null && enclosure.CommercialQuotePanelId != value)
        {
          enclosure.CommercialQuotePanelId = value;
          // The domain object's name is kept in step with the panel ID; if the rename fails
          // validation it is only logged, and the new panel ID stays assigned.
          if (enclosure.CommercialQuotePanelId != SelectedShape.UnderneathDomainObject.Name)
          {
            try
            {
              SelectedShape.UnderneathDomainObject.Name = enclosure.CommercialQuotePanelId;
            }
            catch (PreValidationException ex)
            {
              Log.LogError(ex);
            }
          }
          OnPropertyChanged(nameof(CommercialQuotePanelId));
        }
      }
    }

    public bool IsPanelIdSupported
    {
      get
      {
        var isCommericalCeiling = false;
        var enclosure = SelectedShape.UnderneathDomainObject as Enclosure;
        // True only for an enclosure whose model info reports a commercial panel; every other
        // shape type yields false.
        if (enclosure != null && enclosure.ModelInfo.IsCommercialPanel())
        {
          isCommericalCeiling = true;
        }
        return isCommericalCeiling;
      }
    }

    private Zone assignedZone;
    public Zone AssignedZone
    {
      get
      {
        return assignedZone;
      }
      private set
      {
        // Raising ParentAreaOfAssignedZone and IsZoneDetailsVisible here keeps both derived
        // properties in step with every zone change.
        if (assignedZone != value)
        {
          assignedZone = value;
          this.RaisePropertyChangedEvent(nameof(AssignedZone));
          this.RaisePropertyChangedEvent(nameof(ParentAreaOfAssignedZone));
          this.RaisePropertyChangedEvent(nameof(IsZoneDetailsVisible));
        }
      }
    }

    /// <summary>
    /// Null when there is no assigned zone or the zone's parent is not an Area.
    /// </summary>
    public Area ParentAreaOfAssignedZone => AssignedZone?.BelridorParent as Area;

    public CollectionView AreasCollectionView
    {
      get
      {
        // Reads the project's root-area collection fresh on each get; WPF's default view is shared
        // by all bindings to the same collection, so currency and sorting are shared too.
        var InfoSetAreaCollection = Project.Fetch().GetRootArea().ObservableAreas;

        return (CollectionView)CollectionViewSource.GetDefaultView(InfoSetAreaCollection);
      }
    }

    public bool IsTemplate => TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB;

    public string ControlAreas
    {
      get
      {
        // Empty text until OnShapeSelected has picked a device.
        if (null == selectedDevice)
        {
          return string.Empty;
        }

        return DomainUtilityFunctions.GetControlAreas(selectedDevice);
      }
    }

    public Dictionary<ButtonGroup, List<StandAloneQSTemplateButtonGroupInfo>> SelectedButtonGroups
    {
      get
      {
        // Built once per selection and reused until OnGraphicalItemSelected sets the field back to
        // null.
        if (null == selectedButtonGroups)
        {
          ProjectDomainObjectBase domainObject = SelectedShape.UnderneathDomainObject;
          List<ButtonGroup> allButtonGroupList = new List<ButtonGroup>();

          selectedButtonGroups = new Dictionary<ButtonGroup, List<StandAloneQSTemplateButtonGroupInfo>>();

          // Only switch-type groups with at least one allowable stand-alone template are offered,
          // because only those have functions to choose from.
          if (domainObject is ControlStation)
          {
            var controlStation = domainObject as ControlStation;
            var controlStationDevice = GetControlStationDevice(controlStation);
            allButtonGroupList.AddRange(controlStationDevice.GetChildButtonGroups().Where(button => (button.LogicalButtonTypes == LogicalButtonTypes.Switch) && button.GetAllowableStandAloneQSTemplateInfos().Any()).ToList<ButtonGroup>());
            // For shade devices the list is cut to the first ShadeGroupCount groups plus the last
            // group, added only if not already included; the loop assumes ShadeGroupCount is no
            // larger than the filtered list. Example: 5 groups and ShadeGroupCount 2 give groups
            // 0, 1 and 4; with ShadeGroupCount 5, group 4 is already present and is not added
            // twice.
            if (controlStationDevice.DeviceFamilyType == DeviceFamily.Shade)
            {
              var buttonGrpList = new List<ButtonGroup>();
              if (allButtonGroupList.Any())
              {
                for (var i = 0; i < controlStation.ShadeGroupCount; i++)
                {
                  buttonGrpList.Add(allButtonGroupList[i]);
                }
                if (!buttonGrpList.Contains(allButtonGroupList[allButtonGroupList.Count - 1]))
                {
                  buttonGrpList.Add(allButtonGroupList[allButtonGroupList.Count - 1]);
                }
              }
              allButtonGroupList = buttonGrpList;
            }
          }
          else if (domainObject is Enclosure)
          {
            var enclosure = (Enclosure)domainObject;
            // Only the first enclosure device's button groups are considered.
            if (enclosure.ObservableEnclosureDevices.Count > 0)
            {
              allButtonGroupList.AddRange(enclosure.GetEnclosureDevices()[0].GetChildButtonGroups().Where(button => (button.LogicalButtonTypes == LogicalButtonTypes.Switch) && button.GetAllowableStandAloneQSTemplateInfos().Any()).ToList<ButtonGroup>());
            }
          }

          // Each group maps to a flat list holding every allowable info followed by its child
          // infos. Example: infos A (children A1, A2) and B give [A, A1, A2, B].
          allButtonGroupList.ForEach(buttonGrp =>
          {
            selectedButtonGroups.Add(buttonGrp, new List<StandAloneQSTemplateButtonGroupInfo>());
            foreach (var info in buttonGrp.GetAllowableStandAloneQSTemplateInfos())
            {
              selectedButtonGroups[buttonGrp].Add(info);
              selectedButtonGroups[buttonGrp].AddRange(info.ChildStandAloneQSTemplateButtonGroupInfos);
            }
          });
        }

        return selectedButtonGroups;
      }
    }

    /// <summary>
    /// Dereferences selectedDevice, so it relies on OnShapeSelected having set a device for the
    /// current shape.
    /// </summary>
    public bool HasRemoteArea => selectedDevice.HasRemoteAreaAssociation;

    /// <summary>
    /// Gets the selected channel number from a QFCI-PS Power Supply
    /// If actual device associated to it is not a QFCI-PS or null, the value will be null
    /// 
    /// When the property is set, it will change the channel of the QFCI-PS Power Supply
    /// Upon certain conditions, a dialog shown to users to ask if they want to continue with the action
    /// </summary>
    public byte? SelectedChannelNumber
    {
      get
      {
        // Null unless the shape is an enclosure with a PegasusLink.
        byte? currentChannel = null;
        var quantumResiPowerSupply = SelectedEnclosure;
        if (quantumResiPowerSupply?.PegasusLink != null)
        {
          currentChannel = quantumResiPowerSupply.PegasusLink.Channel;
        }
        return currentChannel;
      }

      set
      {
        var selectedQFCIPowerSupply = SelectedEnclosure;
        // Ignores null values, non-enclosure shapes and values equal to the current channel.
        if (value.HasValue && selectedQFCIPowerSupply != null && selectedQFCIPowerSupply.PegasusLink?.Channel != value)
        {
          // A new manager is made per change, sharing this popup's UI context and sequencer; the
          // strategy comes from CcxChannelChangeViewModel, which SelectedShape fills or clears.
          var channelChange = new CcxChannelChangeManager(UIContext, new AppMonitorAdapter(), sequencer);
          channelChange.UpdateChannel(selectedQFCIPowerSupply.PegasusLink, value.Value, CcxChannelChangeViewModel.ChannelChangeStrategy);
          // Notifying at once makes bindings re-read the link's actual channel; a later change on
          // the link arrives through SelectedLinkView_PropertyChanged.
          OnPropertyChanged(nameof(SelectedChannelNumber));
          OnPropertyChanged(nameof(SelectedShape));
        }
      }
    }

    /// <summary>
    /// Starts collapsed, so the wireless channel section stays hidden until SelectedShape finds a
    /// CCA link.
    /// </summary>
    private Visibility hasCCAChannel = Visibility.Collapsed;

    public Visibility HasCCAChannel
    {
      get
      {
        return hasCCAChannel;
      }
      set
      {
        SetProperty(ref hasCCAChannel, value, nameof(HasCCAChannel));
      }
    }


    /// <summary>
    /// Gets the system RF channel from a QFCI-PS Power Supply
    /// If actual device associated to it is not a QFCI-PS or null, the value will be null
    /// When the property is set, it will change the system rf channel of the QFCI-PS Power Supply
    /// Upon certain conditions, a dialog shown to users to ask if they want to continue with the action
    /// </summary>
    public byte? SystemRFChannel
    {
      get
      {
        byte? systemRFChannel = null;
        // Null unless the shape is an enclosure whose first processor has a CCA link.
        if (SelectedShape.UnderneathDomainObject is Enclosure ps && GetAssociatedCCALink(ps) is Link ccaLink)
        {
          systemRFChannel = ccaLink.SystemRFChannel;
        }
        return systemRFChannel;
      }
      set
      {
        if (value.HasValue)
        {
          var enclosure = SelectedShape.UnderneathDomainObject as Enclosure;
          if (enclosure != null && GetAssociatedCCALink(enclosure) is Link ccaLink)
          {
            var lnmv = LinkModelView.GetModelView(ccaLink);
            var manager = new CcaChannelChangeManager();
            // A false result is only logged; the notifications below make bindings re-read the
            // link, so the UI returns to the channel actually stored.
            if (!manager.TryUpdatingSystemRFChannel(lnmv, value.Value))
            {
              Log.LogInformation("Failed to update cca channel on link {LinkName}. User either pressed No on popup, or dialog shown to user explaining what went wrong.", ccaLink.Name);
            }
            OnPropertyChanged(nameof(SystemRFChannel));
            OnPropertyChanged(nameof(SelectedShape));
          }
        }
      }
    }

    /// <summary>
    /// Created on first use and kept for this view model's lifetime, so the strategy SelectedShape
    /// sets or clears stays on one instance.
    /// </summary>
    private readonly Lazy<CcxChannelChangeViewModel> ccxChannelChangeViewModel = new Lazy<CcxChannelChangeViewModel>(() =>
    {
      return new CcxChannelChangeViewModel(new AppMonitorAdapter());
    });

    public CcxChannelChangeViewModel CcxChannelChangeViewModel => ccxChannelChangeViewModel.Value;

    /// <summary>
    /// Searches only the first processor's link nodes and returns the link assigned to the first
    /// CCA node, or null when there are no processors or no such node.
    /// </summary>
    private static Link GetAssociatedCCALink(Enclosure enclosure)
    {
      if (enclosure.ObservableProcessors.Count > 0)
      {
        return enclosure.ObservableProcessors[0].ObservableLinkNodes
                  .Where(linkNode => linkNode.IsCcaLink)
                  .Select(ccaLink => ccaLink.LinkAssignedTo)
                  .FirstOrDefault();
      }

      return null;
    }

    private LinkNodeModelView ccxLinkNode;
    public LinkNodeModelView CcxLinkNode
    {
      get
      {
        return ccxLinkNode;
      }

      set
      {
        SetProperty(ref ccxLinkNode, value, nameof(CcxLinkNode));
      }
    }

    private LinkNodeModelView ccaLinkNode;
    public LinkNodeModelView CcaLinkNode
    {
      get
      {
        return ccaLinkNode;
      }

      set
      {
        SetProperty(ref ccaLinkNode, value, nameof(CcaLinkNode));
      }
    }

    public IEnumerable<PoEPort> AvailablePoEPorts
    {
      get
      {
        var poESwitchCE = SelectedShape.UnderneathDomainObject as Enclosure;
        // Empty for non-enclosures; otherwise a deferred query, re-run on every enumeration, so
        // each read reflects the ports' current assignment and connection state.
        IEnumerable<PoEPort> avaliablePorts = new List<PoEPort>();
        if (poESwitchCE != null && poESwitchCE.ObservablePoESwitches.Any())
        {
          // A port counts as available only when nothing is connected or assigned to it and it is
          // not an emergency port, across all PoE switches of the enclosure.
          avaliablePorts = poESwitchCE.ObservablePoESwitches
            .SelectMany(poEswitch => poEswitch.GetPoEPorts())
            .Where(port => (port.AssignedPoEPortConnectable == null) &&
                                          (port.PoEPortAssignedTo == null) &&
                                          (port.IsEmergency == false));
        }
        return avaliablePorts;
      }
    }
    /// <summary>
    /// Gets the selected port from a QFCI-PS Power Supply
    /// If actual device associated to it is not a QFCI-PS or null, the value will be null
    /// When the property is set, it will change the connected to building network enabled port to the assigned port
    /// </summary>
    public PoEPort SelectedPort
    {
      get
      {
        // The connected port among the available ones, or null when none is connected.
        return AvailablePoEPorts.FirstOrDefault(port => port.IsConnectedToBuildingNetwork);
      }
      set
      {
        if (SelectedPort != value)
        {
          // The old port is disconnected before the new one connects, so at most one available
          // port is marked as connected at a time.
          var previousSelectedPort = AvailablePoEPorts.FirstOrDefault(port => port.IsConnectedToBuildingNetwork);
          if (previousSelectedPort != null)
            previousSelectedPort.IsConnectedToBuildingNetwork = false;
          if (value != null)
            AvailablePoEPorts.FirstOrDefault(port => port == value).ConnectPortToBuildingNetworkAndRedrawConectionLine();
          OnPropertyChanged(nameof(SelectedPort));
        }
      }
    }

    public IEnumerable<ProcessorSystem> ProcessorSystems
    {
      get
      {
        return Project.Fetch().AllProcessorSystems;
      }
    }

    /// <summary>
    /// Project-wide setting; every change redraws every LTE modem shape so the warning display
    /// matches.
    /// </summary>
    public bool EnableWarningForLTEModem
    {
      get
      {
        return Project.Fetch().EnableWarningForLTEModem;
      }
      set
      {
        var project = Project.Fetch();
        project.EnableWarningForLTEModem = value;

        RefreshLTEModemDeviceShape();
        OnPropertyChanged(nameof(EnableWarningForLTEModem));
      }
    }

    /// <summary>
    /// Gets the connected to building network from a QFCI-PS Power Supply
    /// If actual device associated to it is not a QFCI-PS or null, the value will be false
    /// When the property is set, it will change enable-disable the connected to building network port to the assigned port
    /// </summary>
    public bool IsConnectedToBuildingNetwork
    {
      get
      {
        return AvailablePoEPorts.Any(port => port.IsConnectedToBuildingNetwork);
      }
      set
      {
        // Turning it on connects the first available port; if connecting fails validation, the
        // port is disconnected again and the error is shown next to the device.
        if (value == true)
        {
          try
          {
            SelectedPort = AvailablePoEPorts.FirstOrDefault();
          }
          catch (PreValidationException ex)
          {
            SelectedPort = null;

            // Fallback to the earlier hard-coded position if unit test so that flow can continue in automation.
            var dialogLocation = new Point(0, 0);

            if (!UtilityFunctions.IsInTestMode)
            {
              // The dialog is anchored at the device's bottom-left corner, translated from canvas
              // into main-window coordinates.
              var drawingCanvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor);
              var deviceBoundingRectangle = drawingCanvas.GetShape<CompositeShape>(SelectedShape.ParentGraphicalItem).GetBounds();
              dialogLocation = drawingCanvas.TranslatePoint(new Point(deviceBoundingRectangle.Left, deviceBoundingRectangle.Bottom), Application.Current.MainWindow);
            }

            ServiceLocator.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), ex.Message, dialogLocation);
          }
        }
        else
        {
          // Turning it off disconnects whichever available port is connected.
          SelectedPort = null;
        }
        OnPropertyChanged(nameof(IsConnectedToBuildingNetwork));
      }
    }

    private void RefreshLTEModemDeviceShape()
    {
      // Only enclosures with enclosure info that are LTE modems are refreshed; each of their
      // graphical objects redraws through UpdateGraphicalData(true).
      Project.Fetch().GetRootArea().GetAllEnclosures().Where(enclosure => enclosure.ModelInfo.EnclosureInfo != null
                                                                                 && enclosure.ModelInfo.IsLTEModem())
                                                       .SelectMany(enclosure => enclosure.AssignedGraphicalObjectReadOnlyCollection)
                                                       .ForEach(gdo =>
                                                       {
                                                         gdo.UpdateGraphicalData(true);
                                                       });
    }

    /// <summary>
    /// Gets IRemoteAreaAssociation from Touch Screen Dimmers
    /// </summary>
    public bool IsRemoteAreaControlVisible
    {
      get
      {
        // With no button functions, the section shows only for a Scarlet Macaw touch-screen keypad
        // or an outdoor photo cell sensor; in every case the product type must support canvas
        // advance features.
        if (IsFunctionVisible == false)
        {
          var controlStation = SelectedShape.UnderneathDomainObject as ControlStation;
          if ((controlStation == null || !GetControlStationDevice(controlStation).ModelInfo.IsScarletMacawTouchScreenKeypad()) && !IsSensorSupported()/*For outdoor photo cell sensor*/)
          {
            return false;
          }
        }

        return GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures();
      }
    }

    /// <summary>
    /// Hidden when the product shows fixtures on the canvas, and whenever no zone is assigned.
    /// </summary>
    public bool IsZoneDetailsVisible => !GulliverConfiguration.Instance.ProductType.IsFixturesVisibleOnCanvas() && AssignedZone != null;

    /// <summary>
    /// Reading this builds the button-group cache for the current shape if it is not built yet.
    /// </summary>
    public bool IsFunctionVisible => SelectedButtonGroups.Any() && GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures();

    public bool IsSelectedShapeIsVCRXOrWPM
    {
      // Reads device index 0, so it assumes the selected enclosure or control station has at least
      // one device.
      get => SelectedEnclosure?.ObservableEnclosureDevices[0].DeviceClassType == DeviceClass.VCRX
             || SelectedControlStation?.ObservableControlStationDevices[0].DeviceClassType == DeviceClass.Wallpod;
    }

    public BelridorObservableReadOnlyCollection<SwitchLegController> ObservableSwitchLegControllers
    {
      get
      {
        // Controllers come from the first enclosure device, or for a control station from the
        // device matching the selected child shape, with the first device as fallback.
        if (SelectedEnclosure != null && SelectedEnclosure.ObservableEnclosureDevices.Any())
        {
          return SelectedEnclosure.ObservableEnclosureDevices[0].ObservableSwitchLegControllers;
        }

        if (SelectedControlStation != null)
        {
          var controlStationDevice = GetControlStationDevice(SelectedControlStation);
          if (controlStationDevice != null)
          {
            return controlStationDevice.ObservableSwitchLegControllers;
          }
          return SelectedControlStation.ObservableControlStationDevices[0].ObservableSwitchLegControllers;
        }

        // A new empty collection is returned on each call when the shape is neither kind.
        return new BelridorObservableReadOnlyCollection<SwitchLegController>(new List<SwitchLegController>(), null, string.Empty);
      }
    }

    public SwitchLegController SelectedSwitchLegController
    {
      get
      {
        return selectedSwitchLegController;
      }
      set
      {
        // Switching controllers also switches the shown zone to that controller's assigned zone.
        if (selectedSwitchLegController != value)
        {
          selectedSwitchLegController = value;
          AssignedZone = SelectedSwitchLegController?.AssignedZonable?.AssociatedZone;
          OnPropertyChanged(nameof(SelectedSwitchLegController));
        }
      }
    }

    public ICommand DoneCommand { get; private set; }
    public ICommand EditRemoteAreaCommand { get; private set; }
    public ICommand ResetRemoteAreaCommand { get; private set; }
    public ICommand FunctionUpdatedCommand { get; private set; }
    public ICommand AddNewSubsystemCommand { get; private set; }
    public ICommand AssignedZoneSelectedAreaChangedCommand { get; private set; }
    public ICommand AssignNewLoadCommand { get; private set; }
    public ICommand DeleteLoadCommand { get; private set; }
    #endregion

    #region Overrides
    /// <summary>
    /// Reads the snapshot taken in the SelectedShape setter so the base class sees the same object
    /// as this popup.
    /// </summary>
    public override Enclosure SelectedEnclosure
    {
      get
      {
        return this.selectedUnderneathDomainObject as Enclosure;
      }
    }

    public ControlStation SelectedControlStation
    {
      get
      {
        return this.selectedUnderneathDomainObject as ControlStation;
      }
    }

    protected override void ConfigureEventSubscriptions()
    {
      base.ConfigureEventSubscriptions();
      // Only selection events whose data is a drawable shape reach OnGraphicalItemSelected.
      this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnGraphicalItemSelected, args => args.Data is IDrawableShape, false);

      // A live CCX channel change disables this popup from start to finish, but only for events
      // from its own UI context.
      this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
        args => DisableUI(), UICommunicationType.CcxLiveChannelChangeStarted, args => args.UIContext == UIContext
      );

      this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
        args => EnableUI(), UICommunicationType.CcxLiveChannelChangeFinished, args => args.UIContext == UIContext
      );
    }

    public override void Initialize()
    {
      base.Initialize();
      this.floorPlanViewCommonData = FloorPlanViewCommonData.GetInstance();
      // Removing before adding prevents a second handler on the shared instance if Initialize runs
      // again.
      this.floorPlanViewCommonData.PropertyChanged -= FloorPlanViewCommonData_PropertyChanged;
      this.floorPlanViewCommonData.PropertyChanged += FloorPlanViewCommonData_PropertyChanged;
    }

    protected override void ConfigureCommands()
    {
      base.ConfigureCommands();
      DoneCommand = new DelegateCommand<object>(Close);
      EditRemoteAreaCommand = new DelegateCommand<object>(EditRemoteAreaAssociation);
      ResetRemoteAreaCommand = new DelegateCommand<object>(ResetRemoteAreaAssociation);
      FunctionUpdatedCommand = new DelegateCommand<object>(FunctionUpdated);
      AddNewSubsystemCommand = new DelegateCommand<object>(AddNewSubsystem);
      AssignedZoneSelectedAreaChangedCommand = new DelegateCommand<object>(OnAssignedZoneSelectedAreaChanged);
      AssignNewLoadCommand = new DelegateCommand<object>(AssignNewLoad);
      DeleteLoadCommand = new DelegateCommand<object>(DeleteSelectedLoad);
    }

    private void DeleteSelectedLoad(object parameter)
    {
      try
      {
        // Requires a selected switch-leg controller; deleting its switch leg removes the load, and
        // the zone display is cleared.
        SelectedSwitchLegController.AssignedSwitchLeg?.Delete();
        AssignedZone = null;
      }
      catch (PreValidationException ex)
      {
        Log.LogError(ex);
        MessageDialogService.ShowError(ex.Message);
      }
    }

    private void AssignNewLoad(object parameter)
    {
      // The selected device's parent is taken as the Area in which the new zone and switch leg are
      // created.
      var selectedArea = (Area)(SelectedEnclosure ?? (DomainObjectBase)SelectedControlStation)?.BelridorParent;
      Zone zone = null;
      SwitchLeg switchLeg = null;
      try
      {
        // Autosave is disabled for the multi-step creation so no save captures a half-built zone
        // and switch leg.
        using (AutoSaveManager.Instance.DisableBlock())
        {
          zone = selectedArea.AddNewZone();
          if (SelectedControlStation != null)
          {
            // The zone control UI tied to the selected controller must exist on the first device,
            // since First throws when nothing matches.
            var cs = (ControlStationDevice)SelectedControlStation.ObservableControlStationDevices[0];
            var zonableControlUI = cs.ObservableZoneControlUIs.First(zcui => zcui.AssociatedSwitchLegController == SelectedSwitchLegController);
            switchLeg = selectedArea.AddNewSwitchLegAndAssign(zone, zonableControlUI.GetDefaultLoadType(), true);
            QuantumResiUtilities.SetPhaseControl(cs.ModelInfo, switchLeg);
            zonableControlUI.AssignZone(switchLeg.AssociatedZone);
          }
          else
          {
            switchLeg = selectedArea.AddNewSwitchLegAndAssign(zone, SelectedSwitchLegController.GetDefaultLoadType(), true);
            SelectedSwitchLegController.AssignSwitchLeg(switchLeg);
          }
          AssignedZone = zone;
        }
      }
      catch (PreValidationException ex)
      {
        // Objects created before the validation failure are deleted so no orphan zone or switch
        // leg remains.
        zone?.Delete();
        switchLeg?.Delete();
        Log.LogError(ex);
        MessageDialogService.ShowError(ex.Message);
      }
    }

    private void OnAssignedZoneSelectedAreaChanged(object parameter)
    {
      var SelectedArea = parameter as Area;
      if (SelectedArea != null)
      {
        // A non-leaf area is replaced by its first leaf area; with no leaf the target becomes
        // null, which MoveAssignedZone ignores.
        if (SelectedArea.IsLeaf == false)
        {
          SelectedArea = SelectedArea.GetAllLeafAreas(false)?.FirstOrDefault();
        }
        MoveAssignedZone(SelectedArea);
      }
    }

    private void MoveAssignedZone(Area targetArea)
    {
      if (AssignedZone != null && targetArea != null)
      {
        try
        {
          // Passes Count - 1 of the target's zones as the position; for a target holding 3 zones
          // that is 2.
          targetArea.MoveZone(targetArea.ObservableZones.Count - 1, AssignedZone);
        }
        catch (PreValidationException ex)
        {
          MessageDialogService.ShowError(ex.Message);
        }
        finally
        {
          // The parent area is re-raised whether or not the move succeeded, so bindings show the
          // zone's real area.
          RaisePropertyChangedEvent(nameof(ParentAreaOfAssignedZone));
        }
      }
    }

    private void SetSelectedShape(ProjectDomainObjectBase domainObjectToSelect)
    {
      // Re-resolves a shape for the domain object on the current sheet; nothing happens if the
      // floor is not a GraphicalSheet or the object has no default graphical object.
      if (FloorPlanViewCommonData.GetInstance().SelectedFloor is GraphicalSheet selectedSheet)
      {
        if (domainObjectToSelect?.DefaultAssignedGraphicalObject is GraphicalDomainObjectBase gdo)
        {
          CompositeShape csShape = FloorPlanRenderer.Instance.GetDrawingCanvasFor(selectedSheet)?.GetShape<CompositeShape>(gdo);

          if (domainObjectToSelect is Enclosure)
          {
            SelectedShape = csShape;
          }
          else if (domainObjectToSelect is ControlStation)
          {
            // For control stations the selectable shape is the first child shape supporting
            // MenuEditOptions, as in GetControlStationDevice.
            SelectedShape = csShape?.ChildShapes.FirstOrDefault(shape => (shape.SupportedFeatureType & SupportedFeatureType.MenuEditOptions) == SupportedFeatureType.MenuEditOptions);
          }
        }
      }
    }

    private void AddNewSubsystem(object parameter)
    {
      try
      {
        // The new processor system is assigned through the SelectedProcessorSystem setter, so it
        // goes to the current device.
        SelectedProcessorSystem = ProjectModelView.GetInstance.DomainModelView.AddNewProcessorSystem().ProcessorSystem;
      }
      catch (PreValidationException ex)
      {
        MessageDialogService.ShowError(ex.Message);
      }
    }

    private void FunctionUpdated(object parameter)
    {
      // The parameter is a two-item list, [template info, button group]; it is ignored until the
      // button-group cache has been built.
      if (selectedButtonGroups != null && parameter is List<object> lst)
      {
        var standAloneQSTemplateButtonGroupInfo = (StandAloneQSTemplateButtonGroupInfo)lst[0];
        var buttonGroup = (ButtonGroup)lst[1];

        if (!buttonGroup.IsDeleted && standAloneQSTemplateButtonGroupInfo != null)
        {
          try
          {
            // Assigns only on change; on validation failure the error appears beside the button
            // group's grandparent device, and the group raises a property change so bound
            // selectors re-read its unchanged value.
            if (buttonGroup.StandAloneQSTemplateButtonGroupInfo != standAloneQSTemplateButtonGroupInfo)
            {
              buttonGroup.StandAloneQSTemplateButtonGroupInfo = standAloneQSTemplateButtonGroupInfo;
            }
          }
          catch (PreValidationException ex)
          {
            var dialogLocation = new Point(0, 0);

            if (!UtilityFunctions.IsInTestMode)
            {
              var drawingCanvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor);
              ProjectDomainObjectBase parentDO = (ProjectDomainObjectBase)buttonGroup.BelridorParent.BelridorParent;
              var deviceBoundingRectangle = drawingCanvas.GetShape<CompositeShape>(parentDO.DefaultAssignedGraphicalObject).GetBounds();
              dialogLocation = drawingCanvas.TranslatePoint(new Point(deviceBoundingRectangle.Left, deviceBoundingRectangle.Bottom), Application.Current.MainWindow);
            }

            ServiceLocator.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), ex.Message, dialogLocation);
            buttonGroup.RaisePropertyChangeEvent();
          }
        }
      }
    }

    private void Close(object parameter)
    {
      // Removes every callout popup on the current floor's canvas, which closes this popup as
      // well.
      FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor).RemoveAllCallOutPopup();
    }

    private void EditRemoteAreaAssociation(object obj)
    {
      // Closes first, then hands selectedDevice to the shared FloorPlanViewCommonData when the
      // device has button groups, is a touch-screen keypad or is an outdoor photo cell sensor.
      this.Close(null);
      var device = selectedDevice as ControlStationDevice;
      if (selectedButtonGroups.Any() || (device != null && device.ModelInfo.IsScarletMacawTouchScreenKeypad()) || IsSensorSupported())
      {
        FloorPlanViewCommonData.Instance.SelectedAreaFunctionDevice = selectedDevice;
      }
    }

    private void ResetRemoteAreaAssociation(object obj)
    {
      // ToList takes a snapshot so the remote areas can be unassigned without changing the
      // sequence being enumerated.
      selectedDevice.GetRemoteAreas().ToList().ForEach(area => selectedDevice.UnassignRemoteAreaAssociation(area));

      OnPropertyChanged(nameof(ControlAreas));
      OnPropertyChanged(nameof(HasRemoteArea));
    }

    private void OnGraphicalItemSelected(UIEventArgs eventArgs)
    {

      // Selecting the already selected shape first sets null, so the setter below sees a change
      // and refreshes everything.
      if (this.SelectedShape == eventArgs.Data)
      {
        this.SelectedShape = null;
      }

      // The cache is cleared before the new shape is assigned so the setter's notifications
      // rebuild button groups for the new device.
      this.selectedButtonGroups = null;
      this.SelectedShape = (IDrawableShape)eventArgs.Data;
    }

    private void OnShapeSelected()
    {
      // The device is the owner of the first button group; failing that, a touch-screen keypad
      // control station device, or an outdoor photo cell sensor.
      if (SelectedButtonGroups.Any())
      {
        selectedDevice = SelectedButtonGroups.First().Key.BelridorParent as DomainDeviceBase;
      }
      else
      {
        if (SelectedShape?.UnderneathDomainObject is ControlStation controlStation)
        {
          var controlStationDevice = GetControlStationDevice(controlStation);
          if (controlStationDevice.ModelInfo.IsScarletMacawTouchScreenKeypad())
          {
            selectedDevice = controlStationDevice;
          }
        }
        else if (IsSensorSupported())/*For outdoor photo cell sensor*/
        {
          selectedDevice = SelectedShape?.UnderneathDomainObject as Sensor;
        }
      }
      OnPropertyChanged(nameof(ControlAreas));
      OnPropertyChanged(nameof(ParentAreaOfAssignedZone));
    }

    private void FloorPlanViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(FloorPlanViewCommonData.SelectedHandlerType))
      {
        // Leaving the AreaSelection handler drops the device handed over by EditRemoteAreaAssociation.
        if (this.floorPlanViewCommonData.SelectedHandlerType != HandlerType.AreaSelection)
        {
          this.floorPlanViewCommonData.SelectedAreaFunctionDevice = null;
        }
      }
    }

    public ControlStationDevice GetControlStationDevice(ControlStation controlStation)
    {
      // The selected shape is one MenuEditOptions child of a CompositeShape, and its index among
      // those children picks the device. Example: children [label, menuA, menuB] with menuB
      // selected give index 1, the second device.
      var idx = ((this.SelectedShape as DrawingVisual).Parent as CompositeShape).ChildShapes.Where(childShape => (childShape.SupportedFeatureType & SupportedFeatureType.MenuEditOptions) == SupportedFeatureType.MenuEditOptions).ToList().IndexOf(SelectedShape);
      return controlStation.GetControlStationDevices()[idx];
    }

    public override bool DoesDeviceSupportMultiSystems
    {
      get
      {
        // A control station with a touch-screen device always supports multiple systems; otherwise
        // the base rule decides.
        return SelectedTouchScreenDevice != null || base.DoesDeviceSupportMultiSystems;
      }
    }

    public override ProcessorSystem SelectedProcessorSystem
    {
      get
      {
        ProcessorSystem system = null;
        // A touch-screen device reports its own processor system; all other shapes defer to the
        // base class.
        if (SelectedTouchScreenDevice != null)
        {
          system = SelectedTouchScreenDevice.ProcessorSystemAssignedTo;
        }
        else
        {
          system = base.SelectedProcessorSystem;
        }
        return system;
      }
      set
      {
        ProjectDomainObjectBase DomainObjectToAssignPS = null;
        if (SelectedTouchScreenDevice != null)
        {
          DomainObjectToAssignPS = SelectedTouchScreenDevice.BelridorParent as ProjectDomainObjectBase;
          // For touch-screen devices a null value is ignored and only a different system is
          // assigned.
          if (SelectedTouchScreenDevice.ProcessorSystemAssignedTo != value && value != null)
          {
            value.AssignControlStationDevice(SelectedTouchScreenDevice);
            OnPropertyChanged(nameof(SelectedProcessorSystem));
          }
        }
        else
        {
          DomainObjectToAssignPS = SelectedEnclosure;
          // Non-touch-screen selections delegate to the base setter, and the enclosure is the
          // object re-selected below.
          base.SelectedProcessorSystem = value;
        }
        // need this to shown indicator in cavas if call out handling losing on device change
        SetSelectedShape(DomainObjectToAssignPS);
      }
    }

    public ControlStationDevice SelectedTouchScreenDevice
    {
      get
      {
        ControlStationDevice device = null;
        if (SelectedShape?.UnderneathDomainObject is ControlStation controlStation)
        {
          // Null unless the shape is a control station with a touch-screen device; the first such
          // device is used.
          device = controlStation.GetControlStationDevices().FirstOrDefault(device => device.IsTouchScreenDevice);
        }

        return device;
      }
    }
    #endregion

    #region Property Chanage Listeners

    private void SelectedLinkView_PropertyChanged(PropertyChangeEventArgs obj)
    {
      // Raised asynchronously at Render priority, so the binding refresh is queued on the
      // dispatcher instead of running inside the link's change notification.
      if (obj.Value.PropertyName == nameof(PegasusLink.Channel))
      {
        RaisePropertyChangedEventAsync(nameof(SelectedChannelNumber), DispatcherPriority.Render);
      }
    }

    private void SelectedCCALinkView_PropertyChanged(PropertyChangeEventArgs obj)
    {
      // Reacts on the CCA link to the property named like PegasusLink.Channel and refreshes
      // SystemRFChannel the same queued way.
      if (obj.Value.PropertyName == nameof(PegasusLink.Channel))
      {
        RaisePropertyChangedEventAsync(nameof(SystemRFChannel), DispatcherPriority.Render);
      }
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Checks if device supports sensor
    /// </summary>
    private bool IsSensorSupported()
    {
      bool isSensorSupported = false;

      // Sensor support exists only while the AquamarineVisualDesign feature flag is on and a shape
      // is selected.
      if (FeatureFlagType.AquamarineVisualDesign.IsFeatureFlagEnabled() && SelectedShape != null)
      {
        Sensor sensor = SelectedShape.UnderneathDomainObject as Sensor;
        isSensorSupported = sensor != null && sensor.IsOutdoorPhotoCellSensor;
      }

      return isSensorSupported;
    }

    #endregion
    #region Logging

    /// <summary>
    /// Resolves the shared logger for this type on each access.
    /// </summary>
    private static ILogger<DevicePropertiesPopupViewModel> Log
      => BelridorLogging<DevicePropertiesPopupViewModel>.Log;
    #endregion

  }
}
