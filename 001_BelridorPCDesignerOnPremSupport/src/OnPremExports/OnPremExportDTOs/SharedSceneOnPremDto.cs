/*
 * Holds one shared scene for the on-premises export; every string starts empty and every list
 * starts as a new empty list, so none is null until set.
 */
using System.Collections.Generic;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs
{
    public class SharedSceneOnPremDto
    {
        public int SortOrder { get; set; }
        public string XID { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public List<AreaDto> AssociatedArea { get; set; } = [];
        public List<System> Systems { get; set; } = [];
        public string PresetHref { get; set; } = string.Empty;
    }
}
