/*
 * Shapes a rentable space for the export with its XID, name and local href, plus lists of system
 * and area references. Each reference holds only an XID.
 */
using System.Collections.Generic;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs;

public class RentableSpaceOnPremDto
{
    public string XID { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string LocalHref { get; set; } = string.Empty;
    public List<System> Systems { get; set; } = [];
    public List<AreaDto> Areas { get; set; } = [];
}

/// <summary>
/// The export services in this document refer to this type through a SystemDto alias.
/// </summary>
public class System
{
    public string XID { get; set; } = string.Empty;
}
