/*
 * Maps a project contact-information record into a column-name/value dictionary for the
 * ContactInformation table, through one writer that Instance creates on first use. After the
 * common identity, parent, Etag and sort-order columns, it records name, email, postal address,
 * several phone numbers and the web address. It also records notes, description, company details,
 * the primary-installer flag and emergency contact details. Values pass through untouched, so this
 * writer adds no formatting or validation.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
	public class ContactInformationSQLiteDataWriter : SQLiteDataWriterBase
	{
		private static ContactInformationSQLiteDataWriter instance;
		public static ContactInformationSQLiteDataWriter Instance
		{
			get
			{
				// The unlocked check keeps later reads cheap, and the second check inside the lock
				// stops two first-time callers from each creating a writer.
				if(instance == null)
				{
					lock(objectLock)
					{
						if(instance == null)
						{
							instance = new ContactInformationSQLiteDataWriter();
						}
					}
				}
				return instance;
			}
		}
		public override SQLiteDBInfo.SQLiteTables SQLiteTable
		{
			get
			{
				return SQLiteDBInfo.SQLiteTables.ContactInformation;
			}
		}
		
		protected override Dictionary<string, object>? GetDataDictionary(IDataObject dataObject)
		{
			// deviceObject is null when the input is not a ContactInformationData, and that leaves
			// the dictionary empty.
			ContactInformationData? deviceObject = dataObject as ContactInformationData;
			Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

			if(deviceObject != null)
			{
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.ObjectID.ToString(), deviceObject.ObjectID);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.ParentID.ToString(), deviceObject.ParentID);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.ParentType.ToString(), deviceObject.ParentType);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.Etag.ToString(), deviceObject.Etag);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.SortOrder.ToString(), deviceObject.SortOrder);
				// Name and ContactName are separate columns, as are CompanyContactName and
				// CompanyContactJobTitle, and each is filled from its own record property.
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.Name.ToString(), deviceObject.Name);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.EmailAddress.ToString(), deviceObject.EmailAddress);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.Address.ToString(), deviceObject.Address);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.PhoneNumber.ToString(), deviceObject.PhoneNumber);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.CellNumber.ToString(), deviceObject.CellNumber);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.FaxNumber.ToString(), deviceObject.FaxNumber);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.URL.ToString(), deviceObject.URL);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.Notes.ToString(), deviceObject.Notes);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.Description.ToString(), deviceObject.Description);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.ContactName.ToString(), deviceObject.ContactName);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.Company.ToString(), deviceObject.Company);
				// IsPrimaryInstaller is written per record. This method sees only one record, so
				// it cannot compare the flag across contacts.
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.IsPrimaryInstaller.ToString(), deviceObject.IsPrimaryInstaller);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.CompanyContactName.ToString(), deviceObject.CompanyContactName);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.CompanyContactJobTitle.ToString(), deviceObject.CompanyContactJobTitle);
				// The emergency phone number and email address sit in their own columns, beside
				// the regular PhoneNumber and EmailAddress.
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.EmergencyPhoneNumber.ToString(), deviceObject.EmergencyPhoneNumber);
				dataDictionary.Add(SQLiteDBInfo.ContactInformationTableColumns.EmergencyEmailAddress.ToString(), deviceObject.EmergencyEmailAddress);
				
			}
			return dataDictionary;
		}

		private static readonly object objectLock = new object();
	}
}
