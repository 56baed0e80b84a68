/*
 * Written here from its callers, PresetAssignment.CompileValues.cs's Get*DeltaValue (the delta-mode parameter);
 * inferred: a preset stores either a fixed level or a delta from the current level; only CurrentLevel is read.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum ScenePresetDimmingStore : byte
    {
        Level = 0,
        CurrentLevel = 1
    }
}
