/*
 * Flattens an integration device object into a map from column name to value for the
 * IntegrationDevice table, using one writer that is created on first use and then shared. Callers
 * get the writer from Instance, and SQLiteTable names the table the map belongs to.
 * GetDataDictionary is a protected override, so it is only called from within the writer class
 * hierarchy. The map holds either every column or none, because an object of any other type yields
 * an empty map.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters { public class IntegrationDeviceSQLiteDataWriter : SQLiteDataWriterBase {	private static IntegrationDeviceSQLiteDataWriter instance;
	/// <summary>
	/// Static lock that is taken only while the single instance is first being created, so every
	/// caller of Instance contends on the same object.
	/// </summary>
	private static object objectLock = new object();
	/// <summary>
	/// Singleton instance
	/// </summary>
	public static IntegrationDeviceSQLiteDataWriter Instance
	{
		// Double-checked creation: the outer null test skips the lock once the writer exists, and
		// the inner test inside the lock stops a thread that was waiting on the lock from building
		// a second instance.
		get
		{
			if (instance == null)
			{
				lock(objectLock)
				{
					if (instance == null)
					{
						instance = new IntegrationDeviceSQLiteDataWriter();
					}
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Pairs this writer with the IntegrationDevice table, so the keys built below are treated as
	/// column names of that table.
	/// </summary>
	public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.IntegrationDevice; } }

	protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
	{
		// A fresh map is made on every call, so the returned dictionary belongs to the caller and
		// nothing carries over between objects.
		Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

		// The as cast yields null for a null argument or for any object that is not
		// IntegrationDeviceData, and in that case the method returns the empty map instead of
		// throwing.
		IntegrationDeviceData data = dataObject as IntegrationDeviceData;
		if (data != null)
		{
			// Each key is the ToString text of a column member, not the property name, so the
			// processor number is stored under the ProcessorNumberSystem key even though the
			// property is ProcessorNumberOnSystem. Dictionary.Add throws ArgumentException on a
			// repeated key, so two column members that produce the same text would fail the whole
			// call.
			dataDictionary.Add(IntegrationDeviceTableColumns.Id.ToString(), data.ObjectID);
			dataDictionary.Add(IntegrationDeviceTableColumns.ParentID.ToString(), data.ParentID);
			dataDictionary.Add(IntegrationDeviceTableColumns.ParentType.ToString(), data.ParentType);
			dataDictionary.Add(IntegrationDeviceTableColumns.Etag.ToString(), data.Etag);
			dataDictionary.Add(IntegrationDeviceTableColumns.SortOrder.ToString(), data.SortOrder);
			dataDictionary.Add(IntegrationDeviceTableColumns.IntegrationID.ToString(), data.IntegrationID);
			dataDictionary.Add(IntegrationDeviceTableColumns.Name.ToString(), data.Name);
			dataDictionary.Add(IntegrationDeviceTableColumns.ModelInfoID.ToString(), data.ModelInfoID);
			dataDictionary.Add(IntegrationDeviceTableColumns.SerialNumber.ToString(), data.SerialNumber);
			dataDictionary.Add(IntegrationDeviceTableColumns.ProgrammingID.ToString(), data.ProgrammingID);
			dataDictionary.Add(IntegrationDeviceTableColumns.System.ToString(), data.System);
			dataDictionary.Add(IntegrationDeviceTableColumns.ProcessorNumberSystem.ToString(), data.ProcessorNumberOnSystem);
			dataDictionary.Add(IntegrationDeviceTableColumns.LinkNumberOnProc.ToString(), data.LinkNumberOnProc);
			dataDictionary.Add(IntegrationDeviceTableColumns.RfDeviceSlot.ToString(), data.RfDeviceSlot);
			dataDictionary.Add(IntegrationDeviceTableColumns.SerialNumberState.ToString(), data.SerialNumberState);
			dataDictionary.Add(IntegrationDeviceTableColumns.HardwareRevision.ToString(), data.HardwareRevision);
			dataDictionary.Add(IntegrationDeviceTableColumns.ModelIsLocked.ToString(), data.ModelIsLocked);
			dataDictionary.Add(IntegrationDeviceTableColumns.CommunicationsMasterDeviceID.ToString(), data.CommunicationsMasterDeviceID);
			dataDictionary.Add(IntegrationDeviceTableColumns.CommunicationsMasterDeviceType.ToString(), data.CommunicationsMasterDeviceType);
			dataDictionary.Add(IntegrationDeviceTableColumns.NumComponents.ToString(), data.NumComponents);
			dataDictionary.Add(IntegrationDeviceTableColumns.DeviceType.ToString(), data.DeviceType);
			dataDictionary.Add(IntegrationDeviceTableColumns.DeviceClass.ToString(), data.DeviceClass);
			dataDictionary.Add(IntegrationDeviceTableColumns.ManualProgrammed.ToString(), data.ManualProgrammed);
			dataDictionary.Add(IntegrationDeviceTableColumns.BACnetID.ToString(), data.BACnetID);
            dataDictionary.Add(IntegrationDeviceTableColumns.Notes.ToString(), data.Notes);
            dataDictionary.Add(IntegrationDeviceTableColumns.IPAddress.ToString(), data.IpAddress);
			dataDictionary.Add(IntegrationDeviceTableColumns.PortNumber.ToString(), data.PortNumber);
            dataDictionary.Add(IntegrationDeviceTableColumns.PortNumberForProcessor.ToString(), data.PortNumberForProcessor);
            dataDictionary.Add(IntegrationDeviceTableColumns.RefCommandSet.ToString(), data.RefCommandSet);
            dataDictionary.Add(IntegrationDeviceTableColumns.InterMessageDelay.ToString(), data.InterMessageDelay);
            dataDictionary.Add(IntegrationDeviceTableColumns.ProcessorObjectID.ToString(), data.ProcessorObjectID);
            dataDictionary.Add(IntegrationDeviceTableColumns.Login.ToString(), data.Login);
            // Login and Password are placed in the map exactly as the object holds them, with no
            // conversion in this method.
            dataDictionary.Add(IntegrationDeviceTableColumns.Password.ToString(), data.Password);
            dataDictionary.Add(IntegrationDeviceTableColumns.DriverVersion.ToString(), data.DriverVersion);
            dataDictionary.Add(IntegrationDeviceTableColumns.CommunicationMode.ToString(), data.CommunicationMode);
            dataDictionary.Add(IntegrationDeviceTableColumns.BaudRate.ToString(), data.BaudRate);
            dataDictionary.Add(IntegrationDeviceTableColumns.Parity.ToString(), data.Parity);
            // Values are stored as object, so value-type properties are boxed, and a null
            // reference property becomes an entry with a null value rather than a missing key.
            dataDictionary.Add(IntegrationDeviceTableColumns.IntegrationDeviceConnectionTypeID.ToString(), data.IntegrationDeviceConnectionTypeID);

		}

		// Holds all thirty-eight columns when the cast succeeded, and is empty otherwise.
		return dataDictionary;
	}

}
}
