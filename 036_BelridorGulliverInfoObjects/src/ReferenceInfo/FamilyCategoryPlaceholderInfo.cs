/*
 * Holds a reference record that links a family category to a selected model and an optional
 * alternate model, with a name and an auto flag, filled from one database row. Instances come only
 * from the cache path: FetchInternal reads the row's FAMILYPLACEHOLDERINFOID column, returns the
 * cached object stored under that id, or else builds one from the same row and adds it to the
 * cache. The caller must pass a reader already positioned on a row. The cache key and the Id come
 * from the same column, so a later lookup finds the object that was added.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Text;
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class FamilyCategoryPlaceholderInfo : ReferenceInfoObjectBase, IFamilyCategoryPlaceholder
    {
        uint selectedModelInfoId;
        uint? alternateSelectedModelInfoId;
        uint familyCategoryInfoId;
        bool isAuto;
        string name;

        public FamilyCategoryPlaceholderInfo() 
            : base(ReferenceInfoObjectType.FamilyCategoryPlaceholderInfo)
        {
        }
        public uint SelectedModelInfoId
        {
            get
            {
                return selectedModelInfoId;
            }
            set
            {
                selectedModelInfoId = value;
            }
        }
        public uint? AlternateSelectedModelInfoId
        {
            get
            {
                return alternateSelectedModelInfoId;
            }
            set
            {
                alternateSelectedModelInfoId = value;
            }
        }
        public uint FamilyCategoryInfoId
        {
            get
            {
                return familyCategoryInfoId;
            }
            set
            {
                familyCategoryInfoId = value;
            }
        }
        public bool IsAuto
        {
            get
            {
                return isAuto;
            }
            set
            {
                isAuto = value;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        /// <summary>
        /// Reads one row into the fields. The alternate model id uses GetUInt32 instead of
        /// GetNotNullUInt32 because that column may be null, in which case the property stays null.
        /// Name is read without a not-null check.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("FAMILYPLACEHOLDERINFOID");
            name = reader.GetString("NAME");          
            selectedModelInfoId = reader.GetNotNullUInt32("SELECTEDMODELINFOID");
            familyCategoryInfoId = reader.GetNotNullUInt32("FAMILYCATEGORYINFOID");
            isAuto = reader.GetBool("ISAUTO");
            alternateSelectedModelInfoId = reader.GetUInt32("ALTERNATESELECTEDMODELINFOID");
        }
        internal static FamilyCategoryPlaceholderInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader);
        }
        /// <summary>
        /// When the cache already holds this id, the row's other columns are ignored, so changes in
        /// those columns do not reach an object that is already cached. Initialization runs before
        /// Add, so the cache never holds an object without an Id.
        /// </summary>
        private static FamilyCategoryPlaceholderInfo FetchInternal(IBelridorDataReader reader)
        {
            FamilyCategoryPlaceholderInfo returnFamilyCategoryPlaceholder = (FamilyCategoryPlaceholderInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.FamilyCategoryPlaceholderInfo, reader.GetNotNullUInt32("FAMILYPLACEHOLDERINFOID"));
            if (returnFamilyCategoryPlaceholder == null)
            {
                returnFamilyCategoryPlaceholder = new FamilyCategoryPlaceholderInfo();
                returnFamilyCategoryPlaceholder.InitializeFromDatabase(reader);         
              
                ReferenceInfoObjectCache.GetCache().Cache.Add(returnFamilyCategoryPlaceholder);
            }
            return returnFamilyCategoryPlaceholder;
        }
    }
}
