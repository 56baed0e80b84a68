/*
 * Presents a network power switch mounted in an enclosure panel. It exposes the switch's position,
 * component model info and incoming-connection state from the domain object. Its port view
 * collection is built lazily on first read from the switch's observable port list, with this view
 * passed in as the ports' owner.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    public class PoESwitchModelView : DomainObjectModelViewBase, IParentModelViewType<EnclosureModelView, Enclosure>, IPanelComponentModelView
    {
        #region members
        private PoEPortModelViewCollection poEPortModelViewCollection;
        #endregion

        #region properties
        internal PoESwitch PoESwitch
        {
            get { return (PoESwitch)DomainObject; }
        }

        public PoEPortModelViewCollection PoEPortModelViewCollection
        {
            get
            {
                // Built once and then reused, so every read returns the same collection over the
                // same observable port list.
                if (poEPortModelViewCollection == null)
                {
                    poEPortModelViewCollection = new PoEPortModelViewCollection(this.PoESwitch.ObservablePoEPorts, this);
                }
                return poEPortModelViewCollection;
            }
        }

        public bool HasIncomingConnection
        {
            get { return PoESwitch.HasIncomingConnection; }
        }

        public uint Position
        {
            get { return PoESwitch.Position; }
            set { PoESwitch.Position = value; }
        }

        public ModelInfo ComponentModelInfo
        {
            get { return PoESwitch.ComponentModelInfo; }
        }

        /// <summary>
        /// Null if the parent view is not an EnclosureModelView.
        /// </summary>
        public EnclosureModelView ParentPanel
        {
            get { return ParentModelView as EnclosureModelView; }
        }

        #endregion
    }
}
