/*
 * Holds one named shade event at a fixed time, together with the shade-group assignments it
 * applies. The assignment list starts empty. Internal code fills it through
 * ChildHyperionEventAssignments, and outside code sees it only through a read-only wrapper.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using PC = Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
	public class HyperionEvent
	{
		#region Private Fields

		private string name;
		/// <summary>
		/// Only the constructor sets this, so an event's time is fixed for its lifetime; the name
		/// can still be changed internally.
		/// </summary>
		private ushort timeOfEvent;
		private List<HyperionEventAssignment> hyperionEventSettings;

		#endregion Private Fields


		#region Constructors

		public HyperionEvent(string name, ushort timeOfEvent)
		{
			this.name = name;
			this.timeOfEvent = timeOfEvent;
			hyperionEventSettings = new List<HyperionEventAssignment>();
		}

		#endregion Constructors

		#region Public Properties

		public string Name
		{
			get { return name; }
			internal set
			{
				name = value;
			}
		}

		public ushort TimeOfEvent
		{
			get { return timeOfEvent; }
		}

		/// <summary>
		/// Returns the live list, so internal callers add and remove assignments directly; no null
		/// or duplicate check happens here.
		/// </summary>
		internal List<HyperionEventAssignment> ChildHyperionEventAssignments
		{
			get { return hyperionEventSettings; }
		}

		public ReadOnlyCollection<HyperionEventAssignment> HyperionEventAssignments
		{
			// AsReadOnly wraps the same list rather than a snapshot, so later internal changes
			// show through the wrapper.
			get { return hyperionEventSettings.AsReadOnly(); }
		}

		#endregion Public Properties
	}
}
