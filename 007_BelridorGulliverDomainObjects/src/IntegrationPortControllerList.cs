/*
 * Holds the integration port controllers that belong to one device. It loads them by parent device
 * id on Fetch and creates new ones from model info.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class IntegrationPortControllerList : DomainObjectListBase<IntegrationPortController, DomainDeviceBase>
    {
        public IntegrationPortControllerList(DomainDeviceBase parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Label_IntegrationPortControllerName);
        }

        public override void Fetch()
        {
            this.FetchIntegrationPortControllerList(this.OwnerOfTheList.Id, this.OwnerOfTheList.ObjectType);
        }

        private void FetchIntegrationPortControllerList(uint parentDeviceId, ObjectType parentDeviceType)
        {
            // A device not yet saved has no stored rows, so nothing is queried.
            if (OwnerOfTheList.IsNew)
            {
                return;
            }

            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_IntgrnPortControllersInDev"))
            {
                dbProvider.Add("@InpParentDeviceID", parentDeviceId);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                // List-changed events on the owner are silenced during the bulk add and restored
                // once every row is read.
                this.OwnerOfTheList.SuppressListChangedEvent = true;
                while (reader.Read())
                {

                    // Each row goes through the controller's cache-aware factory, so a controller
                    // already in memory is reused.
                    IntegrationPortController deviceToBecomeChildOfOwner = IntegrationPortController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    this.Add(deviceToBecomeChildOfOwner);
                }
                this.OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        #region Methods

        /// <summary>
        /// Creates the controller with the next default name under the owning device and adds it to
        /// this list.
        /// </summary>
        public IntegrationPortController AddNew(IntegrationPortControllerInfo integrationPortControllerInfo)
        {
            IntegrationPortController intgrnPortController = IntegrationPortController.Create(this.GetNextObjectName(3),
                                                                               integrationPortControllerInfo, this.OwnerOfTheList);
            this.Add(intgrnPortController);
            return intgrnPortController;
        }
        #endregion
    }
}
