/*
 * Refers to an area by XID alone. It is used for the area lists in rentable space and shared scene
 * records.
 */
namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs;
public class AreaDto
{
    public string XID { get; set; } = string.Empty;
}
