/*
 * Loads one product model list from the reference database and exposes its categories. Fetch
 * checks the shared reference cache first. Only on a miss does it build an instance, read its row
 * through DBFetch, and cache it if the row gave a valid id. The category ids are queried on the
 * first use of the category dictionary. Each category is held as a lazy wrapper that loads it
 * through ProductInfoModelInfoListCategory.Fetch.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class ProductInfoModelInfoList : ReferenceInfoObjectBase
    {
        #region Private Members

        /// <summary>
        /// Keyed by category id; stays null until ModelInfoListCategories first runs its query.
        /// </summary>
        Dictionary<UInt32, ReferenceLazyLoad<UInt32, ReferenceInfoObjectType, ProductInfoModelInfoListCategory>> modelInfoListCategories;
        ProductInfoModelInfoListType productInfoModelInfoListType;

        #endregion

        #region Constructors

        private ProductInfoModelInfoList()
            : base(ReferenceInfoObjectType.ProductInfoModelInfoList)
        {
        }

        #endregion

        #region Properties
        Dictionary<UInt32, ReferenceLazyLoad<UInt32, ReferenceInfoObjectType, ProductInfoModelInfoListCategory>> ModelInfoListCategories
        {
            get
            {
                if (modelInfoListCategories == null)
                {
                    // Assigned before the query runs, so later calls reuse this dictionary and
                    // never query again, even if the read stopped partway.
                    modelInfoListCategories = new Dictionary<UInt32, ReferenceLazyLoad<UInt32, ReferenceInfoObjectType, ProductInfoModelInfoListCategory>>();
                    using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_MdlInfoLstCatIdByMdlInfoLst", true))
                    {
                        // Uses this list's own Id, so the list must already be loaded by DBFetch.
                        dbProvider.Add("@ProductInfoModelInfoListID", Id);
                        IBelridorDataReader genericIdsReader = dbProvider.ExecuteReader();
                        while (genericIdsReader.Read())
                        {
                            UInt32 infoID = genericIdsReader.GetNotNullUInt32("ProductInfoModelInfoListCatID");
                            // Dictionary.Add throws on a repeated category id, so each id must
                            // appear only once per list.
                            modelInfoListCategories.Add(infoID, new ReferenceLazyLoad<UInt32, ReferenceInfoObjectType, ProductInfoModelInfoListCategory>(infoID, ProductInfoModelInfoListCategory.Fetch));
                        }
                    }
                }
                return modelInfoListCategories;
            }
        }
        public ProductInfoModelInfoListType ProductInfoModelInfoListType
        {
            get { return productInfoModelInfoListType; }
            set
            {
                productInfoModelInfoListType = value;
            }
        }
        #endregion

        #region Public Methods


        public ReferenceLazyLoadReadOnlyCollection<UInt32, ReferenceInfoObjectType, ProductInfoModelInfoListCategory> GetModelInfoListCategories()
        {
            // The values view reflects the cached dictionary, and calling this runs the category
            // query if it has not run yet.
            return new ReferenceLazyLoadReadOnlyCollection<UInt32, ReferenceInfoObjectType, ProductInfoModelInfoListCategory>((ICollection)ModelInfoListCategories.Values);
            
        }


        #endregion

        #region Static Methods

        static public ProductInfoModelInfoList Fetch(UInt32 id)
        {
            // A cache hit skips the database read entirely.
            ProductInfoModelInfoList modelInfoList = (ProductInfoModelInfoList)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.ProductInfoModelInfoList, id);
            if (modelInfoList == null)
            {
                modelInfoList = new ProductInfoModelInfoList();
                modelInfoList.DBFetch(id);
                if (modelInfoList.HasValidId)
                {
                    ReferenceInfoObjectCache.GetCache().Cache.Add(modelInfoList);
                }
                else
                {
                    // Ids with no matching row give null and are not cached, so each later call
                    // for them queries again.
                    modelInfoList = null;
                }
            }
            return modelInfoList;
        }
        #endregion
        #region Protected/Internal Methods

        protected void DBFetch(UInt32 id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_ProductInfoModelInfoList", true))
            {
                dbProvider.Add("@InpProductInfoModelInfoListID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Only the first row is used; with no row the object stays uninitialised and Fetch
                // rejects it through HasValidId.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ProductInfoModelInfoListID");
            // The stored number is cast straight to the enum without a range check.
            productInfoModelInfoListType = (ProductInfoModelInfoListType)reader.GetNotNullUInt32("ProductInfoModelInfoListType");
            DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
        }

        #endregion
    }


}
