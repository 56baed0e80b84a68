/*
 * Contract for choosing a model and its device category, either from a product translation
 * response or from a model number looked up within a project. Both overloads return the
 * ModelInfoSelector.ModelInfoSelection type, which pairs the model with a ModelInfoSelectionType.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;

namespace Belridor.Gulliver.DomainObjects.SystemSyncUtils
{
    public interface IModelInfoSelector
    {
        /// <summary>
        /// Determine the ModelInfo of the passed in translateToDesignerResponse
        /// </summary>
        /// <param name="translateToDesignerResponse"></param>
        /// <returns>ModelInfoSelection with ModelInfo and device type</returns>
        ModelInfoSelector.ModelInfoSelection GetModelInfoSelection(TranslateToDesignerResponse translateToDesignerResponse);
        /// <summary>
        /// Determine the ModelInfo using provided model number and project
        /// </summary>
        /// <param name="modelNumber"></param>
        /// <param name="project"></param>
        /// <returns>ModelInfoSelection with ModelInfo and device type</returns>
        ModelInfoSelector.ModelInfoSelection GetModelInfoSelection(string modelNumber, Project project);
    }

    /// <summary>
    /// Device category of a selection; Unknown is the last member, so the default value is
    /// ControlStationDevice, not Unknown.
    /// </summary>
    public enum ModelInfoSelectionType
    {
        ControlStationDevice,
        SmartLamp,
        Enclosure,
        EnclosureDevice,
        ControlStation,
        Sensor,
        Unknown,
        // members named by 009, written here; numbers not in the first commit
        Compatible = 7
    }
}
