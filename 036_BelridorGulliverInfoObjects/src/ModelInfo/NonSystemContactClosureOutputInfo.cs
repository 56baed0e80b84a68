/*
 * Loads one non-system contact-closure output record by id from the model database and keeps it in
 * the shared model-info cache. Fetch checks the cache first. On a miss it builds a private
 * instance and runs DBFetch, which copies the first result row into the fields through
 * InitializeFromDatabase. An instance whose id never became valid is dropped and null is returned,
 * so only loaded records reach the cache. The three properties are read-only views of the values
 * taken from that row.
 */
using System.Data.Common;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class NonSystemContactClosureOutputInfo : ModelInfoComponentObjectBase
    {
        #region Constructors

        private NonSystemContactClosureOutputInfo()
            : base(ModelInfoObjectType.NonSystemContactClosureOutputInfo)
        {
        }

        #endregion

        #region Public Properties

        public ContactClosureNormalStateType NormalStateType
        {
            get 
            {
                return normalStateType;
            }
        }
        public uint NumberOfOutputs
        {
            get 
            {
                return numberOfOutputs;
            }
        }
        public ContactClosureOutputType OutputType
        {
            get
            {
                return outputType;
            }
        }

        #endregion
      
        #region Public functions

        /// <summary>
        /// Returns the cached instance for this id when one exists. Otherwise it loads the record,
        /// returns null when no row matches, and caches the result only when its id is valid.
        /// </summary>
        public static NonSystemContactClosureOutputInfo Fetch(uint id)
        {
            NonSystemContactClosureOutputInfo retInfo = (NonSystemContactClosureOutputInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.NonSystemContactClosureOutputInfo, id);
            if (retInfo == null)
            {
                retInfo = new NonSystemContactClosureOutputInfo();
                retInfo.DBFetch(id);
                // When the query returned no row, InitializeFromDatabase never ran and Id was not
                // assigned here, so the half-built instance is discarded rather than cached.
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

        #endregion

        #region Private variables

        private ContactClosureNormalStateType normalStateType;
        private uint numberOfOutputs;
        private ContactClosureOutputType outputType;

        #endregion
        #region Database fetch

        /// <summary>
        /// Only the first row is used: extra rows are ignored, and zero rows leave the object
        /// unpopulated for Fetch to reject.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_NonSystemCcoInfo"))
            {
                dbProvider.Add("@InpNonSystemCcoInfoId", id);
                var reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #endregion

        #region Initialization

        protected override void InitializeFromDatabase(PCDesignerDataAccessServices.IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("NonSystemCcoInfoId");
            this.SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            // The stored type ids are cast straight to the enums with no range check, so an id the
            // enum does not declare becomes an undefined enum value.
            this.normalStateType = (ContactClosureNormalStateType)reader.GetNotNullUInt32("ContactClosureNormalStateTypeID");
            this.numberOfOutputs = reader.GetNotNullUInt32("NumberOfOutputs");
            this.outputType = (ContactClosureOutputType)reader.GetNotNullUInt32("ContactClosureOutputTypeID");
        }

        #endregion
    }
}
