/*
 * Checks that a fixture's load type fits whatever it is being assigned to or placed under:
 * switched circuits, emitters, smart lamps and linear lamps. The rule runs before a change is
 * applied and has two entry points. The command path inspects the command's parameter array by
 * position, and the property path checks a new load type or a newly assigned fixture. Both paths
 * end in IsValidLoadType, which picks the switch-leg or emitter test from the assignment's parent.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects.BusinessRules;

internal class LoadTypeCompatibleWithLoad : PreValidationBusinessRuleBase
{
    private LoadTypeCompatibleWithLoad(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
    {
        this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.InvalidLoadType;
    }

    private LoadTypeCompatibleWithLoad(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
    {
        this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.InvalidLoadType;
    }

    public static LoadTypeCompatibleWithLoad Create(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey)
    {
        return new LoadTypeCompatibleWithLoad(domainObjectType, commandType, errorMessageStringKey);
    }

    public static LoadTypeCompatibleWithLoad Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
    {
        return new LoadTypeCompatibleWithLoad(domainObjectType, propertyName, errorMessageStringKey);
    }

    #region overriding ValidateRule from PreValidationBusinessRuleBase
    protected override bool ValidateRule(ICommand command, IDomainObject target)
    {
        bool isValidRule = true;

        var fixture = target as Fixture;
        // A fixture target with at least two parameters carries either a smart lamp or a fixture
        // assignment at index 1. A smart lamp needs the load to support smart lamps; otherwise
        // IsValidLoadType decides, so a non-assignment value makes IsValidLoadType return true.
        if (fixture != null && command.CommandParameters.Count() > 1)
        {
            isValidRule = ((object[])command.CommandParameters)[1] is SmartLampBase
                ? fixture.LoadType.SupportsSmartLamp()
                : IsValidLoadType(((object[])command.CommandParameters)[1] as FixtureAssignment, fixture.LoadType);
        }
        else if (command is AddNewSmartLampCommand)
        {
            fixture = ((object[])command.CommandParameters)[1] as Fixture;
            isValidRule = fixture == null || fixture.LoadType.SupportsSmartLamp();
        }
        else if (command is AddNewEmitterCommand)
        {
            fixture = command.CommandParameters.OfType<Fixture>().FirstOrDefault();
            isValidRule = fixture == null || fixture.LoadType.SupportsEmitter();
        }
        else if (command is AddNewLinearSmartLampCommand)
        {
            fixture = ((object[])command.CommandParameters)[1] as Fixture;
            isValidRule = fixture == null || fixture.FixtureProductType.IsLinear();
        }
        else if (command is AddNewSwitchLegWithLoadTypeCommand)
        {
            // Here index 1 of the parameter array holds the LoadType itself, not a fixture.
            isValidRule = ((LoadType)((object[])command.CommandParameters)[1]).SupportsSwitchLeg();
        }
        else if (command is UpdateAssignedFixtureCommand || command is UpdateMultiZoneFixtureAssignmentCommand)
        {
            // For these update commands the fixture sits at index 2. A null fixture means nothing
            // is assigned, so the command passes.
            Fixture fixtureToAssign = ((object[])command.CommandParameters)[2] as Fixture;
            isValidRule = fixtureToAssign == null || fixtureToAssign.LoadType.SupportsSwitchLeg();
            if (fixtureToAssign != null && !isValidRule)
            {
                if (command is UpdateMultiZoneFixtureAssignmentCommand)
                {
                    // Only the multi-zone command fills the message token, with the rejected load
                    // type's string.
                    tokenReplacementValues = new object[] { fixtureToAssign.LoadType.GetValueString() };
                }
            }
        }
        else if (command is AssignFixtureCommand)
        {
            fixture = ((object[])command.CommandParameters)[1] as Fixture;
            // Assigning a fixture passes only when the target is a smart lamp and the fixture's
            // load type supports smart lamps. Any other non-null combination fails.
            isValidRule = fixture == null || (target is SmartLampBase && fixture.LoadType.SupportsSmartLamp());
            if (fixture != null && !isValidRule)
            {
                tokenReplacementValues = new object[] { fixture.LoadType.GetValueString() };
            }
        }
        return isValidRule;
    }

    /// <summary>
    /// Property path: a Fixture target receives a new LoadType, and a FixtureAssignment target
    /// receives the Fixture being assigned.
    /// </summary>
    protected override bool ValidateRule(IDomainObject target, object propertyValue)
    {
        bool isValidRule = true;
        var fixture = target as Fixture;
        if (fixture != null)
        {
            var loadType = (LoadType)propertyValue;
            isValidRule = ValidateFixtureForNewLoadType(fixture, loadType); 
        }
        else if (target is FixtureAssignment)
        {
            Fixture fixtureToAssign = propertyValue as Fixture;
            isValidRule = fixtureToAssign == null || IsValidLoadType(target as FixtureAssignment, fixtureToAssign.LoadType);
        }
        return isValidRule;
    }

    /// <param name="fixture">fixture being updated its load type</param>
    /// <param name="newLoadType">the new load type</param>
    private bool ValidateFixtureForNewLoadType(Fixture fixture, LoadType newLoadType)
    {
        // If the fixture has smart lamps, only smart-lamp support decides the result and its
        // assignments are not consulted.
        if (fixture.GetSmartLamps().Any())
        {
            return newLoadType.SupportsSmartLamp();
        }

        // Only the first assignment is checked. A fixture with no assignments accepts any load
        // type.
        FixtureAssignment fixtureAssignment = fixture.GetAllFixtureAssignments().FirstOrDefault();
        return fixtureAssignment == null || IsValidLoadType(fixtureAssignment, newLoadType);
    }

    /// <summary>
    /// LED retrofit linear lamps (CCO) are assoicated with two different load types based on 
    /// what version of the retrofit is installed. The load type of an assigned retrofit cannot
    /// be changed to its counter part.
    /// e.g. P-RT2-CCO to P-RT2-CCOB
    ///      P-RT2-CCOB to P-RT2-CCO
    /// This method will return false if the new load type is the counterpart of the assigned fixture's load type.
    /// </summary>
    private static bool CanChangeLinearLampLoadType(FixtureAssignment fixtureAssignment, LoadType loadType)
    {
        // Example: an assigned fixture of Fluorescent_Instant asked to become
        // Fluorescent_Instant_Battery returns false. Any other pair returns true.
        switch (fixtureAssignment.AssignedFixture?.LoadType)
        {
            case LoadType.Fluorescent_Instant:
                return loadType != LoadType.Fluorescent_Instant_Battery;
            case LoadType.Fluorescent_Instant_Battery:
                return loadType != LoadType.Fluorescent_Instant;
        }
        return true;
    }
    private static bool IsValidLoadType(FixtureAssignment fixtureAssignment, LoadType loadType)
    {
        if (fixtureAssignment != null)
        {
            // An assignment whose parent is not a SwitchLeg is treated as an emitter assignment
            // and needs emitter support. Under a switch leg, the load needs switch-leg support and
            // must not be the linear counterpart. A null assignment passes.
            return fixtureAssignment.BelridorParent is not SwitchLeg
                ? loadType.SupportsEmitter()
                : loadType.SupportsSwitchLeg() && CanChangeLinearLampLoadType(fixtureAssignment, loadType);
        }
        return true;
    }
    #endregion
}
