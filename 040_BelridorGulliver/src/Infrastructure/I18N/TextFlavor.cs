/*
 * Each member has an explicit, non-contiguous value (6, 7, 9, 10 and 78), so its number does not
 * depend on its position, and 0 is not a member.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// A text flavor designates the 'algorithm' used to retrieve the string from the XML files.
    /// </summary>
    public enum TextFlavor
    {
        Default = 6,
        DomainObjects = 7,
        ModelInfo = 9,
        ModelInfoProductDescriptions = 10,
        HWQS_UI = 78,
    }
}
