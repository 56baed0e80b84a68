using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A custom control template row with no control data (CustomControlDeviceTemplate), the
/// cache's strong-reference setting after a cross-system evaluation (CrossSystemConnectionEvaluator), and
/// the integrity check of an already deleted preset assignment that has lost its assigned object
/// (DomainObjectAssociationIntegrityIssueResolver).
/// </summary>
[Collection("Configured")]
public class CustomTemplateCrossSystemAndIntegrityTests
{
    [Fact]
    public void A_custom_control_template_row_with_no_control_data_loads_with_no_image()
    {
        // InitializeSpecificProperties hands the CustomControlData column to this parser; the column holds null.
        MethodInfo parse = typeof(CustomControlDeviceTemplate).GetMethod("DeserializeCustomControlData", BindingFlags.NonPublic | BindingFlags.Static)!;

        Assert.Null(parse.Invoke(null, [null]));
    }

    [Fact]
    public void A_cross_system_evaluation_leaves_strong_references_as_it_found_them()
    {
        // The setting was off before the run, so PrepareEvaluator switched it on and set the flag.
        const bool onBefore = false;
        const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;
        bool saved = CacheLoader.CacheLoader.CacheForceStrongReferencesOnAdd;
        try
        {
            // What PrepareEvaluator leaves: the setting on, and the flag set only when it was off before.
            CacheLoader.CacheLoader.CacheForceStrongReferencesOnAdd = true;
            var evaluator = new CrossSystemConnectionEvaluator();
            typeof(CrossSystemConnectionEvaluator).GetField("isForceStrongReferencesOnAddFlagSet", Instance)!.SetValue(evaluator, !onBefore);

            typeof(CrossSystemConnectionEvaluator).GetMethod("FinalizeEvaluator", Instance)!.Invoke(evaluator, null);

            Assert.Equal(onBefore, CacheLoader.CacheLoader.CacheForceStrongReferencesOnAdd);
        }
        finally
        {
            CacheLoader.CacheLoader.CacheForceStrongReferencesOnAdd = saved;
        }
    }

    [Fact]
    public void The_integrity_check_passes_over_a_deleted_preset_assignment_with_no_assigned_object()
    {
        const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;
        var presetAssignment = (PresetAssignment)RuntimeHelpers.GetUninitializedObject(typeof(PresetAssignment));
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(presetAssignment, ObjectType.PresetAssignment);
        typeof(DomainObjectBase).GetField("isDeleted", Instance)!.SetValue(presetAssignment, true);
        typeof(PresetAssignment).GetField("assignmentCommandType", Instance)!.SetValue(presetAssignment, AssignmentCommandType.GoToLoadState);
        // The integrity run hands each preset assignment of the cache to this check.
        MethodInfo check = typeof(DomainObjectAssociationIntegrityIssueResolver).GetMethod("GetIntegrityIssueForPresetAssignment", BindingFlags.NonPublic | BindingFlags.Static)!;

        Assert.Null(check.Invoke(null, [presetAssignment]));
    }
}
