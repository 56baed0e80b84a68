/*
 * Loads one category of a product model list and reports which model ids belong to it and which
 * are obsolete. It also gives its parent category and list and the override filters that apply.
 * Fetch checks the shared reference cache, then reads the category row through DBFetch, whose
 * InitializeFromDatabase sets the name and lazy links to the parent category and list. Each
 * collection is queried on first use through this category's Id and then kept, so an instance must
 * be loaded before those properties are read.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class ProductInfoModelInfoListCategory : ReferenceInfoObjectBase
    {
        #region Private Members
        List<UInt32> modelInfoIDs;
        List<UInt32> obsoleteModelInfoIDs;
        /// <summary>
        /// Null for a category with no parent; otherwise a lazy link to it.
        /// </summary>
        ReferenceLazyLoad<UInt32, ReferenceInfoObjectType, ProductInfoModelInfoListCategory> parentModelInfoListCategory;
        ReferenceLazyLoad<UInt32, ReferenceInfoObjectType, ProductInfoModelInfoList> parentModelInfoList;
        /// <summary>
        /// Keyed by model info id, each value a lazy link to the filter that overrides that model.
        /// </summary>
        Dictionary<UInt32, ReferenceLazyLoad<UInt32, ReferenceInfoObjectType, OverrideFilterInfo>> overrideFilterInfoList;
        /// <summary>
        /// Filters tied to the category as a whole, with no model id key.
        /// </summary>
        List<ReferenceLazyLoad<UInt32, ReferenceInfoObjectType, OverrideFilterInfo>> productOverrideFilterInfoList;
        string name;
        #endregion

        #region Constructors

        private ProductInfoModelInfoListCategory()
            : base(ReferenceInfoObjectType.ProductInfoModelInfoListCategory)
        {
        }

        #endregion

        #region Properties
        public ReadOnlyCollection<UInt32> ModelInfoIDs
        {
            get
            {
                // Filled once; the list is reused and later calls return a new read-only view over
                // it.
                if (modelInfoIDs == null)
                {
                    modelInfoIDs = new List<UInt32>();
                    // Flag 0 selects the current model ids, against 1 for obsolete ones.
                    modelInfoIDs = FetchModelInfoIds(0);
                }

                return modelInfoIDs.AsReadOnly();
            }
        }

        public ReadOnlyCollection<UInt32> ObsoleteModelInfoIDs
        {
            get
            {
                if (obsoleteModelInfoIDs == null)
                {
                    obsoleteModelInfoIDs = new List<UInt32>();
                    // Flag 1 selects obsolete ids, so this list and ModelInfoIDs come from the
                    // same query with different filters.
                    obsoleteModelInfoIDs = FetchModelInfoIds(1);
                }

                return obsoleteModelInfoIDs.AsReadOnly();
            }
        }

        public ProductInfoModelInfoListCategory ParentModelInfoListCategory 
        { 
            get
            {
                // Root categories have no link set, so they report a null parent.
                if (parentModelInfoListCategory != null)
                {
                    return parentModelInfoListCategory.Value;
                }
                else
                {
                    return null;
                }
            }
        }

        public ProductInfoModelInfoList ParentModelInfoList
        {
            get
            {
                // InitializeFromDatabase sets this link unconditionally, so it is present on any
                // instance whose row was read.
                return parentModelInfoList.Value;
            }
        }

        public Dictionary<UInt32, ReferenceLazyLoad<UInt32, ReferenceInfoObjectType, OverrideFilterInfo>> OverrideFilterInfoList
        {
            get
            {
                if (overrideFilterInfoList == null)
                {
                    overrideFilterInfoList = new Dictionary<UInt32, ReferenceLazyLoad<UInt32, ReferenceInfoObjectType, OverrideFilterInfo>>();
                    using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("SEL_OVERRIDINGFILTERINGMODELS", true))
                    {
                        dbProvider.Add("@INPPRODINFOMODELINFOLISTCATID", Id);
                        IBelridorDataReader genericIDsReader = dbProvider.ExecuteReader();
                        while (genericIDsReader.Read())
                        {
                            UInt32 modelInfoId = genericIDsReader.GetNotNullUInt32("MODELINFOID");
                            UInt32 overrideFilterInfoId = genericIDsReader.GetNotNullUInt32("OVERRIDEFILTERINFOID");
                            // A second row for the same model id makes Dictionary.Add throw, so
                            // each model may have only one override here. For example, model 12
                            // with filter 40 stores key 12 pointing at filter 40, loaded on
                            // demand.
                            overrideFilterInfoList.Add(modelInfoId, new ReferenceLazyLoad<uint, ReferenceInfoObjectType, OverrideFilterInfo>(overrideFilterInfoId, OverrideFilterInfo.Fetch));
                        }
                    }
                }
                return overrideFilterInfoList;
            }
        }

        public List<ReferenceLazyLoad<UInt32, ReferenceInfoObjectType, OverrideFilterInfo>> ProductOverrideFilterInfoList
        {
            get
            {
                if (productOverrideFilterInfoList == null)
                {
                    // Created before the query, so the query runs at most once per instance.
                    productOverrideFilterInfoList = new List<ReferenceLazyLoad<UInt32, ReferenceInfoObjectType, OverrideFilterInfo>>();
                    using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("SEL_PRODUCTOVERRIDINGFILTERINGINFOS", true))
                    {
                        dbProvider.Add("@INPPRODINFOMODELINFOLISTCATID", Id);
                        IBelridorDataReader genericIDsReader = dbProvider.ExecuteReader();
                        while (genericIDsReader.Read())
                        {
                            UInt32 overrideFilterInfoId = genericIDsReader.GetNotNullUInt32("OVERRIDEFILTERINFOID");
                            // Unlike the dictionary above, repeated filter ids are all kept.
                            productOverrideFilterInfoList.Add(new ReferenceLazyLoad<uint, ReferenceInfoObjectType, OverrideFilterInfo>(overrideFilterInfoId, OverrideFilterInfo.Fetch));
                        }
                    }
                }
                return productOverrideFilterInfoList;
            }
        }

        public string Name
        {
            get { return name; }
        }

        #endregion

        #region Static Methods

        static public ProductInfoModelInfoListCategory Fetch(UInt32 id)
        {
            ProductInfoModelInfoListCategory modelInfoList = (ProductInfoModelInfoListCategory)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.ProductInfoModelInfoListCategory, id);
            if (modelInfoList == null)
            {
                // Same load-or-reject flow as ProductInfoModelInfoList.Fetch: a missing row gives
                // null and nothing is cached.
                modelInfoList = new ProductInfoModelInfoListCategory();
                modelInfoList.DBFetch(id);
                if (modelInfoList.HasValidId)
                {
                    ReferenceInfoObjectCache.GetCache().Cache.Add(modelInfoList);
                }
                else
                {
                    modelInfoList = null;
                }
            }
            return modelInfoList;
        }
        #endregion
        #region Protected/Internal Methods

        protected void DBFetch(UInt32 id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_ProdInfoModelInfoListCat", true))
            {
                dbProvider.Add("@InpProdInfoModelInfoListCatID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Only the first row is read; with none, the instance stays unloaded.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        private List<UInt32> FetchModelInfoIds(int filterModelInfoIds)
        {
            List<UInt32> modelInfoIDList = new List<UInt32>();
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_MdlInfoIdByMdlInfoLstCat", true))
            {
                dbProvider.Add("@InpProdInfoModelInfoListCatID", Id);
                dbProvider.Add("@FILTERMODELINFOIDS", filterModelInfoIds);
                IBelridorDataReader genericIdsReader = dbProvider.ExecuteReader();
                while (genericIdsReader.Read())
                {
                    UInt32? modelInfoID = genericIdsReader.GetUInt32("ModelInfoID");                    
                    // Rows whose ModelInfoID is null are skipped rather than added.
                    if (modelInfoID.HasValue)
                        modelInfoIDList.Add(modelInfoID.Value);
                }
            }
            return modelInfoIDList;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ProductInfoModelInfoListCatID");
            DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
            name = reader.GetString("Name");
            // The parent link is created only when the parent column holds a value, which leaves
            // top-level categories without one.
            if (reader.GetInt32("ParentProdInfoModelInfoLstCatID") != null)
            {
                // The loader is this class's own Fetch, so the parent comes from the same cache.
                parentModelInfoListCategory = new ReferenceLazyLoad<UInt32,ReferenceInfoObjectType,ProductInfoModelInfoListCategory>(reader.GetUInt32("ParentProdInfoModelInfoLstCatID").Value, Fetch);
            }
            // Unlike the parent category, the owning list is required and always linked.
            parentModelInfoList = new ReferenceLazyLoad<UInt32, ReferenceInfoObjectType, ProductInfoModelInfoList>(reader.GetNotNullUInt32("ProductInfoModelInfoListID"), ProductInfoModelInfoList.Fetch);  
        }

        #endregion
    }
}
