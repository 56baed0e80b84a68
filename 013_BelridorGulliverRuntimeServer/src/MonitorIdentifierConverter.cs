/*
 * Translates between application-level monitor identifiers and processor-level ones using a device
 * lookup table. The table is loaded into a static DataSet by Initialize, which must run before
 * either Convert overload. Each overload filters the first table with DataTable.Select and builds
 * the result from the first matching row. It carries the property number and runtime flag across
 * unchanged.
 */
using System;
using System.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.RuntimeServer
{
	///<summary>
	///This class converts the data from MonitorIdentifier to ProcessorMonitorIdentifier and 
	///vice versa, representing two different levels of abstraction necessary in the application
	///</summary>
	public class MonitorIdentifierConverter
	{
		/// <summary>
		/// Shared by all callers and replaced as a whole each time Initialize runs.
		/// </summary>
		private static DataSet deviceLookupTable;
		internal static DataSet DeviceLookupTable
		{
			get { return deviceLookupTable; }
		}

		internal static void Initialize()
		{
			using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider("sel_DeviceLookupAll"))
			{
				deviceLookupTable = dBProvider.GetDataSet("DeviceLookup");
			}
		}

		///<summary>
		///Converts the MonitorIdentifier to ProcessorMonitorIdentifier
		///</summary>
		// Scenarios:
		//      (1) MonitorIdentifier is for a device: return null
		//      (2) MonitorIdentifier is for a component/sensor: return ProcessorMonitorIdentifier
		public static ProcessorMonitorIdentifier Convert(MonitorIdentifier monitorIdentifier)
		{
			ProcessorMonitorIdentifier processorMonitorIdentifier = null;
			// The filter matches on ObjectID and on ObjectType taken as its byte value. Only the
			// first matching row is used, and the result stays null when no row matches.
			DataRow[] rows = deviceLookupTable.Tables[0].Select("ObjectID =" + monitorIdentifier.ObjectId.ToString() + "AND ObjectType=" + ((byte)monitorIdentifier.ObjectType).ToString());
			if (rows != null && rows.Length > 0)
			{
				processorMonitorIdentifier = new ProcessorMonitorIdentifier(System.Convert.ToUInt32(rows[0]["DeviceObjectID"]),
					System.Convert.ToUInt16(rows[0]["ComponentNumber"]),
						monitorIdentifier.PropertyNumber,
						monitorIdentifier.IsRuntimeProperty);
			}
			return processorMonitorIdentifier;
		}

		///<summary>
		///Converts the ProcessorMonitorIdentifier to MonitorIdentifier
		///</summary>
		public static MonitorIdentifier Convert(ProcessorMonitorIdentifier processorMonitorIdentifier)
		{
			MonitorIdentifier monitorIdentifier = null;
			// The reverse filter matches on DeviceObjectID and ComponentNumber. A match always
			// yields a LeafMonitorIdentifier built from the row's ObjectID and ObjectType.
			DataRow[] rows = deviceLookupTable.Tables[0].Select("DeviceObjectID =" + processorMonitorIdentifier.DeviceObjectId.ToString() + "AND ComponentNumber=" + processorMonitorIdentifier.ComponentNumber.ToString());
			if (rows != null && rows.Length > 0)
			{
				monitorIdentifier = new LeafMonitorIdentifier(System.Convert.ToUInt32(rows[0]["ObjectID"]), (Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType)System.Convert.ToByte(rows[0]["ObjectType"]), processorMonitorIdentifier.PropertyNumber, processorMonitorIdentifier.IsRuntimeProperty);
			}
			return monitorIdentifier;
		}
	}
}
