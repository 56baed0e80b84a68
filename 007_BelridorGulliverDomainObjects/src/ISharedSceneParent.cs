using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Domain Objects that have shared scenes
    /// </summary>
    public interface ISharedSceneParent
    {
        /// <summary>
        /// Adds a new shared scene preset and sets the name for it.
        /// If no name is specified, then it defaults to a scene name like "SceneName1, 2, 3...."
        /// (see description of NextSceneName)
        /// </summary>
        /// <returns> Shared Scenc preset for which name is set.</returns>
        Preset AddNewPreset();

        /// <summary>
        /// Adds a new shared scene preset and sets the name for it.
        /// If no name is specified, then it defaults to a scene name like "SceneName1, 2, 3...."
        /// (see description of NextSceneName)
        /// </summary>
        /// <param name="name">The name to set.</param>
        /// <returns> Shared Scenc preset for which name is set.</returns>
        Preset AddNewPreset(string name);

        /// <summary>
        /// Adds a new preset and sets the index.
        /// </summary>
        /// <param name="index"> To set the index of the preset. </param>
        /// <returns> Shared Scenc preset with indexed set.</returns>
        Preset AddNewPreset(int index);

        /// <summary>
        /// Adds a new preset; sets the index and the name.
        /// </summary>
        /// <param name="index"> The index to set. </param>
        /// <param name="name"> The name to set. </param>
        /// <returns> Shared Scenc preset for which index and name are set.</returns>
        Preset AddNewPreset(int index, string name);
        /// <summary>
        /// Add new presets with type and name
        /// </summary>
        /// <param name="presetType">preset Type</param>
        /// <param name="name">name</param>
        /// <returns>Shared Scene preset with name </returns>
        Preset AddNewPreset(PresetType presetType, string name);

        /// <summary>
        /// Adds a new preset of the specified type.
        /// </summary>
        /// <param name="presetType"></param>
        /// <returns>Shared Scene preset of the specified type</returns>
        Preset AddNewPresetInternal(PresetType presetType);

        /// <summary>
        /// Adds a new preset of the specified type at the desired index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="childName"></param>
        /// <param name="presetType"></param>
        /// <returns>Shared Scene preset of the specified type</returns>
        Preset AddNewPresetInternal(int index, string childName, PresetType presetType);

        /// <summary>
        /// Adds a new preset of the specified type.
        /// </summary>
        /// <param name="childName"></param>
        /// <param name="presetType"></param>
        /// <returns>Shared Scene preset of the specified type</returns>
        Preset AddNewPresetInternal(string childName, PresetType presetType);

        /// <summary>
        /// Gets the next available name.
        /// </summary>
        /// <param name="objectType">The object type to which the name should belong to.</param>
        /// <param name="name">The name prefix.</param>
        /// <returns>The next available name.</returns>
        string GetNextAvailableNameInList(ObjectType objectType, string name);

        /// <summary>
        /// All presets in this Scene having an object type of 'SharedScene'.
        /// This property provides an observable collection.
        /// </summary>
        BelridorObservableReadOnlyCollection<Preset> ObservablePresets { get; }

        /// <summary>
        /// Name for the next shared scene
        /// </summary>
        string NextSharedSceneName { get; }
    }
}
