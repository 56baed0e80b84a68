/*
 * Lazily created, process-wide holder of server status: lists of endpoint and channel
 * descriptions, an error text and the database status. Both lists start empty, and every property
 * can be read or replaced by any caller.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.ClientServerFramework
{
    public class ServerStatusInfo
    {
        private static ServerStatusInfo instance = null;

        private List<string> endPointsInformation = null;
        private List<string> channelInformation;
        private string errorInformation;
        private RuntimeDatabaseStatus databaseStatus;

        private ServerStatusInfo()
        {
            endPointsInformation = new List<string>();
            channelInformation = new List<string>();
        }

        public static ServerStatusInfo Instance
        {
            get
            {
                // Created on first access, so the lists exist before any caller touches them.
                if (instance == null)
                {
                    instance = new ServerStatusInfo();
                }
                return instance;
            }
        }

        public string ErrorInformation
        {
            get { return errorInformation; }
            set { errorInformation = value; }
        }

        /// <summary>
        /// The setter replaces the list object, so code still holding the old list no longer sees
        /// what later callers add. The same applies to ChannelInformation.
        /// </summary>
        public List<string> EndPoints
        {
            get { return endPointsInformation; }
            set { endPointsInformation = value; }
        }

        public List<string> ChannelInformation
        {
            get { return channelInformation; }
            set { channelInformation = value; }
        }

        public RuntimeDatabaseStatus DatabaseStatus
        {
            get { return databaseStatus; }
            set { databaseStatus = value; }
        }

    }
}
