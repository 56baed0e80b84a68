/*
 * Pairs a switch leg with a link as an ILoadLinkAssignment, in the same way as
 * EmitterLinkAssignment. The switch leg is the LoadModelView, its assigned fixture and
 * BallastAddressOnLink are passed through, and every getter returns null when no switch leg is
 * set.
 */
#nullable disable
namespace Belridor.Gulliver.ModelViews;

using Belridor.Gulliver.UIFramework.WpfCore;

/// <summary>
/// Assignment between switch leg and link (addressable loadlink only)
/// </summary>
public class SwitchLegLinkAssignment :
    ModelViewBase, ILoadLinkAssignment, IContextAware
{
    #region Fields

    /// <summary>
    /// Switchleg of the load link assignment
    /// </summary>
    private readonly SwitchLegModelView switchLegModelView;

    /// <summary>
    /// Link of the load link assignment
    /// </summary>
    private readonly LinkModelView linkModelView;

    #endregion Fields

    /// <summary>
    /// Constructor
    /// </summary>
    public SwitchLegLinkAssignment(LinkModelView link)
    {
        // The link-only constructor leaves switchLegModelView null, so LoadModelView,
        // AssociatedFixtureModelView and AddressSortKey all return null for such an assignment.
        InitializeMyself();
        this.linkModelView = link;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public SwitchLegLinkAssignment(SwitchLegModelView switchLegModelView, LinkModelView link) : this(link)
    {
        // Because this constructor chains to the link-only one, InitializeMyself runs and the link
        // is stored before the switch leg is assigned here.
        this.switchLegModelView = switchLegModelView;
    }

    #region Public Properties

    /// <summary>
    /// Gets the domain object model view
    /// </summary>
    public DomainObjectModelViewBase LoadModelView => this.switchLegModelView;

    /// <summary>
    /// Gets the link
    /// </summary>
    public LinkModelView LinkModelView => this.linkModelView;

    /// <summary>
    /// Gets the fixture that switchleg assigned to
    /// </summary>
    public FixtureModelView AssociatedFixtureModelView
    {
        get
        {
            // Returning null here keeps link-only assignments from throwing when their fixture is
            // read.
            if (this.switchLegModelView == null)
            {
                return null;
            }

            return this.switchLegModelView.AssignedFixtureModelView;
        }
    }

    /// <summary>
    /// Gets the key used for sorting addresses
    /// </summary>
    public uint? AddressSortKey => this.switchLegModelView?.BallastAddressOnLink;

    #endregion Public Properties
}
