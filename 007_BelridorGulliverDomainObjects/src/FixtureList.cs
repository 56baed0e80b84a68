/*
 * Holds a project's fixtures. Fetch loads them from the project database, and the create methods
 * build new fixtures of the subclass that matches their object type. A new fixture is either
 * free-standing with a generated name, or made for a fixture group. A group fixture takes the
 * group's name, copies the settings of the group's last assigned fixture and is then assigned to
 * the group. Shade fixtures are named against existing shades only, and all other fixtures against
 * the non-shades only.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    internal class FixtureList : DomainObjectListBase<Fixture, Project>
    {
        private readonly string LedFixtureDefaultName;
        // Every existing fixture counts when a new name is numbered (written here: the calls below name it).
        private static readonly IgnoreItemDelegate donotIgnoreHandler = item => false;

        public FixtureList(Project parent, string listName) : base(parent, listName) 
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NEW_OBJECT_NAME_BELRIDOR_GROUP_BASE);
            LedFixtureDefaultName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NEW_OBJECT_NAME_LED_GROUP_BASE);
        }
        #region "FETCH"

        public override void Fetch()
        {
            uint projectID = OwnerOfTheList.Id;
            // A new project has nothing stored, so no query runs.
            if (!OwnerOfTheList.IsNew) {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_FixturesInProject"))
                {
                    dbProvider.Add("@ProjectID", projectID);
                    PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = (PCDesigner.DatabaseAccessServices.IBelridorDataReader)dbProvider.ExecuteReader();
                    // Initialize the Projects to enable suppression of child Changed Notification
                    OwnerOfTheList = Project.Fetch(projectID);
                    // Notifications are suppressed while rows are added and turned back on once
                    // every result set has been read.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    do {
                        while (reader.Read()) {
                            // A fixture that is already cached is reused instead of being built
                            // again from the row.
                            Fixture fixture = Fixture.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            base.Add(fixture);
                        }
                    } while (reader.NextResult());
                    OwnerOfTheList.SuppressListChangedEvent = false;

                }
            }
        }

        #endregion

        #region "ADD / INSERT NEW"

        /// <summary>
        /// Roller and cellular shades share ShadeFixture. Any type not listed falls back to the
        /// base Fixture.Create. LimelightFixture.Create is the only factory that is not given the
        /// object type.
        /// </summary>
        private Fixture CreateFixture(ObjectType objectType, string name)
        {
            Fixture fixture;
            switch (objectType)
            {
                case ObjectType.FIXTURE_ROLLER_SHADE:
                case ObjectType.FIXTURE_CELLULAR_SHADE:
                    fixture = ShadeFixture.Create(objectType, name, OwnerOfTheList);
                    break;
                case ObjectType.FIXTURE_LED:
                    fixture = LedFixture.Create(objectType, name, OwnerOfTheList);
                    break;
                case ObjectType.FIXTURE_BEEBOP:
                    fixture = BelridorFixture.Create(objectType, name, OwnerOfTheList);
                    break;
                case ObjectType.FIXTURE_EMBEDDED:
                    fixture = EcosystemEmbeddedFixture.Create(objectType, name, OwnerOfTheList);
                    break;
                case ObjectType.FIXTURE_LED_CLASSIC:
                    fixture = LedClassicFixture.Create(objectType, name, OwnerOfTheList);
                    break;
                case ObjectType.FIXTURE_SPS:
                    fixture = LSIFixture.Create(objectType, name, OwnerOfTheList);
                    break;
                case ObjectType.FIXTURE_LIMELIGHT:
                    fixture = LimelightFixture.Create(name, OwnerOfTheList);
                    break;
                default:
                    fixture = Fixture.Create(name, OwnerOfTheList);
                    break;
            }

            return fixture;
        }

        internal Fixture AddNew(ObjectType objectType)
        {
            return AddNew(objectType, GetNextAvailableName(objectType));
        }

        internal Fixture AddNew(ObjectType objectType, string name)
        {
            Fixture fixture = CreateFixture(objectType, name);
            base.Add(fixture);
            return fixture;
        }

        internal Fixture InsertNew(ObjectType objectType, int index)
        {
            // The name is generated before the fixture is inserted, so the new fixture is not
            // counted against itself.
            Fixture fixture = CreateFixture(objectType, GetNextAvailableName(objectType));
            base.Insert(index, fixture);
            return fixture;
        }

        internal Fixture InsertNew(ObjectType objectType, int index, string name)
        {
            Fixture fixture = CreateFixture(objectType, name);
            base.Insert(index, fixture);
            return fixture;
        }

        internal Fixture AddNew(ObjectType objectType, LoadType loadType, FixtureGroup fixtureGroup)
        {
            // The load type is set after creation and assignment, so it overrides the load type
            // copied from the group's last fixture.
            Fixture fixture = AddNew(objectType, fixtureGroup);
            fixture.LoadType = loadType;
            return fixture;
        }

        internal Fixture AddNew(ObjectType objectType, FixtureGroup fixtureGroup)
        {
            // The fixture is assigned to the group before it joins this list.
            Fixture fixture = CreateNewFixtureAndAssign(fixtureGroup, objectType);
            base.Add(fixture);
            return fixture;
        }

        internal Fixture InsertNew(ObjectType objectType, int index, FixtureGroup fixtureGroup)
        {
            Fixture fixture = CreateNewFixtureAndAssign(fixtureGroup, objectType);
            base.Insert(index, fixture);
            return fixture;
        }

        internal string GetNextAvailableFixtureName(ObjectType objectType, string baseName, string separatorType, int numberLength)
        {
            // The caller's base name, separator and number length decide the next free name, but
            // only fixtures of the same kind (shade or non-shade) are considered, so a shade named
            // with the same base as a light does not take its number.
            if (objectType.IsShadeFixture())
            {
                List<Fixture> fixtures = Items.Where(item => item.ObjectType.IsShadeFixture()).ToList();
                return GetNextObjectName(fixtures, baseName, numberLength, null, donotIgnoreHandler, separatorType);
            }
            else
            {
                List<Fixture> fixtures = Items.Where(item => !item.ObjectType.IsShadeFixture()).ToList();
                return GetNextObjectName(fixtures, baseName, numberLength, null, donotIgnoreHandler, separatorType);
            }
        }

        #endregion

        #region Helper methods
        private string GetNextAvailableName(ObjectType fixtureObjectType)
        {
            if (fixtureObjectType.IsShadeFixture())
            {
                List<Fixture> fixtures = Items.Where(item => item.ObjectType.IsShadeFixture()).ToList();
                // Shades use the localized shade base name, numberLength 1 and no separator,
                // counted against existing shades only.
                return GetNextObjectName(fixtures, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NEW_OBJECT_NAME_SHADE_BASE), 1, null, donotIgnoreHandler, string.Empty);
                
            }
            else
            {
                // Non-shade fixtures use the list's default base name and pass 3, in the same way
                // as FixtureGroupList.
                return GetNextObjectName(3);
            }
        }

        private string GetNextLedFixtureName()
        {
            // The base name is restored after the lookup, so other generated names in this list
            // still use the default.
            string defaultItemBaseNameRestoreValue = DefaultItemBaseName;
            DefaultItemBaseName = LedFixtureDefaultName;

            string nextObjectName = GetNextObjectName(3);
            DefaultItemBaseName = defaultItemBaseNameRestoreValue;

            return nextObjectName;
        }

        private Fixture CreateNewFixtureAndAssign(FixtureGroup fixtureGroup, ObjectType objectType)
        {
            // The fixture is named after its group, so every fixture created this way carries the
            // group's name.
            Fixture fixture = CreateFixture(objectType, fixtureGroup.Name);

            // An empty group gives nothing to copy, so the new fixture keeps whatever its factory
            // set.
            if (fixtureGroup.GetAssignedFixtures().Count > 0)
            {
                // For example, if a group already holds fixtures A and then B, the new fixture
                // copies B's load type, voltage, description, manufacturer model and controller
                // model info.
                Fixture lastAssignedFixture = fixtureGroup.GetAssignedFixtures().Last();
                fixture.LoadType = lastAssignedFixture.LoadType;
                fixture.Voltage = lastAssignedFixture.Voltage;
                fixture.FixtureDescription = lastAssignedFixture.FixtureDescription;
                fixture.ManufacturerModel = lastAssignedFixture.ManufacturerModel;
                fixture.FixtureControllerModelInfo = lastAssignedFixture.FixtureControllerModelInfo;
            }

            // The assignment comes after the copy, so the fixture copied from is the previous last
            // one and not the new fixture itself.
            fixtureGroup.AssignFixture(fixture);

            return fixture;

        }

        #endregion

    }

}
