/*
 * Creates a new link in a domain and assigns a set of devices to it, as a command. ExecuteDo acts
 * only when the target's object type is Domain. It then passes the devices and the reordering flag
 * to the domain's AddNewMyRoomPrimeLinkAndAssignDevicesInternal and exposes the returned link
 * through NewMyRoomPrimeLink. For any other target nothing happens and the property stays null.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	/// <summary>
	/// Defines a command for creating a new Link and assign devices to that link
	/// </summary>
	public class AddNewMyRoomPrimeLinkAndAssignDevicesCommand : CommandBase
	{
		#region Data members
		/// <summary>
		/// Null when the one-argument constructor is used, and then passed on as null.
		/// </summary>
		private IEnumerable<DomainDeviceBase> devicesToAssignOnLink;
		private Area associatedArea;
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the device which is to be assigned on Link.
		/// </summary>
		public IEnumerable<DomainDeviceBase> DevicesToAssignOnLink
		{
			get { return devicesToAssignOnLink; }	
		}

		/// <summary>
		/// Gets the area in which link is to be created.
		/// </summary>
		public Area AssociatedArea
		{
			get { return associatedArea; }
		}

		/// <summary>
		/// Gets or sets SkipReordering.
		/// </summary>
		public bool SkipReordering { get; private set; }

		/// <summary>
		/// Gets the generated MyRoomPrimeLink.
		/// If MyRoomPrimeLink is not genarated or application is unable to generate it,
		/// then get returns null.
		/// </summary>
		public Link NewMyRoomPrimeLink { get; private set;} 


		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="AddNewMyRoomPrimeLinkAndAssignDevicesCommand"/> class.
		/// </summary>
		/// <param name="parent">The parent.</param>
		public AddNewMyRoomPrimeLinkAndAssignDevicesCommand(ProjectDomainObjectBase parent) : base(parent)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AddNewMyRoomPrimeLinkAndAssignDevicesCommand"/> class.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="devicesToAssignOnLink">device which is to be assigned.</param>
		public AddNewMyRoomPrimeLinkAndAssignDevicesCommand(ProjectDomainObjectBase parent, IEnumerable<DomainDeviceBase> devicesToAssignOnLink, bool skipReordering) : base(parent)
		{
			// The sequence is stored as given, without being enumerated here.
			this.devicesToAssignOnLink = devicesToAssignOnLink;
			// The one-argument constructor never sets this, so it stays false there.
			SkipReordering = skipReordering;
		}
		#endregion

		#region CommandBase Implementation

		/// <summary>Defines the actions that are taken when execute.</summary>
		protected override void ExecuteDo()
		{
			// The target is checked by object type before the cast, so a parent that is not a
			// domain makes execution do nothing instead of throwing.
			if( ((DomainObjectBase)Target).ObjectType == ObjectType.Domain)
			{
				NewMyRoomPrimeLink = ((Domain)Target).AddNewMyRoomPrimeLinkAndAssignDevicesInternal(devicesToAssignOnLink, SkipReordering);
			}
		}

		/// <summary>Undefined method</summary>
		protected override void UndoDo() { }

		/// <summary>
		/// Returns the Name of comnmand
		/// </summary>
		protected override string GetName()
		{
			return "AddNewMyRoomPrimeLinkAndAssignDevices";
		}
		#endregion
    }
}
