/*
 * Models a wireless link node that keeps network and activation data (MAC and IPv6 address, joiner
 * ID and credentials, claim time and claimer) on top of the base link-node state. Nodes are built
 * either through the Create overloads, which reject non-Pegasus link types and generate a new
 * Guid, or through CreateFromReader, which loads every column and marks the object unchanged.
 * Property changes go through SetPropertyInternal, which prevalidates against the registered
 * business rules and raises change and dirty notification only when a value differs. When the
 * parent is a SmartLamp, link assignment and graphical-object lookups go to the lamp instead of
 * the base behaviour.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
	[BelridorLogging]
	public partial class PegasusLinkNode : LinkNode, IGloballyUniquelyIdentifiable, IInstanceDataProvider<PegasusLinkNodeInstanceData>
	{
		/// <summary>
		/// This class's own logger; LinkNode's is private to it.
		/// </summary>
		private static ILogger<PegasusLinkNode> Log => BelridorLogging<PegasusLinkNode>.Log;

		/// <summary>
		/// The object type a Pegasus link node is created with; its data object reports it.
		/// </summary>
		internal const ObjectType TypeID = ObjectType.PegasusLinkNode;

		#region Member Variables

		private string iPv6Address;
        private string macAddress = string.Empty;
        private ulong joinerId;
        private string joinerCredentials = string.Empty;
        /// <summary>
        /// The epoch value acts as the "not claimed" marker; ClearActivationData and
        /// WriteNullProperties write the same value.
        /// </summary>
        private DateTime claimedTime = new DateTime(1970, 1, 1);
        private Guid claimerGUID;
        private Guid guid;

		#endregion

		#region Construction and initialization

		/// <summary>
		/// Registers the business rules for this type once, keyed by the node type alone or by the
		/// command type (link assignment, rearrangement) together with the node type, so later
		/// validations of those commands and of AddressOnLink consult them.
		/// </summary>
		static PegasusLinkNode()
        {
            IsAddressFreeOnLinkRule.Create(typeof(PegasusLinkNode), "AddressOnLink", I18NStrings.LinkNode_AddressOnLink_Assignment_Invalid_Invalid_Reason_Message);
			LinkNodeIsCompatibleWithLinkRule.Create(typeof(Commands.AssignToLinkCommand), typeof(PegasusLinkNode), I18NStrings.LinkNode_CompatibleWithLink_Invalid_Invalid_Reason_Message);
			IsAddressFreeOnLinkRule.Create(typeof(Commands.AssignToLinkCommand), typeof(PegasusLinkNode), I18NStrings.LinkNode_AddressOnLink_Assignment_Invalid_Invalid_Reason_Message);
			MaxAssignedZoneCountOnLink.Create(typeof(PegasusLinkNode), typeof(Commands.AssignToLinkCommand), I18NStrings.LinkNode_MaxZoneCountOnLink_Invalid_Invalid_Reason_Message);
			SingleRoomLinkRestrictionsRule.Create(typeof(Commands.AssignToLinkCommand), typeof(PegasusLinkNode), I18NStrings.SingleRoomRestrictionsOnLinkWithSingleRoomOnly_Invalid_Reason_Message);
			MaxSensorLinkAssociationsOnLink.Create(typeof(Commands.AssignToLinkCommand), typeof(PegasusLinkNode), I18NStrings.SensorLinkAssociationSingly_LinkAlreadyHasLinkAssociations_Invalid_Invalid_Reason_Message);
            MaxSensorLinkAssociationsOnLink.Create(typeof(Commands.AssignAndReArrangeDevicesOnLink), typeof(PegasusLinkNode), I18NStrings.SensorLinkAssociationSingly_LinkAlreadyHasLinkAssociations_Invalid_Invalid_Reason_Message);
		}

		/// <summary>
		/// Used only by CreateFromReader; the Guid is not generated here because
		/// InitializeFromDatabase loads the stored one.
		/// </summary>
		private PegasusLinkNode()
		{
			ObjectType = TypeID;
		}

		private PegasusLinkNode(string name, LinkNodeInfo linkNodeInfo, ProjectDomainObjectBase belridorParent)
			: base(name, TypeID, linkNodeInfo, belridorParent)
		{
		    // Only newly created nodes get a fresh Guid, and the Guid never changes afterwards
		    // because it has no setter.
		    guid = GuidGenerator.NewGuid();
		}
        #endregion

        #region Guid

        public Guid Guid { get { return guid; } }

        #endregion

		#region Properties

        public string MACAddress
		{
			get { return macAddress; }
		}

		public string IPv6Address
		{
			get { return iPv6Address; }
			// Unlike the other setters, this one does not go through SetPropertyInternal, so there
			// is no prevalidation and the object is marked dirty even when the same value is
			// assigned again.
			set
			{
				iPv6Address = value;
				RaisePropertyChangeAndMarkDirty("IPv6Address");
			}
		}

        private ulong JoinerId
        {
            get
            {
                return joinerId;
            }
            // Routing through SetPropertyInternal means business-rule prevalidation and dirty
            // marking apply even to this private property.
            set
            {
                if (joinerId != value)
                {
                    SetPropertyInternal("JoinerId", value);
                }
            }
        }

        private string JoinerCredentials
        {
            get
            {
                return joinerCredentials;
            }
            set
            {
                if (joinerCredentials != value)
                {
                    SetPropertyInternal("JoinerCredentials", value);
                }
            }
        }

        public DateTime ClaimedTime
        {
            get
            {
                return claimedTime;
            }

            // No equality check here; SetPropertyInternal already skips the notification when the
            // time is unchanged.
            private set
            {
                SetPropertyInternal("ClaimedTime", value);
            }
        }


        public Guid ClaimerGUID
        {
            get
            {
                return claimerGUID;
            }
            set
            {
                SetPropertyInternal("ClaimerGUID", value);
            }
        }
		#endregion

		#region LinkNode Class

		/// <summary>
		/// Both overloads throw ArgumentException when the info's default link type is not a
		/// Pegasus type, so a node of this class is never built for another link type.
		/// </summary>
		internal static PegasusLinkNode Create(string name, LinkNodeInfo linkNodeInfo, ProjectDomainObjectBase belridorParent)
		{
			if (!linkNodeInfo.DefaultLinkInfo.LinkType.IsPegasus())
			{
				throw new ArgumentException("Pegasus LinkNode can't be created for " + linkNodeInfo.DefaultLinkInfo.LinkType.ToString());
			}
			return new PegasusLinkNode(name, linkNodeInfo, belridorParent);
		}

		internal static PegasusLinkNode Create(string name, LinkNodeInfo linkNodeInfo, SmartLamp belridorParent)
		{
			if (!linkNodeInfo.DefaultLinkInfo.LinkType.IsPegasus())
			{
				throw new ArgumentException("Pegasus LinkNode can't be created for " + linkNodeInfo.DefaultLinkInfo.LinkType.ToString());
			}
			return new PegasusLinkNode(name, linkNodeInfo, belridorParent);
		}

		#endregion

		#region Create From Reader

		internal static PegasusLinkNode CreateFromReader(IBelridorDataReader reader)
		{
			var linkNode = new PegasusLinkNode();
			linkNode.InitializeFromDatabase(reader);
			return linkNode;
		}

		/// <summary>
		/// The caller's SuppressEvent setting is saved and restored, so loading raises no change
		/// events and leaves the flag as it found it.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			bool suppressEvent = SuppressEvent;
			SuppressEvent = true;
			macAddress = reader.GetString("MACAddress");
			iPv6Address = reader.GetString("IPv6Address");
			// A null column keeps the field at its default of 0 instead of overwriting it.
			var joinerId = reader.GetUInt64("JoinerId");
			if(joinerId != null)
			{
				this.joinerId = joinerId.Value;
			}
			joinerCredentials = reader.GetString("JoinerCredentials");
            guid = reader.GetGuid("Guid");
            claimerGUID = reader.GetNullableGuid("ClaimerGUID", true).Value;
            claimedTime = reader.GetNotNullDateTime("ClaimedTime");
			// MarkOld comes after all fields are set so the freshly loaded node is not seen as
			// dirty.
			MarkOld();
			base.InitializeFromDatabase(reader);
			SuppressEvent = suppressEvent;
		}

		#endregion

		/// <summary>
		/// The base columns are always written; this type's own seven columns are written only
		/// while the node is not deleted.
		/// </summary>
		internal override void WriteProperties(IWriter writer)
		{
			base.WriteProperties(writer);
			if(!IsDeleted)
			{
				writer.Write("MACAddress", macAddress);
				writer.Write("IPv6Address", iPv6Address);
				writer.Write("JoinerId", joinerId);
				writer.Write("JoinerCredentials", joinerCredentials);
                writer.Write("Guid", guid);
                writer.Write("ClaimerGUID", claimerGUID);
                writer.Write("ClaimedTime", claimedTime);
			}
	}

		/// <summary>
		/// Writes the same seven columns with the default values the fields start with, including
		/// the epoch claim time.
		/// </summary>
		internal static void WriteNullProperties(IWriter writer)
		{
			writer.Write("MACAddress", String.Empty);
			writer.Write("IPv6Address", String.Empty);
			writer.Write("JoinerId", 0ul);
			writer.Write("JoinerCredentials", string.Empty);
            writer.Write("Guid", Guid.Empty);
            writer.Write("ClaimerGUID", Guid.Empty);
            writer.Write("ClaimedTime", new DateTime(1970, 1, 1));
        }

        #region Channel Info Related

        /// <summary>
        /// Clears the subnet address and system RF channel, then takes the channel from the first
        /// item of the default provider's next channel info; the cast throws if the link is not a
        /// PegasusLink.
        /// </summary>
        protected override void AssignDefaultChannelInfoForLink(Link link)
        {
            var pegasusLink = (PegasusLink) link;
            pegasusLink.SubnetAddress = null;
            pegasusLink.SystemRFChannel = null;
            var channelProvider = CcxDefaultChannelProvider.GetProvider();
            pegasusLink.Channel = (byte) channelProvider.GetNextChannelInfo().Item1.Channel;
        }

        #endregion
		
		#region IPropertyReader Members

		/// <summary>
		/// Returns the value held before the call; for unknown property names both the old value
		/// and the assignment come from the base class. The casts throw InvalidCastException when
		/// the value has the wrong type.
		/// </summary>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
			object oldValue;
			switch(propertyName)
			{
				case "MACAddress":
					oldValue = macAddress;
					if(macAddress != (string) propertyValue)
					{
						macAddress = (string) propertyValue;
						RaisePropertyChangeAndMarkDirty(propertyName);
					}
					break;
				case "JoinerId":
					oldValue = joinerId;
					if (joinerId != (ulong) propertyValue)
					{
						joinerId = (ulong) propertyValue;
						RaisePropertyChangeAndMarkDirty(propertyName);
					}
					break;
				case "JoinerCredentials":
					oldValue = joinerCredentials;
					if(joinerCredentials != (string) propertyValue)
					{
						joinerCredentials = (string) propertyValue;
						RaisePropertyChangeAndMarkDirty(propertyName);
					}
					break;
                case "ClaimerGUID":
                    {
                        oldValue = claimerGUID;
                        Guid newGUID = (Guid) propertyValue;
                        if (claimerGUID != newGUID)
                        {
                            claimerGUID = newGUID;
                            RaisePropertyChangeAndMarkDirty(propertyName);
                        }
                    }
                    break;
                case "ClaimedTime":
                    {
                        oldValue = claimedTime;
                        DateTime newTime = (DateTime) propertyValue;
                        if (claimedTime != newTime)
                        {
                            claimedTime = newTime;
                            RaisePropertyChangeAndMarkDirty(propertyName);
                        }
                    }
                    break;
				default:
					oldValue = base.SetPropertyInternal(propertyName, propertyValue);
					break;
			}
			return oldValue;
		}

		#endregion

        #region ParentRelationship

        /// <summary>
        /// For a SmartLamp parent, collects every graphical object whose cross-floor note may
        /// change: siblings on the old link, the lamp's own default object when the assignment
        /// really changes, and the new link owner's object. Change notification is raised only when
        /// the link reference differs. The color association is refreshed on the new link, or on
        /// the old one when unassigning, and unassigning also revalidates the old link's time-clock
        /// and occupancy settings. Any other parent falls back to the base behaviour.
        /// </summary>
        protected override void SetAssignedLink(Link newLink)
        {
            var smartLamp = BelridorParent as SmartLamp;
            if (smartLamp != null)
            {
                var affectedSiblings = new List<GraphicalDomainObjectBase>();
                var currentLink = LazyLoadedLinkAssignedTo;

                if (currentLink != null)
                {
                    affectedSiblings.AddRange(currentLink.GetAffectedSiblingGraphicalObjects(smartLamp));
                }

                if(!ReferenceEquals(LazyLoadedLinkAssignedTo, newLink))
                {
                    LazyLoadedLinkAssignedTo = newLink;
                    RaisePropertyChangeAndMarkDirty("LinkAssignedTo");

                    if(!IsDeleted && smartLamp.DefaultAssignedGraphicalObject != null)
                    {
                        affectedSiblings.Add(smartLamp.DefaultAssignedGraphicalObject);
                    }
                }

                (newLink ?? currentLink)?.UpdateGraphicalLinkColorAssociation(smartLamp,true);

                if (newLink != null)
                {
                    var sibling = newLink.ConnectionOwner.GetAssignedGraphicalObject();
                    if (sibling != null)
                    {
                        affectedSiblings.Add(sibling);
                    }
                }
                else
                {
                    currentLink?.ValidateTimeClockAndOccVacSettingsForQuantumOrStandaloneQS(this, false);
                }

                DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(affectedSiblings);
            }
            else
            {
                base.SetAssignedLink(newLink);
            }
        }
        
        /// <summary>
        /// Yields zero or one link, since this node is assigned to at most one.
        /// </summary>
        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            var linksAssignedTo = new List<Link>();
            if (LinkAssignedTo != null)
            {
                linksAssignedTo.Add(LinkAssignedTo);
            }
            return linksAssignedTo;
        }

        #endregion

        #region LinkNode Virtual Methods

        internal override byte GetAddressOnLinkForProcessor()
        {
            //NOTE: if AddressOnLink is not assigned, this method as used for processor is expected to return 0
            return AddressOnLink.HasValue ? (byte) AddressOnLink.Value : (byte) 0;
        }

        /// <summary>
        /// Keeps null for an unassigned address so the database row stores no address instead of 0.
        /// </summary>
        protected override byte? GetAddressOnLinkForDatabase()
        {
            return AddressOnLink.HasValue ? (byte?)AddressOnLink.Value : null;
        }
        #endregion

        #region Activation Related Methods

        /// <summary>
        /// The log call comes before ClaimedTime is reset so it records the previous claim time.
        /// MAC address and Guid are left untouched.
        /// </summary>
        public void ClearActivationData()
        {
            JoinerCredentials = String.Empty;
            JoinerId = 0;
            IPv6Address = String.Empty;
            Log.LogInformation("Activation data for pegasus link node with id {LinkNodeId} cleared at {ClearedTime}. Previous time was {ClaimedTime}", Id, DateTime.Now.ToUniversalTime(), claimedTime);
            ClaimedTime = new DateTime(1970, 1, 1);
            ClaimerGUID = Guid.Empty;
        }
        #endregion

        public override IEnumerable<GraphicalDomainObjectBase> GetAssignedGraphicalObjects()
        {
            IEnumerable<GraphicalDomainObjectBase> graphicalObjects = new List<GraphicalDomainObjectBase>();
            // A SmartLamp parent owns the graphical objects, so the lamp's collection is returned
            // instead of the node's own.
            if (BelridorParent.ObjectType == SmartLamp.TypeID)
            {
                graphicalObjects = ((SmartLamp)BelridorParent).AssignedGraphicalObjectReadOnlyCollection;
            }
            else
            {
                graphicalObjects = base.GetAssignedGraphicalObjects();
            }
            return graphicalObjects;
        }

        public override GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            GraphicalDomainObjectBase graphicalObject = null;
            if (BelridorParent.ObjectType == SmartLamp.TypeID)
            {
                graphicalObject = ((SmartLamp)BelridorParent).DefaultAssignedGraphicalObject;
            }
            else
            {
                graphicalObject = base.GetAssignedGraphicalObject();
            }
            return graphicalObject;
        }

        internal override void CloneAssociations()
        {
        }

        /// <summary>
        /// The Guid is not part of the snapshot, so UpdateLinkNodeData never changes it.
        /// </summary>
        internal override LinkNodeData GetLinkNodeData()
        {
            return new PegasusLinkNodeData(AddressOnLink, LinkAssignedTo, GetParentSerialNumberState(), SortOrder, MACAddress, IPv6Address, JoinerId, JoinerCredentials, ClaimedTime, ClaimerGUID);
        }

        /// <summary>
        /// Restores a snapshot from GetLinkNodeData after the base fields; each value goes through
        /// the normal property path, so only fields that differ raise change and dirty
        /// notification. A snapshot of another type updates only the base fields.
        /// </summary>
        internal override void UpdateLinkNodeData(LinkNodeData linkNodeData)
        {
            base.UpdateLinkNodeData(linkNodeData);
            var pegasusLinkNodeData = linkNodeData as PegasusLinkNodeData;
            if (pegasusLinkNodeData != null)
            {
                SetPropertyInternal("MACAddress", pegasusLinkNodeData.MACAddress);
                IPv6Address = pegasusLinkNodeData.IPv6Address;
                ClaimerGUID = pegasusLinkNodeData.ClaimerGUID;
                JoinerId = pegasusLinkNodeData.JoinerId;
                JoinerCredentials = pegasusLinkNodeData.JoinerCredentials;
                SetPropertyInternal("ClaimedTime", pegasusLinkNodeData.ClaimedTime);
            }
        }

        /// <summary>
        /// Rebuilds the time from its parts, dropping sub-second precision and leaving the
        /// DateTimeKind as Unspecified.
        /// </summary>
        internal void UpdateClaimedTime(DateTime newClaimedTime)
        {
            ClaimedTime = new DateTime(newClaimedTime.Year, newClaimedTime.Month, newClaimedTime.Day,
                newClaimedTime.Hour, newClaimedTime.Minute, newClaimedTime.Second);
        }

        /// <summary>
        /// Clears activation data first, then, when a time is given, stamps ClaimedTime with it
        /// instead of leaving the epoch marker.
        /// </summary>
        internal void Deactivate(DateTime? timeOfDeactivation)
        {
            ClearActivationData();
            if (timeOfDeactivation.HasValue)
            {
                UpdateClaimedTime(timeOfDeactivation.Value);
            }
        }
		
        /// <summary>
        /// Copies the base instance fields plus IPv6Address; the joiner, claim and MAC values are
        /// not part of the instance data.
        /// </summary>
        public PegasusLinkNodeInstanceData GetInstanceData()
        {
            LinkNodeInstanceData linkNodeInstanceData = base.GetInstanceData();
            PegasusLinkNodeInstanceData pegasusLinkNodeInstanceData = new PegasusLinkNodeInstanceData();

            pegasusLinkNodeInstanceData.Id = linkNodeInstanceData.Id;
            pegasusLinkNodeInstanceData.XId = linkNodeInstanceData.XId;
            pegasusLinkNodeInstanceData.ObjectType = linkNodeInstanceData.ObjectType;
            pegasusLinkNodeInstanceData.Name = linkNodeInstanceData.Name;
            pegasusLinkNodeInstanceData.AddressOnLink = linkNodeInstanceData.AddressOnLink;
            pegasusLinkNodeInstanceData.IsBallastAddressed = linkNodeInstanceData.IsBallastAddressed;
            pegasusLinkNodeInstanceData.IPv6Address = IPv6Address;

            return pegasusLinkNodeInstanceData;
        }


        public void SetInstanceData(PegasusLinkNodeInstanceData instanceData)
        {
            base.SetInstanceData(instanceData);
            IPv6Address = instanceData.IPv6Address;
        }
    }
}
