/*
 * Describes the switch leg outputs of one product model: fixed limits are read once when the
 * object is built, and other lists are fetched from the product database on first use through
 * named queries keyed by this object's Id. CreateNew is the only way to build one, and it runs
 * InitializeFromDatabase before any lazy list can be read, because every query depends on the Id
 * set there. The load-type lists drive the Is...SwitchLegController checks and the merged
 * device-and-interface list. The power lookup entries, filtered by voltage, unit, load type,
 * breaker size or ballast, answer the maximum, minimum, power-draw and driver-count questions.
 * Cached lists live as long as the object does; only VoltageWithWattages is queried again on every
 * read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
  /// <summary>This class encapsulates the switch leg controller info object.</summary>
  public class SwitchLegControllerInfo : ModelInfoComponentObjectBase
  {
    #region Member Variables
    // lazy fetched
    private ReferenceLazyLoadList<uint, ModelInfoObjectType, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> compatibleLoadInterfaceList;
    /// <summary>
    /// Set once in InitializeFromDatabase and never changed after that, like the other plain uint
    /// fields below.
    /// </summary>
    private uint componentNumberOfFirstSwitchLegController;
    /// <summary>
    /// Null until ControllableLoadTypeList is first read. After that it stays cached even when the
    /// query returned no rows.
    /// </summary>
    private List<LoadType> controllableLoadTypeList;
    /// <summary>
    /// Built once from the device list and the interface lists. It keeps the sort order that
    /// applied on that first read.
    /// </summary>
    private List<LoadType> controllableLoadTypeListOfDeviceAndInterface;
    private uint maximumPower;           // Max power EcoSystem or Max lamps DALI switch leg controller can drive
    private uint maximumPowerWithOneFinBroken;
    private uint maximumPowerWithTwoFinsBroken;
    private uint minimumLoad;
    private uint numberOfSwitchLegControllers;
    private uint outputNumberOfFirstSwitchLegController;
    private uint powerDraw;
    private List<VoltageTypes> voltageTypeList;

    /// <summary>
    /// Filled by PowerLookupInfos on first use. It is reloaded whenever it is null or empty.
    /// </summary>
    private ReferenceLazyLoadList<uint, ModelInfoObjectType, Belridor.Gulliver.InfoObjects.ModelInfo.PowerLookupInfo> powerLookupInfos;
    /// <summary>
    /// Replaced with a new dictionary on every read of VoltageWithWattages, so it never holds more
    /// than the most recent query's result.
    /// </summary>
    private Dictionary<VoltageTypes, SwitchLegControllerInfo.MaxWattageCapacity> voltageWithWattages;
    private bool isOptional;
    #endregion member variables

    #region Constructors
    /// <summary>
    /// Private, so instances come only from CreateNew. The base call tags the object with its model
    /// info object type.
    /// </summary>
    private SwitchLegControllerInfo() : base(ModelInfoObjectType.SwitchLegControllerInfo)
    {
    }
    #endregion Constructors

    #region Properties

    /// <summary>Gets the connections a Controllable Load Types of device and interface.</summary>
    /// <returns>The connections a Controllable Load Types of device and interface.</returns>
    public ReadOnlyCollection<LoadType> ControllableLoadTypeListOfDeviceAndInterface
    {
      get
      {
        // The result is computed only on the first read. Later reads return the cached list, even
        // if the display language changed since then.
        if (this.controllableLoadTypeListOfDeviceAndInterface == null)
        {
          this.controllableLoadTypeListOfDeviceAndInterface = new List<LoadType>();
          // Add controllable LoadTypes of device.
          this.controllableLoadTypeListOfDeviceAndInterface = this.ControllableLoadTypeList.ToList();
          // Sort based on localized values
          this.controllableLoadTypeListOfDeviceAndInterface = this.controllableLoadTypeListOfDeviceAndInterface.Cast<LoadType>().OrderBy(e => e.GetValueString(TextFlavor.Long)).ToList();

          // Reading CompatibleLoadInterfaceList here runs its query on first use. With no
          // compatible interfaces, only the sorted device types are kept.
          if (this.CompatibleLoadInterfaceList.Count > 0)
          {
            List<LoadType> controllableLoadTypesOfSupportedInterfaces = new List<LoadType>();

            // Add controllable LoadTypes of interface.
            controllableLoadTypesOfSupportedInterfaces = this.ControllableLoadTypesOfSupportedInterfaces().ToList();
            // Sort based on localized values
            controllableLoadTypesOfSupportedInterfaces = controllableLoadTypesOfSupportedInterfaces.Cast<LoadType>().OrderBy(e => e.GetValueString(TextFlavor.Long)).ToList();

            // Union keeps the sorted device types first and then appends interface types that are
            // not already present. The combined list is not re-sorted. For example, device [A, C]
            // and interface [B, C] give [A, C, B].
            this.controllableLoadTypeListOfDeviceAndInterface = this.controllableLoadTypeListOfDeviceAndInterface.Union(controllableLoadTypesOfSupportedInterfaces).ToList();
          }
        }

        // For a List, AsReadOnly wraps the cached list instead of copying it, so every caller sees
        // the same cached contents.
        return this.controllableLoadTypeListOfDeviceAndInterface.AsReadOnly();
      }
    }

    /// <summary>Gets the ModelInfo objects that can be interfaced with this switch leg controller.</summary>
    /// <returns>The ModelInfo objects that can be interfaced with this switch leg controller.</returns>
    public ReferenceLazyLoadReadOnlyCollection<uint, ModelInfoObjectType, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> CompatibleLoadInterfaceList
    {
      get
      {
        if (this.compatibleLoadInterfaceList == null)
        {
          this.compatibleLoadInterfaceList = new ReferenceLazyLoadList<uint, ModelInfoObjectType, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>();
          // The provider is disposed at the end of the using block, after all rows have been read.
          using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_SlcComatibleLoadInterfaces", true))
          {            
            provider.Add("@SwitchLegControllerInfoID", this.Id);

            IBelridorDataReader reader = provider.ExecuteReader();
            while (reader.Read())
            {
              uint modelInfoId = reader.GetNotNullUInt32("ModelInfoID");
              // Only the id and the fetch delegate are stored. The ModelInfo itself is loaded when
              // a caller first reads Value on that entry.
              this.compatibleLoadInterfaceList.Add(modelInfoId, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch);
            }
          }
        }

        return this.compatibleLoadInterfaceList.AsReadOnly();
      }
    }

    /// <summary>Gets the component number of first switch leg controller.</summary>
    /// <returns>The component number of first switch leg controller.</returns>
    public uint ComponentNumberOfFirstSwitchLegController
    {
      get { return this.componentNumberOfFirstSwitchLegController; }
    }

    /// <summary>Gets the controllable load types.</summary>
    /// <returns>The controllable load types.</returns>
    public ReadOnlyCollection<LoadType> ControllableLoadTypeList
    {
      get
      {
        if (this.controllableLoadTypeList == null)
        {
          this.controllableLoadTypeList = new List<LoadType>();
          // Lists the load types this switch leg controller drives directly, as opposed to through
          // an interface.
          using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_SlcControllableLoadTypes", true))
          {
            provider.Add("@SwitchLegControllerInfoID", this.Id);

            IBelridorDataReader reader = provider.ExecuteReader();
            while (reader.Read())
            {
              var loadType = (LoadType)reader.GetNotNullUInt32("LoadTypeID");
              // Load types that the current product does not offer are dropped, so the same
              // database row can give different lists in different products.
              if (ProductInfo.Instance.LoadTypes.Contains(loadType))
              {
                this.controllableLoadTypeList.Add(loadType);
              }
            }
          }
        }

        return this.controllableLoadTypeList.AsReadOnly();
      }
    }

    /// <summary>Gets a value indicating whether this switch leg controller is a DALI emergency switch leg controller.</summary>
    /// <returns>True if this switch leg controller is a DALI emergency switch leg controller, False if it is not.</returns>
    public bool IsDaliEmergencySwitchLegController
    {
      get
      {
        // Any one of the three load types is enough. Like every check below, this triggers the
        // load-type query on first use.
        return this.ControllableLoadTypeList.Contains(LoadType.DaliEmergency) || this.ControllableLoadTypeList.Contains(LoadType.AdvancedDiva) || this.ControllableLoadTypeList.Contains(LoadType.EcoSystemAdvancedDiva);
      }
    }

    /// <summary>Gets a value indicating whether this switch leg controller is a fan switch leg controller.</summary>
    /// <returns>True if this switch leg controller is a fan switch leg controller, False if it is not.</returns>
    public bool IsFanSwitchLegController
    {
      get
      {
        return this.ControllableLoadTypeList.Contains(LoadType.Fan0To1 ) || this.ControllableLoadTypeList.Contains(LoadType.BACnetFan);
      }
    }

    /// <summary>Gets a value indicating whether this switch leg controller is an EcoSystem switch leg controller.</summary>
    /// <returns>True if this switch leg controller is an EcoSystem switch leg controller, False if it is not.</returns>
    public bool IsEcosystemSwitchLegController
    {
      get
      {
        // True as soon as any controllable load type reports itself as EcoSystem.
        foreach (LoadType loadType in this.ControllableLoadTypeList) {
          if (loadType.IsEcoSystem()) { return true; }
        }
        return false;
      }
    }

    /// <summary>Gets a value indicating whether this switch leg controller is a triac switch leg controller.</summary>
    /// <returns>True if this switch leg controller is a triac switch leg controller, False if it is not.</returns>
    public bool IsTriacSwitchLegController
    {
      // True when any load type is not EcoSystem. A controller with both kinds of load type is
      // therefore both triac and EcoSystem, and an empty list makes both checks false.
      get
      {
        // sometime there is no load type defined and it return false
        foreach(LoadType loadType in this.ControllableLoadTypeList)
        {
          //if its not one of these its triac
          if (!loadType.IsEcoSystem()) { return true; }
        }
        return false;
      }
    }

    /// <summary>Gets a value indicating whether this switch leg controller is a DALI switch leg controller.</summary>
    /// <returns>True if this switch leg controller is a DALI switch leg controller, False if it is not.</returns>
    public bool IsDaliSwitchLegController
    {
      get
      {
        // True as soon as any controllable load type reports itself as DALI.
        foreach (LoadType loadType in this.ControllableLoadTypeList) {
          if (loadType.IsDALI()) { return true; }
        }
        return false;
      }
    }

    /// <summary>Gets the maximum power.</summary>
    /// <returns>The maximum power.</returns>
    public uint MaximumPower
    {
      get { return this.maximumPower; }
    }

    /// <summary>Gets the maximum power with one fin broken.</summary>
    /// <returns>The maximum power with one fin broken.</returns>
    public uint MaximumPowerWithOneFinBroken
    {
      get { return this.maximumPowerWithOneFinBroken; }
    }

    /// <summary>Gets the maximum power with two fins broken.</summary>
    /// <returns>The maximum power with two fins broken.</returns>
    public uint MaximumPowerWithTwoFinsBroken
    {
      get { return this.maximumPowerWithTwoFinsBroken; }
    }

    /// <summary>Gets the minimum load.</summary>
    /// <returns>The minimum load.</returns>
    public uint MinimumLoad
    {
      get { return this.minimumLoad; }
    }

    /// <summary>Gets the number of switch leg controllers.</summary>
    /// <returns>The number of switch leg controllers.</returns>
    public uint NumberOfSwitchLegControllers
    {
      get { return this.numberOfSwitchLegControllers; }
    }

    /// <summary>Gets the output number of first switch leg controller.</summary>
    /// <returns>The output number of first switch leg controller.</returns>
    public uint OutputNumberOfFirstSwitchLegController
    {
      get { return this.outputNumberOfFirstSwitchLegController; }
    }

    /// <summary>Gets the power draw.</summary>
    /// <returns>The power draw.</returns>
    public uint PowerDraw
    {
      get { return this.powerDraw; }
    }

    /// <summary>Gets the most scenes the switch leg holds (ModelInfo.GetLinkLoad sums them).</summary>
    public uint MaxScenesNumber { get; private set; }

    /// <summary>Gets a value indicating whether this switch leg controller is a channel switch leg controller.</summary>
    /// <returns>True if this switch leg controller is a channel switch leg controller, False if not.</returns>
    public bool IsChannelSwitchLegController
    {
      get
      {
        // Any of Warm, Cool or Graphic marks the output as a channel output.
        return this.ControllableLoadTypeList.Contains(LoadType.Warm) || this.ControllableLoadTypeList.Contains(LoadType.Cool) || this.ControllableLoadTypeList.Contains(LoadType.Graphic);
      }
    }

    /// <summary>Returns true if this Switch leg controller can control shades.</summary>
    public bool IsShadeSwitchLegController
    {
      get
      {
		  // VenetianBlind counts as a shade here, while IsVenetianBlindSwitchLegController checks
		  // two other load types instead.
		  return (this.ControllableLoadTypeList.Contains(LoadType.Shade)
			|| this.ControllableLoadTypeList.Contains(LoadType.ClosedLoopRollerShade)
			|| this.ControllableLoadTypeList.Contains(LoadType.VenetianBlind));
      }
    }

    /// <summary>Returns true if this switch leg controller can control venetian blinds.</summary>
    public bool IsVenetianBlindSwitchLegController
    {
      get
      {
        return (this.ControllableLoadTypeList.Contains(LoadType.HunterDouglasProfile) 
          || this.ControllableLoadTypeList.Contains(LoadType.AdvancedMechoShade));
      }
    }

    /// <summary>Returns true if this switch leg controller can control motors.</summary>
    public bool IsMotorSwitchLegController
    {
      get
      {
        bool retVal = false;
        // Without the Motor load type the result is always false, whatever the product type.
        if (this.ControllableLoadTypeList.Contains(LoadType.Motor))
        {
          // The answer depends on the configured product, so the same model can return different
          // results when run under different product types.
          switch (GulliverConfiguration.Instance.ProductType)
          {
            case ProductType.QSX:
            case ProductType.QuantumResi:
              retVal = true;
              break;
            case ProductType.RA2:
            case ProductType.Homelumi:
            case ProductType.Maestro:
            case ProductType.TempraDesign:
              // For these products, Motor alone is not enough: the model's enclosure device must
              // also be of the motor class or have the MotorRpm secondary type. A null enclosure
              // gives false.
              EnclosureDeviceInfo enclosureDeviceInfo = this.ModelInfo.EnclosureDeviceInfo;
              if ((enclosureDeviceInfo != null) && ((enclosureDeviceInfo.DeviceClassType == DeviceClassTypes.Motor) ||
                 (enclosureDeviceInfo.EnclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.MotorRpm)))
              {
                retVal = true;
              }
              break;
            // Any product type not listed above never reports motor control.
            default:
              retVal = false;
              break;
          }
        }
        return retVal;
      }
    }

    /// <summary>Gets the voltage type.</summary>
    /// <returns>The voltage type.</returns>
    public ReadOnlyCollection<VoltageTypes> VoltageTypeList
    {
      get
      {
        // Unlike the load-type cache, an empty result is not kept, so a controller with no voltage
        // rows queries the database on every read.
        if (this.voltageTypeList == null || this.voltageTypeList.Count <= 0)
        {
          this.voltageTypeList = new List<VoltageTypes>();
          using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_SlcVoltageTypes", true))
          {
            provider.Add("@SwitchLegControllerInfoID", this.Id);

            IBelridorDataReader reader = provider.ExecuteReader();
            while (reader.Read())
            {
              // The numeric VoltageTypeID column is cast straight to the enum without checking it.
              this.voltageTypeList.Add((VoltageTypes)reader.GetNotNullUInt32("VoltageTypeID"));
            }
          }
        }

        return this.voltageTypeList.AsReadOnly();
      }
    }

    /// <summary>Gets the compatible power lookup infos.</summary>
    /// <returns>The compatible power lookup infos.</returns>
    public ReferenceLazyLoadReadOnlyCollection<uint, ModelInfoObjectType, PowerLookupInfo> PowerLookupInfos
    {
      get
      {
        // As with voltages, an empty list is treated as not loaded. Every power lookup method
        // below reaches the database again whenever this controller has no lookup rows.
        if (this.powerLookupInfos == null || this.powerLookupInfos.Count <= 0)
        {
          this.powerLookupInfos = new ReferenceLazyLoadList<uint, ModelInfoObjectType, PowerLookupInfo>();
          using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_SLCPowerLookupInfos", true))
          {
            provider.Add("@SwitchLegControllerInfoID", this.Id);

            IBelridorDataReader reader = provider.ExecuteReader();
            while (reader.Read())
            {
              // Each entry is built from the current reader row, so the query's row order becomes
              // the search order used by the first-match methods below.
              this.powerLookupInfos.Add(PowerLookupInfo.CreateNew(reader));
            }
          }
        }

        return this.powerLookupInfos.AsReadOnly();
      }
    }

    /// <summary>Gets the maximum wattage capacities by voltage type.</summary>
    /// <returns>The maximum wattage capacities by voltage type.</returns>
    public Dictionary<VoltageTypes, SwitchLegControllerInfo.MaxWattageCapacity> VoltageWithWattages
    {
      get
      {
        // A new dictionary is created on every read, so each access runs the query again, and any
        // changes a caller makes to a previously returned dictionary are lost.
        this.voltageWithWattages = new Dictionary<VoltageTypes, SwitchLegControllerInfo.MaxWattageCapacity>();
        this.PopulateVoltageWithWattages();
        return this.voltageWithWattages;
      }
    }
    #endregion Properties

    #region Public Methods

    /// <summary>Gets the component type.</summary>
    /// <returns>The component type.</returns>
    public override ComponentType ComponentType
    {
      get { return Belridor.Gulliver.InfoObjects.ModelInfo.ComponentType.SwitchLegController; }
    }
    /// <summary>
    /// The private setter is never used here; InitializeFromDatabase writes the backing field
    /// directly.
    /// </summary>
    public bool IsOptional { get => isOptional; private set => isOptional = value; }
    #endregion Public Methods
    #region Allow Protected Methods

    /// <summary>Populates the member variables to speed of getting all PowerLookupInfos along with its associated Voltages and power info.</summary>
    private void PopulateVoltageWithWattages()
    {
      // Must only run after VoltageWithWattages has assigned a fresh dictionary, because rows are
      // added to that field without checking it for null.
      using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_SlcForWattageAndVoltageMap", true))
      {
        provider.Add("@SwitchLegControllerInfoID", this.Id);
        //Note: we assume the MaxPower values with 1 or 2 fins broken are always positive or 0.   
        IBelridorDataReader reader = provider.ExecuteReader();
        while (reader.Read())
        {
          // Here the voltage id is read as a signed Int32, whereas VoltageTypeList reads it as
          // UInt32.
          VoltageTypes voltageType = (VoltageTypes)reader.GetNotNullInt32("VoltageTypeID");
          MaxWattageCapacity maxWattageCapacity = new MaxWattageCapacity()
          {
            MaxPower = reader.GetNotNullUInt32("MaximumPower"),
            MaxPowerWithOneFinsBroken = reader.GetNotNullUInt32("MaximumPowerWithOneFinBroken"),
            MaxPowerWithTwoFinsBroken = reader.GetNotNullUInt32("MaximumPowerWithTwoFinsBroken")
          };
          // When the query returns several rows for the same voltage, only the first row's
          // wattages are kept.
          if (this.voltageWithWattages.ContainsKey(voltageType) == false)
          {
            this.voltageWithWattages.Add(voltageType, maxWattageCapacity);
          }
        }
      }
    }
    #endregion Allow Protected Methods
    #region ControllableLoadTypes

    /// <summary>Gets the power lookup infos from voltage group.</summary>
    /// <param name="voltage">The voltageGroup.</param>
    /// <returns>The compatible power lookup infos from voltage group.</returns>
    private IEnumerable<PowerLookupInfo> GetCompatiblePowerLookupInfosFromVoltageGroup(VoltageTypes voltage)
    {
      // The Where is deferred. PowerLookupInfos is read when this method is called, but the
      // filtering only happens when the caller enumerates the result.
      return this.PowerLookupInfos.Where(powerLookupInfo => powerLookupInfo.VoltageTypes == voltage);
    }

    #region LoadType Methods

    /// <summary>
    /// Gets ComponentNumber from channel number
    /// </summary>
    /// <param name="channelNumber"></param>
    /// <returns></returns>
    public ushort GetComponentNumberForChannelNumber(ushort channelNumber)
    {
      // Keyed by the owning model's Id, not this switch leg controller's Id. The Int32 scalar
      // result is cast to ushort.
      using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ComponentNumForChannelNum", true))
      {
        provider.Add("@ModelInfoID", this.ModelInfo.Id);
        provider.Add("@ChannelNumber", channelNumber);
        return (ushort)provider.ExecuteInt32Scalar();
      }
    }

    /// <summary>Gets the maximum amount of power by voltage.</summary>
    /// <param name="voltageType">The voltage type.</param>
    /// <returns>The amount of maximum power in watts.</returns>
    public double? GetMaximumPower(VoltageTypes voltageType, PowerUnitType powerUnitType, int numberOfFinsBroken)
    {
      // Passes checkBreakerSize as false, so entries of every breaker size compete for the
      // maximum.
      return this.GetMaximumPower(voltageType, powerUnitType, numberOfFinsBroken, BreakerSizeTypes.None, false);
    }

    /// <summary>Gets the maximum amount of power by voltage.</summary>
    /// <param name="voltageType">The voltage type.</param>
    /// <param name="powerUnitType"> The power unit type </param>
    /// <param name="numberOfFinsBroken">The number of fins broken.</param>
    /// <param name="breakerSizeType">The breaker size type</param>
    /// <returns>The amount of maximum power in watts.</returns>
    public double? GetMaximumPower(VoltageTypes voltageType, PowerUnitType powerUnitType, int numberOfFinsBroken, BreakerSizeTypes breakerSizeType)
    {
      // Passes checkBreakerSize as true, so only entries matching this breaker size, or entries
      // with no breaker size, compete.
      return this.GetMaximumPower(voltageType, powerUnitType, numberOfFinsBroken, breakerSizeType, true);
    }

    /// <summary>Gets the maximum amount of power by voltage.</summary>
    /// <param name="voltageType">The voltage type.</param>
    /// <param name="powerUnitType"> The power unit type </param>
    /// <param name="numberOfFinsBroken">The number of fins broken.</param>
    /// <param name="breakerSizeTypes">The breaker size type</param>
    /// <param name="checkBreakerSize">The bool to check against breaker size</param>
    /// <returns>The amount of maximum power in watts.</returns>
    private double? GetMaximumPower(VoltageTypes voltageType, PowerUnitType powerUnitType, int numberOfFinsBroken,
      BreakerSizeTypes breakerSizeTypes, bool checkBreakerSize)
    {
      PowerLookupInfo powerInfo = null;
      double? maxPower = null;
      // Unlike the load-type overloads, this one looks at every load type for the voltage and
      // returns the largest limit, not the first match.
      foreach (PowerLookupInfo powerLookupInfo in this.GetCompatiblePowerLookupInfosFromVoltageGroup(voltageType))
      {
        if (powerLookupInfo.PowerUnitType == powerUnitType)
        {
          BreakerSizeTypes breakerSizeType = powerLookupInfo.BreakerSizeTypes;
          // An entry with BreakerSizeTypes.None matches any requested size. For example, a request
          // for size X accepts entries marked None or X and skips entries marked Y.
          if (checkBreakerSize == false || breakerSizeType == BreakerSizeTypes.None || breakerSizeType == breakerSizeTypes)
          {
            powerInfo = powerLookupInfo;
            // For a fin count other than 0, 1 or 2 this returns null, so the whole method returns
            // null.
            double? currentLoad = this.GetMaximumPower(powerInfo, numberOfFinsBroken);
            if (currentLoad != null)
            {
              // Keeps the largest value seen so far. For entries of 600 and 1000 the result is
              // 1000.
              if (maxPower == null || currentLoad > maxPower)
              {
                maxPower = currentLoad;
              }
            }
            // A value of -1 overrides everything: even if a larger value was found earlier, the
            // result becomes -1 and the scan stops. A null currentLoad never equals -1.
            if (currentLoad == -1)
            {
              maxPower = -1; //for fixedship, we only have max power -1, so once its found, we exit.
              break;
            }
          }
        }
      }

      return maxPower;
    }

    /// <summary>
    /// Chooses the column for the fin count. A null entry or a fin count outside 0 to 2 gives null,
    /// which callers pass on as no limit found.
    /// </summary>
    private double? GetMaximumPower(PowerLookupInfo powerLookupInfo, int numberOfFinsBroken)
    {
      double? power = null;
      if (powerLookupInfo != null)
      {
        switch (numberOfFinsBroken)
        {
          case 0:
            power = powerLookupInfo.MaximumPower;
            break;
          case 1:
            power = powerLookupInfo.MaximumPowerOneFinBroken;
            break;
          case 2:
            power = powerLookupInfo.MaximumPowerTwoFinsBroken;
            break;
        }
      }

      return power;
    }

    /// <summary>Gets the maximum amount of power by voltage group and load type.</summary>
    /// <param name="voltageType">The voltage type.</param>
    /// <param name="loadType">The load type.</param>
    /// <param name="powerUnitType"> The power unit type </param>
    /// <param name="numberOfFinsBroken">The number of fins broken.</param>
    /// <returns>The amount of maximum power in watts.</returns>
    public double? GetMaximumPower(VoltageTypes voltageType, LoadType loadType, PowerUnitType powerUnitType, int numberOfFinsBroken)
    {
      PowerLookupInfo powerInfo = null;
      foreach (PowerLookupInfo powerLookupInfo in this.GetCompatiblePowerLookupInfosFromVoltageGroup(voltageType))
      {
        // The first entry matching both the load type and the unit wins, so the order of the
        // lookup rows decides the result when several entries match.
        if (powerLookupInfo.LoadType == loadType && powerLookupInfo.PowerUnitType == powerUnitType)
        {
          powerInfo = powerLookupInfo;
          break;
        }
      }

      return this.GetMaximumPower(powerInfo, numberOfFinsBroken);
    }

    /// <summary>Gets the maximum amount of power by voltage group and load type.</summary>
    /// <param name="voltageType">The voltage type.</param>
    /// <param name="loadType">The load type.</param>
    /// <param name="powerUnitType"> The power unit type </param>
    /// <param name="breakerSizeType"> The breaker size type </param>
    /// <param name="numberOfFinsBroken">The number of fins broken.</param>
    /// <returns>The amount of maximum power in watts.</returns>
    public double? GetMaximumPower(VoltageTypes voltageType, LoadType loadType, PowerUnitType powerUnitType, int numberOfFinsBroken, BreakerSizeTypes breakerSizeType)
    {
      PowerLookupInfo powerInfo = null;
      foreach (PowerLookupInfo powerLookupInfo in this.GetCompatiblePowerLookupInfosFromVoltageGroup(voltageType))
      {
        BreakerSizeTypes bstype = powerLookupInfo.BreakerSizeTypes;
        // Breaker sizes are matched the same way as in the private overload: None matches any
        // request. The first entry that passes is used.
        if (powerLookupInfo.LoadType == loadType && powerLookupInfo.PowerUnitType == powerUnitType && (bstype == BreakerSizeTypes.None || bstype == breakerSizeType))
        {
          powerInfo = powerLookupInfo;
          break;
        }
      }
      return this.GetMaximumPower(powerInfo, numberOfFinsBroken);
    }

    /// <summary>
    /// Ballast equality uses ==, so passing null selects only entries whose CompatibleBallastInfo
    /// is null. The first match in row order is returned.
    /// </summary>
    private PowerLookupInfo GetCompatiblePowerLookUpInfo(VoltageTypes voltageType, LoadType loadType, PowerUnitType powerUnitType, ModelInfo ballastInfo)
    {
      PowerLookupInfo powerInfo = null;
      foreach (PowerLookupInfo powerLookupInfo in this.GetCompatiblePowerLookupInfosFromVoltageGroup(voltageType))
      {
        if (powerLookupInfo.LoadType == loadType && powerLookupInfo.PowerUnitType == powerUnitType && powerLookupInfo.CompatibleBallastInfo == ballastInfo)
        {
          powerInfo = powerLookupInfo;
          break;
        }
      }
      return powerInfo;
    }

    /// <summary>Gets the minimum amount of power by voltage group and load type.</summary>
    /// <param name="voltageType">The voltage type.</param>
    /// <param name="loadType">The load type.</param>
    /// <param name="powerUnitType"> The power unit type </param>
    /// <returns>The amount of minimum power in watts.</returns>
    public double? GetMinimumPower(VoltageTypes voltageType, LoadType loadType, PowerUnitType powerUnitType)
    {
      // Passes a null ballast, so entries tied to a specific ballast are never used here.
      PowerLookupInfo powerInfo = this.GetCompatiblePowerLookUpInfo(voltageType, loadType, powerUnitType, null);

      return powerInfo != null ? (double?)powerInfo.MinimumPower : null;
    }

    /// <summary>Gets the minimum amount of power by voltage group and load type.</summary>
    /// <param name="voltageType">The voltage type.</param>
    /// <param name="powerUnitType"> The power unit type </param>
    /// <returns>The amount of minimum power in watts.</returns>
    public double? GetMinimumPower(VoltageTypes voltageType, PowerUnitType powerUnitType)
    {
      PowerLookupInfo powerInfo = null;
      foreach (PowerLookupInfo powerLookupInfo in this.GetCompatiblePowerLookupInfosFromVoltageGroup(voltageType))
      {
        // Ignores load type and breaker size. The minimum comes from whichever entry with this
        // unit appears first in row order.
        if (powerLookupInfo.PowerUnitType == powerUnitType)
        {
          powerInfo = powerLookupInfo;
          break;
        }
      }

      return powerInfo != null ? (double?)powerInfo.MinimumPower : null;
    }

    /// <summary>Gets the power draw.</summary>
    /// <param name="voltageType">The voltage type.</param>
    /// <param name="loadType">The load type.</param>
    /// <param name="powerUnitType"> The power unit type </param>
    /// <returns>The power draw in watts.</returns>
    public double? GetPowerDraw(VoltageTypes voltageType, LoadType loadType, PowerUnitType powerUnitType)
    {
      // Like GetMinimumPower with a load type, this only considers entries with no specific
      // ballast. It returns null when no entry matches.
      PowerLookupInfo powerInfo = this.GetCompatiblePowerLookUpInfo(voltageType, loadType, powerUnitType, null);
      return powerInfo != null ? powerInfo.PowerDraw : (double?)null;
    }

    /// <summary>
    /// This method gets all the compatible loadtypes based on the input voltage.
    /// </summary>
    /// <param name="voltageTypes">The voltage types.</param>
    /// <returns>A readonly list of loadtypes compatible with the input voltage.</returns>
    public ReadOnlyCollection<LoadType> GetCompatibleLoadTypesWithVoltage(VoltageTypes voltageTypes, PowerUnitType powerUnitType)
    {
      List<LoadType> loadTypeList = new List<LoadType>();
      // With no voltage given, the full controllable list is returned and powerUnitType is
      // ignored.
      if (voltageTypes == VoltageTypes.None)
      {
        //return all the controllable loadtypes.
        return this.ControllableLoadTypeList;
      }
      // The result comes from the power lookup rows, not from ControllableLoadTypeList, so it is
      // not limited by the product's load types.
      foreach (PowerLookupInfo powerLookupInfo in this.GetCompatiblePowerLookupInfosFromVoltageGroup(voltageTypes))
      {
        // Duplicates are skipped, so each load type appears once, in the order of its first lookup
        // row.
        if (powerLookupInfo.PowerUnitType == powerUnitType && !loadTypeList.Contains(powerLookupInfo.LoadType))
        {
          loadTypeList.Add(powerLookupInfo.LoadType);
        }
      }
      return loadTypeList.AsReadOnly();
    }

    /// <summary>Gets the controllable load types of supported interfaces.</summary>
    /// <param name="includeObsoletedBCIs">Whether to include obsoleted BCIs in the list of controllable loadtypes.</param>
    /// <returns>The controllable load types of supported interfaces.</returns>
    public ReadOnlyCollection<LoadType> ControllableLoadTypesOfSupportedInterfaces(bool includeObsoletedBCIs = false)
    {
      List<LoadType> controllableLoadTypesOfSupportedInterfaces = new List<LoadType>();

      // Reading Value on each entry loads that interface's ModelInfo on first access.
      foreach (ReferenceLazyLoad<uint, ModelInfoObjectType, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> modelInfo in this.CompatibleLoadInterfaceList)
      {
        //Obsoleted BCIs should not allow certain load types to be switchlegcontrollers
        if (!modelInfo.Value.IsObsolete || (modelInfo.Value.IsBCIInterface() && includeObsoletedBCIs))
        {
          controllableLoadTypesOfSupportedInterfaces.AddRange(modelInfo.Value.LoadInterfaceInfo.ControllableLoadTypeList);
        }
      }

      // Distinct keeps the first occurrence of each load type, so the order follows the interface
      // list order.
      return controllableLoadTypesOfSupportedInterfaces.Distinct().ToList().AsReadOnly();
    }

    /// <summary>
    /// Gets the compatible TVM load interface
    /// </summary>
    /// <returns>The compatible TVM interface, or null if there is none.</returns>
    public Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo GetCompatibleTVMInterface()
    {
      Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo = null;
      // The loop does not stop at a match, so when several TVM interfaces exist, the last one in
      // the list is returned.
      foreach (ReferenceLazyLoad<uint, ModelInfoObjectType, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> compatibleInterface in this.CompatibleLoadInterfaceList)
      {
        if (compatibleInterface.Value.LoadInterfaceInfo.InterfaceType.IsTVMInterface())
        {
          modelInfo = compatibleInterface.Value;
        }
      }
      return modelInfo;
    }
    #endregion LoadType Methods
    #endregion ControllableLoadTypes
    #region Internal Methods

    /// <summary>Creates the new SwitchLegControllerInfo.</summary>
    /// <param name="reader">The reader.</param>
    /// <returns>The new SwitchLegControllerInfo.</returns>
    internal static SwitchLegControllerInfo CreateNew(IBelridorDataReader reader)
    {
      // The object must be initialized from the reader before it is handed out, because the lazy
      // queries depend on the Id set during initialization.
      SwitchLegControllerInfo newSwitchLegControllerInfo = new SwitchLegControllerInfo();
      newSwitchLegControllerInfo.InitializeFromDatabase(reader);
      return newSwitchLegControllerInfo;
    }

    /// <summary>
    /// This method gets the number of ballasts supported for the voltage , loadtype
    /// </summary>
    /// <param name="voltage"></param>
    /// <param name="loadType"></param>
    /// <param name="ballastInfo"></param>
    /// <returns></returns>
    internal double? GetNumberOfDriversSupported(VoltageTypes voltage, LoadType loadType, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ballastInfo)
    {
      double? driversSupported = null;
      // -1 means the ballast imposes no driver count, either because it is null or because it has
      // no driver limit. Null means it has a limit but no matching Ballasts lookup entry was
      // found.
      if (ballastInfo != null && ballastInfo.BallastInfo.HasDriverLimit == true)
      {
        PowerLookupInfo powerInfo = this.GetCompatiblePowerLookUpInfo(voltage, loadType, PowerUnitType.Ballasts, ballastInfo);
        if (powerInfo != null)
        {
          // In rows with the Ballasts unit, the MaximumPower column holds a driver count rather
          // than watts.
          driversSupported = powerInfo.MaximumPower;
        }
      }
      else
      {
        driversSupported = -1;
      }
      return driversSupported;
    }

    /// <summary>The switch leg controller minimum number of driver supported.</summary>
    /// <param name="voltage"></param>
    /// <param name="loadType"></param>
    /// <param name="ballastInfo"></param>
    /// <returns></returns>
    internal double? GetMinimumNumberOfDriversSupported(VoltageTypes voltage, LoadType loadType, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ballastInfo)
    {
      double? driversSupported = null;
      // Follows the same rules as GetNumberOfDriversSupported: -1 for no limit, null for a missing
      // entry, otherwise the entry's MinimumPower read as a driver count.
      if (ballastInfo != null && ballastInfo.BallastInfo.HasDriverLimit == true)
      {
        PowerLookupInfo powerInfo = this.GetCompatiblePowerLookUpInfo(voltage, loadType, PowerUnitType.Ballasts, ballastInfo);
        if (powerInfo != null)
        {
          driversSupported = powerInfo.MinimumPower;
        }
      }
      else
      {
        driversSupported = -1;
      }
      return driversSupported;
    }

    /// <summary>Initializes the switch leg controller from the database.</summary>
    /// <param name="reader">The reader.</param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      // The Id must be set first; every lazy query passes it as @SwitchLegControllerInfoID.
      this.Id = reader.GetNotNullUInt32("SwitchLegControllerInfoID");
      // Links the owning ModelInfo by id. IsMotorSwitchLegController and
      // GetComponentNumberForChannelNumber read through that link.
      this.SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
      this.componentNumberOfFirstSwitchLegController = reader.GetNotNullUInt32("ComponentNumberOfFirstSlc");
      this.maximumPower = reader.GetNotNullUInt32("MaximumPower");
      this.maximumPowerWithOneFinBroken = reader.GetNotNullUInt32("MaximumPowerWithOneFinBroken");
      this.maximumPowerWithTwoFinsBroken = reader.GetNotNullUInt32("MaximumPowerWithTwoFinsBroken");
      this.minimumLoad = reader.GetNotNullUInt32("MinimumLoad");
      this.numberOfSwitchLegControllers = reader.GetNotNullUInt32("NumberOfSwitchLegControllers");
      this.outputNumberOfFirstSwitchLegController = reader.GetNotNullUInt32("OutputNumberOfFirstSlc");
      this.powerDraw = reader.GetNotNullUInt32("PowerDraw");
      // Uses GetBool rather than a not-null getter, unlike the other columns read here.
      this.isOptional = reader.GetBool("IsOptional");
      this.MaxScenesNumber = reader.GetNotNullUInt32("MaxScenesNumber");
    }
    /// <summary>
    /// A value type holding one voltage's three power limits. Copies taken from the dictionary do
    /// not change the stored entry.
    /// </summary>
    public struct MaxWattageCapacity
    {
      public uint MaxPower;
      public uint MaxPowerWithOneFinsBroken;
      public uint MaxPowerWithTwoFinsBroken;
    }
    #endregion Internal Methods
  }
}
