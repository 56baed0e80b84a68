/*
 * Column accessors for the transfer log. A shared base colours each row by the message's task
 * status, turns off column headers and fixes the cell style, while two subclasses supply the
 * timestamp and message cells. The timestamp accessor lets a row with no timestamp span both
 * columns, and for in-progress messages it shows the message text in that first cell.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.QuantumResi.Common;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Reports.Transfer
{
    /// <summary>
    /// Base class for accessing activity message model columns for report document
    /// </summary>
    public class TransferReportColumnAccessor : ReportColumnAccessor
    {
        public TransferReportColumnAccessor()
        {

        }

        /// <summary>
        /// Expects an ActivityMessage and maps its status to a colour string such as "#FFFF0000"
        /// for Failed; any status not listed yields an empty string.
        /// </summary>
        public override string GetTextColor(object parameter)
        {
            ActivityMessage transferLogMessage = parameter as ActivityMessage;
            string colorText = string.Empty;
            switch (transferLogMessage.TaskStatus)
            {
                case ActivityTaskStatus.Failed:
                    colorText = Colors.Red.ToString();
                    break;
                case ActivityTaskStatus.Succeeded:
                    colorText = Colors.Green.ToString();
                    break;
                case ActivityTaskStatus.InProgress:
                    colorText = Colors.Blue.ToString();
                    break;
                case ActivityTaskStatus.Warning:
                    colorText = Colors.Orange.ToString();
                    break;
                case ActivityTaskStatus.Unknown:
                    colorText = Colors.Gray.ToString();
                    break;
                default:
                    break;
            }

            return colorText;
        }

        public override bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy)
        {
            // Returns false for every grouping, so transfer log rows are shown without column
            // headers.
            return false;
        }

        public override string Style => "LeftCornerCellStyleTransfer";
    }

    public class TransferLogTimestampAccessor : TransferReportColumnAccessor
    {
        public override object GetValue(object parameter)
        {
            ActivityMessage transferLogMessage = parameter as ActivityMessage;

            string timeStampString = string.Empty;

            if (transferLogMessage != null)
            {
                // In-progress rows put the message text in the timestamp cell instead of a time.
                if (transferLogMessage.TaskStatus == ActivityTaskStatus.InProgress)
                {
                    timeStampString = transferLogMessage.Message;
                }
                else
                {
                    timeStampString = transferLogMessage.TimeStamp;
                }
            }

            return timeStampString;
        }

        public override int GetColumnSpan(object parameter)
        {
            ActivityMessage transferLogMessage = parameter as ActivityMessage;
            int columnSpan = 1;

            // A null or empty timestamp makes this cell span both columns, so a line with no time
            // reads across the full row width.
            if (string.IsNullOrEmpty(transferLogMessage.TimeStamp))
            {
                columnSpan = 2;
            }
            return columnSpan;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // The timestamp column has a fixed width of 100.
            return new GridLength(100);
        }
    }

    public class TransferLogMessageAccessor : TransferReportColumnAccessor
    {
        public override object GetValue(object parameter)
        {
            ActivityMessage transferLogMessage = parameter as ActivityMessage;

            string messageString = string.Empty;
            if (transferLogMessage != null)
            {
                messageString = transferLogMessage.Message;
            }
            return messageString;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // A default GridLength, which WPF treats as Auto, unlike the fixed 100 of the
            // timestamp column.
            return new GridLength();
        }
    }
}
