/*
 * Describes one kind of part on a model that can be coloured, with its part type and its default
 * colour, loaded by id and shared through the model-info object cache. Fetch checks the cache,
 * falls back to DBFetch and caches the object only when a row gave it a valid id. Reading the row
 * also fetches the default colour straight away, through ColorInfo's own Fetch.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class ColorablePartTypeInfo : ModelInfoComponentObjectBase
    {
        #region Constructors
        private ColorablePartTypeInfo()
            : base(ModelInfoObjectType.ColorablePartTypeInfo)
        {
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Private setters: both values are assigned only while a row is read.
        /// </summary>
        public ColorablePartType ColorablePartType { get; private set; }

        public ColorInfo DefaultColorInfo { get; private set; }
        #endregion Public Properties

        #region Public Statics
        public static ColorablePartTypeInfo Fetch(uint id)
        {
            ColorablePartTypeInfo retObj = (ColorablePartTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ColorablePartTypeInfo, id);
            if (retObj == null)
            {
                retObj = new ColorablePartTypeInfo();
                retObj.DBFetch(id);
                if (!retObj.HasValidId)
                {
                    retObj = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(retObj);
                }
            }
            return retObj;
        }
        #endregion Public Statics

        #region Private/Internal Methods
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_COLORABLEPARTTYPEINFO", true))
            {
                dbProvider.Add("@ColorablePartTypeInfoID", id);
                // Here the reader is disposed by its own using block, inside the provider's.
                using (IBelridorDataReader reader = dbProvider.ExecuteReader())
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
            Id = reader.GetNotNullUInt32("ColorablePartTypeInfoID");
            // The part type id is read as a 16-bit value and cast directly to the enum.
            ColorablePartType = (ColorablePartType)reader.GetNotNullUInt16("ColorablePartTypeID");
            // The default colour is resolved immediately, so loading a part type also loads that
            // colour or reuses it from the cache. The id column must not be null.
            DefaultColorInfo = ColorInfo.Fetch(reader.GetNotNullUInt32("DefaultColorInfoID"));
        }

        #endregion Private/Internal Methods
    }
}
