/*
 * Exposes the switch-leg controllers of one enclosure device as the rows and data columns of an
 * input/output option. The constructor stores the enclosure and device, then walks
 * SwitchLegControllerModelViewCollection, which builds the row list lazily on first read from the
 * device's controllers. For ClearConnectType7a, KeySocket and DmxPortableInterface devices with
 * several controllers it keeps just one, chosen by the option type; otherwise it copies them all.
 * Each row's PropertyChanged is hooked so that a change to AssignedSwitchLeg re-announces
 * AssignedZones. InitializeInputOutputOptions picks the column list from the option type, device
 * class and enclosure type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class EnclosureSwitchLegControllerAccessor : InputOutputAccessor
    {
        #region Constants
        /// <summary>
        /// Zone limit reported by MaximumZones for PowPakEco enclosure devices; every other type
        /// reports 0.
        /// </summary>
        private const int MaxZonesSupportedOnPowPakEco = 32;
        #endregion Constants
        #region Local fields
        private ObservableCollection<SwitchLegControllerModelView> supportedSwitchLegControllerModelViewList;
        private DeviceModelViewBase enclosureDeviceModelView;
        #endregion Local fields

        #region Constructors
        /// <summary>
        /// Constructor for Enclosure SwitchLegController.
        /// </summary>
        /// <param name="enclosure">Enclosure</param>
        /// <param name="optionType">Option type</param>
        /// <param name="deviceModelView">DeviceModelView</param>
        public EnclosureSwitchLegControllerAccessor(EnclosureModelView enclosure, InputOutputOptionType optionType, DeviceModelViewBase deviceModelView) : base(optionType)
        {
            this.Data = enclosure;
            // The device must be stored before SubscribeAssignZonePropertyChange runs, since that
            // call builds the row list from enclosureDeviceModelView.
            this.enclosureDeviceModelView = deviceModelView;
            // CCO options hide the customize-column link; other types leave
            // CanShowCustomizeColumnLink untouched.
            if (this.Type.Equals(InputOutputOptionType.CCO))
            {
                this.CanShowCustomizeColumnLink = false;
            }
            this.SubscribeAssignZonePropertyChange();
        }

        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets DeviceModelView.
        /// </summary>
        public DeviceModelViewCollection DeviceModelViewCollection
        {
            // Casts Data to EnclosureModelView; the constructor always stores one.
            get { return (this.Data as EnclosureModelView).DeviceModelViewCollection; }
        }

        /// <summary>
        /// Gets maximum zone count assigned for enclosure.
        /// </summary>
        public int MaximumZones
        {
            get
            {
                // Reads the enclosure's model info, not the device passed to the constructor, to
                // decide the limit.
                if (((EnclosureModelView)this.Data).Enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PowPakEco)
                {
                    return MaxZonesSupportedOnPowPakEco;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets assinged zone count on PowPak Eco.
        /// </summary>
        public int AssignedZones
        {
            get
            {
                int assignedZoneCount = 0;
                // Counts rows with an AssociatedZone; reading the property builds the row list if
                // it does not exist yet. With three rows of which two have a zone, the result is
                // 2.
                foreach (SwitchLegControllerModelView zone in this.SwitchLegControllerModelViewCollection)
                {
                    if (zone.AssociatedZone != null)
                    {
                        assignedZoneCount++;
                    }
                }

                return assignedZoneCount;
            }
        }

        /// <summary>
        /// Gets collection of SwitchLegControllerModelView.
        /// </summary>
        public ObservableCollection<SwitchLegControllerModelView> SwitchLegControllerModelViewCollection
        {
            get
            {
                // Built once; later changes to the device's own collection are not copied into
                // this list.
                if (this.supportedSwitchLegControllerModelViewList == null)
                {
                    this.InitializeSupportedSwitchLegControllerList();
                }

                return this.supportedSwitchLegControllerModelViewList;
            }
        }

        /// <summary>
        /// Gets or sets data.
        /// </summary>
        public override object Data { get; protected set; }

        #endregion Properties
        /// <summary>
        /// A method used to configure InputOutputAccessor.
        /// </summary>
        protected override void InitializeInputOutputOptions()
        {
            // Options are appended to the existing list, which is created here on first use.
            if (dataOptions == null)
            {
                dataOptions = new List<DeviceDataOptions>();
            }

            EnclosureModelView enclosureModelView = (EnclosureModelView)this.Data;

            // Relay and Link options get zone, fixture, voltage, fixture quantity and total
            // wattage, then the wattage columns for the product type, and stop here.
            if (this.Type.Equals(InputOutputOptionType.Relay) || this.Type.Equals(InputOutputOptionType.Link))
            {
                this.dataOptions.Add(DeviceDataOptions.ZoneNumber);
                this.dataOptions.Add(DeviceDataOptions.Fixture);
                this.dataOptions.Add(DeviceDataOptions.Voltage);
                this.dataOptions.Add(DeviceDataOptions.FixtureQty);
                this.dataOptions.Add(DeviceDataOptions.TotalWattage);
                // Product types for which IsQuantumOrStandAloneOrMyRoomProduct is true show lamp
                // quantity and lamp wattage in place of a single wattage column.
                if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    this.dataOptions.Add(DeviceDataOptions.Wattage);
                }
                else
                {
                    this.dataOptions.Add(DeviceDataOptions.LampQuantity);
                    this.dataOptions.Add(DeviceDataOptions.LampWattage);
                }
                return;
            }
            if (this.Type.Equals(InputOutputOptionType.Output))
            {
                // The device-level test comes first: a device class with an output option, or a
                // DmxPortableInterface device, gets the full output column set with Interface and
                // InterfaceQuantity placed before the wattage columns.
                if (enclosureDeviceModelView.DeviceClassType.HasOutputOption() || enclosureDeviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DmxPortableInterface)
                {
                    this.dataOptions.Add(DeviceDataOptions.ZoneNumber);
                    this.dataOptions.Add(DeviceDataOptions.Fixture);
                    this.dataOptions.Add(DeviceDataOptions.LoadType);
                    this.dataOptions.Add(DeviceDataOptions.FixtureQty);
                    this.dataOptions.Add(DeviceDataOptions.Voltage);
                    this.dataOptions.Add(DeviceDataOptions.Interface);
                    this.dataOptions.Add(DeviceDataOptions.InterfaceQuantity);
                    this.dataOptions.Add(DeviceDataOptions.TotalWattage);
                    this.dataOptions.Add(DeviceDataOptions.Emergency);

                    if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                    {
                        this.dataOptions.Add(DeviceDataOptions.Wattage);
                    }
                    else
                    {
                        this.dataOptions.Add(DeviceDataOptions.LampQuantity);
                        this.dataOptions.Add(DeviceDataOptions.LampWattage);
                    }

                    return;
                }
            }
            // Output options whose device failed the test above fall back to the enclosure type;
            // any other option type, such as CCO, ends with no columns added.
            if (enclosureModelView != null)
            {
                if (this.Type.Equals(InputOutputOptionType.Output))
                {
                    // Capeos, HollaTag164, HollaTag30, DmxPortableInterface enclosures and those
                    // for which IsClearConnectTypeXDevice is true get the same columns, except
                    // that Interface and InterfaceQuantity come after the wattage columns.
                    if (enclosureModelView.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Capeos || enclosureModelView.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.HollaTag164 || enclosureModelView.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.HollaTag30 || enclosureModelView.ModelInfo.IsClearConnectTypeXDevice() || enclosureModelView.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DmxPortableInterface)
                    {
                        this.dataOptions.Add(DeviceDataOptions.ZoneNumber);
                        this.dataOptions.Add(DeviceDataOptions.Fixture);
                        this.dataOptions.Add(DeviceDataOptions.LoadType);
                        this.dataOptions.Add(DeviceDataOptions.FixtureQty);
                        this.dataOptions.Add(DeviceDataOptions.Voltage);
                        this.dataOptions.Add(DeviceDataOptions.TotalWattage);
                        this.dataOptions.Add(DeviceDataOptions.Emergency);

                        if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                        {
                            this.dataOptions.Add(DeviceDataOptions.Wattage);
                        }
                        else
                        {
                            this.dataOptions.Add(DeviceDataOptions.LampQuantity);
                            this.dataOptions.Add(DeviceDataOptions.LampWattage);
                        }
                        this.dataOptions.Add(DeviceDataOptions.Interface);
                        this.dataOptions.Add(DeviceDataOptions.InterfaceQuantity);
                    }
                }
            }
        }

        #region Private Methods

        /// <summary>
        /// Method to subscribe AssignZone property changed.
        /// </summary>
        private void SubscribeAssignZonePropertyChange()
        {
            // Only the rows present now are hooked; reading the collection here is what first
            // builds it.
            foreach (SwitchLegControllerModelView switchLegControllerModelView in this.SwitchLegControllerModelViewCollection)
            {
                switchLegControllerModelView.PropertyChanged += this.SwitchLegController_PropertyChanged;
            }
        }

        /// <summary>
        /// Initialize the dynamic collection of SwitchLegControllerModelView.
        /// </summary>
        private void InitializeSupportedSwitchLegControllerList()
        {
            SwitchLegControllerModelView custSwitchLegController = null;

            // With a single controller, or none, the device's list is copied as is and no choice
            // is made.
            if (enclosureDeviceModelView.SwitchLegControllerModelViewCollection.Count > 1)
            {
                // These three device types carry several controllers but show one row per option,
                // with CustomIndex set to 1 on the chosen row. If GetSwitchLegControllerModelView
                // returns null, the list stays empty.
                if (enclosureDeviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ClearConnectType7a || enclosureDeviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.KeySocket || enclosureDeviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DmxPortableInterface)
                {
                    this.supportedSwitchLegControllerModelViewList = new ObservableCollection<SwitchLegControllerModelView>();
                    custSwitchLegController = this.GetSwitchLegControllerModelView();
                    if (custSwitchLegController != null)
                    {
                        custSwitchLegController.CustomIndex = 1;
                        this.supportedSwitchLegControllerModelViewList.Add(custSwitchLegController);
                    }
                }
                else
                {
                    this.supportedSwitchLegControllerModelViewList = new ObservableCollection<SwitchLegControllerModelView>(enclosureDeviceModelView.SwitchLegControllerModelViewCollection);
                }
            }
            else
            {
                this.supportedSwitchLegControllerModelViewList = new ObservableCollection<SwitchLegControllerModelView>(enclosureDeviceModelView.SwitchLegControllerModelViewCollection);
            }
        }

        /// <summary>
        /// Method to get SwitchLegController.
        /// </summary>
        /// <returns>SwitchLegControllerModelView</returns>
        private SwitchLegControllerModelView GetSwitchLegControllerModelView()
        {
            SwitchLegControllerModelView custSwitchLegController = null;
            // The choice rests on the first controllable load type of the first controller; the
            // caller only gets here with at least two controllers, so index 1 exists.
            SwitchLegControllerModelView switchLegControllerOne = enclosureDeviceModelView.SwitchLegControllerModelViewCollection[0];
            bool isCCOType = LoadTypeExtensionMethods.IsCCOLoadType(switchLegControllerOne.SwitchLegControllerInfo.ControllableLoadTypeList[0]);
            bool isTypeSwitch = LoadTypeExtensionMethods.IsLoadTypeSwitched(switchLegControllerOne.SwitchLegControllerInfo.ControllableLoadTypeList[0]);

            // Example: for a CCO option whose first controller has a CCO load type, controller 0
            // is returned; otherwise controller 1. Relay makes the same test with a switched load
            // type.
            if (this.Type.Equals(InputOutputOptionType.CCO))
            {
                if (isCCOType)
                {
                    custSwitchLegController = switchLegControllerOne;
                }
                else
                {
                    custSwitchLegController = enclosureDeviceModelView.SwitchLegControllerModelViewCollection[1];
                }
            }
            else if (this.Type.Equals(InputOutputOptionType.Relay))
            {
                if (isTypeSwitch)
                {
                    custSwitchLegController = switchLegControllerOne;
                }
                else
                {
                    custSwitchLegController = enclosureDeviceModelView.SwitchLegControllerModelViewCollection[1];
                }
            }

            // Any option type other than CCO or Relay returns null.
            return custSwitchLegController;
        }

        /// <summary>
        /// Method to handle SwitchLegController Property change.
        /// </summary>
        private void SwitchLegController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // AssignedZones is computed on each read, so it is re-announced whenever a row's
            // AssignedSwitchLeg changes.
            if (e.PropertyName == "AssignedSwitchLeg")
            {
                this.OnPropertyChanged("AssignedZones");
            }
        }
        #endregion Private Methods
    }
}
