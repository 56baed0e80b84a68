/*
 * Describes one numbered link of a given type inside a container model. It may have an owner: the
 * link node on a contained model identified by a position and a link-node number.
 * InitializeFromDatabase only stores ids read from the row. The container model, the LinkInfo and
 * the owner node are resolved lazily and cached once they are non-null. The owner lookup walks the
 * assignment lists of every contained model and matches on the assignment's position and node
 * number.
 */
using System.Data.Common;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Contains Model Info Link
    /// </summary>
    public class ContainedModelLinkInfo : ModelInfoObjectBase
    {
        #region Member Variables
        private ModelInfo containerModelInfo;
        private uint containerModelInfoId;
        private LinkInfo linkInfo;
        private LinkType linkInfoType;
        private uint linkNumber;
        /// <summary>
        /// Null means the link has no owning node; both this and linkOwnerPosition must have values
        /// for an owner to be looked up.
        /// </summary>
        private uint? linkOwnerLinkNodeInfoNumber;
        /// <summary>
        /// The position of the contained model whose link node owns this link.
        /// </summary>
        private uint? linkOwnerPosition;
        private LinkNodeInfo ownerLinkNodeInfo;

        /// <summary>
        /// Private, so instances come only from CreateNew.
        /// </summary>
        private ContainedModelLinkInfo()
            : base(ModelInfoObjectType.ContainedModelLinkInfo)
        {
        }

        #endregion
        #region Public Properties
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
        public LinkInfo LinkInfo
        {
            get
            {
                if (linkInfo == null)
                {
                    // Looked up by link type alone, so all links of one type share whatever
                    // LinkInfo the controller returns.
                    linkInfo = ModelInfoController.GetController().GetLinkInfo(linkInfoType);
                }
                return linkInfo;
            }
        }
        public uint LinkNumber
        {
            get { return linkNumber; }
        }

        public uint? LinkOwnerLinkNodeInfoNumber
        {
            get { return linkOwnerLinkNodeInfoNumber; }
        }

        public uint? LinkOwnerPosition
        {
            get { return linkOwnerPosition; }
        }

        public LinkNodeInfo OwnerLinkNodeInfo
        {
            get
            {
                // While the field is null, the search below runs again on each read. This happens
                // when either owner value is missing or when no assignment matched.
                if (ownerLinkNodeInfo == null)
                {
                    if (!linkOwnerPosition.HasValue || !linkOwnerLinkNodeInfoNumber.HasValue)
                    {
                        ownerLinkNodeInfo = null;
                    }
                    else
                    {
                        foreach (ContainedModelInfo containedModelInfo in ContainerModelInfo.ContainedModelInfoList)
                        {
                            // Example: owner position 2 and node number 3 pick the first
                            // assignment, in container order, whose Position is 2 and whose held
                            // link node number is 3.
                            foreach (ContainedModelInfoLinkNodeContainedLinkAssignmentInfo assignmentInfo in containedModelInfo.ContainedModelInfoLinkNodeContainedLinkAssignmentList)
                            {
                                // GetValueOrDefault is reached only after both HasValue checks
                                // have passed, so it returns the stored values.
                                if (assignmentInfo.Position == linkOwnerPosition.GetValueOrDefault() && assignmentInfo.HeldModelLinkNodeInfo != null && assignmentInfo.HeldModelLinkNodeInfo.LinkNodeInfoNumber == linkOwnerLinkNodeInfoNumber.GetValueOrDefault())
                                {
                                    ownerLinkNodeInfo = assignmentInfo.HeldModelLinkNodeInfo;
                                    break;
                                }
                            }
                            // The inner break only leaves the assignment loop; this check stops
                            // the search over contained models as well.
                            if (ownerLinkNodeInfo != null)
                            {
                                break;
                            }
                        }
                    }
                }
                return ownerLinkNodeInfo;
            }
        }
        #endregion
        #region Internal Methods

        internal static ContainedModelLinkInfo CreateNew(IBelridorDataReader reader)
        {
            ContainedModelLinkInfo containedModelLinkInfo = new ContainedModelLinkInfo();

            containedModelLinkInfo.InitializeFromDatabase(reader);

            return containedModelLinkInfo;
        }

        #endregion

        #region Protected Methods

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            containerModelInfoId = reader.GetNotNullUInt32("ModelInfoID_ContainerModel");
            // LinkTypeID is read as a signed int and cast to LinkType.
            linkInfoType = (LinkType)reader.GetNotNullInt32("LinkTypeID");
            linkNumber = reader.GetNotNullUInt32("LinkNumber");
            // Both owner columns are nullable and are kept as null when absent.
            linkOwnerPosition = reader.GetUInt32("LinkOwnerPosition");
            linkOwnerLinkNodeInfoNumber = reader.GetUInt32("LinkOwnerLinkNodeInfoNumber");
        }
        #endregion
    }
}
