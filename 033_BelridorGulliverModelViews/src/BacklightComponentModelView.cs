/*
 * Exposes a keypad backlight component's settings to the user interface. Active intensity and
 * timeout are plain bytes, and idle intensity is a brightness level value. Every read and write
 * goes straight to the wrapped BacklightComponent, with no caching or checking in this class. The
 * thermostat intensity helper passes an ambient light option on to the domain object, which sets
 * both intensities from it.
 */
namespace Belridor.Gulliver.ModelViews
{
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;

    /// <summary>
    /// Represents the BacklightComponent model view.
    /// </summary>
    public class BacklightComponentModelView : RuntimeDomainObjectModelViewBase, IParentModelViewType<LedModelView, Led>
    {
        /// <summary>
        /// Gets BacklightComponent.
        /// </summary>
        /// <value>
        /// the BacklightComponent.
        /// </value>
        internal BacklightComponent BacklightComponent 
        {
            get
            {
                // The cast throws InvalidCastException if the wrapped object is not a
                // BacklightComponent.
                return (BacklightComponent)this.DomainObject;
            }
        }

        /// <summary>
        /// Gets or sets active backlight intensity.
        /// </summary>
        /// <value>
        /// ActiveBacklightIntensity value.
        /// </value>
        public byte ActiveBacklightIntensity
        {
            get { return this.BacklightComponent.ActiveBacklightIntensity; }
            // No range check is made here, so any byte from 0 to 255 reaches the domain object
            // unchanged.
            set { this.BacklightComponent.ActiveBacklightIntensity = value; }
        }

        /// <summary>
        /// Gets or sets idle backlight intensity.
        /// </summary>
        /// <value>
        /// IdleBacklightIntensity value.
        /// </value>
        public LevelValuesForKeypadBacklightBrightness IdleBacklightIntensity
        {
            get { return this.BacklightComponent.IdleBacklightIntensity; }
            // Idle intensity is set from a fixed set of levels, unlike the raw byte used for
            // active intensity.
            set { this.BacklightComponent.IdleBacklightIntensity = value; }
        }

        /// <summary>
        /// Gets or sets active backlight timeout.
        /// </summary>
        /// <value>
        /// ActiveBacklightTimeout value.
        /// </value>
        public byte ActiveBacklightTimeout
        {
            get { return this.BacklightComponent.ActiveBacklightTimeout; }
            // Passed through unchecked, like the intensity, with the full byte range allowed.
            set { this.BacklightComponent.ActiveBacklightTimeout = value; }
        }

        /// <summary>
        /// Sets active backlight intensity and idle backlight intensity for a thermostat device.
        /// </summary>
        /// <param name="option">The ambient light option.</param>
        public void SetIntensityValues(PreferenceEnumerations.PalladiomTStatAmbientLightOptions option)
        {
            // Sets both active and idle intensity in one call; the domain method name is used as
            // it stands.
            this.BacklightComponent.SetInensityValues(option);
        }
    }
}
