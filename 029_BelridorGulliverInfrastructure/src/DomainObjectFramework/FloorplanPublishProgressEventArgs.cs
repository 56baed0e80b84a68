/*
 * Event data reporting floor-plan publishing as images transformed so far out of the total; both
 * counts are set once by the constructor.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public class FloorplanPublishProgressEventArgs : EventArgs
    {
        public int ImagesTransformed { get; private set; }
        public int TotalImages { get; private set; }

        public FloorplanPublishProgressEventArgs(int imagesTransformed, int totalImages)
        {
            ImagesTransformed = imagesTransformed;
            TotalImages = totalImages;
        }
    }
}
