/*
 * Holds the integration command sets owned by a domain or processor system, loads them from the
 * project database, and adds, inserts, exports and imports them. Fetch first re-resolves the owner
 * from its id, then reads the stored rows for that owner. The AddNew and InsertNew overloads
 * create a set tied to the owner, named either by GetNextObjectName or by the caller. The XML
 * methods hand each set to the export content and each imported entry to XmlObjectFactory.
 */
using Belridor.Gulliver.DomainObjects.ImportExportXml;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    internal class IntegrationCommandSetList : DomainObjectListBase<IntegrationCommandSet, ProjectDomainObjectBase>, IXmlDomainObjectList
    {
        public IntegrationCommandSetList(ProjectDomainObjectBase parent,string listName):base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IntegrationCommandSets);
        }

        public override void Fetch()
        {
            uint parentId = OwnerOfTheList.Id;
            // Owners of any other object type are kept as they are.
            switch (OwnerOfTheList.ObjectType)
            {
                case ObjectType.Domain:
                    OwnerOfTheList = Domain.Fetch(parentId);
                    break;
                case ObjectType.ProcessorSystem:
                    OwnerOfTheList = ProcessorSystem.Fetch(parentId);
                    break;
            }
            FetchIntegrationCommandSetList(parentId);
        }

        private void FetchIntegrationCommandSetList(uint parentId)
        {
            // An owner that has never been saved has no stored rows, so the database is not
            // queried.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider accessProvider = DataAccessManager.NewProjectProvider("sel_IntCommandSetsInParent"))
                {
                    accessProvider.Add("@ObjectID", parentId);
                    IBelridorDataReader reader = accessProvider.ExecuteReader();
                    // Change events are suppressed while the rows are added so the bulk load does
                    // not raise one per row, and they are turned back on after the loop.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Reuses a cached instance for this row when one exists.
                        IntegrationCommandSet intCommandSet = IntegrationCommandSet.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(intCommandSet);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public override IntegrationCommandSet AddNew()
        {
            IntegrationCommandSet integrationCommandSet = IntegrationCommandSet.Create(GetNextObjectName(3), OwnerOfTheList);
            Add(integrationCommandSet);
            return integrationCommandSet;
        }

        public override IntegrationCommandSet InsertNew(int index)
        {
            IntegrationCommandSet integrationCommandSet = IntegrationCommandSet.Create(GetNextObjectName(3), OwnerOfTheList);
            Insert(index, integrationCommandSet);
            return integrationCommandSet;
        }

        public override IntegrationCommandSet AddNew(string name)
        {
            IntegrationCommandSet integrationCommandSet = IntegrationCommandSet.Create(name, OwnerOfTheList);
            Add(integrationCommandSet);
            return integrationCommandSet;
        }

        public override IntegrationCommandSet InsertNew(int index, string name)
        {
            IntegrationCommandSet integrationCommandSet = IntegrationCommandSet.Create(name, OwnerOfTheList);
            Insert(index, integrationCommandSet);
            return integrationCommandSet;
        }

        public void WriteToXml(ExportXmlContent content)
        {
            foreach (IntegrationCommandSet integrationCommandSet in this)
            {
                content.ExportDomainOject(integrationCommandSet);
            }
        }

        public bool? ReadFromXml(List<ImportXmlContent> importXmlContents)
        {
            // The result is true when every entry was created and false when any failed. It is
            // null when the list count did not change, which overrides false. For example, two
            // entries where one fails and one adds a set give false, while two failures give null.
            bool? result = true;
            int prevCount = Count;
            foreach (ImportXmlContent importXmlContent in importXmlContents)
            {
                // The count check below relies on created objects being added to this list.
                if (!XmlObjectFactory.CreateObject(importXmlContent, OwnerOfTheList))
                {
                    result = false;
                }
            }
            if (prevCount == Count)
            {
                result = null;
            }
            return result;
        }
    }
}
