/*
 * Turns a keypad button record into a column-name-to-value dictionary for the Button table of the
 * SQLite database, with one entry per stored property. A single shared writer is created lazily
 * and reached through Instance. SQLiteTable fixes the target table, and GetDataDictionary builds
 * the dictionary. A null argument, or one of any other type, gives back an empty dictionary rather
 * than an error.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ButtonSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Guards only the first creation of instance; once it is set, the outer null check means
        /// later reads never take this lock.
        /// </summary>
        private static readonly object objectLock = new();
        private static ButtonSQLiteDataWriter instance;
        public static ButtonSQLiteDataWriter Instance
        {
            get
            {
                // The unlocked test spares every call after the first from taking the lock. The
                // second test inside the lock stops two threads that both saw null from each
                // building a writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ButtonSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Constant for this writer, so every dictionary it produces is meant for the Button table.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.Button; }
        }
		
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast yields null both for a null argument and for an object of another type,
            // and both cases skip to the empty return below.
            ButtonData buttonData = dataObject as ButtonData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (buttonData != null)
            {
                // Each ButtonTableColumns member may be added once: a second Add with the same key
                // throws ArgumentException, so a new column needs its own member.
                dataDictionary.Add(ButtonTableColumns.ObjectID.ToString(), buttonData.ObjectID);
                dataDictionary.Add(ButtonTableColumns.ParentID.ToString(), buttonData.ParentID);
                dataDictionary.Add(ButtonTableColumns.ParentType.ToString(), buttonData.ParentType);
                dataDictionary.Add(ButtonTableColumns.Etag.ToString(), buttonData.Etag);
                dataDictionary.Add(ButtonTableColumns.SortOrder.ToString(), buttonData.SortOrder);
                dataDictionary.Add(ButtonTableColumns.DeviceComponentNumber.ToString(), buttonData.DeviceComponentNumber);
                // Column and property names differ on some lines, so match them by the pair on
                // each line. For example, CommMasterComponentNumber takes
                // CommunicationsMasterComponentNumber, LEAPNumber takes LEAPButtonNumber, and
                // ContactClosureInput takes ContactClosureInputNormalState.
                dataDictionary.Add(ButtonTableColumns.CommMasterComponentNumber.ToString(), buttonData.CommunicationsMasterComponentNumber);
                dataDictionary.Add(ButtonTableColumns.CommMasterDeviceID.ToString(), buttonData.CommunicationsMasterDeviceId);
                dataDictionary.Add(ButtonTableColumns.Name.ToString(), buttonData.Name);
                dataDictionary.Add(ButtonTableColumns.BacklightLevel.ToString(), buttonData.BacklightLevel);
                dataDictionary.Add(ButtonTableColumns.ButtonNumber.ToString(), buttonData.ButtonNumber);
                dataDictionary.Add(ButtonTableColumns.LEAPNumber.ToString(), buttonData.LEAPButtonNumber);
                dataDictionary.Add(ButtonTableColumns.ButtonInfoId.ToString(), buttonData.ButtonInfoId);
                dataDictionary.Add(ButtonTableColumns.ButtonType.ToString(), buttonData.ButtonType);
                dataDictionary.Add(ButtonTableColumns.ContactClosureInput.ToString(), buttonData.ContactClosureInputNormalState);
                dataDictionary.Add(ButtonTableColumns.ButtonGroupId.ToString(), buttonData.ButtonGroupId);
                dataDictionary.Add(ButtonTableColumns.ProgrammingModelId.ToString(), buttonData.ProgrammingModelId);
                // The hold transmit columns run from seven down to zero, then multitap, hold,
                // release and press. Lookups go by key, so this order does not matter.
                dataDictionary.Add(ButtonTableColumns.TransmitHoldSeven.ToString(), buttonData.TransmitHoldSeven);
                dataDictionary.Add(ButtonTableColumns.TransmitHoldSix.ToString(), buttonData.TransmitHoldSix);
                dataDictionary.Add(ButtonTableColumns.TransmitHoldFive.ToString(), buttonData.TransmitHoldFive);
                dataDictionary.Add(ButtonTableColumns.TransmitHoldFour.ToString(), buttonData.TransmitHoldFour);
                dataDictionary.Add(ButtonTableColumns.TransmitHoldThree.ToString(), buttonData.TransmitHoldThree);
                dataDictionary.Add(ButtonTableColumns.TransmitHoldTwo.ToString(), buttonData.TransmitHoldTwo);
                dataDictionary.Add(ButtonTableColumns.TransmitHoldOne.ToString(), buttonData.TransmitHoldOne);
                dataDictionary.Add(ButtonTableColumns.TransmitHoldZero.ToString(), buttonData.TransmitHoldZero);
                dataDictionary.Add(ButtonTableColumns.TransmitMultitap.ToString(), buttonData.TransmitMultitap);
                dataDictionary.Add(ButtonTableColumns.TransmitHold.ToString(), buttonData.TransmitHold);
                dataDictionary.Add(ButtonTableColumns.TransmitRelease.ToString(), buttonData.TransmitRelease);
                dataDictionary.Add(ButtonTableColumns.TransmitPress.ToString(), buttonData.TransmitPress);
                dataDictionary.Add(ButtonTableColumns.CorrespondingLedId.ToString(), buttonData.CorrespondingLedId);
                dataDictionary.Add(ButtonTableColumns.PositionInTemplate.ToString(), buttonData.PositionInTemplate);
                dataDictionary.Add(ButtonTableColumns.Xid.ToString(), buttonData.Xid);
            }
            return dataDictionary;
        }
    }
}
