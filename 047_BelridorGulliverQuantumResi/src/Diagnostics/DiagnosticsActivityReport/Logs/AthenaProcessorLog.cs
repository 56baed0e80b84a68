/*
 * One Athena activity row: it adds the IP address to the shared fields and writes itself as a CSV
 * line in the column order of PropertyNameHeadersForCSV.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Logs
{
    /// <summary>
    /// Class used to represent each row in Proc_Log.txt for Athena.
    /// </summary>
    public class AthenaProcessorLog : ProcessorLogBase
    {
        public const string PropertyNameHeadersForCSV = "Date/Time, Task, Type, IP, Activity, Information";
        private string ipAddress;

        internal AthenaProcessorLog(string date, string time, string task, string type, string eventActivity, string info, string ip)
            : base(date, time, task, type, eventActivity, info)
        {
            this.LogType = ProcessorLogType.Athena;
            // The IP is trimmed here, so a null ip throws.
            this.ipAddress = ip.Trim();
        }

        public string IPAddress
        {
            get { return this.ipAddress; }
        }

        public override string ToString()
        {
            // The whole line, information included, is upper-cased. Information is quoted so
            // commas inside it stay in one CSV field.
            return $"{this.DateTimeText}, {this.task}, {this.type}, {this.ipAddress}, {this.eventActivity}, \"{this.information}\"".ToUpper();
        }
    }
}
