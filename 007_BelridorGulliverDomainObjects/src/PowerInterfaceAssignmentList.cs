/*
 * Holds the power interface assignments of one switch-leg controller. Fetch loads the stored rows
 * of a saved controller through the sel_PwrIntrfcAsgnmntsInSLCinfo query, reusing instances
 * already in the cache. The AddNew and InsertNew overloads create unsaved assignments owned by the
 * same controller, with either a generated or a given name, and append them or place them at an
 * index.
 */
#region System namespaces


#endregion

#region Belridor namespaces

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.PCDesigner.DatabaseAccessServices;

#endregion

namespace Belridor.Gulliver.DomainObjects
{
    internal class PowerInterfaceAssignmentList : DomainObjectListBase<PowerInterfaceAssignment, SwitchLegController>
    {
        public PowerInterfaceAssignmentList(SwitchLegController parent, string listName) : base(parent, listName)
        {
            this.DefaultItemBaseName = "PowerInterfaceAssignment";
        }

        public override void Fetch()
        {
            // The owner's Id is read first, and once the list is filled the owner is replaced by
            // the controller instance returned from SwitchLegController.Fetch.
            uint parentSwitchLegControllerId = this.OwnerOfTheList.Id;
            SwitchLegController parent = SwitchLegController.Fetch(parentSwitchLegControllerId);
            this.FetchPowerInterfaceAssignmentList(parentSwitchLegControllerId);
            this.OwnerOfTheList = parent;
        }

        private void FetchPowerInterfaceAssignmentList(uint parentSwitchLegControllerId)
        {
            // A new controller has no stored rows, so nothing is queried and the list is left as
            // it is.
            if (OwnerOfTheList.IsNew) return;

            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_PwrIntrfcAsgnmntsInSLCinfo"))
            {
                dbProvider.Add("@SwitchLegControllerinfoID", parentSwitchLegControllerId);

                IBelridorDataReader reader = dbProvider.ExecuteReader();
                this.OwnerOfTheList = SwitchLegController.Fetch(parentSwitchLegControllerId);
                // List-changed events on the owner are suppressed while the rows are added one by
                // one, and re-enabled after the last row.
                this.OwnerOfTheList.SuppressListChangedEvent = true;
                while (reader.Read())
                {
                    // Ids already in the cache return the cached object, so the list holds the
                    // same instance that PowerInterfaceAssignment.Fetch returns for that id.
                    PowerInterfaceAssignment powerInterfaceAssignment = PowerInterfaceAssignment.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    base.Add(powerInterfaceAssignment);
                }

                this.OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        public override PowerInterfaceAssignment AddNew()
        {
            // The name comes from GetNextObjectName; the new assignment is unsaved and owned by
            // this list's switch-leg controller.
            PowerInterfaceAssignment powerInterfaceAssignment = PowerInterfaceAssignment.Create(GetNextObjectName(3), 
                this.OwnerOfTheList);
            base.Add(powerInterfaceAssignment);

            return powerInterfaceAssignment;
        }

        public override PowerInterfaceAssignment InsertNew(int index)
        {
            PowerInterfaceAssignment powerInterfaceAssignment = PowerInterfaceAssignment.Create(GetNextObjectName(3),
                this.OwnerOfTheList);

            // The new item is placed at index, with range handling left to base.Insert.
            base.Insert(index, powerInterfaceAssignment);

            return powerInterfaceAssignment;
        }

        public override PowerInterfaceAssignment AddNew(string name)
        {
            // The caller's name is used as given, with no uniqueness check in this method.
            PowerInterfaceAssignment powerInterfaceAssignment = PowerInterfaceAssignment.Create(name, this.OwnerOfTheList);
            base.Add(powerInterfaceAssignment);

            return powerInterfaceAssignment;
        }

        public override PowerInterfaceAssignment InsertNew(int index, string name)
        {
            PowerInterfaceAssignment powerInterfaceAssignment = PowerInterfaceAssignment.Create(name, this.OwnerOfTheList);

            base.Insert(index, powerInterfaceAssignment);

            return powerInterfaceAssignment;
        }
    }
}
