using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;
using SceneTable = System.Collections.Generic.Dictionary<Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType,
    System.Collections.Generic.Dictionary<Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType,
        System.Collections.Generic.List<Belridor.Gulliver.InfoObjects.ReferenceInfo.ControlCommandParameterValue>>>;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The defaults a new scene, preset or assignment takes (DefaultAssignableObjectValues), filled from and checked against
/// 036's command table. Construction stops here where the chroma defaults load WPF (DomainObjectUtilities); the steps
/// before that stop, and the table steps that run without it, are run one by one on an instance made without its
/// constructor, in the constructor's order.
/// </summary>
[Collection("Configured")]
public class DefaultValuesTests
{
    private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
    private static readonly string[] TypeTableSteps =
        ["LoadDefaultControlToCommandTypes", "LoadDefaultCommandGroupToCommandTypes", "LoadDefaultControlToCommandGroupTypes"];
    private static readonly string[] NumberSteps =
        ["LoadDefaultSceneNumbers", "LoadDefaultPresetNumbersForShadeGroups", "LoadDefaultPresetNumbersForVenetianBlinds"];

    private static ControlTypeCommandTypeParameterTypeReference Table => ControlTypeCommandTypeParameterTypeReference.Instance;

    private static DefaultAssignableObjectValues Run(params string[] steps)
    {
        var values = (DefaultAssignableObjectValues)RuntimeHelpers.GetUninitializedObject(typeof(DefaultAssignableObjectValues));
        // The tables the field initialisers create before the constructor's steps.
        foreach (FieldInfo field in typeof(DefaultAssignableObjectValues).GetFields(Private))
        {
            if (field.GetValue(values) is null && field.FieldType.Namespace == "System.Collections.Generic" && field.FieldType.GetConstructor(Type.EmptyTypes) is { } create)
            {
                field.SetValue(values, create.Invoke(null));
            }
        }
        foreach (string step in steps)
        {
            Call(values, step);
        }
        return values;
    }

    private static object? Call(DefaultAssignableObjectValues values, string method, params object[] arguments)
    {
        try
        {
            return typeof(DefaultAssignableObjectValues).GetMethods(Private).Single(m => m.Name == method && m.GetParameters().Length == arguments.Length).Invoke(values, arguments);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException!).Throw();
            throw;
        }
    }

    private static T Field<T>(DefaultAssignableObjectValues values, string name) => (T)typeof(DefaultAssignableObjectValues).GetField(name, Private)!.GetValue(values)!;

    private static IEnumerable<Exception> Chain(Exception? e)
    {
        for (; e != null; e = e.InnerException)
        {
            yield return e;
        }
    }

    internal static void InEdition(ProductType productType, Action test)
    {
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        ProductType before = configuration.ProductType;
        try
        {
            configuration.SetProductType(productType);
            test();
        }
        finally
        {
            configuration.SetProductType(before);
        }
    }

    [Fact]
    public void ConstructionBuildsEveryTableUpToTheChromaDefaultsWhichNeedWpf()
    {
        Exception? failure = Record.Exception(() => Singleton<DefaultAssignableObjectValues>.Instance);

        // Not a name one piece fills and another asks for (BelridorException, KeyNotFoundException), but the WPF
        // assembly the chroma zones' default vibrancy loads, which this machine lacks.
        Assert.DoesNotContain(Chain(failure), e => e is BelridorException or KeyNotFoundException);
        FileNotFoundException missing = Assert.Single(Chain(failure).OfType<FileNotFoundException>());
        Assert.Contains("PresentationCore", missing.FileName);
        Assert.Contains("GetDefaultChromaZoneData", missing.StackTrace);
    }

    [Fact]
    public void EachControlTypeDefaultsToAGroupAndCommandTheCommandTableOffersIt()
    {
        InEdition(ProductType.Quantum, () =>
        {
            DefaultAssignableObjectValues values = Run(TypeTableSteps);
            Assert.Equal((AssignmentCommandGroup.DimmedLevel, AssignmentCommandType.GotoLevel),
                (values.GetDefaultControlToCommandGroupType(ControlType.Dimmed), values.GetDefaultCommandType(ControlType.Dimmed)));
            Assert.Equal((AssignmentCommandGroup.QSShadeLevel, AssignmentCommandType.GoToShadeLevel),
                (values.GetDefaultControlToCommandGroupType(ControlType.QSShade), values.GetDefaultCommandType(ControlType.QSShade)));
            Assert.Equal(AssignmentCommandType.GoToLockState, values.GetDefaultCommandType(ControlType.KeyPad));

            // Every control type the tables hold: its group is one the command table gives it, and the default command,
            // of the type and of the group, one that group offers it.
            int held = 0;
            foreach (ControlType controlType in Enum.GetValues<ControlType>())
            {
                AssignmentCommandGroup group;
                AssignmentCommandType command;
                try
                {
                    (group, command) = (values.GetDefaultControlToCommandGroupType(controlType), values.GetDefaultCommandType(controlType));
                }
                catch (KeyNotFoundException)
                {
                    continue;
                }
                if (controlType == ControlType.Unknown || controlType == ControlType.TiltOnlyShadeGroupState)
                {
                    continue;
                }
                held++;
                List<AssignmentCommandType> offered = Table.GetAssignmentCommandTypeList(controlType, group);
                Assert.True(offered != null, $"{controlType}: {group}");
                Assert.Contains(command, offered);
                Assert.Contains(values.GetDefaultCommandType(group), offered);
            }
            Assert.True(held > 40, held.ToString());

            // A control type neither table holds is refused as the tables refuse it.
            Assert.Throws<KeyNotFoundException>(() => values.GetDefaultCommandType(ControlType.QSGrafikEye));
        });
        // The lock-capable devices take their level with options where the edition offers no lock command.
        InEdition(ProductType.QuantumResi, () => Assert.Equal(AssignmentCommandType.GotoLevelWithOptions, Run(TypeTableSteps).GetDefaultCommandType(ControlType.KeyPad)));
    }

    [Fact]
    public void ASceneGivesADimmedLoadItsFadeDelayAndLevelAndAFanItsSpeed()
    {
        DefaultAssignableObjectValues values = Run([.. TypeTableSteps, .. NumberSteps]);

        // The dimmed list as the scene definition builds it (Fade, Delay, Level), for the off scene and the first scene.
        List<int?> Dimmed(uint scene, bool off)
        {
            var list = new List<ControlCommandParameterValue>();
            foreach (AssignmentCommandParameterType parameter in new[] { AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Level })
            {
                Call(values, "AddDefaultDimmedGotoLevelData", scene, parameter, list, off, ControlType.Dimmed);
            }
            Assert.Equal([AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Level], list.Select(value => value.ParameterType));
            return list.Select(value => value.ParameterValue).ToList();
        }
        Assert.Equal([8, 0, 0], Dimmed(0, true));
        Assert.Equal([8, 0, 75], Dimmed(1, false));
        // Each parameter the command table lists for a dimmed load's level is one the scene fills.
        Assert.Equal(Table.ControlCommandParameterReferenceMap[ControlType.Dimmed][AssignmentCommandType.GotoLevel].Order(),
            new[] { AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Level }.Order());

        var fan = new List<ControlCommandParameterValue>();
        Call(values, "AddDefaultFanSpeedGotoSpeedData", 2u, AssignmentCommandParameterType.Delay, fan, false);
        Call(values, "AddDefaultFanSpeedGotoSpeedData", 2u, AssignmentCommandParameterType.FanSpeed, fan, false);
        Assert.Equal([(AssignmentCommandParameterType.Delay, (int?)0), (AssignmentCommandParameterType.FanSpeed, -1)], fan.Select(value => (value.ParameterType, value.ParameterValue)));

        // A parameter the dimmed level does not take is refused.
        Assert.Throws<BelridorException>(() => Call(values, "AddDefaultDimmedGotoLevelData", 2u, AssignmentCommandParameterType.ShadeLevel, new List<ControlCommandParameterValue>(), false, ControlType.Dimmed));
    }

    [Fact]
    public void AShadesPresetsCloseOpenAndStepDown()
    {
        DefaultAssignableObjectValues values = Run([.. TypeTableSteps, .. NumberSteps, "LoadPresetControlCommandsInformation"]);
        var presets = Field<Dictionary<uint, SceneTable>>(values, "defaultPresetValues");

        int? Lift(uint preset, ControlType shade) =>
            presets[preset][shade][AssignmentCommandType.GoToShadeLevel].Single(value => value.ParameterType == AssignmentCommandParameterType.ShadeLevel).ParameterValue;
        uint close = Field<uint>(values, "closePresetNumber"), open = Field<uint>(values, "openPresetNumber");
        Assert.Equal((0, 10000), (Lift(close, ControlType.QSShade), Lift(open, ControlType.QSShade)));
        Assert.Equal([7500, 5000, 2500], new uint[] { 1, 2, 3 }.Select(preset => Lift(preset, ControlType.QSShade)));
        // The sawdust shade opens half way.
        Assert.Equal(5000, Lift(open, ControlType.SawDust));
    }
    [Fact]
    public void TheOffValuesLoadPastEveryGroupAndGiveNoneToTheGroupsWithoutAnOffCommand()
    {
        DefaultAssignableObjectValues values = Run([.. TypeTableSteps, .. NumberSteps]);
        // The chroma groups' parameters whose defaults come from the colour model (WPF here) are set aside for the run.
        var map = Table.ControlCommandParameterReferenceMap;
        var chroma = new[] { ControlType.Oblania, ControlType.ColorSmartLamp }.ToDictionary(type => type, type => map[type][AssignmentCommandType.GoToLoadState]);
        Dictionary<AssignmentCommandGroup, DefaultOffInformation> offValues;
        try
        {
            foreach (var (type, parameters) in chroma)
            {
                map[type][AssignmentCommandType.GoToLoadState] = parameters.Except([AssignmentCommandParameterType.Vibrancy, AssignmentCommandParameterType.CCT, AssignmentCommandParameterType.WarmDimCurveId]).ToList();
            }
            // A group without its case would throw BelridorException and end the load there.
            Call(values, "LoadDefaultOffValues");
            offValues = Field<Dictionary<AssignmentCommandGroup, DefaultOffInformation>>(values, "defaultOffValues");
        }
        finally
        {
            foreach (var (type, parameters) in chroma)
            {
                map[type][AssignmentCommandType.GoToLoadState] = parameters;
            }
        }

        DefaultOffInformation dimmed = offValues[AssignmentCommandGroup.DimmedLevel];
        Assert.Equal(AssignmentCommandType.GotoLevel, dimmed.AssignmentCommandType);
        Assert.Equal([(AssignmentCommandParameterType.Fade, (int?)8), (AssignmentCommandParameterType.Level, 0), (AssignmentCommandParameterType.Delay, 0)],
            dimmed.ControlCommandParameterValues.Select(value => (value.ParameterType, value.ParameterValue)));
        Assert.Equal(AssignmentCommandType.GotoSwitchedLevel, offValues[AssignmentCommandGroup.SwitchedLevel].AssignmentCommandType);
        Assert.Equal(AssignmentCommandType.GoToLoadState, offValues[AssignmentCommandGroup.CCTOnly].AssignmentCommandType);
        // Every group of the first commit's but Unknown and the two LED intensities has its off command; the groups
        // named by callers past it (RGBVariables, Raise, ...) stand for no command and have none.
        AssignmentCommandGroup[] withCommand = Enum.GetValues<AssignmentCommandGroup>()
            .Where(group => group <= AssignmentCommandGroup.UpdateRentableSpaceProperties)
            .Except([AssignmentCommandGroup.Unknown, AssignmentCommandGroup.BacklightIntensity, AssignmentCommandGroup.StatusIntensity]).ToArray();
        Assert.Equal(withCommand.Order(), offValues.Keys.Order());
    }
    [Fact]
    public void TheParameterValuesFillEachPairUpToThePartitionWallPreference()
    {
        DefaultAssignableObjectValues values = Run([.. TypeTableSteps, .. NumberSteps, "CreateDefaultAssignableObjectParameterValuesDictionary"]);
        Exception? failure = Record.Exception(values.PopulateDefaultAssignableObjectParameterValuesDictionary);

        // The pairs set before it are filled into the command table's lists (a pair the table lacks would throw
        // KeyNotFoundException, a parameter it lacks BelridorException); the partition wall's level is a stored
        // preference, whose ids the preference manager reads from SQL Server.
        Assert.Contains(Chain(failure), e => e.StackTrace?.Contains("PreferenceManager..ctor") == true);
        Assert.DoesNotContain(Chain(failure), e => e is BelridorException or KeyNotFoundException);
        var table = Field<SceneTable>(values, "defaultAssignableObjectParameterValues");
        Dictionary<AssignmentCommandParameterType, int?> Values(ControlType controlType, AssignmentCommandType command) =>
            table[controlType][command].ToDictionary(value => value.ParameterType, value => value.ParameterValue);
        Assert.Equal(new Dictionary<AssignmentCommandParameterType, int?> { [AssignmentCommandParameterType.Fade] = 8, [AssignmentCommandParameterType.Delay] = 0, [AssignmentCommandParameterType.Level] = 100 },
            Values(ControlType.Dimmed, AssignmentCommandType.GotoLevel));
        Assert.Equal(10000, Values(ControlType.QSShade, AssignmentCommandType.GoToShadeLevel)[AssignmentCommandParameterType.ShadeLevel]);
        Assert.Equal(4, Values(ControlType.ContactClosurePulsed, AssignmentCommandType.Pulse)[AssignmentCommandParameterType.PulseTime]);
    }
}
