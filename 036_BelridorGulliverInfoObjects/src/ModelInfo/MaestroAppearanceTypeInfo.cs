/*
 * Fetch turns a numeric id into the name of the id-th MaestroColorChangeKits enum member, then
 * returns a cached instance for that id or builds a new one. Building runs a stored procedure
 * keyed by that name, collects the distinct target appearance values it returns, and adds one
 * ButtonMappingInfo per target to the inherited buttonMappingInfoList. modelAppearanceTypeInfoId
 * must be set before DBFetch, because each mapping is created from it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class MaestroAppearanceTypeInfo : AppearanceTypeInfo
{
    #region Data Members

    private List<string> targetAppearanceTypes;
    private string modelAppearanceTypeInfoId;

    #endregion

    #region Constructor

    private MaestroAppearanceTypeInfo() : base(ModelInfoObjectType.MaestroAppearanceInfo)
    {
    }

    #endregion

    #region Properties

    public string ModelAppearanceTypeInfoId
    {
        get
        {
            return modelAppearanceTypeInfoId; 
        }
    }
    #endregion

    #region Static Public Methods

    public static MaestroAppearanceTypeInfo Fetch(uint id)
    {
        // Indexes the enum's name array, so an id equal to or above the member count throws an
        // index exception before the cache is consulted.
        string modelAppearanceValue = Enum.GetNames(typeof(ModelAppearanceType.MaestroColorChangeKits))[id];

        MaestroAppearanceTypeInfo modelAppearanceInfo = (MaestroAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.MaestroAppearanceInfo, id);

        if (modelAppearanceInfo == null)
        {
            // Id and the appearance name are set before DBFetch and before the object is added to
            // the cache, so the object is complete when it is stored.
            modelAppearanceInfo = new MaestroAppearanceTypeInfo();
            modelAppearanceInfo.modelAppearanceTypeInfoId = modelAppearanceValue;
            modelAppearanceInfo.Id = id;
            modelAppearanceInfo.DBFetch(modelAppearanceValue);
            ModelInfoController.GetController().ModelInfoObjectCache.Add(modelAppearanceInfo);
        }

        return modelAppearanceInfo;
    }

    #endregion

    #region Protected methods

    protected void DBFetch(string modelAppearanceValue)
    {
        using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("FETCHBUTMAPINFOFORMAESTRODMR", true))
        {
            dbProvider.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);

            IBelridorDataReader dbReader = dbProvider.ExecuteReader();

            InitializeFromDatabase(dbReader);
        }

        // Target values are trimmed when used, both for creating the mapping and as the list key.
        foreach (string targetAppearanceValue in targetAppearanceTypes)
        {
            ButtonMappingInfo buttonMappingInfo = new();

            buttonMappingInfo = ButtonMappingInfo.CreateNew(targetAppearanceValue.Trim(), ModelAppearanceTypeInfoId);

            buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(targetAppearanceValue.Trim(), buttonMappingInfo));
        }
    }
    #endregion

    #region Overriden methods

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // The list is rebuilt on each call, so each initialisation holds only the latest result
        // set.
        targetAppearanceTypes = new List<string>();

        while (reader.Read())
        {
            targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));
        }

        // Distinct keeps the first occurrence of each exact string in its original order, so a
        // target repeated across rows yields only one mapping.
        targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
    }

    #endregion
}
