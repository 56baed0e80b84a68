/*
 * Loads a plug type model: its transformer plug type from one row and, on first access, the colour
 * options of its model. Fetch checks the shared cache first. On a miss it loads the row via
 * DBFetch and InitializeFromDatabase, and caches the result only when HasValidId accepts it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class PlugTypeInfo : ModelInfoComponentObjectBase
{
	List<ColorInfo> colorInfoList;
	TransformerType transformerPlugType;

	public TransformerType TransformerPlugType
    {
        get{ return transformerPlugType; }
    }

    public ReadOnlyCollection<ColorInfo> ColorInfoList
    {
        get
        {
            // The colours are queried once per instance using ModelInfo.Id and then kept, so a
            // model with no colours stays an empty list without further queries. If the query
            // throws before the list is assigned, the next access tries again.
            if (colorInfoList == null)
            {
                using (IDBProvider db = DataAccessManager.NewModelInfoProvider("SEL_COLORINFOIDSFORMDLINFO", true))
                {
                    db.Add("@MODELINFOID", ModelInfo.Id);
                    IBelridorDataReader reader = db.ExecuteReader();
                    colorInfoList = new List<ColorInfo>();
                    while (reader.Read())
                    {
                        // Each colour id is resolved through ColorInfo.Fetch.
                        colorInfoList.Add(ColorInfo.Fetch(reader.GetNotNullUInt32("COLORINFOID")));
                    }
                }
            }
            // Each access returns a read-only view over the same stored list.
            return colorInfoList.AsReadOnly();
        }
    }

    PlugTypeInfo() : base(ModelInfoObjectType.PlugTypeInfo)
    {
    }

    /// <summary>
    /// Returns an instance of PlugTypeInfo corresponding with the specified ID,
    /// or null if none was found.
    /// </summary>
    public static PlugTypeInfo Fetch(uint id)
    {
        PlugTypeInfo pi = (PlugTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PlugTypeInfo, id);
        if (pi == null)
        {
            pi = new PlugTypeInfo();
            pi.DBFetch(id);

            // A rejected instance is not cached and null is returned, so a later call queries
            // again.
            if (!pi.HasValidId)
                pi = null;
            else
                ModelInfoController.GetController().ModelInfoObjectCache.Add(pi);
        }
        return pi;
    }

    protected void DBFetch(uint id)
    {
        using (IDBProvider db = DataAccessManager.NewModelInfoProvider("sel_PlugTypeInfo", true))
        {
            db.Add("@InpPlugTypeInfoID", id);
            IBelridorDataReader reader = db.ExecuteReader();
            if (reader.Read())
            {
                InitializeFromDatabase(reader);
            }
        }

    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // PlugTypeInfoID is the row's own id, while PlugTypeID holds the transformer plug type.
        Id = reader.GetNotNullUInt32("PlugTypeInfoID");
        SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
        transformerPlugType = (TransformerType)reader.GetNotNullUInt32("PlugTypeID");
    }

}
