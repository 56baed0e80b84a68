/*
 * Holds the integration ports that belong to one device. It loads them by parent device id, adds
 * new ones from port model info and copies properties from another list of ports.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    class IntegrationPortList : DomainObjectListBase<IntegrationPort, DomainDeviceBase>
    {
        #region Constructor

        public IntegrationPortList(DomainDeviceBase parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Label_IntegrationPortName);
        }
        #endregion

        #region Implementation of IDomainObjectList
        public override void Fetch()
        {
            this.FetchIntegrationPortList(this.OwnerOfTheList.Id, this.OwnerOfTheList.ObjectType);
        }
        /// <summary>
        /// Copies properties pairwise by position and stops at the shorter list. Example: with 3
        /// ports here and 5 in the source, ports 0 to 2 copy from source items 0 to 2, and the last
        /// 2 source items are ignored.
        /// </summary>
        public override void CopyChildrenProperties(ReadOnlyCollection<IntegrationPort> list)
        {
            for (int localAction = 0, copyFromList = 0; localAction < this.Count && copyFromList < list.Count; localAction++, copyFromList++)
            {
                this[localAction].CopySingleChildProperty(list[copyFromList]);
            }
        }
        private void FetchIntegrationPortList(uint parentDeviceId, ObjectType parentDeviceType)
        {
            // Unsaved devices have no stored ports, so the query is skipped.
            if (OwnerOfTheList.IsNew)
            {
                return;
            }

            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_IntegrationPortsInDevice"))
            {
                dbProvider.Add("@InpParentDeviceID", parentDeviceId);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                // List-changed events are held back on the owner during the bulk load.
                this.OwnerOfTheList.SuppressListChangedEvent = true;
                while (reader.Read())
                {
                    IntegrationPort deviceToBecomeChildOfOwner = IntegrationPort.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    // Ports pending deletion come back null and are not added.
                    if (deviceToBecomeChildOfOwner != null)
                    {
                        this.Add(deviceToBecomeChildOfOwner);
                    }

                }
                this.OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        public IntegrationPort AddNew(IntegrationPortInfo integrationPortInfo)
        {
            // New ports get the next default name built from the list's base name.
            IntegrationPort intgrnPort = IntegrationPort.Create(this.GetNextObjectName(3), integrationPortInfo, this.OwnerOfTheList);
            this.Add(intgrnPort);
            return intgrnPort;
        }

        #endregion
    }
}
