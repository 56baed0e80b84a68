/*
 * Wires EquipmentLocationsViewModel to UI broker events, picks the editing template for each
 * input/output accessor, and defines small assignment controls that each expose a bindable
 * ItemsSource. SelectTemplate reads the accessor's option Type first. It then checks the Data it
 * carries, cast to EnclosureModelView or ControlStationModelView, and in some branches the class
 * of the first device or the global product type from GulliverConfiguration.Instance. The static
 * constructor registers the event handlers once for the whole type, not once per view model. The
 * assignment controls only carry their data into their XAML, where the grids are laid out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.CommonServices;
using AssemblyInfo=Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo;
using DevicesControl = Belridor.Gulliver.QuantumResi.Design.Devices;
namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// The runtime runs a static constructor once, before the type is first used, so the broker
        /// subscriptions below are made a single time no matter how many view models are created.
        /// </summary>
        static EquipmentLocationsViewModel()
        {
            SubscribeToCommunicationEvents();
        }

        private static void SubscribeToCommunicationEvents()
        {
            // The handlers are passed as method groups from a static method, so they are static
            // and serve every instance. The predicate lets only DesignAction events raised in the
            // Design context reach OnProductTypeChanged.
            UIEventBroker.SubscribeViaWeakReference<UIEventArgs<DesignAction>>(args => args.UIContext ==UIContext.Design ,OnProductTypeChanged);

            // These three subscriptions share the same DefineEquipment filter, so every matching
            // UICommunicationEventArgs reaches all three handlers. Each handler must decide for
            // itself whether an event concerns it.
            UIEventBroker.SubscribeViaWeakReference<UICommunicationEventArgs>(args => args.UIContext == QuantumResiUIContext.DefineEquipment, DesignDependentPropertyChanged);
           
            UIEventBroker.SubscribeViaWeakReference<UICommunicationEventArgs>(args => args.UIContext == QuantumResiUIContext.DefineEquipment, DeviceUpdatedPropertyChanged);
            UIEventBroker.SubscribeViaWeakReference<UICommunicationEventArgs>(args => args.UIContext ==QuantumResiUIContext.DefineEquipment, ReferenceChanged);
         }
    }

    /// <summary>
    /// Maps an InputOutputAccessor to one of the DataTemplate properties below. The properties are
    /// plain auto-properties, so any template left unassigned is null and is returned as null for
    /// its case.
    /// </summary>
    public class InputOutputAccessorTemplateSelector : DataTemplateSelector
    {
        public DataTemplate WireLessSensorAccessorTemplate { get; set; }
        public DataTemplate WireLessInputAccessorTemplate { get; set; }
        public DataTemplate ESNEcoOutputAccessorTemplate { get; set; }
        public DataTemplate ESNEcoSingleLoopOutputAccessorTemplate { get; set; }
        public DataTemplate ESNEcoOutputAccessorStandaloneTemplate { get; set; }
        public DataTemplate ESNEcoSwitchLegOutputAccessorTemplate { get; set; }
        public DataTemplate ESNDaliOutputAccessorTemplate { get; set; }
        public DataTemplate ESNDaliOutputAccessorStandaloneTemplate { get; set; }
        public DataTemplate BallastInputSensorAccessorTemplate { get; set; }
        /// <summary>
        /// Used only for BallastSensorInput2. BallastSensorInput and BallastSensorInput1 share the
        /// template above.
        /// </summary>
        public DataTemplate BallastInputSensorAccessorTemplate2 { get; set; }
        public DataTemplate DMXSwitchLegOutputAccessorTemplate { get; set; }
        public DataTemplate PowPakEcoOutputAccessorTemplate { get; set; }
        public DataTemplate DMXCompositeAccessorTemplate { get; set; }
        public DataTemplate WiredDimmerAccessorTemplate { get; set; }
        public DataTemplate QEDShadeAccessorTemplate { get; set; }
        public DataTemplate QP2LightingHubOutputAccessorTemplate { get; set; }
        public DataTemplate NetworkInterfaceAccessorTemplate { get; set; }
        public DataTemplate PowerPackAccessorTemplate { get; set; }
        public DataTemplate QSSliderPropertiesAccesorTemplate { get; set; }
        public DataTemplate CompositeOutputAccessorTemplate { get; set; }
        public DataTemplate HVACControllerAccessorTemplate { get; set; }
        /// <summary>
        /// The branches are tested in order and the first Type match wins, so an accessor whose
        /// Type matches an early branch never reaches the HVACTempSensorAccessor check at the end.
        /// Items that are not InputOutputAccessor, and matched branches that find no template,
        /// return null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is InputOutputAccessor)
            {
                InputOutputAccessor inputAccessor = item as InputOutputAccessor;
                // _enclosureData is null when Data is not an EnclosureModelView. The wireless
                // branch guards against that, but the loop branches index
                // DeviceModelViewCollection[0] directly and so expect enclosure data with at least
                // one device.
                EnclosureModelView _enclosureData = inputAccessor.Data as EnclosureModelView;
                if (inputAccessor.Type.Equals(InputOutputOptionType.WirelessSensors))
                {
                    // Only a wireless seeTouch keypad enclosure that has devices can switch to the
                    // input template. Other enclosures, or one with no devices, fall through to
                    // the sensor template.
                    if (_enclosureData != null && _enclosureData.EnclosureType == EnclosureType.WirelessSeeTouchKeypad && _enclosureData.DeviceModelViewCollection.Count > 0)
                    {
                        // For example, with two devices where one has zero link nodes, Any is true
                        // and the input template is chosen. If every device has at least one link
                        // node, the sensor template is used.
                        if (_enclosureData.DeviceModelViewCollection.Any(device => device.LinkNodeModelViewCollection.Count == 0))
                           return WireLessInputAccessorTemplate;
                    }
                    return WireLessSensorAccessorTemplate;
                }
                else if (inputAccessor.Type.Equals(InputOutputOptionType.WirelessQSMSensors))
                {
                    return WireLessSensorAccessorTemplate;
                }
                else if (inputAccessor.Type.Equals(InputOutputOptionType.DMXSwitchLegOutput))
                {
                    return DMXSwitchLegOutputAccessorTemplate;
                }
                else if (inputAccessor.Type.Equals(InputOutputOptionType.BallastSensorInput) || inputAccessor.Type.Equals(InputOutputOptionType.BallastSensorInput1))
                {
                    return BallastInputSensorAccessorTemplate;
                }
                else if (inputAccessor.Type.Equals(InputOutputOptionType.BallastSensorInput2))
                {
                    return BallastInputSensorAccessorTemplate2;
                }
                else if (inputAccessor.Type.Equals(InputOutputOptionType.OutputLoop) || inputAccessor.Type.Equals(InputOutputOptionType.OutputLoop1) || inputAccessor.Type.Equals(InputOutputOptionType.OutputLoop2))
                {
                    // Only the first device's class decides the template, even when the enclosure
                    // holds several devices.
                    switch (_enclosureData.DeviceModelViewCollection[0].DeviceClassType)
                    {
                        case DeviceClass.SivoiaQED:
                        case DeviceClass.M1ACS3full1:
                        case DeviceClass.GRX:
                        case DeviceClass.M1AC1:
                        case DeviceClass.QEDStu:
                            // With 4 or more link nodes the multi-loop template is used, in its
                            // standalone or regular variant depending on the product type. With 3
                            // or fewer, for example 2, the single-loop template is returned
                            // whatever the product type.
                            if (_enclosureData.DeviceModelViewCollection[0].LinkNodeModelViewCollection.Count > 3)
                            {
                                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                                {
                                    return ESNEcoOutputAccessorStandaloneTemplate;
                                }
                                else
                                {
                                    return ESNEcoOutputAccessorTemplate;
                                }
                            }
                            else
                            {
                                return ESNEcoSingleLoopOutputAccessorTemplate; 
                            }
                        // For this class only the product type decides between the standalone and
                        // regular variants; the link node count is not checked.
                        case DeviceClass.HomeWorksQSPowPak:
                            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                            {
                                return ESNDaliOutputAccessorStandaloneTemplate;
                            }
                            else
                            {
                                return ESNDaliOutputAccessorTemplate;
                            }
                        default:
                            // Device classes not listed leave the switch and reach the final
                            // return null.
                            break;
                    }

                }

                else if (inputAccessor.Type.Equals(InputOutputOptionType.Loop1) || inputAccessor.Type.Equals(InputOutputOptionType.Loop2) || inputAccessor.Type.Equals(InputOutputOptionType.Loop3) || inputAccessor.Type.Equals(InputOutputOptionType.Loop4) || inputAccessor.Type.Equals(InputOutputOptionType.Loop5) || inputAccessor.Type.Equals(InputOutputOptionType.Loop6) || inputAccessor.Type.Equals(InputOutputOptionType.Loop7) || inputAccessor.Type.Equals(InputOutputOptionType.Loop8))
                {
                    // The order of checks matters. A DALI device class wins even inside a lighting
                    // hub enclosure, and the hub check runs before the device class switch.
                    DeviceClass deviceClassType = _enclosureData.DeviceModelViewCollection[0].DeviceClassType;
                    if (deviceClassType.IsDeviceClassForDali())
                    {
                        return ESNDaliOutputAccessorTemplate;

                    }
                    else if (_enclosureData.EnclosureType == EnclosureType.HomeWorksQSLightingHub)
                    {
                        return QP2LightingHubOutputAccessorTemplate;
                    }

                    switch (deviceClassType)
                    {
                        case DeviceClass.QEDStu:
                        case DeviceClass.SivoiaQED:
                        case DeviceClass.M1ACS3full1:
                        case DeviceClass.GRX:
                        case DeviceClass.M1AC1:
                            {
                                // Unlike the OutputLoop branch, these classes get the regular
                                // multi-loop template here, with no link node count or product
                                // type check.
                                return ESNEcoOutputAccessorTemplate;
                            }
                        default:
                            {
                                // Any other device class gets the switch-leg template unless the
                                // enclosure is one of these four types. Those four break out and
                                // end with null.
                                if (_enclosureData.EnclosureType != EnclosureType.HWQsusmWEMB && _enclosureData.EnclosureType != EnclosureType.HomeWorksOmnJBox4 && _enclosureData.EnclosureType != EnclosureType.HWQsqusm && _enclosureData.EnclosureType != EnclosureType.HwqsQFAP)
                                {
                                    return ESNEcoSwitchLegOutputAccessorTemplate; 
                                }
                                break;
                            }
                    }
                }

                else if (inputAccessor.Type.Equals(InputOutputOptionType.LoadLinkOutput))
                {
                    // LoadLinkOutput reuses the DALI output template, the same one chosen for DALI
                    // device classes in the loop branch.
                    return ESNDaliOutputAccessorTemplate;
                }

                else if (inputAccessor.Type.Equals(InputOutputOptionType.Link))
                {
                    // Link accessors always use the PowPak template, without looking at Data.
                    return PowPakEcoOutputAccessorTemplate;
                }

                else if (inputAccessor.Type.Equals(InputOutputOptionType.CompositeDMXSwitchLegOutput))
                {
                    return DMXCompositeAccessorTemplate;
                }

                else if (inputAccessor.Type.Equals(InputOutputOptionType.Maestro))
                {
                    return WiredDimmerAccessorTemplate;
                }
                else if (inputAccessor.Type.Equals(InputOutputOptionType.MonitoredAreasOutput))
                {
                    return NetworkInterfaceAccessorTemplate;
                }
                else if (inputAccessor.Type.Equals(InputOutputOptionType.QedShade))
                {
                    return QEDShadeAccessorTemplate;
                }
                else if (inputAccessor.Type.Equals(InputOutputOptionType.SliderOutput))
                {
                    return QSSliderPropertiesAccesorTemplate;
                }
                else if (inputAccessor.Type.Equals(InputOutputOptionType.Output))
                {
                    // Data is cast to a control station here rather than an enclosure. The
                    // PowerPak template is returned only when the first device's
                    // ControlStationDeviceType is PowerPak; otherwise this branch ends with null.
                    ControlStationModelView _controlStationData = inputAccessor.Data as ControlStationModelView;
                    if (_controlStationData != null && _controlStationData.DeviceModelViewCollection.Count > 0 && _controlStationData.DeviceModelViewCollection[0].ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PowerPak)
                    {
                        return PowerPackAccessorTemplate;
                    }
                }
                else if (inputAccessor.Type.Equals(InputOutputOptionType.Input))
                {
                    // Input follows exactly the same rule as Output, so both kinds of accessor on
                    // a PowerPak station share one template.
                    ControlStationModelView _controlStationData = inputAccessor.Data as ControlStationModelView;
                    if (_controlStationData != null && _controlStationData.DeviceModelViewCollection.Count > 0 && _controlStationData.DeviceModelViewCollection[0].ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PowerPak)
                    {
                            return PowerPackAccessorTemplate;
                    }
                }

                else if (inputAccessor.Type.Equals(InputOutputOptionType.CompositeOutput))
                {
                    return CompositeOutputAccessorTemplate;
                }
                else if (inputAccessor is HVACTempSensorAccessor)
                {
                    if (inputAccessor.Type.Equals(InputOutputOptionType.HVACControllerTempSensors) || inputAccessor.Type.Equals(InputOutputOptionType.PhantomHVACZoneOutput) || inputAccessor.Type.Equals(InputOutputOptionType.PalladiomHVACControllerInput))
                        return HVACControllerAccessorTemplate;
                }
            }
            // Reached by non-accessor items, unmatched Types and branches that find no template.
            // Returning null leaves WPF to present the item without a selected template.
            return null;
        }
    }

    public partial class DeviceNameAssignment : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the default value is null and no change callback runs.
        /// The XAML inside this control binds to it to fill the device name grid.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
         DependencyProperty.Register("ItemsSource", typeof(IEnumerable),
         typeof(DeviceNameAssignment));

        /// <summary>
        /// WPF bindings call GetValue and SetValue directly rather than this wrapper, so any logic
        /// added to the accessors would be skipped when the value is set from XAML.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public DeviceNameAssignment()
        {
            // Loads the XAML part of this partial class; the bindings to ItemsSource become active
            // only after this call.
            InitializeComponent();
        }
    }

    public partial class DMXOutputLoadAssignment : UserControl
    {
        /// <summary>
        /// Each control registers its own ItemsSource owned by its own type, so the same name does
        /// not clash across the controls in this file.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
         DependencyProperty.Register("ItemsSource", typeof(IEnumerable),
         typeof(DMXOutputLoadAssignment));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// A plain string property for the header of the zone name column. It is null until the
        /// host sets it, which gives a blank header.
        /// </summary>
        public static readonly DependencyProperty ZoneNameColumnHeaderProperty =
      DependencyProperty.Register("ZoneNameColumnHeader", typeof(string),
      typeof(DMXOutputLoadAssignment));
        public string ZoneNameColumnHeader
        {
            get { return (string)GetValue(ZoneNameColumnHeaderProperty); }
            set { SetValue(ZoneNameColumnHeaderProperty, value); }
        }

        public DMXOutputLoadAssignment()
        {
            InitializeComponent();
        }
    }

    public partial class HVACControllerTempSensorsAssignment : UserControl
    {
        /// <summary>
        /// Collection for the HVAC controller temperature sensor grid. Like the others it defaults
        /// to null, so the grid shows no rows until a source is bound.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
         DependencyProperty.Register("ItemsSource", typeof(IEnumerable),
         typeof(HVACControllerTempSensorsAssignment));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public HVACControllerTempSensorsAssignment()
        {
            InitializeComponent();
        }
    }

    public partial class HVACOutputLoadAssignment : UserControl
    {
        /// <summary>
        /// Bindable collection for the HVAC output load grid, following the same pattern as the DMX
        /// control but with no header property.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
         DependencyProperty.Register("ItemsSource", typeof(IEnumerable),
         typeof(HVACOutputLoadAssignment));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public HVACOutputLoadAssignment()
        {
            InitializeComponent();
        }
    }

    public partial class HVACSeeTempKeypadAssignment : UserControl
    {
        /// <summary>
        /// Collection shown by the HVAC keypad assignment grid. It is read and written only through
        /// the dependency property system.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
         DependencyProperty.Register("ItemsSource", typeof(IEnumerable),
         typeof(HVACSeeTempKeypadAssignment));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public HVACSeeTempKeypadAssignment()
        {
            InitializeComponent();
        }
    }

    public partial class HVACTempSensorAssignment : UserControl
    {
        /// <summary>
        /// Collection for the HVAC temperature sensor grid, separate from the controller sensor
        /// control above, and registered with this type as owner.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
         DependencyProperty.Register("ItemsSource", typeof(IEnumerable),
         typeof(HVACTempSensorAssignment));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        /// <summary>
        /// Like the other constructors, it only loads the XAML and has no other setup to run.
        /// </summary>
        public HVACTempSensorAssignment()
        {
            InitializeComponent();
        }
    }
}
