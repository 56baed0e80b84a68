using System.Reflection;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>A Hyperion threshold default set through its command, then undone.</summary>
[Collection("Configured")]
public class HyperionThresholdDefaultsUndoTests
{
    [Fact]
    public void Undoing_a_brightness_threshold_change_puts_the_old_level_back()
    {
        // The threshold rules and the override-settings factory read the open project from the database, which is not
        // here: the rules are suspended and the factory starts with no settings, as for a domain that has none yet.
        typeof(HyperionFlyWeightFactory<HyperionBrightnessSettings>).GetField("values", BindingFlags.NonPublic | BindingFlags.Static)!
            .SetValue(null, new Dictionary<HyperionOverrideParameters, HyperionBrightnessSettings>());
        try
        {
            using (BusinessRuleManager.Instance.SuspendValidationsBlock())
            {
                var info = (HyperionInfo)Activator.CreateInstance(typeof(HyperionInfo), nonPublic: true)!;
                // As while a project loads: no project flag is raised, so no project database is reached.
                info.SuppressEvent = true;
                uint before = info.PartiallyBrightLightLevel;
                // Setting PartiallyBrightLightLevel builds and runs this command (HyperionOverrideThresholdDefaults.SetProperty).
                var command = new SetHyperionOverrideThresholdDefaultsCommand<HyperionBrightnessSettings>(info, "PartiallyBrightLightLevel", before + 7);
                command.Execute();
                Assert.Equal(before + 7, info.PartiallyBrightLightLevel);

                // The command framework's Undo is internal to its assembly.
                typeof(CommandBase).GetMethod("Undo", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(command, null);

                Assert.Equal(before, info.PartiallyBrightLightLevel);
            }
        }
        finally
        {
            HyperionFlyWeightFactory<HyperionBrightnessSettings>.CleanUp();
        }
    }
}
