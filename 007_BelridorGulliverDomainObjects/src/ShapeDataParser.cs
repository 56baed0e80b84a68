/*
 * Hands out the shape-data converter, creating one SVGShapeDataConverter on first use and
 * returning that same object on every later call.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    public class ShapeDataParser
    {
        private static ShapeDataParser instance;
        private static object syncObject = new object();
        private static ShapeDataConverter svgDataConverter;

        private ShapeDataParser()
        {
        }

        /// <summary>
        /// Double-checked locking creates the parser only once. The converter, however, is reached
        /// through the static GetShapeDataConverter and not through this instance.
        /// </summary>
        public static ShapeDataParser Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        if (instance == null)
                        {
                            instance = new ShapeDataParser();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// The converter sits in a static field, so any state it keeps is shared by all callers,
        /// including every Clone.
        /// </summary>
        public static ShapeDataConverter GetShapeDataConverter(ShapeDataConverterType shapeDataConverterType = ShapeDataConverterType.SVG)
        {
            if (svgDataConverter == null)
            {
                svgDataConverter = new SVGShapeDataConverter();
            }
            return svgDataConverter;
        }
    }
}
