/*
 * Pairs one emitter with one link as an ILoadLinkAssignment. The emitter is exposed as
 * LoadModelView, along with its assigned fixture, and its BallastAddressOnLink serves as the key
 * for ordering assignments by address. Each getter tolerates a null emitter by returning null.
 */
#nullable disable
namespace Belridor.Gulliver.ModelViews;

using Belridor.Gulliver.UIFramework.WpfCore;

/// <summary>
/// Assignment between emitter and link (addressable loadlink only)
/// </summary>
public class EmitterLinkAssignment :
    ModelViewBase, ILoadLinkAssignment, IContextAware
{
    #region Fields

    /// <summary>
    /// Emitter of the load link assignment
    /// </summary>
    private readonly EmitterModelView emitterModelView;

    /// <summary>
    /// Link of the load link assignment
    /// </summary>
    private readonly LinkModelView linkModelView;

    #endregion Fields

    /// <summary>
    /// Constructor
    /// </summary>
    public EmitterLinkAssignment(EmitterModelView emitterModelView, LinkModelView link)
    {
        // InitializeMyself runs before the fields are assigned, so at that moment both are still
        // null.
        InitializeMyself();
        this.emitterModelView = emitterModelView;
        this.linkModelView = link;
    }

    #region Public Properties

    /// <summary>
    /// Gets the domain object model view
    /// </summary>
    public DomainObjectModelViewBase LoadModelView => this.emitterModelView;

    /// <summary>
    /// Gets the link
    /// </summary>
    public LinkModelView LinkModelView => this.linkModelView;

    /// <summary>
    /// Gets the fixture that emitter assigned to
    /// </summary>
    public FixtureModelView AssociatedFixtureModelView
    {
        get
        {
            // A null emitter gives a null fixture instead of an exception, matching the
            // null-conditional used by AddressSortKey.
            if (this.emitterModelView == null)
            {
                return null;
            }

            return this.emitterModelView.AssignedFixtureModelView;
        }
    }

    /// <summary>
    /// Gets the key used for sorting addresses
    /// </summary>
    public uint? AddressSortKey => this.emitterModelView?.BallastAddressOnLink;

    #endregion Public Properties
}
