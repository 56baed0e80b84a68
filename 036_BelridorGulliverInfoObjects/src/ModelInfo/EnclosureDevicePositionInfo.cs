/*
 * Describes one numbered slot in an enclosure where a device can be placed. An instance is built
 * in one of two ways: from a reader row that is already open, through Create, or from an id,
 * through Fetch and DBFetch. Both paths end in InitializeFromDatabase and share the model-info
 * cache, so each position id maps to one object. The owning enclosure is held as a lazy reference.
 * The models allowed in the slot are queried on first access and kept.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
  /// <summary>
  /// This class encapsulates information about a possible location an enclosure device 
  /// may reside in an enclosure.
  /// </summary>
  public class EnclosureDevicePositionInfo : ModelInfoObjectBase
  {
    #region Data members

    #region Persistent data members
    /// <summary>
    /// Holds only the EnclosureInfoID until EnclosureInfo is read; then EnclosureInfo.Fetch
    /// resolves it.
    /// </summary>
    private ReferenceLazyLoad<uint,ModelInfoObjectType,EnclosureInfo> enclosureInfo;
    private int enclosureDevicePositionNumber;

    #endregion // Persistent data members

    #region Transient data members
    /// <summary>
    /// Null until ModelInfos is first read; an empty result is kept as well.
    /// </summary>
    private ReadOnlyCollection<ModelInfo> modelInfos;
    /// <summary>
    /// Read with the nullable getter, so it stays null when the row has no blanking plate id.
    /// </summary>
    private uint? blankingModelInfoId;

    #endregion // Transient data members

    #endregion // Data members

    #region Construction / Destruction
    private EnclosureDevicePositionInfo()
      : base(ModelInfoObjectType.EnclosureDevicePositionInfo)
    {
    }
    #endregion // Construction / Destruction

    #region Properties
    public int EnclosureDevicePositionNumber { get { return enclosureDevicePositionNumber; } }
    
    public EnclosureInfo EnclosureInfo { get { return enclosureInfo.Value; } }

    /// <summary>
    /// Resolves each returned id through ModelInfoController.GetModelInfo and queries by this
    /// position's Id.
    /// </summary>
    public ReadOnlyCollection<ModelInfo> ModelInfos
    {
      get
      {
        if (modelInfos == null)
        {
          List<ModelInfo> modelInfoList = new List<ModelInfo>();

          using (var provider = DataAccessManager.NewModelInfoProvider("sel_MdlInfosByEnclDevPosInfo", true))
          {
            provider.Add("@EnclosureDevicePositionInfoID", Id);
            IBelridorDataReader reader = provider.ExecuteReader();
            while (reader.Read())
            {
              modelInfoList.Add(ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoID")));
            }
          }
          modelInfos = modelInfoList.AsReadOnly();
        }
        return modelInfos;
      }
    }
      public uint? BlankingPlateModelInfoId 
      {
          get 
          { 
              return blankingModelInfoId; 
          }
      }
    #endregion // Properties

    #region Initializer
    /// <summary>
    /// Shared by Create and InitializeFromDatabase so that the cache lookup and the stored Id use
    /// the same column.
    /// </summary>
    private static uint GetIdFromReader(IBelridorDataReader reader)
    {
      return reader.GetNotNullUInt32("EnclosureDevicePositionInfoID");
    }
    #endregion // Initializer
        #region Collection method
        /// <summary>
        /// The reader must already be on a row. When that id is cached, the cached instance is
        /// returned and the rest of the row is ignored. Invalid rows give null and are not cached.
        /// </summary>
        public static EnclosureDevicePositionInfo Create(IBelridorDataReader reader)
        {
            EnclosureDevicePositionInfo enclosureDevicePositionInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.EnclosureDevicePositionInfo, GetIdFromReader(reader)) as EnclosureDevicePositionInfo;
            if (enclosureDevicePositionInfo == null)
            {
                enclosureDevicePositionInfo = new EnclosureDevicePositionInfo();
                enclosureDevicePositionInfo.InitializeFromDatabase(reader);
                if (!enclosureDevicePositionInfo.HasValidId)
                {
                    enclosureDevicePositionInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(enclosureDevicePositionInfo);
                }
            }
            return enclosureDevicePositionInfo;
        } 
        #endregion
    #region DB Fetch
    /// <summary>
    /// Cache-first like Create, but the row is loaded by id; a missing row gives null.
    /// </summary>
    public static EnclosureDevicePositionInfo Fetch(uint id)
    {
      EnclosureDevicePositionInfo enclosureDevicePositionInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.EnclosureDevicePositionInfo, id) as EnclosureDevicePositionInfo;
      if (enclosureDevicePositionInfo == null)
      {
        enclosureDevicePositionInfo = new EnclosureDevicePositionInfo();
        enclosureDevicePositionInfo.DBFetch(id);
        if (!enclosureDevicePositionInfo.HasValidId)
        {
          enclosureDevicePositionInfo = null;
        }
        else
        {
          ModelInfoController.GetController().ModelInfoObjectCache.Add(enclosureDevicePositionInfo);
        }
      }
      return enclosureDevicePositionInfo;
    }

    /// <summary>
    /// Reads only the first row; with no row the Id stays unset and Fetch gives null.
    /// </summary>
    protected void DBFetch(uint id)
    {
      using (var provider = DataAccessManager.NewModelInfoProvider("sel_EnclosureDevicePositionInfo", true))
      {
        provider.Add("@EnclosureDevicePositionInfoID", id);
        var reader = provider.ExecuteReader();
        if (reader.Read())
        {
          InitializeFromDatabase(reader);
        }
      }
    }
    /// <summary>
    /// Stores the enclosure id and the fetch method without loading the enclosure yet.
    /// </summary>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      Id = GetIdFromReader(reader);
      enclosureInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, EnclosureInfo>(reader.GetNotNullUInt32("EnclosureInfoID"), EnclosureInfo.Fetch);
      enclosureDevicePositionNumber = reader.GetNotNullInt32("EnclosureDevicePositionNumber");
      this.blankingModelInfoId = reader.GetUInt32("BlankingPlateModelInfoId");
    }
    #endregion DB Fetch
  }
}
