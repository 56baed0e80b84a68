/*
 * Describes one assignment that ties a link node on a contained model to a numbered link of its
 * container model, at an address on that link. InitializeFromDatabase resolves both ends eagerly.
 * It first searches the container's ContainedModelInfoList for the contained model at the row's
 * position, then searches that model's link nodes by number. It then picks the container link that
 * matches both the link type and the link number. Only the container model itself is loaded
 * lazily. A lookup that finds no match leaves its field null.
 */
using System.Data.Common;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Contains Model Info Link Node Contained Link Assignment
    /// </summary>
    public class ContainedModelInfoLinkNodeContainedLinkAssignmentInfo : ModelInfoObjectBase
    {
        #region Member Variables
        /// <summary>
        /// Stored as 0 when the column is null, so a 0 address and a missing address cannot be told
        /// apart.
        /// </summary>
        private uint addressOnLink;
        private ContainedModelLinkInfo containedModelLinkInfo;
        /// <summary>
        /// Holds the ContainerModelLinkNumber column, which is used together with LinkTypeID to
        /// pick the container link.
        /// </summary>
        private uint containedModelLinkInfoNumber;
        private ModelInfo containerModelInfo = null;
        private uint containerModelInfoId;
        private ModelInfo heldModelInfo = null;
        private LinkNodeInfo heldModelLinkNodeInfo = null;
        /// <summary>
        /// The position of the contained model within the container, read from
        /// ContainedModelPosition.
        /// </summary>
        private uint position;
        /// <summary>
        /// Private, so instances come only from CreateNew.
        /// </summary>
        private ContainedModelInfoLinkNodeContainedLinkAssignmentInfo()
            : base(ModelInfoObjectType.ContainedModelInfoLinkNodeContainedLinkAssignmentInfo)
        {
        }
        #endregion
        #region Public Properties

        public uint AddressOnLink
        {
            get { return addressOnLink; }
        }
        public ContainedModelLinkInfo ContainedModelLinkInfo
        {
            get { return containedModelLinkInfo; }
        }
        public uint ContainedModelLinkInfoNumber
        {
            get { return containedModelLinkInfoNumber; }
        }
        /// <summary>
        /// Resolved lazily, and InitializeFromDatabase reads it, so the controller must already be
        /// able to supply the container model while rows are being read.
        /// </summary>
        public ModelInfo ContainerModelInfo
        {
            get
            {
                if (containerModelInfo == null)
                {
                    containerModelInfo = ModelInfoController.GetController().GetModelInfo(containerModelInfoId);
                }
                return containerModelInfo;
            }
        }

        public ModelInfo HeldModelInfo
        {
            get
            {
                // Null when no contained model at this position was found during initialization.
                return heldModelInfo;
            }
        }
        /// <summary>
        /// Null when the held model has no link node with the row's ContainedModelLinkInfoNumber.
        /// </summary>
        public LinkNodeInfo HeldModelLinkNodeInfo
        {
            get
            {
                return heldModelLinkNodeInfo;
            }
        }
        public uint Position
        {
            get { return position; }
        }

        #endregion

        #region Internal Methods

        internal static ContainedModelInfoLinkNodeContainedLinkAssignmentInfo CreateNew(IBelridorDataReader reader)
        {
            ContainedModelInfoLinkNodeContainedLinkAssignmentInfo containedModelLinkInfo = new ContainedModelInfoLinkNodeContainedLinkAssignmentInfo();

            containedModelLinkInfo.InitializeFromDatabase(reader);

            return containedModelLinkInfo;
        }

        #endregion

        #region Protected Methods

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Read first, because the ContainerModelInfo getter below needs the container id.
            containerModelInfoId = reader.GetNotNullUInt32("ModelInfoID_ContainerModel");
            position = reader.GetNotNullUInt32("ContainedModelPosition");
            // Only the first contained model whose position matches is used. The outer break runs
            // even if no link node on it matched.
            foreach (ContainedModelInfo containedModelInfo in ContainerModelInfo.ContainedModelInfoList)
            {
                if (containedModelInfo.Position != position)
                    continue;
                heldModelInfo = containedModelInfo.HeldModelInfo;
                // This column is read only when a contained model at the position exists.
                uint linkNodeId = reader.GetNotNullUInt32("ContainedModelLinkInfoNumber");
                foreach (LinkNodeInfo linkNodeInfo in heldModelInfo.LinkNodeInfoList)
                {
                    if (linkNodeInfo.LinkNodeInfoNumber != linkNodeId)
                        continue;
                    heldModelLinkNodeInfo = linkNodeInfo;
                    break;
                }
                break;
            }
            LinkType linkType = (LinkType)reader.GetNotNullUInt32("LinkTypeID");
            containedModelLinkInfoNumber = reader.GetNotNullUInt32("ContainerModelLinkNumber");
            // Both the type and the number must match. For example, two container links both
            // numbered 1 but of different types are kept apart by the type check.
            foreach (ContainedModelLinkInfo containedModelLinkInfo1 in ContainerModelInfo.ContainedModelLinkInfoList)
            {
                if (containedModelLinkInfo1.LinkInfo.LinkType != linkType || containedModelLinkInfo1.LinkNumber != containedModelLinkInfoNumber)
                    continue;
                containedModelLinkInfo = containedModelLinkInfo1;
                break;
            }
            // Converts a null address to 0.
            uint? nullable = reader.GetUInt32("AddressOnLink");
            if (nullable.HasValue)
            {
                addressOnLink = nullable.Value;
            }
            else
            {
                addressOnLink = 0U;
            }
        }

        #endregion
    }
}
