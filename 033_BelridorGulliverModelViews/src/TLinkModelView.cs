/*
 * Gives a communication-link chain (a TLink) its view-side behaviour. It reacts when nodes are
 * added to or removed from its node collection, expanding the right graph nodes and refreshing
 * every child's first/last position flags. It hands node moves and power assignment to the TLink
 * domain object. It reports whether any device on the chain, or on any branch hanging off it,
 * still lacks power. It also exposes link-assignment settings that are held once on the TLink type
 * rather than per chain.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.ModelViews
{
   /// <summary>
   /// Implements the display and behavior for the TLink.
   /// </summary>
   public partial class TLinkModelView : DomainObjectModelViewBase, IParentModelViewType<LinkModelView, Link>, IParentModelViewType<TLinkNodeModelView, TLinkNode>
   {
      /// <summary>
      /// Child node model views in chain order; read through the TLinkNodeModelViewCollection
      /// property, which the handlers and checks below iterate.
      /// </summary>
      protected TLinkNodeModelViewCollection tLinkNodeModelViewCollection;
      
      internal TLink TLink
      {
         get
         {
            return (TLink)this.DomainObject;
         }
      }

      /// <summary>
      /// The nodes of the link, built on first read over its observable child nodes.
      /// </summary>
      public TLinkNodeModelViewCollection TLinkNodeModelViewCollection
      {
          get
          {
              if (this.tLinkNodeModelViewCollection == null)
              {
                  this.tLinkNodeModelViewCollection = new TLinkNodeModelViewCollection(this.TLink.ObservableChildTLinkNodes, this);
                  this.tLinkNodeModelViewCollection.CollectionChanged += TLinkNodeModelViewCollection_CollectionChanged;
              }
              return this.tLinkNodeModelViewCollection;
          }
      }
      
      /// <summary>
      /// Runs on every add or remove in the node collection. For a power-supply chain that gains a
      /// node, it expands the supply output in the link-assigned-items graph. For other chains it
      /// expands the parent branch node when the chain now holds exactly one node. In both cases it
      /// then refreshes all child positions, because an insert or remove shifts the indexes that
      /// decide first and last.
      /// </summary>
      protected void TLinkNodeModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         // Expanding only when a power supply tLink node is added. If there is any change in the graph due to addition/removal of TLinkNode,
         // TLinkNodeModelViewCollection change is triggerd which adds a child to the graph. Which intern reset the graph's zoom to 100%.
         if (this.TLink.ObjectType == ObjectType.PowerSupplyTLink && e.Action == NotifyCollectionChangedAction.Add)
         {
            var powerSupplyTLinkModelView = this as PowerSupplyTLinkModelView;
            // Writes the expand state only when the graph context exists and the output is not
            // already expanded there; a context with no stored entry counts as collapsed.
            if (TLinkNodeModelView.LinkAssignedItemsGraphViewUIContext != null
               && (!powerSupplyTLinkModelView.PowerSupplyOutputModelView.IsExpanded.ContainsContext(TLinkNodeModelView.LinkAssignedItemsGraphViewUIContext)
               || !powerSupplyTLinkModelView.PowerSupplyOutputModelView.IsExpanded[TLinkNodeModelView.LinkAssignedItemsGraphViewUIContext]))
            {
               powerSupplyTLinkModelView.PowerSupplyOutputModelView.IsExpanded[TLinkNodeModelView.LinkAssignedItemsGraphViewUIContext] = true;
            }
         }
         else if (this.TLinkNodeModelViewCollection.Count == 1)
         {  
            var parentTLinkNodeModelView = this.ParentModelView as TLinkNodeModelView;
            // Only a TTap parent is expanded; a chain whose parent is not a TLinkNodeModelView is
            // left alone.
            if (parentTLinkNodeModelView != null && parentTLinkNodeModelView.TLinkNodeType == TLinkNodeType.TTap)
            {
               parentTLinkNodeModelView.ExpandCurrentTLinkNode();
            }
         }

         RefreshChildDevices();
      }

      /// <summary>
      /// Recomputes the first/last flags of every node, since any insert or remove can move the
      /// chain's ends.
      /// </summary>
      protected void RefreshChildDevices()
      {
         foreach (var childNode in TLinkNodeModelViewCollection)
         {
            childNode.RefreshPosition();
         }
      }
      
      public void MoveTLinkNodeToDaisyChain(TLinkNodeModelView tlinkNodeToMove, TLinkModelView tlinkAtDestination, int moveIndex, bool isRearrangeDeviceAfterMove = true)
      {
         // The trailing true is passed only for daisy-chain moves; the TTap move below forwards
         // the same arguments without it.
         TLink.MoveTLinkNodeToDaisyChain(tlinkNodeToMove.TLinkNode, tlinkAtDestination.TLink, moveIndex, isRearrangeDeviceAfterMove, true);
      }
      
      public void MoveTLinkNodeToTTap(TLinkNodeModelView tlinkNodeToMove, TLinkModelView tlinkAtDestination, int moveIndex, bool isRearrangeDeviceAfterMove = true)
      {
         TLink.MoveTLinkNodeToTTap(tlinkNodeToMove.TLinkNode, tlinkAtDestination.TLink, moveIndex, isRearrangeDeviceAfterMove);
      }

      public void ManagePowerAssignmentForPowerSupply(TLinkNodeModelView tlinkNodeModelView)
      {
          this.TLink.ManagePowerAssignmentForPowerSupply(tlinkNodeModelView.TLinkNode);
      }

      /// <summary>
      /// A device node is unpowered when its model has no power-supply info, it draws more than
      /// zero from the link, and no supply output is assigned to it. Example: a keypad drawing 2
      /// units with no assigned output makes this true. Failing that, each TTap node is asked about
      /// its branch, and that check calls back into this method on the branch's first chain, so the
      /// search covers nested branches at any depth.
      /// </summary>
      internal bool IsAnyUnpoweredDeviceInTLink()
      {
         if (this.TLinkNodeModelViewCollection.Any(tlinkNode => tlinkNode.TLinkNodeType == TLinkNodeType.Device
                                                 && tlinkNode.DeviceModelView.ModelInfo.PowerSupplyInfo == null && tlinkNode.DeviceModelView.PowerDrawFromLink > 0
                                                 && tlinkNode.DeviceModelView.PowerSupplyOutputAssignedTo == null))
         {
            return true;
         }
         else if (this.TLinkNodeModelViewCollection.Any(tlinkNode => tlinkNode.TLinkNodeType == TLinkNodeType.TTap
                                                      && tlinkNode.IsAnyUnpoweredDeviceInTTap))
         {
            return true;
         }
         else
         {
            return false;
         }
      }

      /// <summary>
      /// Represents LinkAssignmentType for a specified TLink
      /// </summary>
      public static LinkAssignmentType LinkAssignmentType
      {
          // Reads a static member of the TLink type, so the value is shared by all chains rather
          // than held per instance.
          get
          {
              return TLink.LinkAssignmentType;
          }
      }

      /// <summary>
      /// Writes only when the value differs from the current shared value.
      /// </summary>
      public static void SetLinkAssignmentType( LinkAssignmentType value)
      {
          if (TLink.LinkAssignmentType != value)
              TLink.LinkAssignmentType = value;
      }

      /// <summary>
      /// Like SetLinkAssignmentType, writes the shared start index only when it changes.
      /// </summary>
      public static void SetLinkAssignmentStartIndex(short startIndex)
      {
          if (TLink.LinkAssignmentStartIndex != startIndex)
              TLink.LinkAssignmentStartIndex = startIndex;
      }

   }
}
