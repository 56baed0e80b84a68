/*
 * Wraps a shade zone for diagnostics. The zone serves as the load, while the shade's switch leg
 * serves as the zonable, so the base resolves the processor through that switch leg. Which ID
 * identification uses depends on a feature flag.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Diagnostics;

/// <summary>
/// This is a class containing data to identify shades when Diagnostics window is loaded.
/// </summary>
public class ShadeIdentifyData : BaseIdentifyLoad
{
    private readonly ShadeZoneModelView shadeZone;

    /// <summary>
    /// Initializes a new instance of the <see cref="ShadeIdentifyData"/> class.
    /// </summary>
    /// <param name="shadeZoneModelView">Shade Zone model view object.</param>
    public ShadeIdentifyData(ShadeZoneModelView shadeZoneModelView)
    {
        this.shadeZone = shadeZoneModelView;
    }

    /// <summary>
    /// Gets shade zone model view.
    /// </summary>
    public ShadeZoneModelView ShadeZone
    {
        get { return shadeZone; }
    }

    /// <summary>
    /// Gets load model. Extended classes should override these to return their model type.
    /// </summary>
    public override AssignableObjectModelViewBase Load
    {
        get { return this.ShadeZone; }
    }

    /// <summary>
    /// Gets is the zone on which router module shade motor must attach to.
    /// </summary>
    public override IZonableModelView AssociatedZonableModelView
    {
        // This override routes ProcessorModelView through the shade's switch leg rather than
        // through the zone itself.
        get { return ((ShadeZoneModelView)Load).AssociatedShadeSwitchLeg; }
    }

    /// <summary>
    /// Gets the controllable object ID which will be identified.
    /// </summary>
    public override uint ControllableObjectId
    {
        get
        {
            // The flag is read on every access, so toggling it changes the ID without recreating
            // this object.
            if (FeatureFlagType.LocalHttpServerReadysetAndV25PolarisEncapProtocol.IsFeatureFlagEnabled())
            {
                // The cast throws InvalidCastException if the associated switch leg is not a
                // SwitchLegModelView.
                return ((SwitchLegModelView)this.ShadeZone.AssociatedShadeSwitchLeg).SwitchLegControllerAssignedTo.Id;
            }

            // With the flag off, the shade zone's own ID is used.
            return this.Load.Id;
        }
    }
}
