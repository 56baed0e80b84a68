/*
 * Supplies Palladiom keypad filter records, which hold button count, raise/lower column flags,
 * family and family group, keyed by model info id. Fetch is cache-first. Its DBFetch reads the
 * first row, and InitializeFromDatabase also fetches the ModelInfo with that same id.
 * GetPalladiumFilterInfosForFamily lists the filter infos for models in the same family as a given
 * model. It keeps only ids present in the product's model id set and orders models that are not
 * standard-engraving keypads before those that are.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class PalladiomFilterInfo : FilterInfoBase
    {
        #region Public properties
        public int NumberOfButtons { get; private set; }
        public bool HasFirstColumnRaiseLower { get; private set; }
        public bool HasSecondColumnRaiseLower { get; private set; }
        #endregion

        private PalladiomFilterInfo()
            : base(ModelInfoObjectType.PalladiomFilterInfo)
        {
        }


        /// <summary>
        /// Both lists keep query order, and the standard-engraving list is appended last. Example:
        /// rows A (standard), B, C give B, C, A.
        /// </summary>
        public static ReadOnlyCollection<PalladiomFilterInfo> GetPalladiumFilterInfosForFamily(uint modelInfoID)
        {
           List<PalladiomFilterInfo> NonSkReturnCollection = new List<PalladiomFilterInfo>();
           List<PalladiomFilterInfo> SkReturnCollection = new List<PalladiomFilterInfo>();
           using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_pFilterInfoIdsInSameFamily"))
           {
               dbProvider.Add("@ModelInfoID", modelInfoID);
               var reader = dbProvider.ExecuteReader();
               // The product's full model id set is taken once per call, before the row loop, and
               // used to drop ids not in it.
               var allModelInfoIdsInProjects = ProductInfo.Instance.GetAllModelInfoIdsForProduct();
              
               while (reader.Read())
               {
                   if (allModelInfoIdsInProjects.Contains(reader.GetNotNullUInt32("ModelInfoID")))
                   {
                       // Each id goes through Fetch, so repeated calls reuse cached filter
                       // instances.
                       var palladiomFilterInfo = PalladiomFilterInfo.Fetch(reader.GetNotNullUInt32("ModelInfoID"));
                       if(!palladiomFilterInfo.ModelInfo.IsStandardEngravingPalladiomKeypad)
                       {
                           NonSkReturnCollection.Add(palladiomFilterInfo);
                       }
                    //else add skchangeover filter info to bottom of the list
                       else
                       {
                           SkReturnCollection.Add(palladiomFilterInfo);
                       }
                    
                   } 
               }
           }
           NonSkReturnCollection.AddRange(SkReturnCollection);
           return NonSkReturnCollection.AsReadOnly();
        }

        /// <summary>
        /// Cache-first lookup by model info id. It returns null and caches nothing when no filter
        /// row is found.
        /// </summary>
        public static PalladiomFilterInfo Fetch(uint id)
        {
            PalladiomFilterInfo retInfo = (PalladiomFilterInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PalladiomFilterInfo, id);
            if (retInfo == null)
            {
                retInfo = new PalladiomFilterInfo();
                retInfo.DBFetch(id);
                if (!retInfo.HasValidId)
                {
                    retInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(retInfo);
                }
            }

            return retInfo;
        }

        #region Initialization
        protected override void InitializeFromDatabase(PCDesignerDataAccessServices.IBelridorDataReader reader)
        {
            // The filter's Id is the model info id itself, which is the same key used for the
            // cache and for ModelInfo.Fetch below.
            Id = reader.GetNotNullUInt32("ModelInfoID");
            ModelInfo = ModelInfo.Fetch(Id);
            Family = (FamilyType)reader.GetNotNullUInt32("FamilyTypeID");
            FamilyGroup = (FamilyGroupType)reader.GetNotNullUInt32("FamilyGroupTypeID");
            NumberOfButtons = reader.GetNotNullInt32("NumberOfButtons");
            HasFirstColumnRaiseLower = reader.GetBool("HasFirstColumnRL");
            HasSecondColumnRaiseLower = reader.GetBool("HasSecondColumnRL");
        }
        #endregion
        /// <summary>
        /// Replaces the base DBFetch; only the first row is used, and zero rows leave Id unassigned
        /// for Fetch to reject.
        /// </summary>
        protected override void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_PalladiumFilterInfo"))
            {
                dbProvider.Add("@ModelInfoID", id);
                var reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
    }

}
