/*
 * Passes a FacingDirection domain object's facade direction straight through for editing, with no
 * conversion or range check here.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public class FacingDirectionModelView : DomainObjectModelViewBase
{
    public FacingDirection FacingDirection
    {
        // The cast throws if the wrapped object is not a FacingDirection.
        get { return (FacingDirection)base.DomainObject; }
    }

    /// <summary>
    /// Gets or sets the compass direction that the Hyperion sensor will treat as its true "north" for the purpose of calculating the shading of its facade.
    /// </summary>
    public ushort Direction
    {
        get { return FacingDirection.Direction; }
        set { FacingDirection.Direction = value; }
    }
}
