/*
 * Maps the physical engraving vertical alignment values onto WPF's
 * System.Windows.VerticalAlignment for use in engraving layout.
 */
using System;
using System.Windows;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>
    /// Extensions created to convert Physical Engraving Vertical Alignment to EngravingManagerDLL alignment
    /// </summary>
    public static class PhysicalEngravingVerticalAlignmentExtensions
    {
        public static VerticalAlignment ToVerticalAlignment(this PhysicalEngravingVerticalAlignment verticalAlignment)
        {
            switch (verticalAlignment)
            {
                case PhysicalEngravingVerticalAlignment.Top:
                    return VerticalAlignment.Top;

                case PhysicalEngravingVerticalAlignment.Center:
                // Center and Middle are treated as the same position, and both become WPF's
                // Center.
                case PhysicalEngravingVerticalAlignment.Middle:
                    return VerticalAlignment.Center;

                case PhysicalEngravingVerticalAlignment.Bottom:
                    return VerticalAlignment.Bottom;
            }
            // Reached only for a value outside the four named cases, such as an integer cast to
            // the enum. No fallback alignment is chosen.
            throw new InvalidOperationException();
        }
    }
}
