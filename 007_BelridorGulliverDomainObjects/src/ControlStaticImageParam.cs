/*
 * Names a device image resource by key, reported as ControlImageType.Static, together with a flag
 * for falling back to a default image.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public class ControlStaticImageParam : IControlStaticImageParam
    {
        /// <summary>
        /// Falls back to the default image unless told otherwise.
        /// </summary>
        public ControlStaticImageParam(string resourceKey)
            : this(resourceKey, true)
        {

        }

        public ControlStaticImageParam(string resourceKey, bool fallbackToDefaultImage)
        {
            this.ResourceKey = resourceKey;
            this.FallbackToDefaultImage = fallbackToDefaultImage;
        }

        public string ResourceKey { get; set; }

        public bool FallbackToDefaultImage { get; private set; }

        public ControlImageType ControlImageType => ControlImageType.Static;
    }
}
