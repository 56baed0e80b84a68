/*
 * Holds a project's fixture groups. Fetch loads them from the project database, and the create
 * methods build new groups that each get one or two fixtures. Every create path follows the same
 * order: it builds the group with FixtureGroup.Create, asks the owning project to add the group's
 * fixtures, and only then appends or inserts the group into this list. Generated names come from
 * the inherited GetNextObjectName, which uses the localized group base name that the constructor
 * sets as DefaultItemBaseName.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    internal class FixtureGroupList : DomainObjectListBase<FixtureGroup, Project>
    {
        /// <summary>
        /// Localized LED group base name. GetNextLedFixtureName reads it and swaps it into
        /// DefaultItemBaseName for a single name lookup.
        /// </summary>
        private readonly string LedFixtureDefaultName;

        public FixtureGroupList(Project parent, string listName) : base(parent, listName) 
        {
            // This is the base name that the inherited GetNextObjectName uses for every generated
            // group name in this list.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NEW_OBJECT_NAME_BELRIDOR_GROUP_BASE);
            LedFixtureDefaultName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NEW_OBJECT_NAME_LED_GROUP_BASE);
        }

        public override void Fetch()
        {
            uint projectID = OwnerOfTheList.Id;
            // A project that is still new has nothing stored, so no query runs and the list is
            // left unchanged.
            if (!OwnerOfTheList.IsNew) {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_FixtureGroupsInProject"))
                {
                    dbProvider.Add("@ProjectID", projectID);
                    PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = (PCDesigner.DatabaseAccessServices.IBelridorDataReader)dbProvider.ExecuteReader();
                    // Initialize the Projects to enable suppression of child Changed Notification
                    OwnerOfTheList = Project.Fetch(projectID);
                    // Change notifications are turned off while the rows are added, so the project
                    // does not raise one per group, and turned back on after the last result set.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    // The outer loop walks every result set the procedure returns, and the inner
                    // loop walks every row in each set.
                    do
                    {
                        while (reader.Read())
                        {
                            // A group that is already cached is reused instead of being built
                            // again from the row.
                            FixtureGroup fixtureGroup = FixtureGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            base.Add(fixtureGroup);
                        }
                    } while (reader.NextResult());
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public override FixtureGroup AddNew(string name)
        {
            // Adds an empty group with the given name; unlike the other overloads, it creates no
            // fixture.
            FixtureGroup fixtureGrp = FixtureGroup.Create(name, OwnerOfTheList);
            base.Add(fixtureGrp);
            return fixtureGrp;
        }
        #region Fixture and FixtureGroup AddNew

        internal FixtureGroup AddNew(ObjectType fixtureObjectType)
        {
            // Takes a generated name, then creates one fixture through the overload that passes
            // LoadType.None, so that fixture keeps its default load type.
            return AddNew(fixtureObjectType, GetNextAvailableName(fixtureObjectType));
        }

        internal FixtureGroup AddNew(ObjectType fixtureObjectType, LoadType loadType)
        {
            FixtureGroup fixtureGroup = AddNewFixtureGroupAndFixture(fixtureObjectType, GetNextAvailableName(fixtureObjectType), loadType);
            base.Add(fixtureGroup);
            return fixtureGroup;
        }

        internal FixtureGroup AddNew(ObjectType fixtureObjectType, LoadType loadtype1, LoadType loadtype2)
        {
            // Two fixtures are created in the new group, the first with loadtype1 and the second
            // with loadtype2.
            FixtureGroup fixtureGroup = AddNewFixtureGroupAndFixture(fixtureObjectType, GetNextAvailableName(fixtureObjectType), loadtype1, loadtype2);
            base.Add(fixtureGroup);
            return fixtureGroup;
        }

        internal FixtureGroup AddNew(ObjectType fixtureObjectType, LoadType loadtype1, LoadType loadtype2, String childName)
        {
            // childName becomes the group's name instead of a generated one.
            FixtureGroup fixtureGroup = AddNewFixtureGroupAndFixture(fixtureObjectType, childName, loadtype1, loadtype2);
            base.Add(fixtureGroup);
            return fixtureGroup;
        }

        internal FixtureGroup AddNew(ObjectType fixtureObjectType, string name)
        {
            FixtureGroup fixtureGroup = AddNewFixtureGroupAndFixture(fixtureObjectType, name, LoadType.None);
            base.Add(fixtureGroup);
            return fixtureGroup;
        }

        internal FixtureGroup InsertNew(ObjectType fixtureObjectType, int index)
        {
            return InsertNew(fixtureObjectType, index, GetNextAvailableName(fixtureObjectType));
        }

        internal FixtureGroup InsertNew(ObjectType fixtureObjectType, int index, LoadType loadType1, LoadType loadType2)
        {
            return InsertNew(fixtureObjectType, index, GetNextAvailableName(fixtureObjectType), loadType1, loadType2);
        }

        internal FixtureGroup InsertNew(ObjectType fixtureObjectType, int index, string name)
        {
            FixtureGroup fixtureGrp = FixtureGroup.Create(name, OwnerOfTheList);
            // The index goes to the project together with the group, and the group is then
            // inserted at that same index in this list.
            Fixture fixture = (Fixture)OwnerOfTheList.AddNewChildInternal(fixtureObjectType, index, fixtureGrp);
            base.Insert(index, fixtureGrp);
            return fixtureGrp;
        }

        internal FixtureGroup InsertNew(ObjectType fixtureObjectType, int index, string name, LoadType loadType1, LoadType loadType2)
        {
            FixtureGroup fixtureGrp = FixtureGroup.Create(name, OwnerOfTheList);
            // Here the index is not passed on for the two fixtures; only the group is placed at
            // index.
            OwnerOfTheList.AddNewChildInternal(fixtureObjectType, loadType1, fixtureGrp);
            OwnerOfTheList.AddNewChildInternal(fixtureObjectType, loadType2, fixtureGrp);
            base.Insert(index, fixtureGrp);
            return fixtureGrp;
        }

        #endregion

        #region Helper methods

        private FixtureGroup AddNewFixtureGroupAndFixture(ObjectType fixtureObjectType, String name, LoadType loadType)
        {
            FixtureGroup fixtureGroup = FixtureGroup.Create(name, OwnerOfTheList);
            Fixture fixture = (Fixture)OwnerOfTheList.AddNewChildInternal(fixtureObjectType, fixtureGroup);
            // LoadType.None means the load type the new fixture already has is kept; any other
            // value overwrites it.
            if (loadType != LoadType.None)
            {
                fixture.LoadType = loadType;
            }

            return fixtureGroup;
        }

        private FixtureGroup AddNewFixtureGroupAndFixture(ObjectType fixtureObjectType, String name, LoadType loadtype1, LoadType loadtype2)
        {
            FixtureGroup fixtureGroup = FixtureGroup.Create(name, OwnerOfTheList);
            OwnerOfTheList.AddNewChildInternal(fixtureObjectType, loadtype1, fixtureGroup);
            OwnerOfTheList.AddNewChildInternal(fixtureObjectType, loadtype2, fixtureGroup);

            return fixtureGroup;
        }

        private string GetNextAvailableName(ObjectType fixtureObjectType)
        {
            // Every group shares one naming sequence here: the object type is not consulted, and 3
            // is passed to the inherited GetNextObjectName.
            return GetNextObjectName(3);
        }

        private string GetNextLedFixtureName()
        {
            // The current base name is saved and restored, so later generated names in this list
            // go back to the group base name.
            string defaultItemBaseNameRestoreValue = DefaultItemBaseName;
            DefaultItemBaseName = LedFixtureDefaultName;

            string nextObjectName = GetNextObjectName(3);
            DefaultItemBaseName = defaultItemBaseNameRestoreValue;

            return nextObjectName;
        }



        #endregion

    }
}
