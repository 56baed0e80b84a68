/*
 * Describes one emitter controller and the power limits it supports. A controller is built
 * directly from a reader row through CreateNew and is not cached. Its power lookup rows are loaded
 * once, on first use, by the private PowerLookupInfos property. The public queries filter those
 * rows by voltage, load type or location. ControllableLoadTypeList is derived from the same rows
 * and kept after its first computation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
  /// <summary>
  /// This class encapsulates information about an emitter controller (an object within an enclosure device)
  /// </summary>
  public class EmitterControllerInfo : ModelInfoObjectBase
  {
    #region Data members

    #region Transient data members
    /// <summary>
    /// Stays null until PowerLookupInfos first runs, and is then reused for the life of the object.
    /// </summary>
    private ReferenceLazyLoadList<uint, ModelInfoObjectType, PowerLookupInfo> powerLookupInfos;
    /// <summary>
    /// Computed once from the power lookups; see ControllableLoadTypeList.
    /// </summary>
    private List<LoadType> controllableLoadTypeList;
    #endregion Transient data members

    #endregion // Data members

    #region Construction / Destruction
    private EmitterControllerInfo()
      : base(ModelInfoObjectType.EmitterControllerInfo)
    {
    }
    #endregion // Construction / Destruction

    #region Properties

    public uint ComponentNumber { get; private set; }

    /// <summary>
    /// Queries by this controller's Id, so Id must already be set by InitializeFromDatabase. A
    /// controller with no rows caches an empty list and does not query again.
    /// </summary>
    private ReferenceLazyLoadReadOnlyCollection<uint, ModelInfoObjectType, PowerLookupInfo> PowerLookupInfos
    {
      get
      {
        if( powerLookupInfos == null )
        {
          powerLookupInfos = new ReferenceLazyLoadList<uint, ModelInfoObjectType, PowerLookupInfo>();
          using( var provider = DataAccessManager.NewModelInfoProvider("SEL_ECPOWERLOOKUPINFOS", true))
          {
            provider.Add( "@EmitterControllerInfoID", Id );
            IBelridorDataReader reader = provider.ExecuteReader();
            while( reader.Read () )
            {
              powerLookupInfos.Add( PowerLookupInfo.CreateNew( reader ));
            }
          }
        }
        return powerLookupInfos.AsReadOnly();
      }
    }

    public ReadOnlyCollection<LoadType> ControllableLoadTypeList
    {
      get
      {
        if (controllableLoadTypeList == null)
        {
          // Intersect returns distinct values in first-seen order and drops any load type that
          // ProductInfo.Instance.LoadTypes does not list.
          controllableLoadTypeList = PowerLookupInfos.Select(pi => pi.LoadType).Intersect(ProductInfo.Instance.LoadTypes).ToList();
        }
        return controllableLoadTypeList.AsReadOnly();
      }
    }
    #endregion // Properties

    #region Initializer

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      Id = reader.GetNotNullUInt32("EmitterControllerInfoID");
      ComponentNumber = reader.GetNotNullUInt32("ComponentNumber");
    }

    /// <summary>
    /// Does not look in or add to the model-info cache, so each call returns a new instance.
    /// </summary>
    internal static EmitterControllerInfo CreateNew(IBelridorDataReader reader)
    {
      EmitterControllerInfo emitterControllerInfo = new EmitterControllerInfo();
      emitterControllerInfo.InitializeFromDatabase(reader);
      return emitterControllerInfo;
    }
    #endregion // Initializer

    #region Public Methods

    /// <summary>
    /// Unknown returns the controllable list as it is. Any other voltage keeps only rows measured
    /// in watts and removes duplicates in first-seen order. For example, rows for that voltage of
    /// (LoadA, Watts), (LoadB, Amps) and (LoadA, Watts) give [LoadA]. These results are not
    /// intersected with the product load types.
    /// </summary>
    public ReadOnlyCollection<LoadType> GetCompatibleLoadTypesWithVoltage(VoltageTypes voltageTypes)
    {
      List<LoadType> voltagesLoadTypes = new List<LoadType>();

      if (voltageTypes == VoltageTypes.None)
      {
        return ControllableLoadTypeList;
      }

      foreach (var powerLookup in GetCompatiblePowerLookupInfosFromVoltageGroup(voltageTypes))
      {
        if (powerLookup.PowerUnitType == PowerUnitType.Watts &&
          !voltagesLoadTypes.Contains(powerLookup.LoadType))
        {
          voltagesLoadTypes.Add(powerLookup.LoadType);
        }
      }
      return voltagesLoadTypes.AsReadOnly();
    }

    /// <summary>
    /// Compares the voltage for exact equality. The query is deferred, so it enumerates the cached
    /// rows each time it is read.
    /// </summary>
    public IEnumerable<PowerLookupInfo> GetCompatiblePowerLookupInfosFromVoltageGroup(VoltageTypes voltage)
    {
      return PowerLookupInfos.Where(powerLookupInfo => powerLookupInfo.VoltageTypes == voltage);
    }

    /// <summary>
    /// Takes the first row that matches, whatever its power unit, and returns null when no row
    /// matches.
    /// </summary>
    public double? GetMaximumPower(VoltageTypes voltageType, LoadType loadType)
    {
      return PowerLookupInfos.FirstOrDefault(info => info.VoltageTypes == voltageType && info.LoadType == loadType)?.MaximumPower;
    }

    /// <summary>
    /// The result holds only load types that are both controllable and returned for the given
    /// location.
    /// </summary>
    public ReadOnlyCollection<LoadType> GetControllableLoadTypesForLocation(LocationCountryInfo locationCountryInfo)
    {
      return ControllableLoadTypeList
            .Intersect(ProductInfo.Instance.GetLoadTypesForCurrentLocation(locationCountryInfo))
            .ToList().AsReadOnly();
    }
    #endregion Public Methods
  }
}
