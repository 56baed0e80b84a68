/*
 * Loads serial-connection settings for one connection type: baud rate and two address bytes.
 * Unlike the neighbouring Fetch methods, Fetch takes a byte, derives the type and Id from the enum
 * rather than from the row, and always caches its result.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class RS232ConnectionInfo : ModelInfoComponentObjectBase
    {
        private RS232ConnectionType rs232ConnectionType;
        private uint baudRate;
        private byte keypadEcpAddress;
        private byte risEcpAddress;

        private RS232ConnectionInfo()
            : base(ModelInfoObjectType.RS232ConnectionInfo)
        {
        }

        public RS232ConnectionType RS232ConnectionType
        {
            get
            {
                return rs232ConnectionType;
            }
        }

        public uint BaudRate
        {
            get
            {
                return baudRate;
            }
        }

        public byte KeypadEcpAddress
        {
            get
            {
                return keypadEcpAddress;
            }
        }

        public byte RisEcpAddress
        {
            get
            {
                return risEcpAddress;
            }
        }

        /// <summary>
        /// The byte id is used as a position in the enum's defined values, which Enum.GetValues
        /// returns ordered by value. The member at that position becomes both the type and the Id.
        /// The object is cached and returned even when the query finds no row. In that case only
        /// the type and Id are set, and the other fields stay zero.
        /// </summary>
        public static RS232ConnectionInfo Fetch(byte id)
        {
            RS232ConnectionInfo rs232ConnectionInfo = (RS232ConnectionInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.RS232ConnectionInfo, id);
            if (rs232ConnectionInfo == null)
            {
                rs232ConnectionInfo = new RS232ConnectionInfo();
                rs232ConnectionInfo.rs232ConnectionType = (RS232ConnectionType)(id < Enum.GetValues(typeof(RS232ConnectionType)).Length ? Enum.GetValues(typeof(RS232ConnectionType)).GetValue(id) : RS232ConnectionType.None); //for backward compatibility also since id done by enum
                // Id must be set here because InitializeFromDatabase never assigns it.
                rs232ConnectionInfo.Id = (byte)rs232ConnectionInfo.rs232ConnectionType;
                rs232ConnectionInfo.DBFetch(id);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(rs232ConnectionInfo);
            }

            return rs232ConnectionInfo;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_RS232ConnectionInfo"))
            {
                provider.Add("@RS232ConnectionId", id);
                IBelridorDataReader reader = (IBelridorDataReader)provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        #region Overrides

        /// <summary>
        /// When a row is found, the type is overwritten with the row's RS232CONNECTIONTYPEID, while
        /// Id keeps the value Fetch derived.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.rs232ConnectionType = (RS232ConnectionType)reader.GetByte("RS232CONNECTIONTYPEID");
            this.baudRate = reader.GetNotNullUInt32("BaudRate");
            this.keypadEcpAddress = reader.GetByte("KeypadEcpAddress");
            this.risEcpAddress = reader.GetByte("RisEcpAddress");
        }
        #endregion
    }
}
