/*
 * Quantum variant of the shared link-assignable tree: it passes null to the base constructor,
 * reports itself as a Quantum product, and asks for out-of-box handling for one link type only.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.ModelViews;
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.QuantumResi.Design
{
    public class QuantumLinkAssignableItemsTreeViewModel : LinkAssignableItemsTreeViewModel
    {
        public QuantumLinkAssignableItemsTreeViewModel() : base(null)
        {
        }

        public override bool IsQuantumProduct => true;

        /// <summary>
        /// SelectedLinkModelView must be set before this is read; only QSQuadLinkSystem links
        /// return true.
        /// </summary>
        public override bool IsOutOfBoxRequired => SelectedLinkModelView.LinkType == InfoObjects.ModelInfo.LinkType.QSQuadLinkSystem;
    }
}
