/*
 * Loads and caches the background colour, sort order and grayscale pattern for one area template
 * colour. It loads either by id through a stored procedure or from a row a caller already has
 * open. Both paths go through FetchInternal, which checks the cache first and caches an object
 * only when it ends up with a valid id; otherwise the caller gets null.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class AreaTemplateColorInfo : TemplateColorInfo
{
    private GrayscalePatternType grayscalePatternType;

    public GrayscalePatternType GrayscalePatternType => grayscalePatternType;

    private AreaTemplateColorInfo() : base(ModelInfoObjectType.AreaTemplateColorInfo)
    {
    }

    internal static AreaTemplateColorInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
        // The reader must already be positioned on a row; if the id is already cached, that row is
        // not read further and the cached object is returned.
        return FetchInternal(reader.GetUInt32("AreaTemplateColorInfoID").Value, reader);
    }

    public static AreaTemplateColorInfo Fetch(uint id)
    {
        return FetchInternal(id, null);
    }

    private static AreaTemplateColorInfo FetchInternal(uint id, IBelridorDataReader reader)
    {
        var obj = (AreaTemplateColorInfo) ModelInfoController.GetController().ModelInfoObjectCache
            .Get(ModelInfoObjectType.AreaTemplateColorInfo, id);

        if (obj == null)
        {
            obj = new AreaTemplateColorInfo();

            if (reader == null)
                obj.DBFetch(id);
            else
                obj.InitializeFromDatabase(reader);

            if (!obj.HasValidId)
            {
                obj = null;
            }
            else
            {
                ModelInfoController.GetController().ModelInfoObjectCache.Add(obj);
            }
        }

        return obj;
    }

    protected override void DBFetch(uint id)
    {
        using (var cmd = DataAccessManager.NewModelInfoProvider("sel_AreaTemplateColorInfo"))
        {
            cmd.Add("@InpAreaTemplateColorInfoID", id);

            var dataReader = cmd.ExecuteReader();

            // With no matching row nothing is initialized, and FetchInternal then treats the
            // object as missing through HasValidId.
            if (dataReader.Read())
            {
                InitializeFromDatabase(dataReader);
            }
        }
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        Id = (uint) reader.GetNotNullUInt32("AreaTemplateColorInfoId");
        BackgroundColor = reader.GetString("BackgroundColor");
        SortOrder = reader.GetNotNullInt16("SortOrder");
        // The stored short is widened to uint before the enum cast.
        grayscalePatternType = (GrayscalePatternType) (uint) reader.GetNotNullInt16("GrayscalePatternType");
    }
}
