/*
 * Shared base for one parsed activity row: it parses date and time into one DateTime and separates
 * the information text from a leading device ID. Subclasses add their own columns and set LogType.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Logs
{
    public abstract class ProcessorLogBase
    {
        protected DateTime dateTime;
        protected string task;
        protected string eventActivity;
        protected string type;
        protected string information;
        protected ProcessorLogType logType;

        protected internal ProcessorLogBase(string date, string time, string task, string type, string eventActivity, string info)
        {
            // Date and time are joined with a space and read with fixed en-US rules, so
            // "03/04/2021" is March 4. Text that cannot be parsed throws FormatException, which
            // propagates out of FetchProcessorLogs.
            this.dateTime = DateTime.Parse($"{date} {time}", new System.Globalization.CultureInfo("en-US", false));
            this.task = task;
            this.type = type;
            this.eventActivity = eventActivity;
            info = info.Trim();

            // Example: "ID=0AB rest" keeps "rest", and "ID=0AB" with no space keeps nothing.
            // Anything else, including exactly "ID=0", is kept whole.
            if (info.Length > 4 && info.Trim().Substring(0, 4) == "ID=0")
            {
                if (info.Contains(" "))
                {
                    int indOfInfo = info.IndexOf(" ") + 1;
                    this.information = info.Substring(indOfInfo, info.Length - indOfInfo);
                }
                else
                {
                    this.information = string.Empty;
                }
            }
            else
            {
                this.information = info;
            }
        }

        public DateTime DateTime
        {
            get { return this.dateTime; }
        }

        public string Task
        {
            get { return this.task; }
        }

        public string EventActivity
        {
            get { return this.eventActivity; }
        }

        public string Type
        {
            get { return this.type; }
        }

        public string Information
        {
            get { return this.information; }
        }

        public string DateTimeText
        {
            get
            {
                // The date is written with invariant rules, so '/' is always a slash. TimeOfDay prints
                // hh:mm:ss and adds seven fraction digits when there is a fraction, e.g.
                // 14:00:59.6600000.
                return $"{this.dateTime.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture)} {this.dateTime.TimeOfDay}";
            }
        }

        public ProcessorLogType LogType
        {
            get
            {
                return this.logType;
            }
            set
            {
                this.logType = value;
            }
        }
    }
}
