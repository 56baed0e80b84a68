/*
 * Checks the shared command table through the lookups the programming screens call: which commands
 * each control type offers per command group, which group a command or assign object belongs to,
 * and the default parameter values behind them. Checks that depend on the product edition run
 * inside InEdition, which sets the configured product type, runs the check and puts the earlier
 * type back. Checks outside InEdition run under whatever product type the configuration holds at
 * that moment.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>
/// The command table behind scenes, presets and load preferences: built on first use, asked through the calls the
/// programming screens use. A product-type change drops the table, and the next use builds it for the new edition.
/// </summary>
[Collection("Configured")]
public class CommandTableTests
{
    /// <summary>
    /// Read through Instance on every use instead of kept in a field, so each assertion gets
    /// whatever instance the property returns at that moment, including after InEdition has changed
    /// the product type.
    /// </summary>
    private static ControlTypeCommandTypeParameterTypeReference Table => ControlTypeCommandTypeParameterTypeReference.Instance;

    /// <summary>
    /// Internal so the other test classes in the Configured collection can run edition-dependent
    /// checks the same way; the cast throws if the configuration instance is not a
    /// GulliverConfiguration.
    /// </summary>
    internal static void InEdition(ProductType productType, Action test)
    {
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        // Saved before the change so the finally block can restore exactly what the collection
        // had, not a fixed default.
        ProductType before = configuration.ProductType;
        try
        {
            configuration.SetProductType(productType);
            test();
        }
        finally
        {
            // Runs even when an assertion inside the test throws, so a failing check under
            // QuantumResi cannot leave QuantumResi set for the next test in the shared collection.
            configuration.SetProductType(before);
        }
    }

    [Fact]
    public void EveryControlTypeGetsUnaffectedAndTheChromaTypesTakeItWithoutAValue()
    {
        // Unknown is skipped; every other control type must list Unaffected with an empty
        // parameter list.
        foreach (ControlType controlType in Enum.GetValues<ControlType>().Where(type => type != ControlType.Unknown))
        {
            Assert.Empty(Table.ControlCommandParameterReferenceMap[controlType][AssignmentCommandType.Unaffected]);
        }
        // Assert.Single fails on zero or on several entries, so Dimmed must offer exactly one
        // display value for Unaffected, and it must be -1.
        Assert.Equal(-1, Assert.Single(Table.ControlCommandDisplayParameterValues[ControlType.Dimmed][AssignmentCommandType.Unaffected]).DisplayValue);
        Assert.Empty(Table.ControlCommandDisplayParameterValues[ControlType.Oblania][AssignmentCommandType.Unaffected]);
        Assert.Empty(Table.ControlCommandDisplayParameterValues[ControlType.DALICCTOnly][AssignmentCommandType.Unaffected]);
    }

    [Fact]
    public void DimmedLoadOffersItsLevelCommandsInOrderWithTheSecurityFlashWhereTheEditionAllows()
    {
        // Order matters: Assert.Equal compares sequences element by element, so the same commands
        // in another order fail.
        AssignmentCommandType[] levelCommands =
        [
            AssignmentCommandType.Unaffected, AssignmentCommandType.GotoLevel, AssignmentCommandType.GoToSecurityLevel,
            AssignmentCommandType.Flash, AssignmentCommandType.GotoLevelWithOptions,
        ];
        InEdition(ProductType.Quantum, () =>
        {
            Assert.Equal(AssignmentCommandGroup.DimmedLevel, Table.GetAssignmentCommandGroup(AssignObjectType.Zone, ControlType.Dimmed));
            Assert.Equal(levelCommands, Table.GetAssignmentCommandTypeList(ControlType.Dimmed, AssignmentCommandGroup.DimmedLevel));
        });
        InEdition(ProductType.QuantumResi, () =>
        {
            // Under QuantumResi the list is the five Quantum commands plus GoToSecurityFlash
            // appended last, six in all.
            Assert.Equal([.. levelCommands, AssignmentCommandType.GoToSecurityFlash], Table.GetAssignmentCommandTypeList(ControlType.Dimmed, AssignmentCommandGroup.DimmedLevel));
            Assert.Equal(AssignmentCommandGroup.GreenTrimGroup, Table.GetAssignmentCommandGroup(ControlType.Dimmed, AssignmentCommandType.GoToGreenTrim));

            // Unaffected, the five levels, the five levels with options behind the unaffected level, the four lock
            // options, and the security flash.
            Assert.Equal(
                [-1, 100, 75, 50, 25, 0, 65280, 100, 75, 50, 25, 0, 0x10, 0x20, 0x40, 1 << 18, 100],
                ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType.Dimmed, AssignmentCommandGroup.DimmedLevel).Select(value => value.DisplayValue));
        });
    }

    [Fact]
    public void ShadeGroupAndTimeClockAnswerWithTheirOwnGroups()
    {
        InEdition(ProductType.QuantumResi, () =>
        {
            Assert.Equal(AssignmentCommandGroup.ShadeGroupPreset, Table.GetAssignmentCommandGroup(AssignObjectType.ShadeGroup, ControlType.ShadeGroupState));
            Assert.Equal(
                [
                    AssignmentCommandType.Unaffected, AssignmentCommandType.GotoScene, AssignmentCommandType.GoToShadeLevel, AssignmentCommandType.Stop,
                    AssignmentCommandType.StopAfterOpen, AssignmentCommandType.StopAfterClose, AssignmentCommandType.Open, AssignmentCommandType.Close,
                ],
                Table.GetAssignmentCommandTypeList(ControlType.ShadeGroupState, AssignmentCommandGroup.ShadeGroupPreset));

            Assert.Equal(AssignmentCommandGroup.TimeClockState, Table.GetAssignmentCommandGroup(AssignObjectType.TimeClocks, ControlType.TimeClockState));
            Assert.Equal([AssignmentCommandType.Unaffected, AssignmentCommandType.SetTimeClockState], Table.GetAssignmentCommandTypeList(ControlType.TimeClockState, AssignmentCommandGroup.TimeClockState));
            // Unlike the TimeClockState group, the TimeClockMode group holds SetTimeClockMode
            // alone, with no Unaffected entry before it.
            Assert.Equal([AssignmentCommandType.SetTimeClockMode], Table.GetAssignmentCommandTypeList(ControlType.TimeClockState, AssignmentCommandGroup.TimeClockMode));
            // Only the count of six default parameters is checked, not their values.
            Assert.Equal(6, ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType.TimeClockState, AssignmentCommandGroup.TimeClockState).Count);
        });
    }

    [Fact]
    public void PairsTheTableDoesNotHoldAreRefused()
    {
        // The four lookups report an unknown pair in two ways: the list and command-group lookups
        // answer with null or Unknown, while the assign-object and display-string lookups throw
        // BelridorException, so callers must handle both.
        Assert.Null(Table.GetAssignmentCommandTypeList(ControlType.Dimmed, AssignmentCommandGroup.TimeClockState));
        Assert.Equal(AssignmentCommandGroup.Unknown, Table.GetAssignmentCommandGroup(ControlType.Dimmed, AssignmentCommandType.SetTimeClockState));
        Assert.Throws<BelridorException>(() => Table.GetAssignmentCommandGroup(AssignObjectType.TimeClocks, ControlType.Dimmed));
        Assert.Throws<BelridorException>(() => Table.GetDisplayParameterStringByDisplayValue(ControlType.Dimmed, AssignmentCommandType.SetTimeClockState, 1));
    }
}
