/*
 * Lets callers grow, reorder and read a Project's child collections: fixture groups and fixtures,
 * sheets, device toolboxes, annotation templates, contacts and users. Most public Add methods wrap
 * their arguments in a command, run Execute, cast the result to Project and read the new child
 * back from the matching list, either at the caller's index or at the last slot, so each command
 * must leave the child there. The Internal methods call AddNew or InsertNew on the lists with no
 * command. Every Move method uses one reorder command with a sibling and a before/after flag, and
 * the getters return read-only or observable views.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents the design as defined by the user
    /// </summary>
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
    {
        #region Child Manipulation

        /// <summary>
        /// Adds a new Fixture Group
        /// </summary>
        /// <param name="fixtureObjectType">The type of fixture to create the group together with</param>
        /// <param name="loadtype">The <see cref="LoadType"/>.</param>
        /// <returns>Returns a newly created Fixture Group</returns>
        internal FixtureGroup AddNewFixtureGroup(ObjectType fixtureObjectType, LoadType loadtype)
        {
            // Execute returns an object that is cast to Project?, and the null-forgiving operator
            // on the next line assumes it is never null. The new group is then taken as the last
            // entry, so the command must append it. With 3 groups before the call, the new one is
            // read from index 3, which is Count - 1 after the append.
            Project? project = (Project?)new AddNewFixtureGroupAndAssignFixtureCommand(this, fixtureObjectType, loadtype).Execute();
            return project!.ChildFixtureGroups[project.ChildFixtureGroups.Count - 1];
        }

        /// <summary>
        /// Adds a new FixtureGroup or Fixture to FixtureGroupList
        /// </summary>
        /// <param name="fixtureObjectType">This tells whether a fixture group needs to be created or a fixture.</param>
        /// <param name="index">Index at which the new FixtureGroup should be created.</param>
        /// <returns>Returns a Fixture Group</returns>
        internal FixtureGroup AddNewFixtureGroup(ObjectType fixtureObjectType, int index)
        {
            // This overload uses a direct cast rather than Project?, and reads the group at the
            // caller's index instead of the last slot. The command must therefore insert at
            // exactly that position, or a different group is returned.
            return ((Project)new AddNewFixtureGroupAndAssignFixtureCommand(this, fixtureObjectType, index).Execute()).ChildFixtureGroups[index];
        }

        /// <summary>
        /// Adds new Fixture group at particular sortorder to FixtureGroupList
        /// </summary>
        /// <param name="fixtureObjectType">This tells whether a fixture group needs to be created or a fixture</param>
        /// <param name="index">Index at which the new FixtureGroup should be created</param>
        /// <param name="name">FixtureGroupList name</param>
        /// <returns>Returns new Fixture Group at a index.</returns>
        internal FixtureGroup AddNewFixtureGroup(ObjectType fixtureObjectType, int index, string name)
        {
            // The command constructor takes the name before the index, which is the reverse of
            // this method's own parameter order. The group is then read back at that index, just
            // as in the overload above.
            return ((Project)new AddNewFixtureGroupAndAssignFixtureCommand(this, fixtureObjectType, name, index).Execute()).ChildFixtureGroups[index];
        }

        /// <summary>
        /// Adds a new FixtureGroup with the specified Fixture child object
        /// </summary>
        /// <param name="fixture">Fixture to be added as child</param>
        public FixtureGroup AddNewFixtureGroupAndAssignFixture(Fixture fixture)
        {
            // The caller's existing fixture is handed to the command, which yields a project whose
            // last fixture group is returned as the group now holding that fixture.
            Project? project = (Project?)new AddNewFixtureGroupAndAssignFixtureCommand(this, fixture).Execute();
            return project!.ChildFixtureGroups[project.ChildFixtureGroups.Count - 1];
        }

        /// <summary>
        /// Adds a new white tuning fixture group
        /// </summary>
        /// <param name="fixtureObjectType">The type of fixture being created</param>
        /// <param name="colorLoadType">The load type of the color fixture</param>
        /// <param name="intensityLoadType">The load type of the intensity fixture</param>
        /// <param name="childName">The name of the child fixture</param>
        /// <returns>The newly created fixture group</returns>
        public FixtureGroup AddNewWhiteTuneFixtureGroup(ObjectType fixtureObjectType, LoadType colorLoadType, LoadType intensityLoadType, string childName)
        {
            // A white-tuning group carries separate colour and intensity load types. This overload
            // also forwards childName to the command, and the new group is expected at the end of
            // ChildFixtureGroups.
            Project? project = (Project?)new AddNewWhiteTuningGroupCommand(this, fixtureObjectType, colorLoadType, intensityLoadType, childName).Execute();
            return project!.ChildFixtureGroups[project.ChildFixtureGroups.Count - 1];
        }

        /// <summary>
        /// Adds a new white tuning fixture group
        /// </summary>
        /// <param name="fixtureObjectType">The type of fixture being created</param>
        /// <param name="colorLoadType">The load type of the color fixture</param>
        /// <param name="intensityLoadType">The load type of the intensity fixture</param>
        /// <returns>The newly created fixture group</returns>
        public FixtureGroup AddNewWhiteTuneFixtureGroup(ObjectType fixtureObjectType, LoadType colorLoadType, LoadType intensityLoadType)
        {
            // This is the same as the overload above but without a child name, so the command
            // decides how the child fixtures are named.
            Project? project = (Project?)new AddNewWhiteTuningGroupCommand(this, fixtureObjectType, colorLoadType, intensityLoadType).Execute();
            return project!.ChildFixtureGroups[project.ChildFixtureGroups.Count - 1];
        }

        /// <summary>
        /// Adds a new white tuning fixture group at a specific location
        /// </summary>
        /// <param name="fixtureObjectType">The type of fixture being created</param>
        /// <param name="index">The location of the new fixture group</param>
        /// <param name="colorLoadType">The load type of the color fixture</param>
        /// <param name="intensityLoadType">The load type of the intensity fixture</param>
        /// <returns>The newly created fixture group</returns>
        public FixtureGroup AddNewWhiteTuneFixtureGroup(ObjectType fixtureObjectType, int index, LoadType colorLoadType, LoadType intensityLoadType)
        {
            // The index is forwarded to the command as the insert position for the new
            // white-tuning group.
            Project? project = (Project?)new AddNewWhiteTuningGroupCommand(this, fixtureObjectType, index, colorLoadType, intensityLoadType).Execute();
            return project!.ChildFixtureGroups[index];
        }

        /// <summary>
        /// Adds child fixture to the specified FixtureGroup and sort order
        /// </summary>
        /// <param name="fixtureObjectType"></param>
        /// <param name="fixtureGroup">FixtureGroup</param>
        /// <returns>newly created Fixture</returns>
        public Fixture AddNewFixture(ObjectType fixtureObjectType, FixtureGroup fixtureGroup)
        {
            // The result is read from the project's flat ChildFixtures list, not from the group's
            // own children. The command must therefore also append the new fixture to the end of
            // that project-level list.
            Project? project = (Project?)new AddNewFixtureGroupAndAssignFixtureCommand(this, fixtureObjectType, fixtureGroup).Execute();
            return project!.ChildFixtures[project.ChildFixtures.Count - 1];
        }

        /// <summary>
        /// Adds child fixture to the specified FixtureGroup and sort order
        /// </summary>
        /// <param name="fixtureObjectType"></param>
        /// <param name="loadtype"></param>
        /// <param name="fixtureGroup"></param>
        /// <returns>Fixture</returns>
        public Fixture AddNewFixture(ObjectType fixtureObjectType, LoadType loadtype, FixtureGroup fixtureGroup)
        {
            // The load type is passed alongside the target group, and the new fixture is read back
            // as the last entry of ChildFixtures.
            Project? project = (Project?)new AddNewFixtureGroupAndAssignFixtureCommand(this, fixtureObjectType, loadtype, fixtureGroup).Execute();
            return project!.ChildFixtures[project.ChildFixtures.Count - 1];
        }

        /// <summary>
        /// Adds child fixture to the specified FixtureGroup at a specific location
        /// </summary>
        /// <param name="fixtureObjectType"></param>
        /// <param name="index"></param>
        /// <param name="fixtureGroup"></param>
        public Fixture AddNewFixture(ObjectType fixtureObjectType, int index, FixtureGroup fixtureGroup)
        {
            // Here index is a position in the project-level ChildFixtures list, and the new
            // fixture is read back from that slot. For example,
            // AddNewFixtureGroupAndAssignFixtureInternal passes SortOrder 4 + 1, so the fixture is
            // read from ChildFixtures[5].
            Project? project = (Project?)new AddNewFixtureGroupAndAssignFixtureCommand(this, fixtureObjectType, index, fixtureGroup).Execute();
            return project!.ChildFixtures[index];
        }

        /// <summary>
        /// Add new child fixture with underlyling integrated control
        /// Used by commands to record subcommand effects
        /// </summary>
        /// <param name="childObjectType">Object type for new fixture (Belridor, LegrandRadiant, etc)</param>
        /// <param name="loadType">The load type of the new sebsystem device (eg: Receptacle, Switching, Dimming, etc)</param>
        /// <param name="modelNumber">Model number of the new belridor fixture</param>
        /// <returns>newly added fixture</returns>
        public Fixture AddNewFixture(ObjectType childObjectType, LoadType loadType, ModelInfo integratedControlInfo, string modelNumber)
        {
            // Unlike the overloads above, the command's return value is ignored. The new fixture
            // is read from this project's own ChildFixtures, which the command must extend at the
            // end.
            AddNewFixtureCommand command = new AddNewFixtureCommand(this, childObjectType, loadType, integratedControlInfo, modelNumber);
            command.Execute();
            return ChildFixtures[ChildFixtures.Count - 1];
        }

        /// <summary>
        /// Add new child fixture and create new fixture group to hold it
        /// </summary>
        /// <param name="childObjectType">Object type for new fixture (Belridor, LegrandRadiant, etc)</param>
        /// <param name="loadType">The load type</param>
        /// <returns>The new fixture</returns>
        public Fixture AddNewFixture(ObjectType childObjectType, LoadType loadType)
        {
            // This is the shortest fixture path: only the object type and load type reach
            // AddNewFixtureCommand, and the result is again the last entry of ChildFixtures.
            AddNewFixtureCommand command = new AddNewFixtureCommand(this, childObjectType, loadType);
            command.Execute();
            return ChildFixtures[ChildFixtures.Count - 1];
        }

        /// <summary>
        /// Add new child fixture and create new fixture group to hold it
        /// Used by commands to record subcommand effects
        /// </summary>
        /// <param name="childObjectType">Object type for new fixture (Belridor, LegrandRadiant, etc)</param>
        /// /// <param name="loadType">The load type</param>
        /// <param name="integratedControl">Optional. Defines a specific integrated control for the new fixture</param>
        /// <param name="modelNumber">Optional. Defines a model number to assign to the newly integrated control fixture</param>
        /// <returns>newly added fixture</returns>
        internal Fixture AddNewFixtureInternal(ObjectType childObjectType, LoadType loadType, ModelInfo? integratedControlInfo, string modelNumber)
        {
            Fixture? fixture = null;
            // Dispatches on the requested object type. Each branch creates the fixture through its
            // own helper and names it with GetDefaultNewFixtureName, called with the same argument
            // every time, so the branches differ only in which helper runs and which extra values
            // are applied.
            switch (childObjectType)
            {
                // LAPDevice branch: loadType and integratedControlInfo are not used here, and only
                // modelNumber can change the fixture after creation.
                case ObjectType.LAPDevice:
                    fixture = AddNewBelridorFixture(GetDefaultNewFixtureName(string.Empty));
                    // A null or empty model number skips UpdateFixture, so the fixture keeps
                    // whatever model its creation gave it.
                    if (!string.IsNullOrEmpty(modelNumber))
                    {
                        fixture.UpdateFixture(modelNumber);
                    }
                    break;
                // LSIFixture branch: the load type reaches the fixture through the private
                // overload below. The controller model info is applied only when the caller
                // supplied one.
                case ObjectType.LSIFixture:
                    fixture = AddNewLSIFixture(loadType, GetDefaultNewFixtureName(string.Empty));
                    if (integratedControlInfo != null)
                    {
                        fixture.FixtureControllerModelInfo = integratedControlInfo;
                    }
                    break;
                // Default branch: this calls an AddNewFixture overload taking (LoadType, string),
                // which is different from the public overloads in this file. It is the only branch
                // that sets Voltage, so LAPDevice and LSIFixture fixtures leave this method with
                // whatever voltage their helpers gave them.
                default:
                    fixture = AddNewFixture(loadType, GetDefaultNewFixtureName(string.Empty));
                    if (integratedControlInfo != null)
                    {
                        fixture.FixtureControllerModelInfo = integratedControlInfo;
                    }

                    // Set fixture voltage to popular voltage of the selected floor/zone
                    fixture.Voltage = SelectedLocationMostCommonVoltage;

                    break;
            }

            return fixture;
        }

        /// <summary>
        /// Adds new LSIFixture to the the ChildFixtureGroups list collection
        /// </summary>
        /// <param name="loadtype">The type of fixture load</param>
        /// <param name="name">Name for LSIFixture to add.</param>
        /// <returns>Returns LSIFixture with specified name added to ChildFixtureGroups list collection.</returns>
        private Fixture AddNewLSIFixture(LoadType loadtype, string name)
        {
            // LoadType is set before InitializeFixtureDefaultValuesFromPreference runs, so the
            // defaults are applied to a fixture that already carries the requested load type.
            // Swapping the two steps would initialise it against the helper's original load type.
            LSIFixture fixture = AddNewLSIFixture(name);
            fixture.LoadType = loadtype;

            // Initialize fixture DefaultValues
            InitializeFixtureDefaultValuesFromPreference(fixture);

            return fixture;
        }

        /// <summary>
        /// Returns Array of FixtureGroup (including children
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<FixtureGroup> GetFixtureGroups()
        {
            // Returns a read-only collection, so callers cannot add or remove groups through it.
            // Changes must go through the Add and Move methods.
            return ChildFixtureGroups.GetContents();
        }

        /// <summary>
        /// Each read calls GetObservableContents again instead of caching the result in a field.
        /// </summary>
        public BelridorObservableReadOnlyCollection<FixtureGroup> ObservableFixtureGroups
        {
            get
            {
                return ChildFixtureGroups.GetObservableContents();
            }
        }

        #region FixtureGroup Manipulation

        //<summary>
        ///  Adds a new FixtureGroup to end of the parent's list of fixtureGroup
        ///</summary>
        ///<returns>Newly created FixtureGroup</returns>
        internal FixtureGroup AddNewFixtureGroupInternal(string name)
        {
            // The Internal overloads that follow all append to ChildFixtureGroups through AddNew,
            // with no command wrapped around them. They differ only in which of name, object type
            // and load types are passed on.
            return ChildFixtureGroups.AddNew(name);
        }
        ///<summary>
        ///  Adds a new FixtureGroup to end of the parent's list of fixtureGroup
        ///</summary>
        ///<returns>Newly created FixtureGroup</returns>
        internal FixtureGroup AddNewFixtureGroupInternal(ObjectType fixtureObjectType)
        {
            // Only the object type is passed, so the list chooses the group's name.
            return ChildFixtureGroups.AddNew(fixtureObjectType);
        }

        ///<summary>
        ///  Adds a new FixtureGroup to end of the parent's list of fixtureGroup
        ///</summary>
        ///<returns>Newly created FixtureGroup</returns>
        internal FixtureGroup AddNewFixtureGroupInternal(ObjectType fixtureObjectType, string name)
        {
            return ChildFixtureGroups.AddNew(fixtureObjectType, name);
        }

        /// <summary>
        /// Adds a new FixtureGroup to the end of the parent's list of FixtureGroups
        /// </summary>
        /// <param name="fixtureObjectType">fixturegroup object type</param>
        /// <param name="loadType">loadtype</param>
        /// <returns>Newly created FixtureGroup</returns>
        internal FixtureGroup AddNewFixtureGroupInternal(ObjectType fixtureObjectType, LoadType loadType)
        {
            // A single load type is passed for an ordinary group. The two overloads below take
            // separate colour and intensity load types for white-tuning groups.
            return ChildFixtureGroups.AddNew(fixtureObjectType, loadType);
        }

        /// <summary>
        /// Adds a new white tuning fixture and its children
        /// </summary>
        /// <param name="fixtureObjectType">The type of fixture</param>
        /// <param name="colorLoadType">The load type of the color fixture</param>
        /// <param name="intensityLoadType">The load type of the intensity fixture</param>
        /// <returns>Newly created FixtureGroup</returns>
        internal FixtureGroup AddNewFixtureGroupInternal(ObjectType fixtureObjectType, LoadType colorLoadType, LoadType intensityLoadType)
        {
            return ChildFixtureGroups.AddNew(fixtureObjectType, colorLoadType, intensityLoadType);
        }

        /// <summary>
        /// Adds a new white tuning fixture and its children
        /// </summary>
        /// <param name="fixtureObjectType">The type of fixture</param>
        /// <param name="colorLoadType">The load type of the color fixture</param>
        /// <param name="intensityLoadType">The load type of the intensity fixture</param>
        /// <param name="childName">The name of the child fixture</param>
        /// <returns>Newly created FixtureGroup</returns>
        internal FixtureGroup AddNewFixtureGroupInternal(ObjectType fixtureObjectType, LoadType colorLoadType, LoadType intensityLoadType, string childName)
        {
            // This is the white-tuning variant that also names the child fixture. It matches the
            // public overload taking childName.
            return ChildFixtureGroups.AddNew(fixtureObjectType, colorLoadType, intensityLoadType, childName);
        }

        /// <summary>
        /// Adds new Fixture Group at a particular sortorder to FixtureGroupList
        /// </summary>
        /// <param name="fixtureObjectType">This tells whether a fixture group needs to be created or a fixture.</param>
        /// <param name="index">Index at which the new FixtureGroup(or Fixturse) should be created (insert call)</param>
        /// <returns>Returns new Fixture Group at a index.</returns>
        internal FixtureGroup AddNewFixtureGroupInternal(ObjectType fixtureObjectType, int index)
        {
            // From here on the Internal overloads use InsertNew instead of AddNew, so the new
            // group is placed at index rather than at the end.
            return ChildFixtureGroups.InsertNew(fixtureObjectType, index);
        }

        /// <summary>
        /// Adds a new white tuning fixture and its children at a specific index
        /// </summary>
        /// <param name="fixtureObjectType">The type of fixture</param>
        /// <param name="index">The index of the new fixture group</param>
        /// <param name="colorLoadType">The load type of the color fixture</param>
        /// <param name="intensityLoadType">The load type of the intensity fixture</param>
        /// <returns>Newly created FixtureGroup</returns>
        internal FixtureGroup AddNewFixtureGroupInternal(ObjectType fixtureObjectType, int index, LoadType colorLoadType, LoadType intensityLoadType)
        {
            // This inserts a white-tuning group at index with its colour and intensity load types.
            return ChildFixtureGroups.InsertNew(fixtureObjectType, index, colorLoadType, intensityLoadType);
        }

        /// <summary>
        /// Adds new FixtureGroup at a particular sortorder to FixtureGroupList
        /// </summary>
        /// <param name="fixtureObjectType">This tells whether a fixture group needs to be created or a fixture.</param>
        /// <param name="index">Index at which the new FixtureGroup(or Fixturse) should be created (insert call)</param>
        /// <param name="name">FixtureGroupList name</param>
        /// <returns>Returns new Fixture Group at a index.</returns>
        internal FixtureGroup AddNewFixtureGroupInternal(ObjectType fixtureObjectType, int index, string name)
        {
            // This inserts a named group at index. The name follows the index here, while the
            // command constructor used earlier takes them in the opposite order.
            return ChildFixtureGroups.InsertNew(fixtureObjectType, index, name);
        }

        /// <summary>
        /// Adds a new FixtureGroup with the specified Fixture child object
        /// </summary>
        /// <param name="fixture">Fixture to be added as child</param>
        internal FixtureGroup AddNewFixtureGroupAndAssignFixtureInternal(Fixture fixture)
        {
            // Steps: create a group named after the fixture, assign the existing fixture to it,
            // then add a companion fixture of the same object type right after it. For a source
            // SortOrder of 2, the companion is placed at index 3. The AddNewFixture call is the
            // public, command-based overload even though this method is Internal.
            FixtureGroup newFixtureGroup = AddNewFixtureGroup(fixture.Name);
            newFixtureGroup.AssignFixture(fixture);

            //Add new Fixture with default values except the wattage
            Fixture newFixture = AddNewFixture(fixture.ObjectType, fixture.SortOrder + 1, newFixtureGroup);
            // Voltage, LoadType and FixtureDescription are copied from the source fixture after
            // the companion is created, so these overwrite whatever the command gave it.
            newFixture.Voltage = fixture.Voltage;
            newFixture.LoadType = fixture.LoadType;
            newFixture.FixtureDescription = fixture.FixtureDescription;

            return newFixtureGroup;
        }

        #endregion FixtureGroup Manipulation

        /// <summary>
        /// Sheets are appended to the end of ChildGraphicalSheets with no command.
        /// </summary>
        internal GraphicalSheet AddNewGraphicalSheetInternal()
        {
            return ChildGraphicalSheets.AddNew();
        }

        /// <summary>
        /// This works like the overload above, but the caller supplies the sheet's name.
        /// </summary>
        internal GraphicalSheet AddNewGraphicalSheetInternal(string name)
        {
            return ChildGraphicalSheets.AddNew(name);
        }

        ///<summary>
        /// Move the Graphical sheet 
        ///</summary>
        public void MoveGraphicalSheet(GraphicalSheet childToMove, GraphicalSheet sibling, bool moveBefore)
        {
            // All five Move methods share MoveBeforeOrAfterChildCommand, with this project as the
            // parent. moveBefore true places the child before the sibling, and false places it
            // after. None of them return a value, so callers reread the list to see the new order.
            new MoveBeforeOrAfterChildCommand(this, childToMove, sibling, moveBefore).Execute();
        }

        /// <summary>
        /// Reorders area groups among this project's children through the same command.
        /// </summary>
        public void MoveAreaGroup(AreaGroup groupToMove, AreaGroup sibling, bool moveBefore)
        {
            new MoveBeforeOrAfterChildCommand(this, groupToMove, sibling, moveBefore).Execute();
        }

        /// <summary>
        /// Reorders risers. The parameter name says group, but a Riser is what gets moved.
        /// </summary>
        public void MoveRiser(Riser groupToMove, Riser sibling, bool moveBefore)
        {
            new MoveBeforeOrAfterChildCommand(this, groupToMove, sibling, moveBefore).Execute();
        }

        /// <summary>
        /// Reorders area templates relative to a sibling template.
        /// </summary>
        public void MoveAreaTemplate(AreaTemplate templateToMove, AreaTemplate sibling, bool moveBefore)
        {
            new MoveBeforeOrAfterChildCommand(this, templateToMove, sibling, moveBefore).Execute();
        }

        /// <summary>
        /// Reorders RFIs relative to a sibling RFI.
        /// </summary>
        public void MoveRFI(RFI rFIToMove, RFI sibling, bool moveBefore)
        {
            new MoveBeforeOrAfterChildCommand(this, rFIToMove, sibling, moveBefore).Execute();
        }
        #endregion

        #region Device Toolbox


        /// <summary>
        /// Command to Add new DeviceToolbox to the parent DeviceToolboxList
        /// </summary>
        /// <param name="actionId">DeviceToolbox design action</param>
        /// <returns>Newly created DeviceToolbox</returns>
        public DeviceToolbox AddNewDeviceToolbox(DesignAction actionId)
        {
            // Every toolbox overload carries a DesignAction. The versions without an index read
            // the new toolbox from the last slot of ChildDeviceToolboxes.
            Project? project = (Project?)new AddNewDeviceToolboxCommand(this, actionId).Execute();
            return project!.ChildDeviceToolboxes[project.ChildDeviceToolboxes.Count - 1];
        }

        /// <summary>
        /// Command to Add new DeviceToolbox to the parent DeviceToolboxList
        /// </summary>
        /// <param name="index">Index at which the new Child should be created.</param>
        /// <param name="actionId">DeviceToolbox design action</param>
        /// <returns>Newly created DeviceToolbox</returns>
        public DeviceToolbox AddNewDeviceToolbox(int index, DesignAction actionId)
        {
            // With an index, the toolbox is read back from that slot, so the command must insert
            // it exactly there.
            Project? project = (Project?)new AddNewDeviceToolboxCommand(this, index, actionId).Execute();
            return project!.ChildDeviceToolboxes[index];
        }

        /// <summary>
        /// Command to Add new DeviceToolbox to the parent DeviceToolboxList
        /// </summary>
        /// <param name="actionId">DeviceToolbox design action</param>
        /// <param name="childName">Name for the Child</param>
        /// <returns>Newly created DeviceToolbox</returns>
        public DeviceToolbox AddNewDeviceToolbox(string childName, DesignAction actionId)
        {
            // The name comes before the action id, both here and in the command constructor.
            Project? project = (Project?)new AddNewDeviceToolboxCommand(this, childName, actionId).Execute();
            return project!.ChildDeviceToolboxes[project.ChildDeviceToolboxes.Count - 1];
        }

        /// <summary>
        /// Command to Add new DeviceToolbox to the parent DeviceToolboxList
        /// </summary>
        /// <param name="index">Index at which the new Child should be created.</param>
        /// <param name="actionId">DeviceToolbox design action</param>
        /// <param name="childName">Name for the Child</param>
        /// <returns>Newly created DeviceToolbox</returns>
        public DeviceToolbox AddNewDeviceToolbox(int index, string childName, DesignAction actionId)
        {
            // Index, name and action id are all forwarded, and the toolbox is read back at index.
            Project? project = (Project?)new AddNewDeviceToolboxCommand(this, index, childName, actionId).Execute();
            return project!.ChildDeviceToolboxes[index];
        }

        /// <summary>
        /// Returns the child devicetoolboxes in sorted order
        /// </summary>
        /// <returns></returns>
        public System.Collections.ObjectModel.ReadOnlyCollection<DeviceToolbox> GetChildDeviceToolboxes()
        {
            // The existing summary calls this sorted order. The code itself just returns
            // GetContents of the list.
            return ChildDeviceToolboxes.GetContents();
        }

        public BelridorObservableReadOnlyCollection<DeviceToolbox> ObservableDeviceToolboxes
        {
            get
            {
                return ChildDeviceToolboxes.GetObservableContents();
            }
        }

        #endregion

        /// <summary>
        /// Contact information is read-only here. No Add method for it is defined in this file, but
        /// GetNextContactInformationName below is provided for commands to use.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ContactInformation> GetChildContactInformations()
        {
            return ChildContactInformations.GetContents();
        }

        /// <summary>
        /// Emitter channel configs are exposed only as a read-only collection, with no observable
        /// counterpart in this file.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<EmitterChannelConfig> GetEmitterChannelConfigs()
        {
            return ChildEmitterChannelConfigs.GetContents();
        }

        public BelridorObservableReadOnlyCollection<ContactInformation> ObservableContactInformations
        {
            get
            {
                return ChildContactInformations.GetObservableContents();
            }
        }

        /// <summary>
        /// Load type values come from LoadTypeValuesList, which has no Child prefix, unlike the
        /// other lists read here.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<LoadTypeValues> GetChildLoadTypeValues()
        {
            return LoadTypeValuesList.GetContents();
        }

        public BelridorObservableReadOnlyCollection<LoadTypeValues> ObservableLoadTypeValuesList
        {
            get
            {
                return LoadTypeValuesList.GetObservableContents();
            }
        }
        /// <summary>
        /// returns contact information name for command to use
        /// </summary>
        /// <param name="baseName"></param>
        /// <returns></returns>
        internal string GetNextContactInformationName(string baseName)
        {
            // The contact list computes the next name itself, from baseName and the fixed argument
            // 3.
            return ChildContactInformations.GetNextObjectName(baseName, 3);
        }

        #region AnnotationTemplates

        /// <summary>
        /// Command to Create a new AnnotationTemplate as a child of the current Project
        /// </summary>
        /// <returns>Newly created NoteAnnotationTemplate</returns>
        public NoteAnnotationTemplate AddNewNoteAnnotationTemplate()
        {
            // All annotation templates share ChildAnnotationTemplates and go through the generic
            // AddNewChildCommand keyed by ObjectType. Because the list holds several template
            // types, the explicit cast throws InvalidCastException if the entry read back is of
            // another type.
            Project? project = (Project?)new AddNewChildCommand(this, ObjectType.NoteAnnotationTemplate).Execute();
            return (NoteAnnotationTemplate)project!.ChildAnnotationTemplates[project.ChildAnnotationTemplates.Count - 1];
        }

        /// <summary>
        /// Command to Create a new AnnotationTemplate as a child of the current Project
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Newly created NoteAnnotationTemplate</returns>
        public NoteAnnotationTemplate AddNewNoteAnnotationTemplate(string name)
        {
            // This is the named variant. The name is forwarded, and the template is still read
            // from the last slot.
            Project? project = (Project?)new AddNewChildCommand(this, ObjectType.NoteAnnotationTemplate, name).Execute();
            return (NoteAnnotationTemplate)project!.ChildAnnotationTemplates[project.ChildAnnotationTemplates.Count - 1];
        }

        /// <summary>
        /// Command to Create a new AnnotationTemplate as a child of the current Project
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>Newly created NoteAnotationTemplate</returns>
        public NoteAnnotationTemplate AddNewNoteAnnotationTemplate(int index)
        {
            // Indexed variant: the template is read at index, so the command must insert it there.
            Project? project = (Project?)new AddNewChildCommand(this, ObjectType.NoteAnnotationTemplate, index).Execute();
            return (NoteAnnotationTemplate)project!.ChildAnnotationTemplates[index];
        }

        /// <summary>
        /// Command to Create a new AnnotationTemplate as a child of the current Project
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="name">Name</param>
        /// <returns>Newly created NoteAnnotationTemplate</returns>
        public NoteAnnotationTemplate AddNewNoteAnnotationTemplate(int index, string name)
        {
            // AddNewChildCommand takes the name before the index, which is the reverse of this
            // method's parameter order.
            Project? project = (Project?)new AddNewChildCommand(this, ObjectType.NoteAnnotationTemplate, name, index).Execute();
            return (NoteAnnotationTemplate)project!.ChildAnnotationTemplates[index];
        }

        /// <summary>
        /// Command to Create a new AnnotationTemplate as a child of the current Project
        /// </summary>
        /// <returns>Newly created LineAnnotationTemplate</returns>
        public LineAnnotationTemplate AddNewLineAnnotationTemplate()
        {
            // Line templates follow the same four-overload pattern as note templates, differing
            // only in ObjectType and cast.
            Project? project = (Project?)new AddNewChildCommand(this, ObjectType.LineAnnotationTemplate).Execute();
            return (LineAnnotationTemplate)project!.ChildAnnotationTemplates[project.ChildAnnotationTemplates.Count - 1];
        }

        /// <summary>
        /// Command to Create a new AnnotationTemplate as a child of the current Project
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Newly created LineAnnotationTemplate</returns>
        public LineAnnotationTemplate AddNewLineAnnotationTemplate(string name)
        {
            Project? project = (Project?)new AddNewChildCommand(this, ObjectType.LineAnnotationTemplate, name).Execute();
            return (LineAnnotationTemplate)project!.ChildAnnotationTemplates[project.ChildAnnotationTemplates.Count - 1];
        }

        /// <summary>
        /// Command to Create a new AnnotationTemplate as a child of the current Project
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>Newly created LineAnnotationTemplate</returns>
        public LineAnnotationTemplate AddNewLineAnnotationTemplate(int index)
        {
            Project? project = (Project?)new AddNewChildCommand(this, ObjectType.LineAnnotationTemplate, index).Execute();
            return (LineAnnotationTemplate)project!.ChildAnnotationTemplates[index];
        }

        /// <summary>
        /// Command to Create a new AnnotationTemplate as a child of the current Project
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="name">Name</param>
        /// <returns>Newly created LineAnnotationTemplate</returns>
        public LineAnnotationTemplate AddNewLineAnnotationTemplate(int index, string name)
        {
            Project? project = (Project?)new AddNewChildCommand(this, ObjectType.LineAnnotationTemplate, name, index).Execute();
            return (LineAnnotationTemplate)project!.ChildAnnotationTemplates[index];
        }

        /// <summary>
        /// Command to Create a new AnnotationTemplate as a child of the current Project
        /// </summary>
        /// <returns>Newly created PerimeterAnnotationTemplate</returns>
        public PerimeterAnnotationTemplate AddNewPerimeterAnnotationTemplate(string name)
        {
            // Perimeter templates have only an append form, with or without a name. There is no
            // indexed overload.
            Project? project = (Project?)new AddNewChildCommand(this, ObjectType.PerimeterAnnotationTemplate, name).Execute();
            return (PerimeterAnnotationTemplate)project!.ChildAnnotationTemplates[project.ChildAnnotationTemplates.Count - 1];
        }

        /// <summary>
        /// Command to Create a new AnnotationTemplate as a child of the current Project
        /// </summary>
        /// <returns>Newly created PerimeterAnnotationTemplate</returns>
        public PerimeterAnnotationTemplate AddNewPerimeterAnnotationTemplate()
        {
            Project? project = (Project?)new AddNewChildCommand(this, ObjectType.PerimeterAnnotationTemplate).Execute();
            return (PerimeterAnnotationTemplate)project!.ChildAnnotationTemplates[project.ChildAnnotationTemplates.Count - 1];
        }

        /// <summary>
        /// Command to Create a new Cloud AnnotationTemplate as a child of the current Project
        /// </summary>
        /// <returns>Newly created Cloud AnnotationTemplate</returns>
        public CloudAnnotationTemplate AddNewCloudAnnotationTemplate(string name)
        {
            // Cloud templates also have only append forms, read from the last slot of
            // ChildAnnotationTemplates.
            Project? project = (Project?)new AddNewChildCommand(this, ObjectType.CloudAnnotationTemplate, name).Execute();
            return (CloudAnnotationTemplate)project!.ChildAnnotationTemplates[project.ChildAnnotationTemplates.Count - 1];
        }

        /// <summary>
        /// Command to Create a new Cloud AnnotationTemplate as a child of the current Project
        /// </summary>
        /// <returns>Newly created Cloud AnnotationTemplate</returns>
        public CloudAnnotationTemplate AddNewCloudAnnotationTemplate()
        {
            Project? project = (Project?)new AddNewChildCommand(this, ObjectType.CloudAnnotationTemplate).Execute();
            return (CloudAnnotationTemplate)project!.ChildAnnotationTemplates[project.ChildAnnotationTemplates.Count - 1];
        }
        #endregion

        /// <summary>
        /// Returns the facePlateSystemGroupColors in sorted order
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<FaceplateSystemGroupColor> GetChildFacePlateSystemGroupColors()
        {
            // Faceplate system group colours are exposed read-only here, with an observable view
            // below.
            return ChildFacePlateSystemGroupColors.GetContents();
        }

        public BelridorObservableReadOnlyCollection<FaceplateSystemGroupColor> ObservableFacePlateSystemGroupColors
        {
            get
            {
                return ChildFacePlateSystemGroupColors.GetObservableContents();
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<ReportFunctionInfo> GetReportFunctions()
        {
            // This list comes from the shared ReportInfo singleton, not from any field of this
            // Project, so the result does not depend on this project's state.
            return Singleton<ReportInfo>.Instance.ReportFunctionInfos;
        }

        #region User Management
        public System.Collections.ObjectModel.ReadOnlyCollection<User> GetUsers()
        {
            return Users.GetContents();
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<SystemUser> GetSystemUsers()
        {
            return SystemUsers.GetContents();
        }

        /// <summary>
        /// Filters users on an exact match of AccessType against the requested application. With 3
        /// users of which 1 matches, a collection of 1 is returned, and none matching gives an
        /// empty collection rather than null.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<User> GetUsersCorrespondingToAnApplication(GulliverApplicationId accessibleApplication)
        {
            var users = new List<User>();
            foreach (User user in Users.GetContents())
            {
                if (user.AccessType == accessibleApplication)
                {
                    users.Add(user);
                }
            }
            // AsReadOnly wraps the local list built above, so later changes to Users are not
            // reflected in the returned collection.
            return users.AsReadOnly();
        }

        /// <summary>
        /// AddNewDefaultUserCommand receives the credentials and role. The new user is read from
        /// the last slot of Users, so the command must append it.
        /// </summary>
        public User AddNewUser(string loginId, string password, string emailAddress, UserRoleEnum userRole)
        {
            AddNewDefaultUserCommand command = new AddNewDefaultUserCommand(this, loginId, password, emailAddress, userRole);
            var project = (Project?)command.Execute();
            return project!.Users[project.Users.Count - 1];
        }

        /// <summary>
        /// This adds a context name and a principal context type to the credentials, forwarded to
        /// the same command.
        /// </summary>
        public User AddNewUser(string loginId, string password, string emailAddress, string contextName, PrincipalContextEnum contextType, UserRoleEnum userRole)
        {
            AddNewDefaultUserCommand command = new AddNewDefaultUserCommand(this, loginId, password, emailAddress, contextName, contextType, userRole);
            var project = (Project?)command.Execute();
            return project!.Users[project.Users.Count - 1];
        }

        /// <summary>
        /// This is the fullest form, adding a passcode and the application the user may access.
        /// That access type is what GetUsersCorrespondingToAnApplication filters on.
        /// </summary>
        public User AddNewUser(string loginId, string password, string passcode, string emailAddress, string contextName, PrincipalContextEnum contextType, UserRoleEnum userRole, GulliverApplicationId accessType)
        {
            AddNewDefaultUserCommand command = new AddNewDefaultUserCommand(this, loginId, password, passcode, emailAddress, contextName, contextType, userRole, accessType);
            var project = (Project?)command.Execute();
            return project!.Users[project.Users.Count - 1];
        }

        /// <summary>
        /// This goes through the generic AddNewChildCommand, so no login, password or role is
        /// supplied on this path.
        /// </summary>
        public User AddNewUser()
        {
            var project= (Project?) new AddNewChildCommand(this, ObjectType.User).Execute();
            return project!.Users[project.Users.Count - 1];
        }

        /// <summary>
        /// The same generic path, with only a name given.
        /// </summary>
        public User AddNewUser(string name)
        {
            var project = (Project?)new AddNewChildCommand(this, ObjectType.User, name).Execute();
            return project!.Users[project.Users.Count - 1];
        }

        /// <summary>
        /// System users live in their own SystemUsers list, separate from Users, and the new one is
        /// read from its last slot.
        /// </summary>
        public SystemUser AddNewSystemUser(string loginId, string password)
        {
            AddNewSystemUserCommand command = new AddNewSystemUserCommand(this, loginId, password);
            var project = (Project?)command.Execute();
            return project!.SystemUsers[project.SystemUsers.Count - 1];
        }

        /// <summary>
        /// The isConnectBridgeUser flag is forwarded to the command as given. Otherwise this
        /// matches the overload above.
        /// </summary>
        public SystemUser AddNewSystemUser(string loginId, string password, bool isConnectBridgeUser)
        {
            AddNewSystemUserCommand command = new AddNewSystemUserCommand(this, loginId, password, isConnectBridgeUser);
            var project = (Project?)command.Execute();
            return project!.SystemUsers[project.SystemUsers.Count - 1];
        }


        #endregion
    }
}
