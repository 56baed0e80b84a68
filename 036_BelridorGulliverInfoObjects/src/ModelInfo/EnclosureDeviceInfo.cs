/*
 * Describes a device fitted in a box and the choices it offers. Fetch is cache-first, like the
 * other model-info types, and loads the main row by EnclosureDeviceInfoID. Emitter properties,
 * colour groups and colours are read lazily on first access and kept. Colours are derived from the
 * colour groups, and colour finish lookups go back through those same groups. Family and product
 * are worked out from the device class value and are not stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
  /// <summary>
  /// This class encapsulates information about a device that is enclosed in a "box", such as a 
  /// wallbox.
  /// </summary>
  public partial class EnclosureDeviceInfo : ModelInfoComponentObjectBase
  {
    #region Data members
    #region Persistent data members
    private bool canBeManuallyProgrammed;
    private DeviceType deviceType;
    private EnclosureDeviceSecondaryType enclosureDeviceSecondaryType;
    private EnclosureDeviceType enclosureDeviceType;
    private uint numberOfComponents;
    private uint powerDrawFromLink;
    private DeviceClass deviceClassType;
    private RFFrequencyType rfFrequency;
    private SmartLoadBallast smartLoadBallast;
    private uint? ceilingModelInfoID;
    private uint? jboxModelInfoID;
    private bool isJBoxModel;
    private bool isStandAloneDevice;
    /// <summary>
    /// Keyed by the owning ModelInfo's id, not by this object's Id; see the
    /// DeviceEmitterPropertiesInfo property.
    /// </summary>
    private DeviceEmitterPropertiesInfo deviceEmitterPropertiesInfo;
    #endregion // Persistent data members
    #region Transient data members
    private FaceplateSystemInfo faceplateSystemInfo;
    private ReadOnlyCollection<ColorGroupInfo> availableColorGroups;
    private ReadOnlyCollection<ColorInfo> availableColors;
    /// <summary>
    /// A lazy reference, so the limits record is resolved only when DeviceLimitsInfo is first read.
    /// </summary>
    private ReferenceLazyLoad<uint, ModelInfoObjectType, DeviceLimitsInfo> deviceLimitsInfo;
    private InterfaceType interfaceTypeForEnclosure;
    #endregion // Transient data members

    #endregion // Data members

    #region Construction / Destruction
    private EnclosureDeviceInfo()
      : base(ModelInfoObjectType.EnclosureDeviceInfo)
    {
    }
    #endregion // Construction / Destruction

    #region Properties

    /// <summary>
    /// When no row exists the field stays null, so every later read runs the query again and still
    /// returns null.
    /// </summary>
    public DeviceEmitterPropertiesInfo DeviceEmitterPropertiesInfo
    {
      get
      {
        if (deviceEmitterPropertiesInfo == null)
        {
          using (var provider = DataAccessManager.NewModelInfoProvider("sel_DeviceEmitterPropertiesInfos", true))
          {
            provider.Add("@ModelInfoID", ModelInfo.Id);
            IBelridorDataReader reader = provider.ExecuteReader();
            if (reader.Read())
            {
              deviceEmitterPropertiesInfo = DeviceEmitterPropertiesInfo.CreateNew(reader);
            }
          }
        }
        return deviceEmitterPropertiesInfo;
      }
    }

    public bool IsStandAloneDevice { get { return isStandAloneDevice; } }

    /// <summary>
    /// A model with a J-box id points to its ceiling counterpart when it is itself the J-box model,
    /// and to its J-box model otherwise. When the J-box id is null the result is null. The ceiling
    /// id must hold a value whenever IsJBoxModel is true, because .Value on a null id throws
    /// InvalidOperationException.
    /// </summary>
    public ModelInfo AlternateMountModel
    {
      get
      {
        return jboxModelInfoID.HasValue ? (IsJBoxModel ? ModelInfo.Fetch(ceilingModelInfoID.Value) : ModelInfo.Fetch(jboxModelInfoID.Value)) : null;
      }
    }

    public bool IsJBoxModel
    {
      get
      {
        return isJBoxModel;
      }
      // Writes only when the value differs, and raises nothing.
      private set
      {
        if (isJBoxModel != value)
        {
          isJBoxModel = value;
        }
      }
    }

    public bool CanBeManuallyProgrammed { get { return canBeManuallyProgrammed; } }

    public DeviceLimitsInfo DeviceLimitsInfo { get { return deviceLimitsInfo.Value; } }

    public DeviceType DeviceType { get { return deviceType; } }

    public EnclosureDeviceSecondaryType EnclosureDeviceSecondaryType { get { return enclosureDeviceSecondaryType; } }

    public EnclosureDeviceType EnclosureDeviceType { get { return enclosureDeviceType; } }

    public uint NumberOfComponents { get { return numberOfComponents; } }

    public uint PowerDrawFromLink { get { return powerDrawFromLink; } }

    public DeviceClass DeviceClassType { get { return deviceClassType; } }

    /// <summary>
    /// Worked out from the numeric device class on every read.
    /// </summary>
    public DeviceFamily DeviceFamilyType
    {
      get
      {
        return ModelInfoObjectBase.GetDeviceFamilyType((uint)this.DeviceClassType);
      }
    }

    /// <summary>
    /// Worked out in the same way from the numeric device class.
    /// </summary>
    public DeviceProduct DeviceProductType
    {
      get
      {
        return ModelInfoObjectBase.GetDeviceProduct((uint)this.DeviceClassType);
      }
    }

    public RFFrequencyType RFFrequency { get { return rfFrequency; } }

    public SmartLoadBallast SmartLoadBallast { get { return smartLoadBallast; } }

    public bool IsFixtureMount { get { return InterfaceTypeForEnclosure == InterfaceType.FixtureMount; } }

    public InterfaceType InterfaceTypeForEnclosure { get { return interfaceTypeForEnclosure; } }

    public FaceplateSystemInfo FaceplateSystemInfo { get { return faceplateSystemInfo; } }

    /// <summary>
    /// Queries by this object's Id and builds each group through ColorGroupInfo.Fetch. An empty
    /// result is cached too, so the query runs once.
    /// </summary>
    public ReadOnlyCollection<ColorGroupInfo> AvailableColorGroups
    {
      get
      {
        if (availableColorGroups == null)
        {
          List<ColorGroupInfo> colorGroups = new List<ColorGroupInfo>();
          using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_COLORGROUPSFORENCLOSUREDEVICEINFO", true))
          {
            provider.Add("@ENCLOSUREDEVICEINFOID", Id);
            IBelridorDataReader reader = provider.ExecuteReader();
            while (reader.Read())
            {
              colorGroups.Add(ColorGroupInfo.Fetch(reader.GetNotNullUInt32("ColorGroupInfoID")));
            }
          }
          availableColorGroups = colorGroups.AsReadOnly();
        }
        return availableColorGroups;
      }
    }

    /// <summary>
    /// Flattens every group's colours and removes repeats, keeping first-seen order. For example,
    /// groups {Red, White} and {White, Black} give Red, White, Black. Repeats are judged by
    /// ColorInfo's default equality.
    /// </summary>
    public ReadOnlyCollection<ColorInfo> AvailableColors
    {
      get
      {
        if (availableColors == null)
        {
          List<ColorInfo> colors = new List<ColorInfo>();

          foreach (ColorInfo colorInfo in AvailableColorGroups.SelectMany(cg => cg.Colors).Distinct())
          {
            colors.Add(colorInfo);
          }

          availableColors = colors.AsReadOnly();
        }
        return availableColors;
      }
    }

    /// <summary>
    /// True for exactly two enclosure device types: EcoSystemBallast and DaliBallast.
    /// </summary>
    public bool IsDALIOrEcoBallastDeviceType => this.EnclosureDeviceType == EnclosureDeviceType.EcoSystemBallast || this.EnclosureDeviceType == EnclosureDeviceType.DaliBallast;

    /// <summary>
    /// Returns true if the current enclosured device type is DMX Output type, else returns false.
    /// </summary>
    public bool IsDMXOutputDevice => this.EnclosureDeviceType == EnclosureDeviceType.DMXOutput;

    // named by 047's ApplicationViewModel (an eco panel switch leaves its link with the clipboard); declared nowhere in
    // the first commit: the ESN ECO panel output, the one ECO panel class the code names (033's AccessorsProvider)
    public bool IsEcoPanelSwitch() => this.DeviceClassType == DeviceClass.ESNECOPanelOutput;
    #endregion // Properties

    #region Public Methods
    /// <summary>
    /// Returns true if the passed-in device class type matches the device in this EnclosureDeviceInfo
    /// </summary>
    /// <param name="qsDeviceClass"></param>
    /// <returns></returns>
    public bool DoesQSDeviceClassMatch(uint qsDeviceClass)
    {
      // Passes the numeric value of this device's class to the shared match rule.
      return ModelInfoObjectBase.DoQSDeviceClassesMatch(qsDeviceClass, (uint)DeviceClassType);
    }

    /// <summary>
    /// For the passed in ColorInfo, get which of the ColorGroup this color is a part of
    /// </summary>
    /// <param name="color">Color whose corresponding ColorGroup needs to be found</param>
    /// <returns>ColorGroup this color is a part of. Null if none are found</returns>
    public ColorGroupInfo GetColorGroupInfo(ColorInfo color)
    {
      // When a colour belongs to more than one group, the first group in query order wins.
      return AvailableColorGroups.FirstOrDefault(colorGroup => colorGroup.Colors.Contains(color));
    }

    /// <summary>
    /// Gives Unknown when the colour is in none of this device's groups.
    /// </summary>
    public ColorFinish GetColorFinish(ColorInfo colorInfo)
    {
      ColorFinish newColorFinish = ColorFinish.Unknown;
      ColorGroupInfo colorGroupInfo = GetColorGroupInfo(colorInfo);
      if (colorGroupInfo != null)
      {
        newColorFinish = colorGroupInfo.Finish;
      }

      return newColorFinish;
    }
    #endregion // Public Methods

    #region DB Fetch
    /// <summary>
    /// Returns null for an id with no row and caches only instances that have a valid Id.
    /// </summary>
    public static EnclosureDeviceInfo Fetch(uint id)
    {
      EnclosureDeviceInfo enclosureDeviceInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.EnclosureDeviceInfo, id) as EnclosureDeviceInfo;
      if (enclosureDeviceInfo == null)
      {
        enclosureDeviceInfo = new EnclosureDeviceInfo();
        enclosureDeviceInfo.DBFetch(id);
        if (!enclosureDeviceInfo.HasValidId)
        {
          enclosureDeviceInfo = null;
        }
        else
        {
          ModelInfoController.GetController().ModelInfoObjectCache.Add(enclosureDeviceInfo);
        }
      }
      return enclosureDeviceInfo;
    }

    /// <summary>
    /// Reads only the first row; with no row the Id stays unset and Fetch rejects the object.
    /// </summary>
    protected void DBFetch(uint id)
    {
      using (var provider = DataAccessManager.NewModelInfoProvider("sel_EnclosureDeviceInfo", true))
      {
        provider.Add("@EnclosureDeviceInfoID", id);
        var reader = provider.ExecuteReader();
        if (reader.Read())
        {
          InitializeFromDatabase(reader);
        }
      }
    }

    /// <summary>
    /// Reads one sel_EnclosureDeviceInfo row, with the column names of the other device infos.
    /// </summary>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      this.Id = reader.GetNotNullUInt32("EnclosureDeviceInfoID");
      this.SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
      this.canBeManuallyProgrammed = reader.GetBool("CanBeManuallyProgrammed");
      this.deviceType = (DeviceType)reader.GetNotNullInt32("DeviceTypeID");
      this.enclosureDeviceSecondaryType = (EnclosureDeviceSecondaryType)reader.GetNotNullInt32("EnclosureDeviceSecondaryTypeID");
      this.enclosureDeviceType = (EnclosureDeviceType)reader.GetNotNullInt32("EnclosureDeviceTypeID");
      this.numberOfComponents = reader.GetNotNullUInt32("NumberOfComponents");
      this.powerDrawFromLink = reader.GetNotNullUInt32("PowerDrawFromLink");
      this.deviceClassType = (DeviceClass)reader.GetNotNullInt32("QSDeviceClassTypeID");
      this.rfFrequency = (RFFrequencyType)reader.GetByte("RFFrequency");
      this.smartLoadBallast = (SmartLoadBallast)reader.GetByte("SmartBallastController");
      this.ceilingModelInfoID = reader.GetUInt32("CeilingModelInfoID");
      this.jboxModelInfoID = reader.GetUInt32("JBoxModelInfoID");
      this.IsJBoxModel = reader.GetBool("IsJBoxModel");
      this.isStandAloneDevice = reader.GetBool("IsStandAloneDevice");
      this.interfaceTypeForEnclosure = (InterfaceType)reader.GetNotNullInt32("InterfaceTypeID");
      uint? faceplateSystemInfoId = reader.GetUInt32("FaceplateSystemInfoID");
      if (faceplateSystemInfoId.HasValue)
      {
        this.faceplateSystemInfo = FaceplateSystemInfo.Fetch(faceplateSystemInfoId.Value);
      }
      this.deviceLimitsInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, DeviceLimitsInfo>(reader.GetUInt32("DeviceLimitsInfoID"), DeviceLimitsInfo.Fetch);
    }
    #endregion DB Fetch
  }
}
