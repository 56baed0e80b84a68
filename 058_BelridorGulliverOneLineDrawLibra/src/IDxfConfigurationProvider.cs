/*
 * Declares which DXF layers to keep and which named sub-components are required.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.OneLineDrawLibrary;

public interface IDxfConfigurationProvider
{
    IEnumerable<DxfLayerInfo> LayersToKeep { get; }

    IEnumerable<string> RequiredSubComponents { get; set; }
}
