/*
 * Floor-plan page preview that shares rendered page bytes through the FloorPreviewCache singleton,
 * keyed by PreviewID. GetByteArray renders a page only on a cache miss and stores the result,
 * while LoadImageSource fills ImageArray from the cache when it can. ImageSource stays null until
 * LoadImageSource has run, and ClearImageData returns the preview to that state.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Import;
using Belridor.Gulliver.Infrastructure;
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Belridor.Gulliver.QuantumResi
{
    public class AsBuiltFloorPlanPreview : FloorPlanPreview
    {
		/* for locking */
		static readonly object syncObj = new Object();
		/// <summary>
		/// Set once LoadImageSource gets past its guard; until then ImageSource returns null.
		/// </summary>
		bool loadedPreviewImage;
		public AsBuiltFloorPlanPreview(IDocument floorDocument, uint pageNumber, uint floorID, string file)
			: base(floorDocument, pageNumber)
		{
			// String concatenation, not addition: a file hash of 1234 and floor ID 5 give "12345".
			// string.GetHashCode is not stable across process runs in .NET, so the ID only holds
			// within the running process.
			PreviewID = (file.GetHashCode().ToString() + floorID);
		}
		public string PreviewID { get; private set; }

		/// <summary>
		/// Get the ImageSource for the source property of the Image Control
		/// </summary>
		public override ImageSource ImageSource
		{
			get
			{
				if (loadedPreviewImage)
					return base.ImageSource;

				return null;
			}
		}


        public override void LoadImageSource(Action callBack = null)
        {
            // Skips the work when bytes are already held or a transform is running; after
            // ClearImageData, ImageArray is null again, so this runs anew.
            if (ImageArray == null && !IsTransformInProgress)
            {
                byte[] data = Singleton<FloorPreviewCache>.Instance.GetData(PreviewID);

                if (data != null)
                    ImageArray = data;

                base.LoadImageSource(callBack);
                loadedPreviewImage = true;
            }
        }

        /// <summary>
        /// Converts the image to byte array and stores in ImageArray.
        /// ImageArray is used to create BitmapImage and assigned to ImageSource.
        /// </summary>
        /// <remarks>This method runs in a non-UI thread.</remarks>
        protected override void GetByteArray()
        {
            // One static lock for all instances, so the check, render and AddToCache for one ID
            // cannot interleave with another preview doing the same.
            lock (syncObj)
            {
                byte[] data = Singleton<FloorPreviewCache>.Instance.GetData(PreviewID);
                if (data != null)
                {
                    ImageArray = data;
                }
                else
                {
                    ImageArray = FloorDocument.GetPageImage((int)PageNumber, GetPreviewDPI());
                }
                // Only freshly rendered bytes are cached; bytes from a cache hit are not written
                // back.
                if (data == null) Singleton<FloorPreviewCache>.Instance.AddToCache(PreviewID, ImageArray);
            }
        }

        protected override double? GetPreviewDPI()
        {
            return null;
        }

        protected override BitmapCreateOptions GetBitmapCreateOption()
        {
            return BitmapCreateOptions.None;
        }

        public void ClearImageData()
        {
            // The cache entry is kept, so the next LoadImageSource can take the bytes from the
            // cache instead of rendering again.
            ImageArray = null;
            imageSource = null;
            loadedPreviewImage = false;
        }
    }
}
