using System.Collections.Generic;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    /// <summary>
    /// Holds string lists of model numbers and of enclosure device, control station device, family
    /// category and enclosure types. None is initialised, so each may be null.
    /// </summary>
    internal class UnsupportedModelsDataDto
    {
        public List<string> ModelNumbers{ get; set; }
        public List<string> EnclosureDeviceTypes{ get; set; }
        public List<string> ControlStationDeviceTypes{ get; set; }
        public List<string> FamilyCategoryTypes{ get; set; }
        public List<string> EnclosureTypes { get; set; }
    }
}
