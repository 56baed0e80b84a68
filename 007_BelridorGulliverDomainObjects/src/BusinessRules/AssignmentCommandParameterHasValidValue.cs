/*
 * Validates commands and property changes against value ranges and fade limits. There are two
 * entry points, both overrides of ValidateRule. The command overload dispatches on the concrete
 * command type. Commands that set an assignment parameter go to ValidateParameterValue, which
 * holds the per-parameter range rules. Commands that add, move, paste or reassign fixtures, switch
 * legs, zones or groups work out the destination area and the load types involved, then funnel
 * into CheckIfDaliLoadsCanBeAddedInArea, which compares scene fade presets against the load's fade
 * window. The property overload handles load-type changes on fixtures and fixture groups through
 * the same fade check. Failures leave their message key and tokens in instance fields, and every
 * call rewrites or resets those fields first.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

#endregion

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    ///     The business rule class to check the value of the command parameter of <see cref="AssignmentCommand{T}">
    ///         AssignmentCommand{T}
    ///     </see> .
    /// </summary>
    /// <typeparam name="T"> The type of the object on which the assignment is performed. Must be of the type <see cref="IAssignmentCommandParameterOwner" />. </typeparam>
    internal class AssignmentCommandParameterHasValidValue<T> : PreValidationBusinessRuleBase where T : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
    {
        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="AssignmentCommandParameterHasValidValue{T}" /> class.
        /// </summary>
        /// <param name="domainObjectType"> The type of the <see cref="ProjectDomainObjectBase" /> to which this business rule belongs. </param>
        /// <param name="commandType"> The <see cref="Type" /> of <see cref="ICommand" /> for which to impose this business rule. </param>
        /// <param name="errorMessageStringKey"> The <see cref="I18NStringKey" /> of the error message to show when the business rule fails. </param>
        private AssignmentCommandParameterHasValidValue(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) : 
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Command-keyed constructor: the base receives the command type before the domain
            // object type, which is the reverse of the Create argument order. The level limits
            // keep their field initial values of 0 and 100.
            this.stringManager = BelridorI18NReader.GetReader().GetInstance();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="AssignmentCommandParameterHasValidValue{T}" /> class.
        /// </summary>
        /// <param name="domainObjectType"> The type of the <see cref="ProjectDomainObjectBase" /> to which this business rule belongs. </param>
        /// <param name="propertyName"> The property that needs to be validated. </param>
        /// <param name="errorMessageStringKey"> The <see cref="I18NStringKey" /> of the error message to show when the business rule fails. </param>
        private AssignmentCommandParameterHasValidValue(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : 
            base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Property-keyed constructor. Besides the limits and the string reader, it fixes the
            // error code reported for this rule instance to DIDNotEnoughValueInFadeSeries.
            this.MAX_LEVEL_VALUE = 100;
            this.stringManager = BelridorI18NReader.GetReader().GetInstance();
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DIDNotEnoughValueInFadeSeries;
        }

        #endregion

        #region Fields

        #region Private and Protected Fields

        /// <summary>
        ///     The target value of the minimum level of a parameter of the command performed on the zone.
        /// </summary>
        private int MIN_LEVEL_VALUE;

        /// <summary>
        ///     The target value of the maximum level of a parameter of the command performed on the area's zone.
        /// </summary>
        private int MAX_LEVEL_VALUE = 100;

        /// <summary>
        ///     The target value of the minimum fade time of a parameter of the command performed on the zone.
        /// </summary>
        private const int MIN_FADE_VALUE = 0;

        /// <summary>
        ///     The target value of the maximum fade time of a parameter of the command performed on the zone.
        /// </summary>
        private const int MAX_FADE_VALUE = 57600;
        private const int MAX_DELAY_VALUE = 57600;
        private IBelridorI18NReaderInstance stringManager;

        /// <summary>
        /// Upper fade bound for T-series loads, used by GetMaxMinFadeValue in place of
        /// MAX_FADE_VALUE. For example, a fade of 4000 is rejected for a T-series load but accepted
        /// for a plain load.
        /// </summary>
        private const int MaxFadeValueForTSeriesLoads = 3840;

        /// <summary>
        /// Numeric message identifiers that GetErrorStringKeyForDaliOrTSeries casts straight to
        /// I18NStringKey: this one when the load is DALI type 6, the next one otherwise.
        /// </summary>
        private const int ErrorStringIDForDaliLoad = 29848;

        private const int ErrorStringIDForTSeries = 31449;

        #endregion

        #endregion

        #region Metodi

        #region Static Methodi

        /// <summary>
        ///     Creates a new instance of the class <see cref="AssignmentCommandParameterHasValidValue{T}" />.
        /// </summary>
        /// <param name="domainObjectType"> The type of the <see cref="ProjectDomainObjectBase" /> to which this business rule belongs. </param>
        /// <param name="commandType"> The type of <see cref="ICommand" /> for which to impose this business rule. </param>
        /// <param name="errorMessageStringKey"> The <see cref="I18NStringKey" /> of the error message to show when the business rule fails. </param>
        /// <returns> A new instance of the class <see cref="AssignmentCommandParameterHasValidValue{T}" />. </returns>
        public static AssignmentCommandParameterHasValidValue<T> Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Both constructors are private, so instances are only obtained through the two Create
            // overloads. This overload builds a rule keyed on a command type.
            return new AssignmentCommandParameterHasValidValue<T>(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Builds a rule keyed on a property name, for the property overload of ValidateRule, for
        /// example with "LoadType" on fixture groups.
        /// </summary>
        public static AssignmentCommandParameterHasValidValue<T> Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new AssignmentCommandParameterHasValidValue<T>(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion

        #region Methodi Privati o Protetti

        /// <summary>
        ///     When implemented by a class, indicates whether or not a command implements the business rule that this class checks.
        /// </summary>
        /// <param name="command"> An <see cref="ICommand" /> to examine. </param>
        /// <param name="target"> An <see cref="IDomainObject" /> that is the target (owner) of the command. </param>
        /// <returns> true if this <see cref="AssignmentCommandParameterHasValidValue{T}" /> is implmented by the command; otherwise, false. </returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Destination area for the fade checks. Each branch below fills it from the target, a
            // command property or a command parameter before calling the checks.
            Area area = null;
            // Clears tokens left by an earlier call, so a failure message only carries values set
            // during this validation.
            this.tokenReplacementValues = null;
            // Parameter-setting commands carry an object array: the owning domain object, the
            // parameter type, then the new value.
            if (command is SetAssignmentCommandParameterCommand<T> && command is SetAssignmentCommandParameterCommand<T>)
            {

                var assignmentCommandParameterOwner = ((object[])command.CommandParameters)[0] as DomainObjectBase;
                // Parsing the ToString form accepts the parameter type whether it was passed as
                // the enum value itself or as its name.
                var assignmentCommandParameterType = (AssignmentCommandParameterType)Enum.Parse(typeof(AssignmentCommandParameterType), (((object[])command.CommandParameters)[1]).ToString());

                // The new value must be a boxed int; any other boxed type makes this unboxing cast
                // throw.
                int value = (int)((object[])command.CommandParameters)[2];
                return this.ValidateParameterValue(assignmentCommandParameterOwner,
                                                   assignmentCommandParameterType,
                                                   value);
            }

            // An item assigned to a zone: the zone's parent is taken as the area, and only a
            // SwitchLeg item is checked. Any other item falls through to the final true.
            if (command is AssignItemCommand && target is Zone && ((object[])command.CommandParameters).Length >= 2)
            {
                Zone zone = (Zone)target;
                area = zone.BelridorParent as Area;
                // The switch leg's load type is checked together with the zone, so scene fade
                // presets that target that zone are compared against it.
                if (((object[])command.CommandParameters)[1] is SwitchLeg swl)
                {
                    LoadType loadType = swl.LoadType;
                    return this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType, zone);
                }
            }
            else if (command is AddNewSwitchLegWithLoadTypeCommand)
            {
                // The parameters are the area and the load type of the new switch leg. No zone is
                // passed, so no preset fade is compared in CheckIfDaliLoadsCanBeAddedInArea.
                area = ((object[])command.CommandParameters)[0] as Area;
                LoadType loadType = (LoadType)((object[])command.CommandParameters)[1];
                return this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType);
            }
            else if (command is AddNewGraphicalSwitchLegGroupCommand)
            {
                var sldCascadeColorCommand = command as AddNewGraphicalSwitchLegGroupCommand;
                area = sldCascadeColorCommand.ParentArea;
                // A new group that carries a FixtureGroup passes only if every assigned fixture's
                // load type passes. The loop stops at the first failure, so later fixtures are not
                // inspected.
                bool canAddSwitchLeg = true;
                if (((object[])sldCascadeColorCommand.CommandParameters)[1] is FixtureGroup fixtureGroup)
                {
                    foreach (var fixtureAssignment in fixtureGroup.GetAssignedFixtures())
                    {
                        var loadType = fixtureAssignment.LoadType;
                        if (!this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType))
                        {
                            canAddSwitchLeg = false;
                            break;
                        }
                    }

                    return canAddSwitchLeg;
                }

                // A group command without a FixtureGroup at parameter index 1 adds no loads that
                // need checking.
                return true;
            }
            else if (command is AddNewGraphicalFixtureAssignmentCommand)
            {
                var sldCommand = command as AddNewGraphicalFixtureAssignmentCommand;
                area = sldCommand.ParentArea;
                // Parameter index 1 is expected to be a Fixture; the fixture's load type is
                // checked against the command's parent area.
                LoadType loadType = (((object[])sldCommand.CommandParameters)[1] as Fixture).LoadType;
                return this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType);
            }
            else if (command is UpdateAssignedFixtureCommand)
            {
                var sldCommand = command as UpdateAssignedFixtureCommand;
                // Reassigning a zone's fixture only needs checking when a new fixture object is
                // given and the target is a zone. The zone's parent becomes the area, and the zone
                // is passed on so its preset fades are compared.
                if (sldCommand.NewFixtureObject != null && target is Zone)
                {
                    area = ((Zone)target).BelridorParent as Area;
                    LoadType loadType;
                    // A single Fixture is checked once below. Anything else is handled as a
                    // FixtureGroup, whose fixtures are checked one by one until the first failure.
                    if (sldCommand.NewFixtureObject is Fixture)
                    {
                        loadType = (sldCommand.NewFixtureObject as Fixture).LoadType;
                    }
                    else
                    {
                        var canAddFixtureGroup = true;
                        var fixtureGroup = sldCommand.NewFixtureObject as FixtureGroup;
                        foreach (var fixture in fixtureGroup.GetAssignedFixtures())
                        {
                            loadType = fixture.LoadType;
                            if (!this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType, target as Zone))
                            {
                                canAddFixtureGroup = false;
                                break;
                            }
                        }

                        return canAddFixtureGroup;
                    }

                    return this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType, target as Zone);
                }
                // No new fixture object, or a target that is not a zone, means nothing to
                // validate.
                return true;
            }
            else if (command is AddNewSwitchLegAndAssignToZoneCommand)
            {
                // Parameter index 2 holds the load type and index 1 the area. When index 2 is not
                // a LoadType, the command is accepted.
                if (((object[])command.CommandParameters)[2] is LoadType)
                {
                    area = ((object[])command.CommandParameters)[1] as Area;
                    LoadType loadType = (LoadType)((object[])command.CommandParameters)[2];
                    return this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType);
                }
                return true;
            }
            else if (command is MoveGraphicalShapeCommand)
            {
                // A single shape moved into an area: zones and switch legs are checked by their
                // own load type, and switch-leg groups through their fixture group. Other shapes
                // reach the final true.
                area = target as Area;
                if (((object[])command.CommandParameters)[1] is Zone)
                {
                    LoadType loadType = ((Zone)((object[])command.CommandParameters)[1]).LoadType;
                    return this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType);
                }
                if (((object[])command.CommandParameters)[1] is SwitchLeg)
                {
                    LoadType loadType = ((SwitchLeg)((object[])command.CommandParameters)[1]).LoadType;
                    return this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType);
                }

                if (((object[])command.CommandParameters)[1] is SwitchLegGroup)
                {
                    var switchLegGroup = (SwitchLegGroup)((object[])command.CommandParameters)[1];
                    return this.CheckIfSwitchLegGroupCanBeAddedInArea(area, switchLegGroup);
                }
            }
            else if (command is MoveGraphicalShapesCommand)
            {
                // Moving several shapes is checked against the first affected area only; see
                // CanMoveGraphicalShapesInArea.
                var moveSLCommmand = command as MoveGraphicalShapesCommand;
                return this.CanMoveGraphicalShapesInArea(moveSLCommmand.MoveGraphicalShapesCommandParameter);
            }
            else if (command is DeleteAreaGraphicalObjectCommand && target is GraphicalArea)
            {
                // Deleting a graphical area is checked as if its child objects were moved into the
                // floor's warehouse area. When the floor has no warehouse area, the delete is
                // accepted.
                GraphicalSheet defaultParentFloor = (target as GraphicalArea).DefaultParentFloor;
                if (defaultParentFloor.IsWareHouseAreaExist)
                {
                    // Builds a move parameter with the warehouse area as the destination and one
                    // entry per child object, so the normal move check can be reused.
                    var moveSLCommmand = new MoveGraphicalShapesCommandParameter();
                    moveSLCommmand.AddGraphicalObjectsToMove(new GraphicalDomainObjectParameter(defaultParentFloor.GetWarehouseArea()),
                                                         ((DeleteAreaGraphicalObjectCommand)command).ChildObjects.Select(g => new GraphicalDomainObjectParameter(g)).ToList());
                    return this.CanMoveGraphicalShapesInArea(moveSLCommmand);
                }
            }
            else if (command is PasteAreaCommand)
            {
                var moveSLCommmand = (PasteAreaCommand)command;
                // Only the first pasted object is examined. If it is not a GraphicalArea, or
                // nothing is pasted, the paste is accepted.
                var pastedArea = moveSLCommmand.PasteParameter.ObjectsToPaste.Select(pasteParameter => pasteParameter.GraphicalObjectToPaste).FirstOrDefault() as GraphicalArea;

                // The pasted area's domain object becomes the destination, and the objects that
                // are to move into it are filtered to graphical domain objects before the per-item
                // check.
                return pastedArea is null || this.ValidateRuleForArea((Area)pastedArea.GetAssociatedDomainObject(), moveSLCommmand.ObjectsToMoveInArea.OfType<GraphicalDomainObjectBase>());
            }
            else if(command is MoveChildCommand)
            {
                // Moving a child into the target area: zones and switch legs are checked by their
                // load type, with no zone given.
                area = target as Area;
                if (((object[])command.CommandParameters)[1] is Zone)
                {
                    LoadType loadType = ((Zone)((object[])command.CommandParameters)[1]).LoadType;
                    return this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType);
                }

                if (((object[])command.CommandParameters)[1] is SwitchLeg)
                {
                    LoadType loadType = ((SwitchLeg)((object[])command.CommandParameters)[1]).LoadType;
                    return this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType);
                }
            }
            else if(command is PasteCommand)
            {
                // Paste into the target area: switch legs and zones are checked by load type, and
                // switch-leg groups through their associated fixture group.
                area = target as Area;
                if(((object[])command.CommandParameters)[1] is SwitchLeg)
                {
                    LoadType loadType = ((SwitchLeg)((object[])command.CommandParameters)[1]).LoadType;
                    return this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType);

                }
                if (((object[])command.CommandParameters)[1] is Zone)
                {
                    LoadType loadType = ((Zone)((object[])command.CommandParameters)[1]).LoadType;
                    return this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType);
                }

                if (((object[])command.CommandParameters)[1] is SwitchLegGroup)
                {
                    var switchLegGroup = (SwitchLegGroup)((object[])command.CommandParameters)[1];
                    return this.CheckIfSwitchLegGroupCanBeAddedInArea(area, switchLegGroup);
                }
            }
            else if(command is MoveSwitchlegGroupCommand)
            {
                // A moved switch-leg group is checked through its associated fixture group. A
                // parameter that is not a SwitchLegGroup is accepted.
                area = target as Area;
                var switchLegGroup = ((object[])command.CommandParameters)[1] as SwitchLegGroup;
                if (switchLegGroup != null)
                {
                    return this.CheckIfSwitchLegGroupCanBeAddedInArea(area, switchLegGroup);
                }
            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                // Multi-zone fixture updates: parameter index 2 is the new FixtureGroup or
                // Fixture. The first switch-leg group listed for update decides which path is
                // taken.
                area = target as Area;
                if (((object[])command.CommandParameters)[2] is FixtureGroup)
                {
                    var fixtureGroup = (FixtureGroup)((object[])command.CommandParameters)[2];
                    SwitchLegGroup switchLegGroup = ((UpdateMultiZoneFixtureAssignmentCommand)command).SwitchLegGroupsToUpdate.FirstOrDefault();
                    if (switchLegGroup == null)
                    {
                        //Zone to multizone scenario
                        Zone zone = (((UpdateMultiZoneFixtureAssignmentCommand)command).FixtureAssignmentsToUpdate.FirstOrDefault().BelridorParent as SwitchLeg).AssociatedZone;
                        // The zone is found through the first fixture assignment's parent switch
                        // leg. Colour-temperature fixtures of the group are skipped in this check.
                        return this.CheckIfFixtureGroupCanBeAddedInArea(area, fixtureGroup, zone);
                    }
                    // Each switch leg of the group is paired with a fixture of the same
                    // colour-temperature kind and checked against its own zone.
                    return this.CheckIfSwitchLegGroupCanBeAddedInAreaForFixtureGroup(area, switchLegGroup, fixtureGroup);
                }
                if (((object[])command.CommandParameters)[2] is Fixture)
                {
                    //Zone to multizone scenario rule is not checked if only zone is converted to multizone without fixture type change as it might reach the limit.
                    area = target as Area;
                    var fixture = (Fixture)((object[])command.CommandParameters)[2];
                    LoadType loadType = fixture.LoadType;

                    SwitchLegGroup switchLegGroup = ((UpdateMultiZoneFixtureAssignmentCommand)command).SwitchLegGroupsToUpdate.FirstOrDefault();
                    // Without a switch-leg group, the fixture's load type is checked against the
                    // area alone, with no zone.
                    if (switchLegGroup == null)
                    {
                        //Multizone to zone scenario
                        return this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType);
                    }

                    // Otherwise, the fixture's single load type is checked against the zone of
                    // every switch leg in the group.
                    return this.CheckIfSwitchLegGroupCanBeAddedInAreaForFixture(area, switchLegGroup, fixture);
                    
                }
            }
            // Command types not handled above, and handled commands whose parameters matched none
            // of the inner cases, pass.
            return true;
        }

        /// <summary>
        /// Resolves the destination area of a multi-shape move and validates every child object to
        /// be moved against it. When no affected area is reported, the move passes.
        /// </summary>
        private bool CanMoveGraphicalShapesInArea(MoveGraphicalShapesCommandParameter moveCommandParameter)
        {
            Area area = null;
            // Only the first affected area is used as the destination, even if the parameter
            // reports several.
            var parentObject = moveCommandParameter.GetAllAffectedAreas().FirstOrDefault();
            if (parentObject != null)
            {
                ProjectDomainObjectBase graphicalObject = parentObject.GraphicalDomainObject;
                // The destination may be the domain Area itself or a GraphicalArea whose
                // associated domain object is the area. Any other object leaves area null, and
                // ValidateRuleForArea then returns true.
                if (graphicalObject is Area)
                {
                    area = graphicalObject as Area;
                }
                else if (graphicalObject is GraphicalArea ga)
                {
                    //Unmarked window is moved to another Area whose information is stored inside GraphicalArea.
                    area = ga.AssociatedDomainObject;
                }

                return this.ValidateRuleForArea(area, moveCommandParameter.GetAllChildObjectsToMove());
            }
            return true;
        }

        /// <summary>
        /// Checks each graphical object that is to move into the area. Fixture assignments use
        /// their fixture's load type, and switch-leg groups use their fixture group. Other object
        /// types and a null area are accepted.
        /// </summary>
        private bool ValidateRuleForArea(Area area, IEnumerable<GraphicalDomainObjectBase> objectsToMove)
        {
            var canMoveObject = true;
            if (area != null)
            {
                foreach (var item in objectsToMove)
                {
                    if (item is GraphicalFixtureAssignment)
                    {
                        // A fixture assignment is checked without a zone. The first failing
                        // assignment stops the loop and makes the result false.
                        if (item is GraphicalFixtureAssignment gfa && !this.CheckIfDaliLoadsCanBeAddedInArea(area, gfa.AssociatedFixture.LoadType))
                        {

                            canMoveObject = false;
                            break;
                        }
                    }
                    else if (item is GraphicalSwitchLegGroup)
                    {
                        // A switch-leg group without an associated fixture group has no loads to
                        // check and leaves the result unchanged.
                        var fixtureGroup = (item as GraphicalSwitchLegGroup).AssociatedFixtureGroup;
                        if (fixtureGroup != null)
                        {
                            canMoveObject = this.CheckIfFixtureGroupCanBeAddedInArea(area, fixtureGroup);
                        }
                    }
                }
            }

            return canMoveObject;
        }

        /// <summary>
        /// A switch-leg group with no associated fixture group passes. Otherwise every fixture in
        /// its fixture group must pass the area check, with no zone given.
        /// </summary>
        private bool CheckIfSwitchLegGroupCanBeAddedInArea(Area area, SwitchLegGroup swlGroup)
        {
            var fixture = swlGroup.AssociatedFixtureGroup;
            return fixture == null || this.CheckIfFixtureGroupCanBeAddedInArea(area, fixture);
        }

        /// <summary>
        /// Checks a fixture group that is being placed on an existing switch-leg group, one switch
        /// leg at a time, stopping at the first failure.
        /// </summary>
        private bool CheckIfSwitchLegGroupCanBeAddedInAreaForFixtureGroup(Area area, SwitchLegGroup swlGroup, FixtureGroup fixtureGroup)
        {
            var canMoveSwlGroup = true;
            Fixture fixture;
            foreach (var swl in swlGroup.GetAssociatedSwitchLegs())
            {
                // Colour-temperature switch legs are matched with the group's first
                // colour-temperature fixture, and all other switch legs with its first fixture of
                // another kind. For example, in a group of one CCT fixture and one intensity
                // fixture, a CCT switch leg is checked with the CCT fixture's load type.
                if (swl.LoadType.IsColorTempLoad())
                {
                    fixture = fixtureGroup.GetAssignedFixtures().FirstOrDefault(fixture => fixture.LoadType.IsColorTempLoad());
                }
                else
                {
                    fixture = fixtureGroup.GetAssignedFixtures().FirstOrDefault(fixture => !fixture.LoadType.IsColorTempLoad());
                }

                // A switch leg with no matching fixture in the group is skipped. A match is
                // checked against the switch leg's own zone, so that zone's preset fades are
                // compared.
                if (fixture != null && !this.CheckIfDaliLoadsCanBeAddedInArea(area, fixture.LoadType, swl.AssociatedZone))
                {
                        canMoveSwlGroup = false;
                        break;
                }
            }
            return canMoveSwlGroup;
        }

        /// <summary>
        /// Uses the same load type for every switch leg in the group, but checks each against its
        /// own associated zone. The first failing zone ends the loop.
        /// </summary>
        private bool CheckIfSwitchLegGroupCanBeAddedInAreaForFixture(Area area, SwitchLegGroup swlGroup, Fixture fixture)
        {
            var canMoveSwlGroup = true;
            LoadType loadType;
            foreach (var swl in swlGroup.GetAssociatedSwitchLegs())
            {
                loadType = fixture.LoadType;
                if (!this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType, swl.AssociatedZone))
                {
                    canMoveSwlGroup = false;
                    break;
                }
            }
            return canMoveSwlGroup;
        }

        /// <summary>
        /// Zone-aware form used for the zone-to-multizone change. Colour-temperature fixtures are
        /// skipped, so only the group's other load types are compared with the zone's preset fades.
        /// </summary>
        private bool CheckIfFixtureGroupCanBeAddedInArea(Area area, FixtureGroup fixtureGroup, Zone zone)
        {
            var canAddFixtureGroup = true;
            LoadType loadType;

            foreach (var fixtureAssignment in fixtureGroup.GetAssignedFixtures())
            {
                loadType = fixtureAssignment.LoadType;
                if (!loadType.IsColorTempLoad() && !this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType, zone))
                {
                    canAddFixtureGroup = false;
                    break;
                }
            }
            return canAddFixtureGroup;
        }

        /// <summary>
        /// Zone-free form: every fixture in the group, colour-temperature ones included, goes
        /// through the area check without a zone.
        /// </summary>
        private bool CheckIfFixtureGroupCanBeAddedInArea(Area area, FixtureGroup fixtureGroup)
        {
            var canAddFixtureGroup = true;
            LoadType loadType;
            foreach (var fixtureAssignment in fixtureGroup.GetAssignedFixtures())
            {
                loadType = fixtureAssignment.LoadType;
                if (!this.CheckIfDaliLoadsCanBeAddedInArea(area, loadType))
                {
                    canAddFixtureGroup = false;
                    break;
                }
            }

            return canAddFixtureGroup;
        }

        /// <summary>
        /// Core fade check used by all the add, move and paste paths. Only DALI type 6 and T-series
        /// loads in a non-null area are examined; any other load type, or a null area, passes at
        /// once.
        /// </summary>
        private bool CheckIfDaliLoadsCanBeAddedInArea(Area area, LoadType loadType, Zone zone = null)
        {
            var canAddDaliLoad = true;
            if (loadType.IsDaliType6OrTSeries() && area != null)
            {
                // Every scene of the area is scanned. Within a scene, only the preset assignment
                // that targets the given zone is compared. When zone is null, nothing is compared
                // and the result stays true.
                foreach (var scene in area.SceneController.ObservableScenes)
                {
                    if(zone != null)
                    {
                        // Only the first preset assignment in the scene whose assignable object is
                        // this zone is used.
                        var presetAssignment = scene.GetChildPresetAssignments().FirstOrDefault(presetAssignment => presetAssignment.AssignableObject == zone);
                        if(presetAssignment != null)
                        {
                            // A preset with no FadeTimePreset parameter puts no limit on the load.
                            var fadeCmdParam = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.FadeTimePreset);
                            if(fadeCmdParam != null)
                            {
                                // For example, a stored preset fade of 2 fails for a DALI type 6
                                // load, whose minimum is 3, and a fade of 5000 fails for a
                                // T-series load, whose maximum is 3840.
                                if (!this.CheckIfLoadHasValidFade(fadeCmdParam.ParameterValue, loadType))
                                {
                                    // The message key is set only on failure. The scan stops at
                                    // the first scene whose preset fade is out of range for the
                                    // load.
                                    this.errorMessageStringKey = GetErrorStringKeyForDaliOrTSeries(loadType);
                                    canAddDaliLoad = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return canAddDaliLoad;
        }

        /// <summary>
        ///     Validates the rule.
        /// </summary>
        /// <param name="target"> The target object which has to validate the parameter. </param>
        /// <param name="propertyValue"> The property value. </param>
        /// <returns> As the validation success or not. </returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Property-level entry point. For a Fixture, propertyValue must be the new LoadType.
            // For a FixtureGroup whose validated property is "LoadType", the change is spread over
            // the group's fixtures. Any other target passes.
            this.tokenReplacementValues = null;
            bool retVal = true;
            // Every place the fixture is assigned is checked. Only assignments under a switch leg
            // that has a zone count, and the zone's parent must be an Area, since the cast below
            // throws otherwise.
            if (target is Fixture)
            {
                var fixure = (Fixture)target;
                foreach (var fixtureAssignment in fixure.GetAllFixtureAssignments())
                {
                    if (fixtureAssignment.BelridorParent is SwitchLeg swl && swl.AssociatedZone != null)
                    {
                        var area = (Area)swl.AssociatedZone.BelridorParent;
                        LoadType loadType = (LoadType)propertyValue;
                        // The new load type is checked against the fade presets of that specific
                        // zone. The first failing assignment makes the result false.
                        if (!CheckIfDaliLoadsCanBeAddedInArea(area, loadType, swl.AssociatedZone))
                        {
                            retVal = false;
                            break;
                        }
                    }
                }
            } else if(target is FixtureGroup fixtureGroup && this.PropertyName == "LoadType")
            {
                // A white-tunable group splits the new load type into a colour-tuning part and an
                // intensity part. Other groups apply the same load type to every fixture through
                // the Fixture branch above.
                if (fixtureGroup.IsWhiteTunableFixtureGroup)
                {
                    if (!this.ValidateWhiteTuningFixtureGroup(fixtureGroup, (LoadType)propertyValue))
                    {
                        return false;
                    }
                }
                else
                {
                    foreach (var fixture in fixtureGroup.ObservableAssignedFixtures)
                    {
                        // Re-enters this method with each fixture as the target, so every
                        // assignment of every fixture is checked. The first failure returns false.
                        if (!this.ValidateRule(fixture, propertyValue))
                        {
                            return false;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Validates a load-type change on a white-tunable group. Colour-temperature fixtures are
        /// checked with the derived colour-tuning load type, and white-tune intensity fixtures with
        /// the derived intensity load type.
        /// </summary>
        private bool ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup, LoadType loadTypeToSet)
        {
            LoadType colorTuningLoadType, intensityLoadType;
            bool isValid = true;
            // Derives the two component load types from the one being set; both out values feed
            // the checks below.
            FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(loadTypeToSet, out colorTuningLoadType, out intensityLoadType);
            // All() is true on an empty sequence, so a group with no fixtures of a kind passes
            // that half of the check.
            isValid = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsColorTempLoad()).All(fixture => this.ValidateRule(fixture, colorTuningLoadType));
            if (isValid)
            {
                // The intensity fixtures are checked only when the colour-tuning half has passed.
                isValid = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune()).All(fixture => this.ValidateRule(fixture, intensityLoadType));
            }

            return isValid;
        }

        /// <summary>
        ///     Validates the parameter value of the specified types.
        /// </summary>
        /// <param name="target"> The target. </param>
        /// <param name="parameterType"> Parameter Type. </param>
        /// <param name="propertyValue"> The property Value. </param>
        /// <returns> True if the value is valid; otherwise, false. </returns>
        /// <exception cref="PreValidationException">The exception with exception code and details.</exception>
        private bool ValidateParameterValue(IDomainObject target, AssignmentCommandParameterType parameterType, int propertyValue)
        {
            // The level limits are instance fields, and a branch below may change them. Resetting
            // them here keeps one call from carrying limits over into the next.
            this.MIN_LEVEL_VALUE = 0;
            this.MAX_LEVEL_VALUE = 100;
            // Most cases dereference presetAssignment without a null check, so they expect the
            // owner to be a PresetAssignment. The scene branch of FadeTimePreset, Sweep, FadeTime,
            // FadeTicks, Delay, RGB, Duration, TargetValue and IsDragModeOn do not use it.
            PresetAssignment presetAssignment = target as PresetAssignment;
            DomainObjectBase associationObj = target as DomainObjectBase;
            Fixture fixture = null;
            Zone zone = null;
            AssignmentCommandParameter fadeTime = null;
            AssignmentCommandParameter delay = null;
            AssignmentCommandParameter fanSpeed = null;
            AssignmentCommandParameter deadBand = null;
            int fadeTimeValue = 0, delayValue = 0, fanSpeedValue = 0;
            // The result flag starts true. Each case either sets it, clears it, or returns
            // directly.
            int parameterValue = Convert.ToInt32(propertyValue);
            bool isValidData = true;

            // One rule per parameter type. Types without a case are accepted unchanged.
            switch (parameterType)
            {
                // Heat set point: the zone's first associated fixture validates the new heat
                // value, paired with the stored cooling value when one exists. The multiply-factor
                // variants are used when the preset assignment says the set points carry one.
                case AssignmentCommandParameterType.HeatSetPoint:
                {
                    var newZone = presetAssignment.AssignableObject as Zone;
                    var coolingSetPoint = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.CoolingSetPoint);

                    //First Check if it is a ClimateZone for which we will run checks independently.
                    fixture = newZone.GetAssignedZonables()[0].GetAssociatedFixtures().First();
                    // isValidData is not changed in this case, so the outcome rests on what these
                    // fixture calls do.
                    if (coolingSetPoint != null)
                    {
                        int coolSetPointValue = coolingSetPoint.ParameterValue;
                        if (presetAssignment.DoesSetPointHaveMultiplyFactor)
                        {
                            fixture.ValidateHeatAndCoolHavingMultiplyFactor(parameterValue, coolSetPointValue);
                        }
                        else
                        {
                            fixture.ValidateHeatAndCool(parameterValue, coolSetPointValue);
                        }
                    }
                    else if (presetAssignment.DoesSetPointHaveMultiplyFactor)
                    {
                        fixture.ValidateHeatHavingMultiplyFactor(parameterValue);
                    }
                    else
                    {
                        fixture.ValidateHeat(parameterValue);
                    }
                    break;
                }

                // Mirror of the heat case: the stored heat value and the new cooling value are
                // passed in heat-then-cool order.
                case AssignmentCommandParameterType.CoolingSetPoint:
                {
                    var newZone = presetAssignment.AssignableObject as Zone;
                    var heatingSetPoint = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.HeatSetPoint);

                    //First Check if it is a ClimateZone for which we will run checks independently.
                    fixture = newZone.GetAssignedZonables()[0].GetAssociatedFixtures().First();
                    if (heatingSetPoint != null)
                    {
                        int heatSetPointValue = heatingSetPoint.ParameterValue;
                        if (presetAssignment.DoesSetPointHaveMultiplyFactor)
                        {
                            fixture.ValidateHeatAndCoolHavingMultiplyFactor(heatSetPointValue, parameterValue);
                        }
                        else
                        {
                            fixture.ValidateHeatAndCool(heatSetPointValue, parameterValue);
                        }
                    }
                    else if (presetAssignment.DoesSetPointHaveMultiplyFactor)
                    {
                        fixture.ValidateCoolHavingMultiplyFactor(parameterValue);
                    }
                    else
                    {
                        fixture.ValidateCool(parameterValue);
                    }
                }

                    break;

                // Runs only when both SetPointDelay and Deadband parameters exist.
                // ValidateSetPoint receives, in order: whether SetPointDelay equals 1, the
                // deadband value, the new mode value, and the fan speed, or 0 when no fan speed is
                // stored.
                case AssignmentCommandParameterType.SetPointMode:
                {
                    zone = presetAssignment.AssignableObject as Zone;
                    delay = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.SetPointDelay);
                    deadBand = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.Deadband);
                    if (delay != null && deadBand != null)
                    {
                        fanSpeed = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.FanSpeed);
                        fanSpeedValue = fanSpeed == null ? 0 : fanSpeed.ParameterValue;
                        delayValue = parameterValue;
                        fadeTimeValue = deadBand == null ? 0 : deadBand.ParameterValue;
                        fixture = zone.GetAssignedZonables()[0].GetAssociatedFixtures().First();
                        isValidData = fixture.ValidateSetPoint(
                            delay.ParameterValue == 1,
                            fadeTimeValue,
                            delayValue,
                            fanSpeedValue);
                    }

                    break;
                }

                // Same four-argument call as for SetPointMode, but with the stored SetPointMode
                // value in third place and the new fan speed last.
                case AssignmentCommandParameterType.FanSpeed:
                {
                    zone = presetAssignment.AssignableObject as Zone;
                    delay = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.SetPointDelay);
                    deadBand = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.Deadband);
                    if (delay != null && deadBand != null)
                    {
                        fadeTime = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.SetPointMode);
                        fanSpeedValue = parameterValue;
                        // The SetPointMode value is read into the fadeTime and delayValue locals
                        // here; a missing parameter gives 0.
                        delayValue = fadeTime == null ? 0 : fadeTime.ParameterValue;
                        fadeTimeValue = deadBand == null ? 0 : deadBand.ParameterValue;
                        fixture = zone.GetAssignedZonables()[0].GetAssociatedFixtures().First();
                        isValidData = fixture.ValidateSetPoint(
                            delay.ParameterValue == 1,
                            fadeTimeValue,
                            delayValue,
                            fanSpeedValue);
                    }

                    break;
                }

                // Deadband uses the three-argument ValidateSetPoint: the new value, then the
                // stored SetPointMode and FanSpeed values. Those two are read only when
                // SecuritySetPoint equals 1 and are 0 otherwise.
                case AssignmentCommandParameterType.Deadband:
                {
                    zone = presetAssignment.AssignableObject as Zone;
                    var secsurity = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.SecuritySetPoint);
                    if (secsurity != null && secsurity.ParameterValue == 1)
                    {
                        delay = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.FanSpeed);
                        fadeTime = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.SetPointMode);
                    }

                    fadeTimeValue = fadeTime == null ? 0 : fadeTime.ParameterValue;
                    delayValue = delay == null ? 0 : delay.ParameterValue;
                    fanSpeedValue = parameterValue;
                    fixture = zone.GetAssignedZonables()[0].GetAssociatedFixtures().First();
                    isValidData = fixture.ValidateSetPoint(
                        fanSpeedValue,
                        fadeTimeValue,
                        delayValue);
                    break;
                }
                // Sweep accepts 0 to 100 inclusive; for example, 101 fails with
                // InvalidValueRangeError.
                case AssignmentCommandParameterType.Sweep:
                {
                    if (propertyValue < 0 || propertyValue > 100)
                    {
                        isValidData = false;
                        this.errorMessageStringKey = I18NStringKey.InvalidValueRangeError;
                    }

                    break;
                }
                // Unaffected level: a value the security-mode check refuses is marked invalid, but
                // the checks below still run. A value the control type accepts as a valid
                // unaffected level returns true at once.
                case AssignmentCommandParameterType.UnaffectedLevel:
                {
                    if (!presetAssignment.CanSetUnaffectedForDimmedAndSwitchedInSecurityMode(propertyValue))
                    {
                        isValidData = false;
                    }

                    else if (presetAssignment.AssignableObject.ControlType.IsValidUnaffectedLevelValue(parameterValue))
                    {
                        return true;
                    }

                    // For a true-load-shed dim-level preset on a switch leg, the lower limit is
                    // set to 0 and the message switched to the plain range error. That holds for
                    // an emergency switch leg owned by an Area, or a night light owned by a
                    // LogicalGroup.
                    if (presetAssignment.AssignableObject.ControlType == ControlType.TrueLoadShed &&
                            presetAssignment.AssignmentCommandType == AssignmentCommandType.SetLevel &&
                            presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.DimmedLevel)
                    {
                        var switchLeg = presetAssignment.AssignableObject as SwitchLeg;

                        if(switchLeg != null)
                        {
                            if ((switchLeg.EmergencyModeType == EmergencyModeType.Emergency
                                && associationObj.BelridorParent.ObjectType == ObjectType.Area)
                                || (switchLeg.IsNightLight
                                && associationObj.BelridorParent.ObjectType == ObjectType.LogicalGroup))
                            {
                                MIN_LEVEL_VALUE = 0;
                                this.errorMessageStringKey = I18NStringKey.InvalidValueRangeError;
                            }
                        }
                    }

                    // Ultrasonic-plus-PIR sensor presets are limited to the load's own trim range
                    // and not 0 to 100. Any other control type uses the MIN_LEVEL_VALUE to
                    // MAX_LEVEL_VALUE range.
                    if (presetAssignment.AssignableObject.ControlType == ControlType.UltraSonicPlusPIRSensor)
                    {
                        ushort lowEndValue, highEndValue;
                        if (presetAssignment.AssignableObject is Zone)
                        {
                            // For a zone, the range runs from the largest low end to the smallest
                            // high end among its parts, so the value fits every part.
                            lowEndValue = ((Zone)presetAssignment.AssignableObject).MaxValueOfLowEnd();
                            highEndValue = ((Zone)presetAssignment.AssignableObject).MinValueOfHighEnd();
                        }
                        else
                        {
                            // Any non-zone assignable object is cast to SwitchLeg here, and its
                            // own low and high ends give the range.
                            lowEndValue = ((SwitchLeg)presetAssignment.AssignableObject).LowEnd;
                            highEndValue = ((SwitchLeg)presetAssignment.AssignableObject).HighEnd;
                        }

                        if (propertyValue < lowEndValue || propertyValue > highEndValue)
                        {
                            // Out-of-range sensor values throw, and do not return false. The low
                            // and high ends go into the exception as message tokens.
                            throw new PreValidationException(I18NStringKey.DIDValueRangeErrorForTrueLoadShedOrProtectedBySensorScene, BusinessRulesErrorCodeEnum.DIDValRangeForTheDimmer, new object[] { lowEndValue, highEndValue });
                        }
                    }
                    else
                    {

                        // For example, 120 with the default limits sets the flag to false. The
                        // value-above-100 block below may then set it again.
                        if (parameterValue < this.MIN_LEVEL_VALUE || parameterValue > this.MAX_LEVEL_VALUE)
                        {
                            isValidData = false;
                        }
                    }

                    // Values above 100 can be special codes and not levels, so they get a second
                    // decision that replaces the earlier result.
                    if (parameterValue > 100)
                    {
                        switch (presetAssignment.AssignmentCommandGroup)
                        {
                            case AssignmentCommandGroup.OccupiedLevel:
                            case AssignmentCommandGroup.UnoccupiedLevel:
                                // For occupancy and vacancy presets, a value above 100 is valid
                                // only if it is the OFF or ON code or a defined OccupancyScenes
                                // value. This can turn an earlier false into true.
                                if (parameterValue.Equals((int)SceneForManualLoadControlType.OFF)
                                || parameterValue.Equals((int)SceneForManualLoadControlType.ON)
                                || Enum.IsDefined(typeof(OccupancyScenes), (uint)parameterValue))
                                {
                                    isValidData = true;
                                }
                                else
                                {
                                    isValidData = false;
                                }

                                this.errorMessageStringKey = I18NStringKey.DIDLevelValueRangeInvalidError;
                                break;
                        }

                        // A dim up/down preset above 100 is valid only when it is exactly the ON
                        // code. This overrides the occupancy result as well.
                        if (presetAssignment.AssignmentCommandType == AssignmentCommandType.DimUpDown)
                        {
                            isValidData = (int)SceneForManualLoadControlType.ON == parameterValue;
                            this.errorMessageStringKey = I18NStringKey.DIDLevelValueRangeInvalidError;
                        }
                    }

                    break;
                }

                // FadeTime and FadeTicks accept 0 to 10000. The ON code returns true before the
                // range result is used, so it passes even when it lies outside that range.
                case AssignmentCommandParameterType.FadeTime:
                case AssignmentCommandParameterType.FadeTicks:
                {
                    if (parameterValue < MIN_FADE_VALUE || parameterValue > 10000)
                    {
                        isValidData = false;
                    }

                    if (parameterValue == (int)SceneForManualLoadControlType.ON)
                    {
                        return true;
                    }

                    // The range message is set whenever the ON code did not return early, even for
                    // a valid value.
                    this.errorMessageStringKey = I18NStringKey.InvalidValueRangeError;

                    break;
                }

                // Delay runs from MIN_LEVEL_VALUE, which is 0 after the reset above, up to 255.
                case AssignmentCommandParameterType.Delay:
                {
                    if (parameterValue < MIN_LEVEL_VALUE || parameterValue > 255)
                    {
                        isValidData = false;
                    }

                    break;
                }

                // A preset fade is checked against the fade window of the assignable object's load
                // type, and the message key is chosen for that load type whatever the outcome.
                case AssignmentCommandParameterType.FadeTimePreset:
                {
                    if (presetAssignment != null)
                    {
                        // Objects other than zones and switch legs give LoadType 0, which falls
                        // into the default 0 to 57600 fade window.
                        var loadType = this.GetLoadTypeFromPresetAssignment(presetAssignment);

                        isValidData = this.CheckIfLoadHasValidFade(parameterValue, loadType);
                            this.errorMessageStringKey = this.GetErrorStringKeyForLoadType(loadType);
                    }
                    else
                    {
                        //When Scene fade is modified
                        var scene = target as Scene;
                        if (scene != null)
                        {
                            // When the owner is a Scene, the new fade must suit every zone preset
                            // in it. Each zone's load type comes from the first fixture of its
                            // first zonable.
                            foreach (var childPresetAssignment in scene.GetChildPresetAssignments().Where(childPresetAssignment => childPresetAssignment.AssignableObject is Zone))
                            {
                                var fixa = ((Zone)childPresetAssignment.AssignableObject).GetAssignedZonables()[0].GetAssociatedFixtures().First();
                                isValidData = this.CheckIfLoadHasValidFade(parameterValue, fixa.LoadType);
                                    this.errorMessageStringKey = this.GetErrorStringKeyForLoadType(fixa.LoadType);

                                    // The loop stops at the first failing zone, so the message key
                                    // left behind matches the load type that failed.
                                    if (!isValidData)
                                    {
                                        break;
                                    }
                            }
                        }
                    }

                    break;
                }

                // Scene fades allow 0 to MAX_FADE_VALUE, with a lower limit of 57480 for
                // switch-leg-group presets. For example, 57500 fails on a switch-leg group but
                // passes elsewhere.
                case AssignmentCommandParameterType.SceneFadeTime:
                {
                    int maxFadeValue = MAX_FADE_VALUE;

                    if (presetAssignment != null && presetAssignment.AssignableObjectType == AssignObjectType.SwitchLegGroup)
                    {
                        maxFadeValue = 57480;
                        this.errorMessageStringKey = I18NStringKey.DIDSLGValueRangeError;
                    }
                    else
                    {
                        this.errorMessageStringKey = I18NStringKey.DIDSceneFadeTimeValueRangeInvalidError;
                    }

                    isValidData = !(parameterValue > maxFadeValue || parameterValue < 0);
                    break;
                }
                // Home-scene unaffected levels depend only on the security-mode check of the
                // preset assignment.
                case AssignmentCommandParameterType.HomeSceneUnaffectedLevel:
                {
                    isValidData = presetAssignment.CanSetUnaffectedForDimmedAndSwitchedInSecurityMode(propertyValue);
                    break;
                }

                case AssignmentCommandParameterType.RGBHue:
                case AssignmentCommandParameterType.RGBSaturation:
                {
                    // Hue and saturation accept 0 to 10000, and int.MinValue is also accepted.
                    isValidData = (parameterValue >= 0 && parameterValue <= 10000) || parameterValue == int.MinValue;
                    break;
                }
                case AssignmentCommandParameterType.SelectedColorSwatch:
                {
                    // Swatch ids must be positive, and int.MinValue is also accepted. Only
                    // positive ids go on to the template checks.
                    isValidData = (parameterValue > 0) || parameterValue == int.MinValue;
                    if (isValidData && parameterValue != int.MinValue)
                    {
                        // The template is fetched by id and may be null. The CCT branch guards
                        // against null, and the white-tune branch rejects a missing template.
                        var colorSwatchTemplate = ColorSwatchTemplate.Fetch((uint)parameterValue);
                        var loadType = GetLoadTypeFromPresetAssignment(presetAssignment);
                        // On a CCT control, a swatch whose CCT colour the load type cannot produce
                        // returns false at once.
                        if (presetAssignment.AssignableObject.ControlType == ControlType.CCT &&
                            colorSwatchTemplate != null && !loadType.IsCCTColorValid(colorSwatchTemplate.ColorModel.CCTColor))
                        {
                            return false;
                        }
                        // White-tune smart lamps accept only swatches whose colour and vibrancy
                        // make them CCT-only.
                        if (presetAssignment.AssignableObject.ControlType.IsWhiteTuneSmartLamp())
                        {
                            isValidData = colorSwatchTemplate != null && ColorModel.IsCCTOnly(colorSwatchTemplate.CCTColor, colorSwatchTemplate.Vibrancy);
                        }
                    }
                    break;
                }
                case AssignmentCommandParameterType.Duration:
                {
                    isValidData = (parameterValue > 0) || parameterValue == int.MinValue;
                    break;
                }
                // Target values use the level limits, 0 to 100 after the reset, and int.MinValue
                // is also accepted.
                case AssignmentCommandParameterType.TargetValue:
                {
                    isValidData = (parameterValue >= this.MIN_LEVEL_VALUE && parameterValue <= this.MAX_LEVEL_VALUE) || parameterValue == int.MinValue;
                    break;
                }
                case AssignmentCommandParameterType.IsDragModeOn:
                {
                    isValidData = parameterValue == 0 || parameterValue == 1;
                    break;
                }          
                // CCT first uses the 1400 to 10000 range, with those bounds as message tokens.
                // Colour and white-tune smart-lamp zones then replace both the result and the
                // tokens with their emitter's physical range.
                case AssignmentCommandParameterType.CCT:
                    isValidData = ColorModel.IsValidCCTValue(parameterValue, 1400, 10000);
                    this.errorMessageStringKey = I18NStringKey.DIDCCTValueRangeError;
                    this.tokenReplacementValues = new object[] { (short)1400, (short)10000 };
                    if (presetAssignment.AssignableObject is ChromaZone sldFixture && (sldFixture.ControlType.IsColorSmartLamp() || sldFixture.ControlType.IsWhiteTuneSmartLamp()))
                    {
                        // The zone's first zonable is taken as the Emitter. For example, with a
                        // physical range of 2700 to 6500, a value of 2000 fails even though it
                        // lies inside 1400 to 10000.
                        var emitter = sldFixture.GetAssignedZonables()[0] as Emitter;
                        int minCCT = emitter.PhysicalLowEnd;
                        int maxCCT = emitter.PhysicalHighEnd;
                        isValidData = ColorModel.IsValidCCTValue(parameterValue, minCCT, maxCCT);
                        this.tokenReplacementValues = new object[] { minCCT, maxCCT };
                    }
                    break;
            }
            // Cases that set a message key set it whether or not the value passed, so the key is
            // only meaningful when this returns false.
            return isValidData;
        }

        /// <summary>
        ///  Gets the load type.
        /// </summary>
        /// <param name="presetAssignment">The preset assignment</param>
        /// <returns>LoadType</returns>
        private LoadType GetLoadTypeFromPresetAssignment(PresetAssignment presetAssignment)
        {
            // Starts from LoadType 0, which is kept for assignable objects that are neither a Zone
            // nor a SwitchLeg.
            var loadType = (LoadType)0;
            if (presetAssignment.AssignableObject is Zone)
            {
                loadType = ((Zone)presetAssignment.AssignableObject).LoadType;
            }
            else if (presetAssignment.AssignableObject is SwitchLeg)
            {
                loadType = ((SwitchLeg)presetAssignment.AssignableObject).LoadType;
            }
            return loadType;
        }

        /// <summary>
        ///  Check whether load has valid fade.
        /// </summary>
        /// <param name="value">The value to check</param>
        /// <param name="load">The load type</param>
        /// <returns>bool</returns>
        private bool CheckIfLoadHasValidFade(int value, LoadType load)
        {
            // The bounds are inclusive: DALI type 6 allows 3 to 57600, T-series 0 to 3840, and
            // every other load 0 to 57600. For example, 3 passes for DALI type 6, but 2 does not.
            this.GetMaxMinFadeValue(load, out int maxFade, out int minFade);
            return !(value > maxFade || value < minFade);
        }

        private I18NStringKey GetErrorStringKeyForLoadType(LoadType loadType)
        {
            // The generic fade-series message is the fallback. DALI type 6 and T-series loads get
            // their own messages, in the same order GetMaxMinFadeValue tests them.
            var stringKey = I18NStringKey.DIDFadeTimeSeriesValueRangeInvalidError;

            if (loadType.IsDALIType6())
            {
                stringKey = I18NStringKey.DALILoadFadeValueError;
            }
            else if (loadType.IsTSeries())
            {
                stringKey = I18NStringKey.IDTSeriesFadeValueLimitExceedsError;
            }
            return stringKey;
        }

        private I18NStringKey GetErrorStringKeyForDaliOrTSeries(LoadType loadType)
        {
            // Callers reach this only for loads that passed IsDaliType6OrTSeries, so every load
            // that is not DALI type 6 is given the T-series message.
            return (loadType.IsDALIType6()) ? (I18NStringKey)ErrorStringIDForDaliLoad : (I18NStringKey)ErrorStringIDForTSeries;
        }

        /// <summary>
        ///     Gets the allowed maximum and minimum fade time.
        /// </summary>
        /// <param name="load">The load property.</param>
        /// <param name="maxFade">The maximum value.</param>
        /// <param name="minFade">The minimum value.</param>
        private void GetMaxMinFadeValue(LoadType load, out int maxFade, out int minFade)
        {
            // DALI type 6 is tested before T-series. A load that answered true to both would get
            // the DALI window.
            if (load.IsDALIType6())
            {
                maxFade = MAX_FADE_VALUE;
                minFade = 3;
            }
            else if(load.IsTSeries())
            {
                maxFade = MaxFadeValueForTSeriesLoads;
                minFade = MIN_FADE_VALUE;
            }
            else
            {
                maxFade = MAX_FADE_VALUE;
                minFade = MIN_FADE_VALUE;
            }
        }

        #endregion

        #endregion
    }
}
