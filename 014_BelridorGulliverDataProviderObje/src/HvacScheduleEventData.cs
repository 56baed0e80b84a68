/*
 * Exposes one HVAC schedule event as numbers: component numbers in the device and in the
 * communications master, the master's ID, the event minute, heat and cool set points in Q87
 * format, an enabled flag and the hardware and info references. Every getter reads the typed
 * reference that Dispose releases.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class HvacScheduleEventData : DataObjectBase
	{
		private HvacScheduleEvent hvacScheduleEvent;

		public HvacScheduleEventData(IDomainObject domainObject) : base(domainObject)
		{
			// A domain object of any other type leaves this field null, and every getter then
			// throws NullReferenceException.
			hvacScheduleEvent = domainObject as HvacScheduleEvent;
		}

		public long DeviceComponentNumber
		{
			get { return hvacScheduleEvent.CalculateComponentNumber(); }
		}

		public long CommMasterComponentNumber
		{
			get { return hvacScheduleEvent.CalculateComponentNumberInCommunicationsMaster(); }
		}

		public long CommMasterDeviceID
		{
			get { return GetDefaultID(hvacScheduleEvent.CommunicationsMasterDevice); }
		}

		public long EventMinute
		{
			get { return hvacScheduleEvent.EventTime; }
		}

		public long HeatSetPoint
		{
			get { return Utilities.ConvertToQ87Format(hvacScheduleEvent.HeatSetPoint); }
		}

		public long CoolSetPoint
		{
			get { return Utilities.ConvertToQ87Format(hvacScheduleEvent.CoolSetPoint); }
		}

		public long EventEnabled
		{
			// Convert.ToUInt32 maps true to 1 and false to 0.
			get { return Convert.ToUInt32(hvacScheduleEvent.EventEnabled); }
		}

		public long HardwareEventIndex
		{
			get { return hvacScheduleEvent.HardwareEventIndex; }
		}

		public long HvacScheduleEventInfoID
		{
			get { return GetDefaultID(hvacScheduleEvent.HvacScheduleEventInfo); }
		}

		protected override void Dispose(bool disposing)
		{
			if(!isDisposed)
			{
				if (disposing)
				{
					hvacScheduleEvent = null;
				}
				base.Dispose(disposing);
			}
		}

	}
}
