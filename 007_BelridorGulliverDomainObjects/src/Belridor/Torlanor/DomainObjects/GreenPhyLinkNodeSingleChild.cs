/*
 * Holds the single GreenPhy link node of a LinearSmartLamp. The constructor loads it at once.
 * Fetch reads the lamp's nodes from the database through the shared cache while the owner's
 * list-changed events are silenced. SetNew and ReplaceNew create a fresh node named DefaultName
 * for the lamp.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class GreenPhyLinkNodeSingleChild : DomainObjectSingleChildBase<GreenPhyLinkNode, LinearSmartLamp>
    {
        #region Constructors

        public GreenPhyLinkNodeSingleChild(LinearSmartLamp parent, string defaultName) : base(parent, defaultName)
        {
            Fetch();
        }

        #endregion

        #region Public Methods

        public override void Fetch()
        {
            bool suppressListChangedEventOld = Owner.SuppressListChangedEvent;
            Owner.SuppressListChangedEvent = true;

            // A lamp that is not yet saved has no rows to read, so Fetch only sets and restores
            // the suppression flag for it.
            if (!Owner.IsNew)
            {
                using (var provider = DataAccessManager.NewProjectProvider("sel_GreenPhyLinkNodesInDevice"))
                {
                    provider.Add("@InpParentID", Owner.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        GreenPhyLinkNode childItem = GreenPhyLinkNode.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Set(childItem);
                    }
                }
            }
            Owner.SuppressListChangedEvent = suppressListChangedEventOld;
        }

        public GreenPhyLinkNode SetNew(LinkNodeInfo linkNodeInfo)
        {
            // Create throws ArgumentException when the default link type of the link node info is
            // not GreenPhy, before the slot is touched.
            GreenPhyLinkNode newGreenPhyLinkNode = GreenPhyLinkNode.Create(DefaultName, linkNodeInfo, Owner);
            Set(newGreenPhyLinkNode);
            return newGreenPhyLinkNode;
        }
        public GreenPhyLinkNode ReplaceNew(LinkNodeInfo linkNodeInfo)
        {
            GreenPhyLinkNode newGreenPhyLinkNode = GreenPhyLinkNode.Create(DefaultName, linkNodeInfo, Owner);
            Replace(newGreenPhyLinkNode);
            return newGreenPhyLinkNode;
        }
        #endregion
    }
}
