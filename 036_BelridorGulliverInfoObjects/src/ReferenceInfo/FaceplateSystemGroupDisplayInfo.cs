/*
 * Represents a faceplate system group display record, made of a description key and a sort order,
 * shared through ReferenceInfoObjectCache, together with the family categories linked to it.
 * Fetch(id) queries by id and caches only results with a valid id. CreateNew builds from a row
 * that another query has already read. The linked category ids are queried the first time
 * FamilyCategoryInfos is read, and each id is stored with FamilyCategoryInfo.Fetch as the method
 * that resolves it.
 */
#region USING_DIRECTIVES

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

#endregion

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo;

/// <summary>
/// Represents the FaceplateSystemGroupDisplayInfo class.
/// </summary>
public class FaceplateSystemGroupDisplayInfo : ReferenceInfoObjectBase
{
    /// <summary>
    /// Null until FamilyCategoryInfos is first read, then kept for the life of this cached object.
    /// </summary>
    private ReferenceLazyLoadList<uint, ModelInfoObjectType, FamilyCategoryInfo> familyCategoryInfos;

    /// <summary>
    /// Gets the Category Infos.
    /// </summary>
    public ReferenceLazyLoadReadOnlyCollection<uint, ModelInfoObjectType, FamilyCategoryInfo> FamilyCategoryInfos
    {
        get
        {
            // An empty result still leaves a non-null list, so the query runs at most once per
            // instance.
            if (familyCategoryInfos == null)
            {
                familyCategoryInfos =
                    new ReferenceLazyLoadList<uint, ModelInfoObjectType, FamilyCategoryInfo>();

                using (IDBProvider dataProvider =
                    DataAccessManager.NewReferenceInfoProvider("sel_FamCatInfosByFpSystemGroup", true))
                {
                    // Uses this object's Id, so InitializeFromDatabase must already have run.
                    dataProvider.Add("@FaceplateSystemGrpDisplayInfoID", Id);

                    IBelridorDataReader dataReader = dataProvider.ExecuteReader();

                    while (dataReader.Read())
                    {
                        // Each category is stored by id along with FamilyCategoryInfo.Fetch, the
                        // method that turns that id into the object.
                        familyCategoryInfos.Add(dataReader.GetNotNullUInt32("FamilyCategoryInfoID"),
                            FamilyCategoryInfo.Fetch);
                    }
                }
            }

            // Callers get a read-only view, and the list itself stays private.
            return familyCategoryInfos.AsReadOnly();
        }
    }
    /// <summary>
    /// Gets the SortOrder.
    /// </summary>
    public int SortOrder { get; private set; }

    /// <summary>
    /// The reader must be on a row that has FpSystemGroupDisplayInfoID. On a cache hit the rest of
    /// the row is ignored, and on a miss the object is cached without a HasValidId check.
    /// </summary>
    internal static FaceplateSystemGroupDisplayInfo CreateNew(IBelridorDataReader reader)
    {
        FaceplateSystemGroupDisplayInfo displayInfo =
            (FaceplateSystemGroupDisplayInfo)ReferenceInfoObjectCache.GetCache().Cache.
            Get(ReferenceInfoObjectType.FaceplateSystemGroupDisplayInfo, reader.GetNotNullUInt32("FpSystemGroupDisplayInfoID"));

        if (displayInfo == null)
        {
            displayInfo = new FaceplateSystemGroupDisplayInfo();
            displayInfo.InitializeFromDatabase(reader);
            ReferenceInfoObjectCache.GetCache().Cache.Add(displayInfo);
        }

        return displayInfo;
    }

    /// <summary>
    /// Fetches the FaceplateSystemGroupDisplayInfo for the specified id.
    /// </summary>
    /// <param name="id">The id of the FaceplateSystemGroupDisplayInfo.</param>
    /// <returns>The retrieved FaceplateSystemGroupDisplayInfo Descritpion.</returns>
    public new static FaceplateSystemGroupDisplayInfo Fetch(uint id)
    {
        FaceplateSystemGroupDisplayInfo displayInfo = (FaceplateSystemGroupDisplayInfo)ReferenceInfoObjectCache.GetCache().Cache.
                Get(ReferenceInfoObjectType.FaceplateSystemGroupDisplayInfo, id);

        if (displayInfo == null)
        {
            displayInfo = new FaceplateSystemGroupDisplayInfo();
            // If no row matches, the object stays uninitialized, and HasValidId below rejects it.
            displayInfo.DBFetch(id);
            if (!displayInfo.HasValidId)
            {
                // An unknown id returns null and is not cached, so it is queried again next time.
                displayInfo = null;
            }
            else
            {
                ReferenceInfoObjectCache.GetCache().Cache.Add(displayInfo);
            }
        }

        return displayInfo;
    }

    /// <summary>
    /// Fetches the FaceplateSystemGroupDisplayInfo for the specified id.
    /// </summary>
    /// <param name="id">The id of the FaceplateSystemGroupDisplayInfo.</param>
    protected void DBFetch(uint id)
    {
        using (IDBProvider dataProvider = DataAccessManager.NewReferenceInfoProvider("sel_FpSystemGroupDisplayInfo", true))
        {
            dataProvider.Add("@FaceplateSystemGrpDisplayInfoID", id);

            IBelridorDataReader dataReader = dataProvider.ExecuteReader();
            // Only the first row is used.
            if (dataReader.Read())
            {
                InitializeFromDatabase(dataReader);
            }
        }
    }

    /// <summary>
    /// Initializes the fields from the database.
    /// </summary>
    /// <param name="reader">The data reader</param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        Id = reader.GetNotNullUInt32("FpSystemGroupDisplayInfoID");
        DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
        SortOrder = reader.GetNotNullInt32("SortOrder");
    }

    /// <summary>
    /// Private, so instances come only from Fetch or CreateNew.
    /// </summary>
    private FaceplateSystemGroupDisplayInfo() : base(ReferenceInfoObjectType.FaceplateSystemGroupDisplayInfo)
    {
    }
}
