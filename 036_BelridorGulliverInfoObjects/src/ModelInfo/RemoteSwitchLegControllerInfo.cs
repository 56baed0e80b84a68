/*
 * Loads the record for a remote switch-leg controller: its accessory control type plus a link to
 * its model. Fetch looks in the shared model-info cache, runs DBFetch on a miss, and caches the
 * object only when HasValidId holds, so an unknown id returns null.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class RemoteSwitchLegControllerInfo : ModelInfoComponentObjectBase
    {
        private AccessoryControlType remoteControlType;

        public AccessoryControlType RemoteControlType { get { return remoteControlType; } }

        /// <summary>
        /// Private, so new instances exist only through Fetch.
        /// </summary>
        private RemoteSwitchLegControllerInfo()
            : base(ModelInfoObjectType.RemoteSwitchLegControllerInfo)
        { }

        /// <summary>
        /// A cache hit skips the database entirely. After a miss, the loaded object is cached, and
        /// later calls for the same id share it.
        /// </summary>
        public static RemoteSwitchLegControllerInfo Fetch(uint id)
        {
            RemoteSwitchLegControllerInfo remoteSwitchLegControllerInfo = (RemoteSwitchLegControllerInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.RemoteSwitchLegControllerInfo, id);
            if (remoteSwitchLegControllerInfo == null)
            {
                remoteSwitchLegControllerInfo = new RemoteSwitchLegControllerInfo();
                remoteSwitchLegControllerInfo.DBFetch(id);

                if (!remoteSwitchLegControllerInfo.HasValidId)
                {
                    remoteSwitchLegControllerInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(remoteSwitchLegControllerInfo);
                }
            }

            return remoteSwitchLegControllerInfo;
        }

        /// <summary>
        /// With no matching row, the fields stay at their defaults and Fetch then discards the
        /// object.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_RemoteSlcInfo"))
            {
                provider.Add("@RemoteSwitchLegControllerInfoID", id);
                IBelridorDataReader reader = (IBelridorDataReader)provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        #region Overrides

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("RemoteSwitchLegControllerInfoID");
            // The control type is stored as a byte and cast straight to the enum, with no range
            // check.
            remoteControlType = (AccessoryControlType)reader.GetByte("AccessoryControlType");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
        }
        #endregion
    }
}
