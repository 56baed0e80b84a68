/*
 * Loads plug-in device models and their device type, caching each one under the id passed to
 * Fetch. GetAllPluginDeviceInfos reads every plug-in device row and keeps only the model ids
 * offered in the current product mode. Each kept id is resolved through Fetch, which uses the
 * shared cache or loads one row via DBFetch and InitializeFromDatabase.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class PlugInDeviceInfo : ModelInfoComponentObjectBase
{
    PlugInDeviceType plugInDeviceType;
    public PlugInDeviceType PlugInDeviceType
    {
        get { return plugInDeviceType; }
    }

    PlugInDeviceInfo() : base(ModelInfoObjectType.PlugInDeviceInfo)
    {
    }

    public static ReadOnlyCollection<PlugInDeviceInfo> GetAllPluginDeviceInfos()
    {
        List<PlugInDeviceInfo> plugInDeviceInfos = new List<PlugInDeviceInfo>();
        using (IDBProvider db = DataAccessManager.NewModelInfoProvider("SEL_ALLTBLPLUGINDEVICETYPEINFO", true))
        {
            IBelridorDataReader reader = db.ExecuteReader();
            // The product mode's model ids are read once before the loop. Each row is then checked
            // with Contains, so rows for models outside the mode are skipped without a fetch.
            IEnumerable<uint> availableForCurrentProductMode = ProductInfo.Instance.GetAllModelInfoIdsForProductMode();
            while (reader.Read())
            {
                uint modelInfoID = reader.GetNotNullUInt32("ModelInfoID");
                if (availableForCurrentProductMode.Contains(modelInfoID))
                {
                    // The ModelInfoID column value is passed to Fetch, and DBFetch sends it to the
                    // stored procedure as its id parameter.
                    PlugInDeviceInfo plugInDeviceInfo = Fetch(modelInfoID);
                    plugInDeviceInfos.Add(plugInDeviceInfo);
                }
            }
        }
        return new ReadOnlyCollection<PlugInDeviceInfo>(plugInDeviceInfos);
    }

    public static PlugInDeviceInfo Fetch(uint id)
    {
        PlugInDeviceInfo pii = (PlugInDeviceInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PlugInDeviceInfo, id);
        if (pii == null)
        {
            pii = new PlugInDeviceInfo();
            pii.DBFetch(id);

            // A rejected instance returns null and is not cached, so the same id is queried again
            // next time.
            if (!pii.HasValidId)
                pii = null;
            else
                ModelInfoController.GetController().ModelInfoObjectCache.Add(pii);
        }
        return pii;
    }

    void DBFetch(uint id)
    {
        using (IDBProvider db = DataAccessManager.NewModelInfoProvider("SEL_TBLPLUGINDEVICETYPEINFO", true))
        {
            db.Add("@InpPlugTypeInfoID", id);
            IBelridorDataReader reader = db.ExecuteReader();
            // Only the first returned row is read.
            if (reader.Read())
            {
                InitializeFromDatabase(reader);
            }
        }
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // Id comes from the PLUGINDEVICEINFOID column, while the ModelInfoID column links the
        // general model record through SetModelInfo.
        Id = reader.GetNotNullUInt32("PLUGINDEVICEINFOID");
        SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));        
        plugInDeviceType = (PlugInDeviceType)reader.GetNotNullUInt32("PLUGINDEVICETYPE");
    }
}
