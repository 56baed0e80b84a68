/*
 * Describes a PoE switch model: its switch type, its model record and, on first access, its ports.
 * A switch comes either from an id, loaded by DBFetch, or from a row of a reader the caller
 * already holds. Both paths share the model cache and cache only instances that HasValidId
 * accepts. Ports are listed by this switch's Id and each is resolved through PoEPortInfo.Fetch, so
 * ports already cached are reused.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class PoESwitchInfo : ModelInfoComponentObjectBase
{
	List<PoEPortInfo> poePortInfos;
	SwitchType switchType;

    PoESwitchInfo() : base(ModelInfoObjectType.PoESwitchInfo)
    {
    }

    public ReadOnlyCollection<PoEPortInfo> PoEPortInfos
    {
        get
        {
            // The list is created before the query and kept on the instance, so the port lookup
            // runs at most once per instance and later reads return the stored list.
            if (poePortInfos == null)
            {
                poePortInfos = new List<PoEPortInfo>();
                using (IDBProvider db = DataAccessManager.NewModelInfoProvider("SEL_ALLPORTINFOSBYSWITCHINFO", true))
                {
                    // Relies on Id, so InitializeFromDatabase must already have run for this
                    // instance.
                    db.Add("@INPPOESWITCHINFOID", this.Id);
                    using (IBelridorDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            poePortInfos.Add(PoEPortInfo.Fetch(reader.GetNotNullUInt32("PoEPortInfoID")));
                        }
                    }
                }
            }
            return poePortInfos.AsReadOnly();
        }
    }

    public SwitchType SwitchType
    {
        get { return switchType; }
    }

    /// <summary>
    /// Reads the id from the reader's current row, so the caller must already have called Read. On
    /// a cache hit the rest of that row is not used.
    /// </summary>
    public static PoESwitchInfo Fetch(IBelridorDataReader reader)
    {
        uint id = reader.GetNotNullUInt32("PoESwitchInfoId");
        PoESwitchInfo psi = (PoESwitchInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PoESwitchInfo, id);
        if (psi == null)
        {
            psi = new PoESwitchInfo();
            psi.InitializeFromDatabase(reader);

            if (!psi.HasValidId)
                psi = null;
            else
                ModelInfoController.GetController().ModelInfoObjectCache.Add(psi);
        }
        return psi;
    }

    public static PoESwitchInfo Fetch(uint id)
    {
        PoESwitchInfo psi = (PoESwitchInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PoESwitchInfo, id);
        if (psi == null)
        {
            psi = new PoESwitchInfo();
            psi.DBFetch(id);

            // A rejected instance is not cached and null is returned, so the same id is queried
            // again next time.
            if (!psi.HasValidId)
                psi = null;
            else
                ModelInfoController.GetController().ModelInfoObjectCache.Add(psi);
        }
        return psi;
    }


    protected void DBFetch(uint id)
    {
        using (IDBProvider db = DataAccessManager.NewModelInfoProvider("SEL_POESWITCHINFO", true))
        {
            db.Add("@INPPOESWITCHID", id);
            using (IBelridorDataReader reader = db.ExecuteReader())
            {
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        Id = reader.GetNotNullUInt32("PoESwitchInfoID");
        SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
        // The switch type decides connection roles through SwitchTypeExtensionMethods.
        switchType = (SwitchType)reader.GetNotNullUInt32("SwitchTypeID");
    }
}
