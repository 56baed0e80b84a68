/*
 * Enforces fixture limits per switch leg before a property change or command is applied, and also
 * the panel limit of shades. The property overload checks a new fixture count on an assignment or
 * a zone. The command overload works out, for each supported command, how many fixtures the
 * affected switch leg would hold and which load type applies, then passes these to
 * IsNumberOfFixturesValid. That check throws PreValidationException naming the limit, or returns
 * true when the count is within it. The shade-panel cases return false instead of throwing.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules;

internal class MaxNumFixturesPerLoad : PreValidationBusinessRuleBase
{
    #region Private Data Members

    /// <summary>
    /// General cap per switch leg, applied to every load type.
    /// </summary>
    private const int MaxNumberOfFixturesInSwitchleg = 999;
    /// <summary>
    /// Tighter cap used only for the OrviusDimming load type.
    /// </summary>
    private const int MaxNumberOfFixturesInOrvisFloorWashSwitchLeg = 6;
    #endregion

    #region Constructor
    private MaxNumFixturesPerLoad(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
    {

    }
    private MaxNumFixturesPerLoad(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
    {
    }
    #endregion
    #region Factory method
    public static MaxNumFixturesPerLoad Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
    {
        return new MaxNumFixturesPerLoad(domainObjectType, propertyName, errorMessageStringKey);
    }

    public static MaxNumFixturesPerLoad Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
    {
        return new MaxNumFixturesPerLoad(domainObjectType, commandType, errorMessageStringKey);
    }
    #endregion

    #region Overriden Virtual methods

    protected override bool ValidateRule(IDomainObject target, object propertyValue)
    {
        var isvalid = true;
        if (target is FixtureAssignment fixtureAssignment)
        {
            // Convert.ToUInt32 throws for values it cannot turn into an unsigned integer, such as
            // negative numbers.
            uint newPropertyValue = Convert.ToUInt32(propertyValue);
            // Sums the sibling assignments, excluding this one whose count is being replaced.
            // Siblings of 500 and 400 with a new value of 100 give 1000, which exceeds 999 and
            // throws.
            var oldFixtureCount = ((System.Collections.Generic.IEnumerable<FixtureAssignment>)fixtureAssignment.ParentList).Where(fa => fa != fixtureAssignment).Sum(fa => fa.NumberOfFixtures);
            isvalid = IsNumberOfFixturesValid(oldFixtureCount + newPropertyValue, fixtureAssignment.AssignedFixture.LoadType);
        }
        else if (target is Zone zone)
        {
            uint newPropertyValue = Convert.ToUInt32(propertyValue);
            // For a zone, the new value is the whole count and is checked directly against the
            // zone's load type.
            isvalid = IsNumberOfFixturesValid(newPropertyValue, zone.LoadType);
        }
        return isvalid;
    }
    protected override bool ValidateRule(ICommand command, IDomainObject target)
    {
        var isvalid = true;
        // Adding a child to a switch leg adds one fixture to the sum of its current assignments.
        if (target is SwitchLeg && command is AddNewChildCommand)
        {
            var switchLeg = (SwitchLeg)target;
            var oldFixtureCount = switchLeg.GetFixtureAssignments().Sum(fa => fa.NumberOfFixtures);
            isvalid = IsNumberOfFixturesValid(oldFixtureCount + 1, switchLeg.LoadType);
        }
        else if (command is MoveChildCommand moveChildCommand)
        {
            // A moved assignment brings all its fixtures, and the moved fixture's load type
            // decides the limit.
            var switchLeg = (SwitchLeg)target;
            var movedFixtureAssignment = (FixtureAssignment)moveChildCommand.Child;
            isvalid = IsNumberOfFixturesValid(switchLeg.TotalFixtureQuantity + movedFixtureAssignment.NumberOfFixtures, movedFixtureAssignment.AssignedFixture.LoadType);
        }
        else if (command is UpdateAssignedFixtureCommand)
        {
            var graphicalUAFCommand = (UpdateAssignedFixtureCommand)command;
            var zone = (Zone)target;
            if (graphicalUAFCommand.NewFixtureObject is Fixture)
            {
                var fixtureloadType = ((Fixture)graphicalUAFCommand.NewFixtureObject).LoadType;
                // Replacing the whole zone checks its full quantity against the new fixture's load
                // type, while a partial replacement counts only the selected assignments or
                // graphical objects.
                if (graphicalUAFCommand.IsCompleteZoneSelectedForReplacement)
                {
                    isvalid = IsNumberOfFixturesValid(zone.TotalFixtureQuantity, fixtureloadType);
                }
                else
                {
                    isvalid = IsNumberOfFixturesValid(GetTotalFixtureQuantity(graphicalUAFCommand.FixtureAssignmentsToUpdate, graphicalUAFCommand.GraphicalObjectsToUpdate), fixtureloadType);
                }
            }
        }
        else if (command is UpdateMultiZoneFixtureAssignmentCommand)
        {
            var graphicalUAFCommand = (UpdateMultiZoneFixtureAssignmentCommand)command;
            if (graphicalUAFCommand.NewFixtureObject is Fixture)
            {
                // Passing an empty graphical list makes the total come from the assignments alone.
                isvalid = IsNumberOfFixturesValid(GetTotalFixtureQuantity(graphicalUAFCommand.FixtureAssignmentsToUpdate, new List<GraphicalDomainObjectBase>()), ((Fixture)graphicalUAFCommand.NewFixtureObject).LoadType);
            }
        }
        else if (command is AddNewGraphicalFixtureAssignmentCommand)
        {
            var addNewGraphicalFixtureAssignmentCommand = (AddNewGraphicalFixtureAssignmentCommand)command;
            if (addNewGraphicalFixtureAssignmentCommand.FixtureAssignment != null)
            {
                // The new graphical assignment adds one fixture to its ancestor switch leg.
                var sl = (SwitchLeg)addNewGraphicalFixtureAssignmentCommand.FixtureAssignment.GetAncestorObject(ObjectType.SwitchLeg);
                isvalid = IsNumberOfFixturesValid(sl.TotalFixtureQuantity + 1, sl.LoadType);
            }
        }
        else if (command is AddNewGraphicalSwitchLegGroupCommand)
        {
            // The group is read from the third command parameter. Each of its switch legs that is
            // not limited to a single fixture must be able to take one more.
            var graphicalSwitchLeg = (SwitchLegGroup)((object[])((AddNewGraphicalSwitchLegGroupCommand)command).CommandParameters)[2];
            if (graphicalSwitchLeg != null)
            {
                isvalid = graphicalSwitchLeg.GetAssociatedSwitchLegs().Where(swl => !swl.CanAllowSingleFixtureOnly).All(swl => IsNumberOfFixturesValid(swl.TotalFixtureQuantity + 1, swl.LoadType));
            }
        }
        else if (command is MergeLoadCommand)
        {
            var targetSwitchLeg = (SwitchLeg)target;
            var sourceSwitchLeg = ((MergeLoadCommand)command).Source;
            // Merging puts both legs' fixtures on the target, so the target's load type decides
            // the limit.
            isvalid = IsNumberOfFixturesValid(sourceSwitchLeg.TotalFixtureQuantity + targetSwitchLeg.TotalFixtureQuantity, targetSwitchLeg.LoadType);
        }
        else if (command is MergeSwitchLegGroupCommand)
        {
            var targetSwitchLegGroup = ((SwitchLegGroup)target).GetAssociatedSwitchLegs();
            var sourceSwitchLegGroup = ((MergeSwitchLegGroupCommand)command).Source.GetAssociatedSwitchLegs();
            // Legs are paired by position, so the i-th target leg receives the fixtures of the
            // i-th source leg, and the first pair over the limit throws.
            for (var i = 0; i < targetSwitchLegGroup.Count(); i++)
            {
                var targetSwitchLeg = targetSwitchLegGroup.ElementAt(i);
                var sourceSwitchLeg = sourceSwitchLegGroup.ElementAt(i);
                if (!IsNumberOfFixturesValid(sourceSwitchLeg.TotalFixtureQuantity + targetSwitchLeg.TotalFixtureQuantity, targetSwitchLeg.LoadType))
                {
                    isvalid = false;
                    break;
                }
            }
        }
        else if (command is PasteCommand)
        {
            var pasteCommand = (PasteCommand)command;
            if (pasteCommand.SourceParent is SwitchLeg)
            {
                var sl = (SwitchLeg)pasteCommand.SourceParent;
                // Pasting into a switch leg adds one fixture to it.
                return IsNumberOfFixturesValid(sl.TotalFixtureQuantity + 1, sl.LoadType);
            }
        }
        else if (command is AddNewGraphicalShadeSwitchLegCommand)
        {
            var addNewGraphicalShadeSwitchLegCommand = (AddNewGraphicalShadeSwitchLegCommand)command;
            var shadeFixture = ((ShadeParameters)((object[])addNewGraphicalShadeSwitchLegCommand.CommandParameters)[1]).ShadeFixture;
            // The shade fixture comes from the second command parameter. The command is refused,
            // by returning false rather than throwing, when it supplies more window widths than
            // the shade allows panels. When it supplies no widths, no panel check is made.
            isvalid = addNewGraphicalShadeSwitchLegCommand.WindowWidths is null || !(addNewGraphicalShadeSwitchLegCommand.WindowWidths.Count > DomainObjectUtilities.GetMaxNumberOfPanelsInShade(shadeFixture));
        }
        else if (target is ShadeSwitchLeg shadeSwitchLeg && command is UpdateWindowWidthCommand updateWindowWidthCommand)
        {
            var newShadeFixture = (ShadeFixture)shadeSwitchLeg.AssignedFixture[0];
            // Applies only to shades without coupler support and only when the command carries no
            // widths. With a maximum of 3 panels and 4 existing widths, 3 is not above 3 and the
            // update is refused.
            if (!newShadeFixture.IsShadeCouplerSupported && updateWindowWidthCommand.WindowWidths is null && (DomainObjectUtilities.GetMaxNumberOfPanelsInShade(newShadeFixture) <= (shadeSwitchLeg.WindowWidths.Count - 1)))
            {
                isvalid = false;
            }
        }
        return isvalid;
    }
    #endregion

    #region Private methods
    private bool IsNumberOfFixturesValid(long oldFixtureCount, Infrastructure.DomainObjectFramework.LoadType loadType)
    {
        // The OrviusDimming check runs first, so its smaller limit is the one reported: 7 such
        // fixtures throw with 6, while 1000 fixtures of any type throw with 999.
        if (loadType == Infrastructure.DomainObjectFramework.LoadType.OrviusDimming && oldFixtureCount > MaxNumberOfFixturesInOrvisFloorWashSwitchLeg)
        {
            throw new PreValidationException(I18NStringKeyConstants.IDS_OPERATION_NOT_ALLOWED_AS_MAX_NUM_FIXTURES_PER_SWITCHLEG_X, MaxNumberOfFixturesInOrvisFloorWashSwitchLeg);
        }
        if (oldFixtureCount > MaxNumberOfFixturesInSwitchleg)
        {
            throw new PreValidationException(I18NStringKeyConstants.IDS_OPERATION_NOT_ALLOWED_AS_MAX_NUM_FIXTURES_PER_SWITCHLEG_X, MaxNumberOfFixturesInSwitchleg);
        }

        // Never returns false, because every failure surfaces as an exception.
        return true;
    }
    private int GetTotalFixtureQuantity(IReadOnlyCollection<FixtureAssignment> fixtureAssignments, List<GraphicalDomainObjectBase> graphicalObjects)
    {
        var totalFAssignments = 0;
        // With graphical objects, new-style assignments count as one fixture each, older ones as
        // their NumberOfFixtures, and each switch leg group counts as one.
        if (graphicalObjects is not null && graphicalObjects.Any())
        {
            totalFAssignments = graphicalObjects.OfType<GraphicalFixtureAssignment>().Sum(gdo => gdo.IsNewStyleAssignment ? 1 : (int)gdo.AssociatedDomainObject.NumberOfFixtures);
            totalFAssignments += graphicalObjects.OfType<GraphicalSwitchLegGroup>().Count();
        }
        else
        {
            // Without graphical objects, ungrouped assignments contribute their fixtures and each
            // distinct switch leg group counts once. For example, A with 5 ungrouped fixtures,
            // plus B with 3 and C with 2 in the same group, gives 5 + 1 = 6.
            totalFAssignments = (int)fixtureAssignments.Where(fa => !fa.AssociatedSwitchLegGroups.Any()).Sum(fa => fa.NumberOfFixtures);
            totalFAssignments += fixtureAssignments.SelectMany(fa => fa.AssociatedSwitchLegGroups).Distinct().Count();
        }
        return totalFAssignments;

    }
    #endregion
}
