/*
 * One Gulliver activity row: the shared fields plus OS time, repeats and a device ID taken from
 * the front of the information text. The reader sets the MAC address and serial number afterwards.
 * ToString writes the fields in the order of PropertyNameHeadersForCSV.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Logs
{
    /// <summary>
    /// Class used to represent each row in Proc_Log.txt for Gulliver.
    /// </summary>
    public class GulliverProcessorLog : ProcessorLogBase
    {
        public const string PropertyNameHeadersForCSV = "Processor Serial #, Processor MAC Address, Date/Time, OSTime, Task, Repeats, Activity, Type,Object ID, Information";
        private string osTime;
        private string repeats;
        private string deviceId;
		/// <summary>
		/// The MAC address starts empty, but the serial number starts null until set.
		/// </summary>
		private string macAddress = string.Empty;
		private string serialNumber;

		internal GulliverProcessorLog(string date, string time, string osTime, string task, string repeats, string type, string eventActivity, string info)
            : base(date, time, task, type, eventActivity, info)
        {
            this.LogType = ProcessorLogType.Gulliver;
            this.osTime = osTime;
            this.repeats = repeats;
            info = info.Trim();

            // Mirrors the base class split: for info "ID=0AB rest" the device ID is "ID=0AB" and
            // the base keeps "rest". With no space the whole text is the ID. Text not starting
            // with "ID=0", or exactly "ID=0", gives an empty ID.
            if (info.Length > 4 && info.Trim().Substring(0, 4) == "ID=0")
            {
                if (info.Contains(" "))
                {
                    int indOfInfo = info.IndexOf(" ") + 1;
                    this.deviceId = info.Substring(0, indOfInfo - 1);
                }
                else
                {
                    this.deviceId = info;
                }
            }
            else
            {
                this.deviceId = string.Empty;
            }
        }

        public string OSTime
        {
            get { return this.osTime; }
        }

        public string Repeats
        {
            get { return this.repeats; }
        }

        public string DeviceId
        {
            get { return this.deviceId; }
        }

        /// <summary>
        /// Policy diagnostics report, Require the macaddress
        /// </summary>
        public string MACAddress
        {
            get { return this.macAddress; }
            set { this.macAddress = value; }
        }

        /// <summary>
        /// Policy diagnostics report, require the serialnumber.
        /// </summary>
        public string SerialNumber
        {
            get { return this.serialNumber; }
            set { this.serialNumber = value; }
        }

        public override string ToString()
        {
            // Upper-cases the whole line and quotes information so commas in it stay in one field.
            return $"{this.serialNumber}, {this.macAddress}, {this.DateTimeText}, {this.osTime}, {this.task}, {this.repeats}, {this.eventActivity}, {this.type}, {this.deviceId}, \"{this.information}\"".ToUpper();
        }
    }
}
