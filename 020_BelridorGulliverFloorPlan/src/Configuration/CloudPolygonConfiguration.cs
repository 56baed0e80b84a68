/*
 * Splits cloud polygon styling into selection and drawing settings. Both are separate types with
 * the same border and colour pair, so each can be set independently.
 */
namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class CloudPolygonConfiguration
    {
        public CloudSelection CloudSelection { get; set; }

        public CloudDrawing CloudDrawing { get; set; }
    }

    public class CloudSelection
    {
        public BorderConfigration Border { get; set; }

        public ColorConfigration ColorName { get; set; }
    }

    public class CloudDrawing
    {
        public BorderConfigration Border { get; set; }

        public ColorConfigration ColorName { get; set; }
    }
}
