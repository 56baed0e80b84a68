/*
 * Exposes the presets and shared presets of a scene parent, plus a settable name for the next
 * shared scene.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface provides shared scene specific functionality.  Those ModelViews 
    /// which are appropriate for a shared scene parent, implement it.
    /// </summary>
    public interface ISharedSceneParentModelView
    {
        PresetModelViewCollection PresetModelViewCollection { get; }

        string NextSharedSceneName { get; set; }

        ObservableCollection<PresetModelView> SharedPresetModelViewCollection { get; }
    }
}
