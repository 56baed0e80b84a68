/*
 * Collects every preset of type SharedScene from the areas below the project's root area and turns
 * each into a shared-scene record. Each record names the preset's ancestor area as its single
 * associated area. Its systems are the activated processors among those the preset is set to
 * transfer to.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using SharedSceneOnPremDto = Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs.SharedSceneOnPremDto;
using SystemDto = Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs.System;
using AreaDto = Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs.AreaDto;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportObjectService;

public class OnPremSharedScenesExportService
{
    public List<SharedSceneOnPremDto> GetExportData()
    {
        Project project = Project.Fetch();
        List<SharedSceneOnPremDto> sharedScenes = [];
        // Presets from all areas returned by GetAllChildAreas(false) are flattened into one
        // sequence before the type filter. Output order therefore follows area order, then each
        // area's preset order.
        project.GetRootArea().GetAllChildAreas(false)
            .SelectMany(area => area.ObservablePresets)
            .Where(preset => preset.PresetType == PresetType.SharedScene)
            .ForEach(preset =>
            {
                // Each transfer id is turned into a processor with Processor.FetchProcessor before
                // the activation filter is applied. The href uses the numeric Id, so Id 7 gives
                // /preset/7. SortOrder is copied unchanged.
                SharedSceneOnPremDto sharedScene = new()
                {
                    Name = preset.Name,
                    XID = preset.Xid,
                    AssociatedArea = [new() { XID = preset.GetAncestorArea().Xid }],
                    PresetHref = $"/preset/{preset.Id}",
                    Systems = preset.ProcessorsToTransferToIds
                        .Select(p => Processor.FetchProcessor(p))
                        .Where(processor => processor.IsActivated)
                        .Select(processor => new SystemDto
                        {
                            XID = processor.Xid
                        })
                        .ToList(),
                    SortOrder = preset.SortOrder,
                };
                sharedScenes.Add(sharedScene);
            });

        return sharedScenes;
    }
}
