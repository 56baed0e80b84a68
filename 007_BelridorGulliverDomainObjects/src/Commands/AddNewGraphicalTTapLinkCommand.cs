/*
 * Splits an existing link at a device to form a T-tap, as a command whose target is a TLink. The
 * constructor looks for a connectable on the device whose link connection matches the link's type.
 * If none matches, it looks for a compatible link type instead, and finding one makes ExecuteDo
 * first replace the link with a new graphical-divide link in the device's area. Execution then
 * adds the device to the link, moves its TLink node to the T-tap at the given index, and chains
 * the device's other unconnected connectables after it in link order. The static
 * TLink.LinkAssignmentType is set to device-level manual assignment for these steps and restored
 * in a finally block.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.DomainObjects.Commands
{
	/// <summary>
	/// Defines a command object allowing for the spiting of an existing link to account for the addition of a TLink.
	/// </summary>
	public class AddNewGraphicalTTapLinkCommand : CommandBase
	{
		#region Private Data

		private IGraphicalDomainObject deviceToTTap;
		/// <summary>
		/// Position passed to MoveTLinkNodeToTTap when the device's TLink node is moved into the
		/// T-tap.
		/// </summary>
		private int moveIndex;
		/// <summary>
		/// The link being split. ExecuteDo reassigns it to the new link when a divide happens, so
		/// the later steps and the Link property see the replacement.
		/// </summary>
		private Link link;
		/// <summary>
		/// Null when the device already has a connectable with the link's own type. It is set only
		/// when the constructor found a compatible type instead, and a non-null value triggers the
		/// divide in ExecuteDo.
		/// </summary>
		private LinkType? destinationLinkType;

		#endregion
		#region Public Properties

		/// <summary>
		/// The Device to which the TLink is attached.
		/// </summary>
		public IGraphicalDomainObject DeviceToTTap
		{
			get
			{
				return deviceToTTap;
			}
		}

		/// <summary>
		/// The original Link which will be split.
		/// </summary>
		public Link Link
		{
			get
			{
				return link;
			}
		}

		/// <summary>
		/// The requested LinkType for the TLink.  The requested LinkType is taken 
		/// from the SplitLinkTypesAllowed list and is used to create a new link in the Project.
		/// </summary>
		public LinkType? DestinationLinkType
		{
			get
			{
				return destinationLinkType;
			}
		}

		#endregion
		#region Constructors

		/// <summary>
		/// The device's connectables are read here, so the destination link type reflects the
		/// device and link as they were when the command was built.
		/// </summary>
		public AddNewGraphicalTTapLinkCommand(Link link,  TLink targetTLink, IGraphicalDomainObject deviceToTTap, int moveIndex)
			: base(targetTLink)
		{
			this.deviceToTTap = deviceToTTap;
			this.moveIndex = moveIndex;

			this.link = link;

			var connectables = deviceToTTap.ConnectionInfo.GetConnectablesThatCanConnect();
			// A direct match on link type means no divide is needed and destinationLinkType stays
			// null.
			var matchingConnectableWithSameLinkType = connectables.FirstOrDefault(connectable => connectable.ConnectionTypes.Any(type=> type is LinkConnection && ((LinkConnection)type).LinkType == link.LinkInfo.LinkType));
			if(matchingConnectableWithSameLinkType == null)
			{
				foreach(var connectable in connectables)
				{
					foreach(var connectionType in connectable.ConnectionTypes)
					{
						if(connectionType is LinkConnection)
						{
							var linkConnection = (LinkConnection)connectionType;
							// GetCompatibleLinkType yields no value when the two types cannot work
							// together; only a value that is present is stored.
							var compatibleLinkType = linkConnection.LinkType.GetCompatibleLinkType(link.LinkInfo.LinkType);
							if(compatibleLinkType.HasValue && destinationLinkType == null)
							{
								destinationLinkType = (LinkType)compatibleLinkType;
								break;
							}
						}
					}
				}
			}
		}
		#endregion

		#region CommandBase Implementation

		/// <summary>
		/// Defines the actions that are taken when executing a command.
		/// </summary>
		protected override void ExecuteDo()
		{
			// With no device to tap, execution only runs post-validation on the target.
			if(deviceToTTap == null)
			{
				BusinessRuleManager.GetInstance().PostValidate(Target, false);
				return;
			}

			var tLink = (TLink)Target;

			#region Work around divide link if needed

			// Divide path: a link built from the GraphicalDivide link info is added to the
			// project's first domain and assigned to the device's area if it is not already
			// associated there. It then takes over the old link's assignments, and only after that
			// is the old link deleted.
			if(destinationLinkType != null)
			{
				Link newLink = null;
				try
				{
					//create new compatible link and reassign the device  
					var device = tLink.ObservableChildTLinkNodes[0].Device;
					newLink = Project.Fetch().GetDomains()[0].AddNewLink(
							ModelInfoController.GetController().GetLinkInfo(LinkType.GraphicalDivide));
					var area = (Area)device.GetAncestorObject(ObjectType.Area);
					if(newLink.AssociatedArea != area)
					{
						area.AssignLink(newLink);
					}
					newLink.MoveAssignmentsOnLinkInternal(link);

					//delete the original link
					link.Delete();
					//the new link is now in use
					link = newLink;

					//use new TLink
					tLink = TLinkNode.GetTLinkNodeOfDevice(device, null).BelridorParent as TLink;
					// The device now sits under a different TLink, so the target is replaced, and
					// the post-validation at the end runs on the new TLink.
					Target = tLink;
				}
				catch(PreValidationException)
				{
					// On a pre-validation failure the new link is deleted if it was created, and
					// the exception is rethrown, so the command leaves no extra link behind.
					if (newLink != null)
					{
						//if error occurs delete the new link
						newLink.Delete();
					}
					throw;
				}
			}
			#endregion

			IGraphicalDomainObject target = deviceToTTap;
			// Matching is repeated against the current link, which after a divide is the new link
			// with its own type. If no connectable matches, nothing is assigned and only
			// validation runs.
			var connectableDevice = target.ConnectionInfo.GetConnectablesThatCanConnect().FirstOrDefault(connectable=> connectable.ConnectionTypes.Any(type=> type is LinkConnection && ((LinkConnection)type).LinkType == link.LinkInfo.LinkType));
			// Saved so the finally block can restore the static assignment mode however the
			// assignment ends.
			var assignmentType = TLink.LinkAssignmentType;

			try
			{
				if(connectableDevice != null)
				{
					TLinkNode ttapDeviceTLinkNode = null;

					//We do not want to trigger the Enclosure to rearrange itself here, we make
					//that distinction based on whether the link type is different afterwards
					#region Set LinkAssignmentType

					TLink.LinkAssignmentType = LinkAssignmentType.DeviceLevelManualAssignment;

					#endregion

					#region Add Device to Link

					// For a link node whose enclosure must be assigned as a single unit, the whole
					// enclosure is assigned; otherwise only the node is assigned and the link
					// rearranged. The node to move is looked up only after that, because the
					// assignment is what produces it.
					if(connectableDevice is LinkNode)
					{
						//Very irritating circular dependency here.  We need to add the device then find out what TLinkNode that was created as a result of that 
						//to have something to pass to the TTap command below.  The TTap command adds a Straight Link as well

						#region New way
						var linkNode = (LinkNode)connectableDevice;
						// The enclosure is looked for two parent levels above the link node.
						var parentEnclosure = linkNode.BelridorParent.BelridorParent as Enclosure;
						if (parentEnclosure != null && parentEnclosure.ShouldBeAssignedAsSingleUnit())
						{
							this.Link.AssignEnclosure(parentEnclosure);
						}
						else
						{
							link.AssignLinkNodeAndReArrange(linkNode);
						}
						#endregion
						ttapDeviceTLinkNode = (((DomainDeviceBase)linkNode.ConnectableOwner).GetVisibleTLinkNodeForDevice());
					}
					else if(connectableDevice is DomainDeviceBase)
					{
						#region New way
						var psDevice = connectableDevice as DomainDeviceBase;
						var parentEnclosure = (psDevice.BelridorParent) as Enclosure;
						if (parentEnclosure != null && parentEnclosure.ShouldBeAssignedAsSingleUnit())
						{
							this.Link.AssignEnclosure(parentEnclosure);
						}
						else
						{
							link.AssignPowerSupplyDeviceAndReArrange(psDevice);
						}
						#endregion
						// For a device connectable, the node is found among the child nodes of the
						// link's TLink by device. It may be null, and then no move or chaining
						// happens.
						ttapDeviceTLinkNode = link.TLink.ObservableChildTLinkNodes.FirstOrDefault(linkNode=> linkNode.Device == connectableDevice);
					}
					#endregion

					//Move the device into place
					if(ttapDeviceTLinkNode != null)
					{
						tLink.MoveTLinkNodeToTTap(ttapDeviceTLinkNode, tLink, moveIndex);
						// The tapped device's remaining connectables that are still unconnected
						// and accept the link's type are chained after it.
						var connToUnconnectedSource = target.ConnectionInfo.GetConnectablesThatCanConnect()
							.Where(connectable => !connectable.ConnectedTo().Any() && connectable.ConnectionTypes
								.Any(type=>type is LinkConnection && ((LinkConnection)type).LinkType == link.LinkInfo.LinkType));
						// linkOrder starts at the tapped device's order, and each chained
						// connectable gets the next value; for example, order 3 gives 4, then 5.
						// If GetLinkOrder returns null, the increments keep it null.
						int? linkOrder = (ttapDeviceTLinkNode.GetAssociatedDevice()).GetLinkOrder();
						// The power-supply TLink is the target itself or its nearest ancestor of
						// that type. When one exists, connectables are connected to its output
						// instead of being assigned to the link.
						var psTLink = (tLink is PowerSupplyTLink) ? (PowerSupplyTLink)tLink : tLink.GetAncestorObject(ObjectType.PowerSupplyTLink) as PowerSupplyTLink;
						//Connect up the other guys too
						foreach(var c in connToUnconnectedSource)
						{
							//if V- Output does not have enough power to run this module, move the next one to T-Tap link
							if(psTLink != null)
							{
								var output = psTLink.PowerSupplyOutput;
								var connectableOwner = (DomainDeviceBase)c.ConnectableOwner;

								//calculate whether this switch can be assigned to this switch leg
								bool isRemainingPowerAvailable = output.IsRemainingPowerAvailableForDevice(connectableOwner);
								// Chaining stops at the first connectable that the output cannot
								// power, and later ones are left unconnected.
								if(isRemainingPowerAvailable)
								{
									output.Connect(ConnectionParametersFactory.GetConnectionParameters(output, c.ConnectableOwner as IConnectable
																										, ++linkOrder));
								}
								else
								{
									break;
								}
							}
							else
							{
								if(c.ConnectableOwner is EnclosureDevice)
								{
									var enclosure = ((EnclosureDevice)c.ConnectableOwner).BelridorParent as Enclosure;
									// Here linkOrder + 1 is passed without advancing linkOrder, so
									// consecutive DIN-rail panel nodes receive the same order
									// value, while the other branches advance it.
									if(enclosure != null && enclosure.IsLVDinRailPanel)
									{
										Link.AssignLinkNodeAndReArrange(((LinkNode)c), linkOrder + 1);
									}
									else
									{
										Link.AssignLinkNodeAndReArrange(((LinkNode)c), ++linkOrder);
									}
								}
								else
								{
									Link.AssignLinkNodeAndReArrange(((LinkNode)c), ++linkOrder);
								}
							}
						}
					}
				}
			}
			finally
			{
				// Restores the saved mode even when an assignment throws.
				TLink.LinkAssignmentType = assignmentType;
			}
			BusinessRuleManager.GetInstance().PostValidate(Target, false);
		}
		/// <summary>
		/// Defines the actions that are taken when undoing a command.
		/// </summary>
		protected override void UndoDo()
		{
		}
		/// <summary>
		/// Method to get the name of the command.
		/// </summary>
		/// <returns>The name of this command as a string.</returns>
		protected override string GetName()
		{
			return nameof(AddNewGraphicalTTapLinkCommand);
		}

		/// <summary>
		/// Gets the parameters of the command.
		/// </summary>
		public override object[] CommandParameters
		{
			get
			{
				// Only the target, device and index are listed; the link passed to the constructor
				// is not.
				return new object[] { this.Target, deviceToTTap, moveIndex };
			}
		}
		#endregion
	}
}
