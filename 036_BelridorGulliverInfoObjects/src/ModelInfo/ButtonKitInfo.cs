/*
 * Loads a button kit row by id through the controller's ModelInfoObjectCache. The cache is checked
 * first, and the database is queried only on a miss. A kit whose row is not found is returned as
 * null and not cached. Besides its id, the kit keeps only its ModelInfoID.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class ButtonKitInfo : ModelInfoComponentObjectBase
    {
        #region CTors

        /// <summary>
        /// Private, so Fetch is the only way to obtain an instance.
        /// </summary>
        private ButtonKitInfo()
            :
            base(ModelInfoObjectType.ButtonKitInfo)
        {
        }

        #endregion
        
        #region Public Fetch Methods

        public static ButtonKitInfo Fetch(uint id)
        {
            ButtonKitInfo buttonKitInfo = (ButtonKitInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ButtonKitInfo, id);
            if (buttonKitInfo == null)
            {
                buttonKitInfo = new ButtonKitInfo();
                buttonKitInfo.DBFetch(id);

                // With no matching row, Id is never set. The object is then dropped and not
                // cached, so a later Fetch for the same id queries again.
                if (!buttonKitInfo.HasValidId)
                {
                    buttonKitInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(buttonKitInfo);
                }
            }

            return buttonKitInfo;
        }

        #endregion

        #region Private Fetch Methods

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_ButtonKitInfo"))
            {
                dbProvider.Add("@ButtonKitInfoID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Only the first row is read.
                if(reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #endregion

        #region Protected Overridable Methods

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ButtonKitInfoID");
            // The kit takes nothing from the row beyond its id and its ModelInfoID, which goes to
            // the base class through SetModelInfo.
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
        }

        #endregion
    }
}
