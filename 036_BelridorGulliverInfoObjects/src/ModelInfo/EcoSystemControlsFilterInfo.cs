/*
 * Builds load-control filter descriptions from the product database and caches them. Fetch looks
 * in the shared model-info cache first, then builds a new instance, fills it through DBFetch and
 * InitializeFromDatabase, and caches it only when the row gave it a valid Id.
 * GetEcoSystemControlsFilterInfosForFamilyGroup reads the filter ids related to one model and
 * resolves each one through Fetch, so every entry comes from or goes into the same cache.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
  public class EcoSystemControlsFilterInfo : FilterInfoBase
  {

    #region Construction / Desdtruction

    /// <summary>
    /// Private, so instances come only from Fetch, which makes sure each id is cached once.
    /// </summary>
    private EcoSystemControlsFilterInfo()
      : base(ModelInfoObjectType.EcoSystemControlsFilterInfo) { }

    #endregion Construction / Desdtruction

    #region Initializer

    /// <summary>
    /// The Id here is the model-info id, so ModelInfo is loaded for that same id while this row is
    /// being read.
    /// </summary>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      Id = reader.GetNotNullUInt32("ModelInfoID");
      this.ModelInfo = ModelInfo.Fetch(Id);
      Family = (FamilyType)reader.GetNotNullUInt32("FamilyTypeID");
      FamilyGroup = (FamilyGroupType)reader.GetNotNullUInt32("FamilyGroupTypeID");
    }
    #endregion Initializer

    /// <summary>
    /// An entry is null when Fetch cannot load a returned id, because Fetch gives back null for an
    /// invalid id.
    /// </summary>
    public static ReadOnlyCollection<EcoSystemControlsFilterInfo> GetEcoSystemControlsFilterInfosForFamilyGroup(uint modelInfoID)
    {
      List<EcoSystemControlsFilterInfo> ecoSystemControlsFilterInfos = new List<EcoSystemControlsFilterInfo>();
      using (var provider = DataAccessManager.NewModelInfoProvider("sel_EcoSysCtrlFltrInSameFamGrp", true))
      {
        provider.Add("@ModelInfoID", modelInfoID);
        var reader = provider.ExecuteReader();
        while (reader.Read())
        {
          ecoSystemControlsFilterInfos.Add(Fetch(reader.GetNotNullUInt32("ModelInfoID")));
        }
      }
      return ecoSystemControlsFilterInfos.AsReadOnly();
    }

    #region DB Fetch
    /// <summary>
    /// A failed load returns null and adds nothing to the cache, so a later call for the same id
    /// queries the database again.
    /// </summary>
    public static EcoSystemControlsFilterInfo Fetch(uint id)
    {
      EcoSystemControlsFilterInfo ecoSystemControlsFilterInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.EcoSystemControlsFilterInfo, id) as EcoSystemControlsFilterInfo;

      if (ecoSystemControlsFilterInfo == null)
      {
        ecoSystemControlsFilterInfo = new EcoSystemControlsFilterInfo();
        ecoSystemControlsFilterInfo.DBFetch(id);
        if (!ecoSystemControlsFilterInfo.HasValidId)
        {
          ecoSystemControlsFilterInfo = null;
        }
        else
        {
          ModelInfoController.GetController().ModelInfoObjectCache.Add(ecoSystemControlsFilterInfo);
        }
      }
      return ecoSystemControlsFilterInfo;
    }

    /// <summary>
    /// Only the first row is read; with no row the object keeps its unset Id and Fetch discards it.
    /// </summary>
    protected override void DBFetch(uint id)
    {
      using (var provider = DataAccessManager.NewModelInfoProvider("sel_EcoSystemControlsFilterInfo", true))
      {
        provider.Add("@ModelInfoID", id);
        var reader = provider.ExecuteReader();
        if (reader.Read())
        {
          InitializeFromDatabase(reader);
        }
      }
    }
    #endregion DB Fetch
  }
}
