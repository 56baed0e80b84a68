/*
 * The unit system of a project's lengths and of a DXF drawing, as the preferences store it. The tree
 * names each of the two systems several ways (US, Imperial, Inch, Inches; Metric, Sl, Millimeter,
 * Millimeters, mm): they are one value each, since one preference is compared against several of them.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// The unit system of lengths and drawings.
    /// </summary>
    public enum MeasurementUnit : uint
    {
        Undefined = 0,
        Imperial = 1,
        Metric = 2,
        US = Imperial,
        Inch = Imperial,
        Inches = Imperial,
        Sl = Metric,
        Millimeter = Metric,
        Millimeters = Metric,
        mm = Metric,
    }
}
