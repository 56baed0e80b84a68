/*
 * Adds, inserts and reorders the domain's child objects (programming models, sequences, variables,
 * override settings, space types, emergency test groups and presets), and reshapes its
 * communication links. Most public methods wrap the change in a command object and call Execute.
 * They cast the returned object back to Domain and read the new child from the end of the matching
 * collection or from the requested index. The Internal variants change the collections directly,
 * without a command. Space type import walks every area template of the fetched project, links a
 * same-named space type or creates one, and gives it every assigned area that has no space type
 * yet. Link methods assign devices while a SkipReordering flag is set. Reconnecting swaps the link
 * types of two links, detaching and reattaching devices while link events and power recalculation
 * are switched off.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents designer data/logic model which is instantiation of BelridorProject 
    /// and it can have one or more domains. The ProjectDomainObjectBase is the base class
    /// of Project.
    /// </summary>
    public partial class Domain : ConditionDomainObjectBase, IRootAreaParent, IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>, IInstanceDataProvider<DomainInstanceData>
    {
        #region Public logic

        /// <summary>
        /// Inserts a new programming model of the given type at index straight into
        /// GlobalProgrammingModels, without going through a command as the public add methods do.
        /// </summary>
        internal ProgrammingModel AddNewProgrammingModelInternal(ObjectType objectType, int index)
        {
            return GlobalProgrammingModels.InsertNew(objectType, index);
        }

        /// <summary>
        /// Appends rather than inserts; the name is passed to the collection unchanged.
        /// </summary>
        internal ProgrammingModel AddNewProgrammingModelInternal(string name, ObjectType objectType)
        {
            return GlobalProgrammingModels.AddNew(name, objectType);
        }

        /// <summary>
        /// Same as the name-only overload, but the new model is placed at index instead of at the
        /// end.
        /// </summary>
        internal ProgrammingModel AddNewProgrammingModelInternal(string name, ObjectType objectType, int index)
        {
            return GlobalProgrammingModels.InsertNew(name, objectType, index);
        }

        /// <summary>
        /// Runs a MoveChildCommand with no target index, so the position the model ends up at is
        /// decided by the command.
        /// </summary>
        public void MoveProgrammingModel(ProgrammingModel child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// The index is handed to the command as the target position of the model among the
        /// domain's children.
        /// </summary>
        public void MoveProgrammingModel(int index, ProgrammingModel child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }
        /// <summary>
        /// Pushes the daylighting set point definitions down to the root area, at most once until
        /// SetPointsInSync is set to something other than true.
        /// </summary>
        public void SyncSetPointDefinitionChanges()
        {
            // Comparing with true means any other value of the flag lets the sync run.
            if (SetPointsInSync == true)
            {
                return;
            }

            // The root area is synced only when a single root child exists and the root area is
            // not deleted. Otherwise nothing is pushed, yet the flag below is still set, so later
            // calls skip the sync until the flag is reset.
            if (RootAreaSingleChild.Value != null && !RootArea.IsDeleted)
            {
                RootArea.SyncSetPointDefinitionChanges(GetDaylightingSetPointDefinitions());
            }
            this.SetPointsInSync = true;
        }
        /// <summary>
        /// Adds a sequence through an AddNewChildCommand and returns the last entry of
        /// ChildSequences on the domain that Execute returns. This relies on the command appending
        /// the new sequence at the end.
        /// </summary>
        public Sequence AddNewSequence()
        {
            Domain domain = (Domain)new AddNewChildCommand(this, ObjectType.Sequence).Execute();

            return domain.ChildSequences[domain.ChildSequences.Count - 1];
        }

        /// <summary>
        /// Adds a new sequence.
        /// </summary>
        /// <param name="sequenceName">String containing name of new sequence.</param>
        /// <returns>New Sequence added.</returns>
        public Sequence AddNewSequence(string sequenceName)
        {
            // Same as the parameterless overload, with the name handed to the command; the result
            // is still taken from the end of ChildSequences.
            Domain domain = (Domain)new AddNewChildCommand(this, ObjectType.Sequence, sequenceName).Execute();

            return domain.ChildSequences[domain.ChildSequences.Count - 1];
        }
        /// <summary>
        /// Uses the dedicated AddNewSequenceCommand so the sequence type reaches the new object;
        /// the new sequence is again read from the last position.
        /// </summary>
        public Sequence AddNewSequence(SequenceType sequenceType)
        {
            Domain domain = (Domain)new AddNewSequenceCommand(this, sequenceType).Execute();
            return domain.ChildSequences[domain.ChildSequences.Count - 1];
        }

        /// <summary>
        /// Adds straight to ChildSequences without a command; the collection builds the sequence
        /// for the given type.
        /// </summary>
        public Sequence AddNewSequenceInternal(SequenceType sequenceType)
        {
            return ChildSequences.AddNew(sequenceType);
        }
        /// <summary>
        /// Like the single-type overload, but the LED logic type is also passed to the collection.
        /// </summary>
        public Sequence AddNewSequenceInternal(SequenceType sequenceType, LedLogicType ledLogicType)
        {
            return ChildSequences.AddNew(sequenceType, ledLogicType);
        }

        /// <summary>
        /// Reordering goes through MoveChildCommand with no index, like the other Move methods
        /// without an index.
        /// </summary>
        public void MoveSequence(Sequence child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// The index is the target position for the sequence, handed to the command.
        /// </summary>
        public void MoveSequence(int index, Sequence child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }
        /// <summary>
        /// Variables follow the sequence pattern: the command adds the child and the last element
        /// of ChildVariables is returned.
        /// </summary>
        public Variable AddNewVariable()
        {
            Domain domain = (Domain)new AddNewChildCommand(this, ObjectType.Variable).Execute();

            return domain.ChildVariables[domain.ChildVariables.Count - 1];
        }

        /// <summary>
        /// Adds a new Variable
        /// </summary>
        /// <param name="name">String containing name of new Variable.</param>
        /// <returns>New Variable added.</returns>
        public Variable AddNewVariable(string name)
        {
            // The name goes to the command; the result is still read from the end of
            // ChildVariables.
            Domain domain = (Domain)new AddNewChildCommand(this, ObjectType.Variable, name).Execute();

            return domain.ChildVariables[domain.ChildVariables.Count - 1];
        }

        /// <summary>
        /// The result is read back from index, not from the end, which assumes the command inserts
        /// at that position. For example, index 2 in a list of five returns the third variable.
        /// </summary>
        public Variable AddNewVariable(int index)
        {
            Domain domain = (Domain)new AddNewChildCommand(this, ObjectType.Variable, index).Execute();

            return domain.ChildVariables[index];
        }
        /// <summary>
        /// The command takes the name before the index, the reverse of this method's parameter
        /// order.
        /// </summary>
        public Variable AddNewVariable(int index, string name)
        {
            Domain domain = (Domain)new AddNewChildCommand(this, ObjectType.Variable, name, index).Execute();

            return domain.ChildVariables[index];
        }
        /// <summary>
        /// Move without an index, delegated to MoveChildCommand.
        /// </summary>
        public void MoveVariable(Variable child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// The index is the target position for the variable.
        /// </summary>
        public void MoveVariable(int index, Variable child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }

        /// <summary>
        /// Generic over the concrete override settings type, which becomes the command's type
        /// argument; the new item is the last entry of ChildHyperionOverrideSettings, returned as
        /// the base type.
        /// </summary>
        internal HyperionOverrideSettings AddNewHyperionOverrideSettings<HOS>() where HOS : HyperionOverrideSettings
        {
            Domain domain = (Domain)new AddNewHyperionOverrideSettingsCommand<HOS>(this).Execute();

            return domain.ChildHyperionOverrideSettings[domain.ChildHyperionOverrideSettings.Count - 1];
        }
        /// <summary>
        /// Criates a new SpaceType and adds it to the domain.
        /// </summary>
        /// <param name="color">The desired color for the new SpaceType.</param>
        /// <returns>The new SpaceType.</returns>
        public SpaceType AddNewSpaceType(int color)
        {
            // Space types are added through AddNewSpaceTypeCommand so the colour is applied; the
            // last item of ChildSpaceTypes is returned.
            Domain domain = (Domain)new AddNewSpaceTypeCommand(this, color).Execute();

            return domain.ChildSpaceTypes[domain.ChildSpaceTypes.Count - 1];
        }

        /// <summary>
        /// Criates a new SpaceType and adds it to the domain.
        /// </summary>
        /// <param name="color">The desired color for the new SpaceType.</param>
        /// <param name="name">The designated name for the new SpaceType.</param>
        /// <returns>The new SpaceType.</returns>
        public SpaceType AddNewSpaceType(int color, string name)
        {
            // Same as the colour-only overload, with the name also handed to the command.
            Domain domain = (Domain)new AddNewSpaceTypeCommand(this, color, name).Execute();

            return domain.ChildSpaceTypes[domain.ChildSpaceTypes.Count - 1];
        }

        /// <summary>
        /// Criates a new SpaceType and adds it to the domain.
        /// </summary>
        /// <param name="index">The index in the domain's list where the space type will be placed.</param>
        /// <param name="color">The desired color for the new SpaceType.</param>
        /// <returns>The new SpaceType.</returns>
        public SpaceType AddNewSpaceType(int index, int color)
        {
            // This method takes index then color, while the command takes color then index. Both
            // are int, so swapping them at a call site compiles and silently exchanges position
            // and colour.
            Domain domain = (Domain)new AddNewSpaceTypeCommand(this, color, index).Execute();

            // The result is read from index, which assumes the command inserted the space type
            // there.
            return domain.ChildSpaceTypes[index];
        }

        /// <summary>
        /// Criates a new SpaceType and adds it to the domain.
        /// </summary>
        /// <param name="index">The index in the domain's list where the space type will be placed.</param>
        /// <param name="color">The desired color for the new SpaceType.</param>
        /// <param name="name">The designated name for the new SpaceType.</param>
        /// <returns>The new SpaceType.</returns>
        public SpaceType AddNewSpaceType(int index, int color, string name)
        {
            // The command takes color, name, index, a different order from this method's
            // parameters.
            Domain domain = (Domain)new AddNewSpaceTypeCommand(this, color, name, index).Execute();

            return domain.ChildSpaceTypes[index];
        }

        /// <summary>
        /// This method changes the order of the SpaceType in the project by moving it to a new position 
        /// in the SpaceTypes list.
        /// </summary>
        /// <param name="child">The SpaceType to move.</param>
        public void MoveSpaceType(SpaceType child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// Merge selected sepecified spacetypes to form a new SpaceType.
        /// </summary>
        /// <param name="spaceTypes">SpaceTypes which need to be merged together to form a new SpaceType.</param>
        /// <param name="newName">Name of the new SpaceType which need to be created.</param>
        /// <param name="color">The existing or new color index for the new SpaceType.</param>
        /// <returns>The new SpaceType object.</returns>
        public SpaceType MergeSpacetypes(List<SpaceType> spaceTypes, string newName, int color)
        {
            // The command is kept in a local because the merged space type is read from its
            // NewSpaceType property after Execute, not from the domain's collections.
            MergeSpaceTypesCommand command = new(this, spaceTypes, color, newName);
            command.Execute();
            return command.NewSpaceType;
        }

        /// <summary>
        /// Creates a new space type with the given name and colour, recreates on it an association
        /// for every area of each source space type, then deletes that source. Example: merging A
        /// (areas 1 and 2) with B (area 3) gives a new type associated with areas 1, 2 and 3, and
        /// deletes A and B.
        /// </summary>
        internal SpaceType MergeSpaceTypesInternal(IEnumerable<SpaceType> spaceTypes, int newColor, string newName)
        {
            SpaceType newSpaceType = AddNewSpaceTypeInternal(newName, newColor);

            // Both loops iterate over copies, so deleting a source or adding associations cannot
            // disturb the enumeration even when a live collection is passed in.
            foreach (SpaceType spaceType in spaceTypes.ToList())
            {
                foreach (SpaceTypeAreaAssociation spaceTypeAreaAssociation in spaceType.GetChildSpaceTypeAreaAssociations().ToList())
                {
                    // The association is rebuilt on the new space type from the area it pointed
                    // to, not moved.
                    newSpaceType.AddNewSpaceTypeAreaAssociation(spaceTypeAreaAssociation.AreaAssignedTo);
                }
                // A source is deleted only after all of its areas have been added to the new type.
                spaceType.Delete();
            }

            return newSpaceType;
        }

        /// <summary>
        /// Import the SpaceType of AreaTemplates which don't have SpaceType.
        /// </summary>
        public void ImportSpaceTypeFromAreaTemplate()
        {
            // Walks the area templates of the fetched project, not only ones reachable from this
            // domain.
            foreach (AreaTemplate areaTemplate in Project.Fetch().GetAreaTemplates())
            {
                if (areaTemplate.AssociatedSpaceType == null)
                {
                    // Add/Link spacetype to the areaTemplate with/without the same name, and update areas accordingly
                    CreateUpdateAreaTemplateSpaceTypeAssociation(areaTemplate);
                }
                else
                {
                    // A template that already has a space type only gets its areas filled in when
                    // the space type has the template's name, compared case-insensitively in the
                    // current culture. A differently named space type is left untouched.
                    SpaceType spaceTypeWithSameName = areaTemplate.AssociatedSpaceType;
                    if (areaTemplate.Name.Equals(spaceTypeWithSameName.Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        UpdateTheAreasOfSpaceType(areaTemplate, spaceTypeWithSameName);
                    }
                }
            }
        }

        private void CreateUpdateAreaTemplateSpaceTypeAssociation(AreaTemplate areaTemplate)
        {
            // Takes the first space type whose name matches the template name, ignoring case in
            // the current culture; if several match, only the first is considered.
            SpaceType spaceTypeWithSameName = ObservableSpaceTypes
                                                .FirstOrDefault(x => x.Name.Equals(areaTemplate.Name, StringComparison.CurrentCultureIgnoreCase));

            if (spaceTypeWithSameName != null)
            {
                // if spaceTypeWithSameName is unlinked from the areaTemplate, link this spaceTypeWithSameName
                if (spaceTypeWithSameName.AssociatedAreaTemplate == null)
                {
                    areaTemplate.AssociatedSpaceType = spaceTypeWithSameName;
                    UpdateTheAreasOfSpaceType(areaTemplate, spaceTypeWithSameName);
                }
            }
            else
            {
                // With no name match, a new space type may be created for the template.
                CreateAssociationAndUpdateAssignedArea(areaTemplate);
            }
        }

        private void CreateAssociationAndUpdateAssignedArea(AreaTemplate areaTemplate)
        {
            // Creation happens only when some assigned area still lacks a space type, so no space
            // type is made that would end up with no areas.
            if (VerifyCanAddSpaceType(areaTemplate))
            {
                // Uses the public AddNewSpaceType, so creation runs through
                // AddNewSpaceTypeCommand, with a colour chosen by UniqueColorUtility for
                // ObjectType.SpaceType and the template's name.
                SpaceType newSpaceType = AddNewSpaceType(UniqueColorUtility.GetUniqueColor(ObjectType.SpaceType), areaTemplate.Name);
                areaTemplate.AssociatedSpaceType = newSpaceType;
                UpdateTheAreasOfSpaceType(areaTemplate, newSpaceType);
            }
        }

        private bool VerifyCanAddSpaceType(AreaTemplate areaTemplate)
        {
            // Returns true only when the template has at least one assigned area with no space
            // type association. Example: three areas, two of them already associated, gives true;
            // no areas at all gives false.
            if (areaTemplate.ObservableAssignedAreas.Count > 0)
            {
                return areaTemplate.ObservableAssignedAreas.Any(area => area.ObservableAssignedSpaceTypeAreaAssociations.Count == 0) ? true : false;
            }
            else
            {
                return false;
            }
        }

        private void UpdateTheAreasOfSpaceType(AreaTemplate areaTemplate, SpaceType spaceTypeWithSameName)
        {
            // Adds an association only for areas that have none, so an area already tied to any
            // space type keeps it; existing associations are never replaced.
            foreach (Area area in areaTemplate.ObservableAssignedAreas)
            {
                if (area.ObservableAssignedSpaceTypeAreaAssociations.Count() == 0)
                {
                    spaceTypeWithSameName.AddNewSpaceTypeAreaAssociation(area);
                }
            }
        }

        /// <summary>
        /// Add a new emergency test group to the project.
        /// </summary>
        /// <param name="name">Name of the emergency test group to be added.</param>
        /// <returns>The new emergency test group that is added.</returns>
        public DaliEmergencyTestGroup AddNewDaliEmergencyTestGroup(string name)
        {
            // The group is added through AddNewChildCommand and read from the end of
            // ChildDaliEmergencyTestGroups.
            Domain domain = (Domain)new AddNewChildCommand(this, ObjectType.DaliEmergencyTestGroup, name).Execute();

            return domain.ChildDaliEmergencyTestGroups[domain.ChildDaliEmergencyTestGroups.Count - 1];
        }

        /// <summary>
        /// Throws if the project uses a processor system based hierarchy.
        /// </summary>
        public void ValidateAsParentForCurrentProductType()
        {
            // Only an exact true throws; any other value lets this domain act as parent.
            if (this.IsUsingProcessorSystemBasedHierarchy == true)
            {
                throw new BelridorException(I18NStringKey.DomainObjectStructureRuleViolation);
            }
        }

        /// <summary>
        /// Adds a standalone QS link and assigns all the (non-design only devices)
        /// to this new link. This method should ONLY be used for standalone projects.
        /// </summary>
        public Link AddNewStandaloneLinkAndAssignDevices()
        {
            // The command is kept so the created link can be read from NewStandAloneLink after
            // Execute.
            AddNewStandaloneQSLinkAndAssignDevicesCommand command = new AddNewStandaloneQSLinkAndAssignDevicesCommand(this);
            command.Execute();
            return command.NewStandAloneLink;
        }

        /// <summary>
        /// Given an IEnumerable of DomainDevices this method creates a new StandaloneQsLink and assigns all non design only
        /// DomainDevices in the project to this link. 
        /// </summary>
        /// <param name="devicesToAssignOnLink">IEnumerable of DomainDevices</param>
        /// <param name="skipReordering">Flag to skip reordering of links</param>
        /// <returns>The newly created standalone Dupli Link</returns>
        public Link AddNewStandaloneLinkAndAssignDevices(IEnumerable<DomainDeviceBase> devicesToAssignOnLink, bool skipReordering = false)
        {
            // The device list and skipReordering are forwarded to the command; the new link is
            // read back from the command.
            AddNewStandaloneQSLinkAndAssignDevicesCommand command = new AddNewStandaloneQSLinkAndAssignDevicesCommand(this, devicesToAssignOnLink, skipReordering);
            command.Execute();
            return command.NewStandAloneLink;
        }

        /// <summary>
        /// Given an IEnumerable of DomainDevices this method creates a new MyRoomPrimeLink and assigns all non design only
        /// DomainDevices in the project to this link. 
        /// </summary>
        /// <param name="devicesToAssignOnLink">IEnumerable of DomainDevices</param>
        /// <param name="skipReordering">Flag to skip reordering of links</param>
        /// <returns>The newly created MyRoomPrimeLink</returns>
        public Link AddNewMyRoomPrimeLinkAndAssignDevices(IEnumerable<DomainDeviceBase> devicesToAssignOnLink, bool skipReordering = false)
        {
            // Same pattern for the MyRoom prime link, read from NewMyRoomPrimeLink.
            AddNewMyRoomPrimeLinkAndAssignDevicesCommand command = new AddNewMyRoomPrimeLinkAndAssignDevicesCommand(this, devicesToAssignOnLink, skipReordering);
            command.Execute();
            return command.NewMyRoomPrimeLink;
        }

        internal Link AddNewStandaloneLinkAndAssignDevicesInternal(IEnumerable<DomainDeviceBase> devicesToAssignOnLink, bool skipReordering)
        {
            // Stays null and is returned as null when the configured product type is not quantum,
            // standalone or MyRoom; in that case no link is touched.
            Link link = null;
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                IEnumerable<DomainDeviceBase> devicesListToAssignOnLinks = devicesToAssignOnLink;
                // A null or empty list reuses the first existing StandAloneQS link, if any, and
                // assigns every device under the root area. A non-empty list always gets a new
                // link and only those devices.
                if (devicesToAssignOnLink == null || devicesToAssignOnLink.Count() == 0)
                {
                    link = GetLinks(LinkType.StandAloneQS).FirstOrDefault();
                    devicesListToAssignOnLinks = RootArea.GetAllDevices();
                }
                // Reached with a null link either when devices were passed or when no StandAloneQS
                // link exists yet.
                if (link == null)
                {
                    link = AddNewLink(ModelInfoController.GetController().GetLinkInfo(LinkType.StandAloneQS));
                }

                // SkipReordering holds only during the assignment and is reset to false
                // afterwards, whatever value was passed.
                link.SkipReordering = skipReordering;
                AssignDevicesOnLinkPrivate(link, devicesListToAssignOnLinks);
                link.SkipReordering = false;
            }
            return link;
        }

        /// <summary>
        /// Adds myroom prime link for the current project and assigns all non design only device to the link. 
        /// It is possible that area masters may be on multiple link types. In this case, we need to ensure that we assign all non-design only devices.
        /// </summary>
        /// <returns>Newly created MyRoomPrime link.</returns>
        internal Link AddNewMyRoomPrimeLinkAndAssignDevicesInternal(IEnumerable<DomainDeviceBase> devicesToAssignOnLink, bool skipReordering)
        {
            // Always creates a new MyRoom prime link through AddNewLinkInternal, without a
            // command, before any device is assigned.
            Link myRoomPrimeLink = null;
            IEnumerable<DomainDeviceBase> devicesListToAssignOnLink = devicesToAssignOnLink;
            // A null or empty list assigns every device under the root area.
            if (devicesToAssignOnLink == null || devicesToAssignOnLink.Count() == 0)
            {
                devicesListToAssignOnLink = RootArea.GetAllDevices();
            }
            // we will have to add myroom prime link here as we want to make sure we have a link already created. 
            myRoomPrimeLink = AddNewLinkInternal(ModelInfoController.GetController().GetLinkInfo(LinkType.MyRoomPrimeLink));

            // Only the first device's Area ancestor gets the link assigned; First requires a
            // non-empty sequence, and the cast requires that device to sit under an Area. Devices
            // in other areas are put on the link without their area being assigned to it.
            DomainObjectBase areaObject = devicesListToAssignOnLink.First().GetAncestorObject(ObjectType.Area);
            if (!((Area)areaObject).GetAssignedLinks().Any(l => l == myRoomPrimeLink))
            {
                ((Area)areaObject).AssignLink(myRoomPrimeLink);
            }
            // Same SkipReordering bracket as the standalone path, reset to false once assignment
            // is done.
            myRoomPrimeLink.SkipReordering = skipReordering;
            AssignDevicesOnLinkPrivate(myRoomPrimeLink, devicesListToAssignOnLink);
            myRoomPrimeLink.SkipReordering = false;
            return myRoomPrimeLink;
        }

        /// <summary>
        /// Assigns each device unless it is already on some link of the same link type, then
        /// rebuilds connections of shade enclosure graphics once all assignments are done. Example:
        /// a device already on another StandAloneQS link is skipped for a StandAloneQS target; if
        /// it is a shade enclosure with a default graphical object, its connections are still
        /// rebuilt.
        /// </summary>
        private void AssignDevicesOnLinkPrivate(Link link, IEnumerable<DomainDeviceBase> devices)
        {
            List<GraphicalDomainObjectBase> shadeEnclosures = new List<GraphicalDomainObjectBase>();
            // Iterates a copy, so assignment changes cannot affect the enumeration of the passed
            // sequence.
            foreach (DomainDeviceBase device in devices.ToList())
            {
                if (device.GetLinksAssignedTo().Count(l => l.LinkInfo.LinkType == link.LinkInfo.LinkType) == 0)
                {
                    link.AssignDeviceInternal(device);
                }
                // Shade enclosures are collected regardless of whether they were assigned here,
                // and their connections are recreated only after the loop.
                if (device.IsShadeEnclosureDevice() && device.DefaultAssignedGraphicalObject != null)
                {
                    shadeEnclosures.Add(device.DefaultAssignedGraphicalObject);
                }
            }
            // Update Connections factoring in the Shade Enclosures
            shadeEnclosures.ForEach(gdo => gdo.RecreateConnections());
        }

        /// <summary>
        /// Merge selected sepecified links that these 2 links will become 1 link.
        /// </summary>
        /// <param name="linkA">Source link A, that links B will be merged to.</param>
        /// <param name="linkB">Source link B, that will be merged to Link A.</param>
        /// <param name="deviceAtMergingPointOfLinkA ">The Connection Point on Link A where we will get a reference to the device </param>
        /// <param name="deviceAtMergingPointOfLinkB">The Connection Point on Link B </param>
        /// <returns>The new link that has been created</returns>
        public Link MergeLinks(Link linkA, Link linkB, DomainDeviceBase deviceAtMergingPointOfLinkA, DomainDeviceBase deviceAtMergingPointOfLinkB)
        {
            // The resulting link is taken from the command's DestinationLink after Execute.
            var command = new MergeLinksCommand(this, linkA, linkB, deviceAtMergingPointOfLinkA, deviceAtMergingPointOfLinkB);
            command.Execute();
            return command.DestinationLink;
        }

        /// <summary>
        /// Reconnects all devices and assignments from the specified link to the target link.
        /// </summary>
        /// <param name="linkA">Source link A, the link that its assignment will be transfered to link B</param>
        /// <param name="linkB">Source link B, the link that will be reconnected with alll assignment from link A.</param>
        /// <returns>ReConnectResult that indicates new link types broken and formed during the procedure</returns>
        public ReConnectResult ReconnectAssignmentsFromLink(Link linkA, Link linkB)
        {
            // The result describing which links now carry which types is read from the command
            // after Execute.
            ReconnectAssignmentsFromLinkCommand command = new ReconnectAssignmentsFromLinkCommand(this, linkA, linkB);
            command.Execute();
            return command.ReConnectResult;
        }

        /// <summary>
        /// Check if we can reconnect.
        /// </summary>
        /// <param name="linkA">Source link A, the link that its assignment will be transfered to link B</param>
        /// <param name="linkB">Source link B, the link that will be reconnected with assignment from link A.</param>
        /// <returns>True if the reconnect can be executed.</returns>
        public bool CanReconnectAssignmentsFromLink(Link linkA, Link linkB)
        {
            // Builds the same command but only asks CanExecute, so nothing is changed.
            var command = new ReconnectAssignmentsFromLinkCommand(this, linkA, linkB);

            return command.CanExecute();
        }

        /// <summary>
        /// Swaps the roles of two links. The target takes the source's link type and assignments;
        /// the source takes the target's original type and receives the devices detached from the
        /// target. Devices directly under the enclosure that owns the target link are left out of
        /// the move.
        /// </summary>
        internal ReConnectResult ReconnectAssignmentsFromLinkInternal(Link linkToMoveAssignmentsFrom, Link linkToMoveAssignmentsTo)
        {
            ReConnectResult result;
            ReadOnlyCollection<ILinkAssignable> selectedDevicesOnLinkTo;
            ReadOnlyCollection<TLinkNode> devicesInvalidForLinkToType = new ReadOnlyCollection<TLinkNode>(new List<TLinkNode>());

            // The enclosure owning the target link's owner node; devices whose BelridorParent is
            // this enclosure are excluded from the selection below.
            Enclosure parentEnc = (Enclosure)linkToMoveAssignmentsTo.GetOwnerLinkNode().GetAncestorObject(ObjectType.Enclosure);

            // For a T-tap link with nodes, the selection is the descendants of the first node's
            // device; otherwise it is every device on the link.
            DomainDeviceBase firstDeviceOnLinkTo = GetFirstDeviceOnLink(linkToMoveAssignmentsTo);
            if (firstDeviceOnLinkTo != null)
            {
                selectedDevicesOnLinkTo = linkToMoveAssignmentsTo.GetDescendantDevicesOnLink(firstDeviceOnLinkTo, true).Where(device => device.BelridorParent != parentEnc).ToList().AsReadOnly();
            }
            else
            {
                selectedDevicesOnLinkTo = linkToMoveAssignmentsTo.DevicesOnLink.Where(device => device.BelridorParent != parentEnc).ToList().AsReadOnly();
            }

            // When no device needs moving, the target simply changes type and takes the source's
            // assignments, and the source is reported unchanged.
            if (selectedDevicesOnLinkTo.Count == 0)
            {
                Link newLinkWithLinkBType = linkToMoveAssignmentsTo.ChangeLinkTypeofLink(linkToMoveAssignmentsFrom.LinkInfo.LinkType);
                newLinkWithLinkBType.MoveAssignmentsOnLinkInternal(linkToMoveAssignmentsFrom, GetFirstDeviceOnLink(linkToMoveAssignmentsFrom));
                result = new ReConnectResult { SourceConnection = linkToMoveAssignmentsFrom, TargetConnection = newLinkWithLinkBType };
            }
            else
            {
                Link newLinkWithLinkAType;
                Link newLinkWithLinkBType;
                //We can remove our assignments, and add them back on later.
                System.Collections.Generic.Dictionary<DomainDeviceBase, System.Collections.Generic.Dictionary<DomainDeviceBase, PowerSupplyOutput>> unassignedDevicesPowerSupplyMap = linkToMoveAssignmentsTo.PopulatePowerSupplyDeviceAndPowerDrawingDevicesMap(linkToMoveAssignmentsTo, selectedDevicesOnLinkTo);

                if (linkToMoveAssignmentsTo.LinkInfo.LinkType.IsTTapSupported())
                {
                    // For T-tap link types, the nodes to move are those without a device or whose
                    // device is not directly under the owning enclosure.
                    devicesInvalidForLinkToType = linkToMoveAssignmentsTo.TLink.GetChildTLinkNodes().Where(tLinkNode => (tLinkNode.GetAssociatedDevice() == null || tLinkNode.GetAssociatedDevice().BelridorParent != parentEnc)).ToList().AsReadOnly();
                }

                // Link events are turned off through a static flag on Link while devices are
                // detached and link types change.
                Link.SuppressLinkEvents = true;
                linkToMoveAssignmentsFrom.UnassignDevicesFromLink(linkToMoveAssignmentsTo, selectedDevicesOnLinkTo, true);

                //remove all tLinkNodes.
                foreach (TLinkNode tLinkNode in devicesInvalidForLinkToType)
                {
                    ((TLink)tLinkNode.BelridorParent).RemoveTLinkNodeWithoutDelete(tLinkNode, true);
                }

                // The target's original type is saved first, because after ChangeLinkTypeofLink
                // the target reports the source's type and the source needs the old one.
                LinkType initialLinkTypeB = linkToMoveAssignmentsTo.LinkInfo.LinkType;
                newLinkWithLinkBType = linkToMoveAssignmentsTo.ChangeLinkTypeofLink(linkToMoveAssignmentsFrom.LinkInfo.LinkType);
                // The source's assignments move to the retyped target, starting from the source's
                // first T-tap device, which is null for link types without T-taps.
                newLinkWithLinkBType.MoveAssignmentsOnLinkInternal(linkToMoveAssignmentsFrom, GetFirstDeviceOnLink(linkToMoveAssignmentsFrom));

                // The source takes the target's original type, completing the swap. Example: a
                // StandAloneQS source and a MyRoomPrimeLink target end with the target-side link
                // as StandAloneQS holding the source's assignments, and the source-side link as
                // MyRoomPrimeLink.
                newLinkWithLinkAType = linkToMoveAssignmentsFrom.ChangeLinkTypeofLink(initialLinkTypeB);

                Link.SuppressLinkEvents = true;
                // Power recalculation is off on both links so none runs while the saved power map
                // and devices are reapplied.
                newLinkWithLinkBType.AllowRecalculatePowerAssignment = false;
                newLinkWithLinkAType.AllowRecalculatePowerAssignment = false;
                // The devices and T-link nodes detached from the target, together with the saved
                // power map, are moved onto the source-side link that now has the target's old
                // type.
                newLinkWithLinkAType.MoveDevicesToLink(null, unassignedDevicesPowerSupplyMap, selectedDevicesOnLinkTo, devicesInvalidForLinkToType, null, true);

                // Events and power recalculation are restored only after every move has finished.
                Link.SuppressLinkEvents = false;
                newLinkWithLinkBType.AllowRecalculatePowerAssignment = true;
                newLinkWithLinkAType.AllowRecalculatePowerAssignment = true;

                // SourceConnection is the link now carrying the target's original type;
                // TargetConnection is the link now carrying the source's type.
                result = new ReConnectResult { SourceConnection = newLinkWithLinkAType, TargetConnection = newLinkWithLinkBType };
            }

            return result;
        }



        /// <summary>
        /// Returns the device of the first T-link node, or null when the link type has no T-taps or
        /// the link has no nodes. MoveAssignmentsOnLinkInternal receives this value as it is, null
        /// included.
        /// </summary>
        private DomainDeviceBase GetFirstDeviceOnLink(Link link)
        {
            DomainDeviceBase firstDevice = null;
            if (link.LinkInfo.LinkType.IsTTapSupported())
            {
                if (link.TLink.GetChildTLinkNodes().Count() > 0)
                {
                    firstDevice = link.TLink.GetChildTLinkNodes()[0].Device;
                }
            }
            return firstDevice;
        }
        /// <summary>
        /// Stop all of the DALI emergency test currently running in the system
        /// </summary>
        public static void StopAllDaliEmergencyTests()
        {
            // Static, so it reads the first domain of the fetched project rather than any
            // instance, and fails if the project has no domains.
            List<uint> daliEmergencyTestGroupIdList = new();

            foreach (DaliEmergencyTestGroup daliEmergencyTestGroup in Project.Fetch().GetDomains()[0].GetChildDaliEmergencyTestGroups())
            {
                // A group is included when at least one switch leg controller or emitter
                // controller is assigned to it; groups with neither are skipped.
                if (daliEmergencyTestGroup.GetAssignedSwitchLegControllers().Count > 0 || daliEmergencyTestGroup.GetAssignedEmitterControllers().Count > 0)
                {
                    daliEmergencyTestGroupIdList.Add(daliEmergencyTestGroup.Id);
                }
            }

            // One stop command carries all collected ids; when none were collected, no command is
            // sent.
            if (daliEmergencyTestGroupIdList.Count > 0)
            {
                DataTransferCommand.CreateDaliEmergencyTestStopCommand(ObjectType.DaliEmergencyTestGroup, daliEmergencyTestGroupIdList).Execute();
            }
        }

        /// <summary>
        /// Adds a new global preset.
        /// </summary>
        /// <returns>The new preset that has been added.</returns>
        public Preset AddNewPreset()
        {
            // Global presets follow the same pattern: the command adds the child and the last
            // entry of GlobalPresets is returned.
            Domain domain = (Domain)new AddNewChildCommand(this, ObjectType.Preset).Execute();

            return domain.GlobalPresets[domain.GlobalPresets.Count - 1];
        }

        /// <summary>
        /// Adds a new global preset.
        /// </summary>
        /// <param name="name">New name of the preset, which can be null or empty.</param>
        /// <returns>The new preset that has been added.</returns>
        public Preset AddNewPreset(string name)
        {
            // The name is handed to the command; the result still comes from the end of
            // GlobalPresets.
            Domain domain = (Domain)new AddNewChildCommand(this, ObjectType.Preset, name).Execute();

            return domain.GlobalPresets[domain.GlobalPresets.Count - 1];
        }

        /// <summary>
        /// Adds a new global preset to a specific index.
        /// </summary>
        /// <param name="index">The index at which the global preset will be added.</param>
        /// <returns>The new preset that has been added.</returns>
        public Preset AddNewPreset(int index)
        {
            // The result is read from index, which assumes the command inserted the preset there.
            Domain domain = (Domain)new AddNewChildCommand(this, ObjectType.Preset, index).Execute();

            return domain.GlobalPresets[index];
        }

        /// <summary>
        /// Adds a new global preset.
        /// </summary>
        /// <param name="presetType">The type of preset to add.</param>
        /// <returns>The new preset that has been added.</returns>
        public Preset AddNewPreset(PresetType presetType)
        {
            // The preset type picks the list through GetPresetList, which is called twice: once
            // for the indexer and once for the count.
            var domain = (Domain)new AddNewPresetCommand(this, presetType).Execute();

            return domain.GetPresetList(presetType)[domain.GetPresetList(presetType).Count - 1];
        }

        /// <summary>
        /// Adds a new global preset.
        /// </summary>
        /// <param name="presetType">The type of preset to add</param>
        /// <returns>The new preset that has been added.</returns>
        public Preset AddNewPreset(PresetType presetType, User user)
        {
            // The user is passed to the command along with the type; the new preset is read from
            // the end of that type's list.
            var domain = (Domain)new AddNewPresetCommand(this, presetType, user).Execute();

            return domain.GetPresetList(presetType)[domain.GetPresetList(presetType).Count - 1];
        }

        /// <summary>
        /// Adds a new global preset to a specific index.
        /// </summary>
        /// <param name="index">The index at which the global preset will be added.</param>
        /// <param name="name">The new name for the preset. Can be null or empty.</param>
        /// <returns>The new preset that has been added.</returns>
        public Preset AddNewPreset(int index, string name)
        {
            // The command receives the name before the index, unlike this method's parameter
            // order.
            Domain domain = (Domain)new AddNewChildCommand(this, ObjectType.Preset, name, index).Execute();

            return domain.GlobalPresets[index];
        }

        /// <summary>
        /// Adds a new global preset.
        /// </summary>
        /// <param name="name">The new name for the preset. Can be null or empty.</param>
        /// <param name="presetType">The type of preset to add.</param>
        /// <returns>The new preset that has been added.</returns>
        public Preset AddNewPreset(string name, PresetType presetType)
        {
            // The command takes the type before the name; the result is the last entry of the list
            // for that type.
            Domain domain = (Domain)new AddNewPresetCommand(this, presetType, name).Execute();

            return domain.GetPresetList(presetType)[domain.GetPresetList(presetType).Count - 1];
        }

        /// <summary>
        /// Adds a new global preset to a specific index.
        /// </summary>
        /// <param name="index">The index at which to add the new global preset.</param>
        /// <param name="presetType">The type of preset to add.</param>
        /// <returns>The new preset that has been added.</returns>
        public Preset AddNewPreset(int index, PresetType presetType)
        {
            // Reads the preset at index in the list for the given type, assuming the command
            // inserted it there.
            Domain domain = (Domain)new AddNewPresetCommand(this, presetType, index).Execute();

            return domain.GetPresetList(presetType)[index];
        }

        /// <summary>
        /// Adds a new global preset to a specific index.
        /// </summary>
        /// <param name="index">The index at which to add the new global preset.</param>
        /// <param name="name">The new name for the preset. Can be null or empty.</param>
        /// <param name="presetType">The type of preset to add.</param>
        /// <returns>The new preset that has been added.</returns>
        public Preset AddNewPreset(int index, string name, PresetType presetType)
        {
            // Name and index both go to the command, and the result is read from index in the
            // type's list.
            Domain domain = (Domain)new AddNewPresetCommand(this, presetType, name, index).Execute();

            return domain.GetPresetList(presetType)[index];
        }

        /// <summary>
        /// This method changes the order of the global presets in the domain by moving it to the back of the
        /// list.
        /// </summary>
        /// <param name="child">The global preset to move.</param>
        public void MovePreset(Preset child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// This method changes the order of the global presets in the domain by moving it to a new position 
        /// in the list. 
        /// </summary>
        /// <param name="index">The index to move the preset to.</param>
        /// <param name="child">The global preset to move.</param>
        public void MovePreset(int index, Preset child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }
        #endregion
    }
}
