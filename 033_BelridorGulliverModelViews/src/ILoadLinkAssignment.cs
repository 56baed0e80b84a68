/*
 * Pairs a load model view with the link it is assigned to and the fixture it belongs to, plus an
 * optional sort key for ordering addresses.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.ModelViews {
    // ReSharper disable once CheckNamespace
    public interface ILoadLinkAssignment : IContextAware {
        public DomainObjectModelViewBase LoadModelView { get; }

        public LinkModelView LinkModelView { get; }

        public FixtureModelView AssociatedFixtureModelView { get; }

        /// <summary>The sort key for addresses.</summary>
        /// <remarks>Only used for networked equipment - to sort DALI GTINs. Assigned (or not) in the context of the processor.</remarks>
        public uint? AddressSortKey { get; }
    }
}
