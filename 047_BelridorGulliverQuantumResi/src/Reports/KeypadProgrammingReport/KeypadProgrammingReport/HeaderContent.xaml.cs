/*
 * Supplies the values that a keypad programming report section header shows. HeaderContent is the
 * view, with its markup-generated initialization. HeaderData wraps one report data row together
 * with a HeaderType, and each property reads a column of that row as text or looks up related
 * sequence or time clock data. The header type decides which column AddendumName shows.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using System;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports.KeypadProgrammingReport.KeypadProgrammingReport
{
    /// <summary>
    /// Interaction logic for HeaderContent.xaml
    /// </summary>
    public partial class HeaderContent : UserControl
    {
        public HeaderContent()
        {
            this.InitializeComponent();
        }
    }

    public class HeaderData
    {
        #region Constructor
        /// <summary>
        /// Nothing is read here; every property reads the row at the moment it is accessed.
        /// </summary>
        public HeaderData(System.Data.DataRow rowItem, HeaderType type)
        {
            this.reportDataRow = rowItem;
            this.headerType = type;
        }
        #endregion

        #region Private Members
        protected static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
        private readonly System.Data.DataRow reportDataRow;
        private HeaderType headerType;
        private string addendumName = string.Empty;
        #endregion

        #region properties

        /// <summary>
        /// Preset headers show the PresetName column, and the sequence, step, input, housekeeping,
        /// LED and diagnostics types show SequenceName. Any other type gives an empty string. The
        /// result is stored in addendumName on every read.
        /// </summary>
        public string AddendumName
        {
            get
            {
                switch (this.headerType)
                {
                    case HeaderType.Preset:
                        this.addendumName = this.reportDataRow["PresetName"].ToString() ?? string.Empty;
                        break;

                    case HeaderType.Sequences:
                    case HeaderType.SequenceStep:
                    case HeaderType.InputSequence:
                    case HeaderType.HousekeepingSequence:
                    case HeaderType.LED:
                    case HeaderType.Diagnostics:
                        this.addendumName = this.reportDataRow["SequenceName"].ToString() ?? string.Empty;
                        break;

                    default:
                        this.addendumName = string.Empty;
                        break;
                }
                return this.addendumName;
            }
        }

        /// <summary>
        /// The DataRow indexer throws ArgumentException when the row's table has no column of that
        /// name, so each property here needs its column. A DBNull value becomes an empty string
        /// through ToString.
        /// </summary>
        public string Action
        {
            get
            {
                return this.reportDataRow["SequenceStepName"].ToString() ?? string.Empty;
            }
        }

        public string StepTimeOut
        {
            get
            {
                return this.reportDataRow["StepTimeOut"].ToString() ?? string.Empty;
            }
        }

        public string Type
        {
            get
            {
                return this.reportDataRow["SequenceType"].ToString() ?? string.Empty;
            }
        }

        public HeaderType HeaderType
        {
            get
            {
                return this.headerType;
            }
        }

        public string InputNumber
        {
            get
            {
                return this.reportDataRow["InputNumber"].ToString() ?? string.Empty;
            }
        }

        public string LedLogic
        {
            get
            {
                return this.reportDataRow["LedLogic"].ToString() ?? string.Empty;
            }
        }

        public string PresetName
        {
            get
            {
                return this.reportDataRow["PresetName"].ToString() ?? string.Empty;
            }
        }

        public string ButtonType
        {
            get
            {
                return this.reportDataRow["ProgrammingModelName"].ToString() ?? string.Empty;
            }
        }

        public string ClosureType
        {
            get
            {
                return this.reportDataRow["ClosureType"].ToString() ?? string.Empty;
            }
        }

        public bool IsThirdPartyDevice
        {
            get
            {
                // The unboxing cast needs the column to hold a boxed uint. Any other stored type,
                // including DBNull, throws InvalidCastException.
                return (uint)this.reportDataRow["ObjectType"] == (uint)Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.ThirdPartyDevice;
            }
        }

        public string NumberOfLoops
        {
            get
            {
                // Localized default, kept unless the count-based rule below applies.
                string result = VisualIdManager.GetManager().GetString(I18NStringKey.KeypadProgReport_Seq_LoopTilButton);

                // Only sequence rows can supply a count. For other rows, or when the sequence does
                // not end on a loop count, the default text stays. A sequence set to 3 loops
                // yields "3".
                var seqRow = this.reportDataRow as ReportDataSet.SequencesRow;

                if (seqRow != null)
                {
                    DomainObjects.Sequence seq = DomainObjects.Sequence.Fetch(seqRow.SequenceId);

                    if (seq != null && seq.TerminateBasedOnLoopCount)
                    {
                        result = seq.NumberOfLoops.ToString();
                    }
                }
                return result;
            }
        }


        public string VacationModeTimeOut
        {
            get
            {
                //get the timeclock data and display
                string result = string.Empty;

                // Needs at least three time clock events. Entries 1 and 2 are joined around a
                // localized phrase as "time1 phrase time2", and entry 0 is not used. With no
                // vacation mode time clock or too few events, the result stays empty.
                if (ModelViews.ProjectModelView.GetInstance.DomainModelView.VacationModeTimeClock != null && ModelViews.ProjectModelView.GetInstance.DomainModelView.VacationModeTimeClock.TimeClockEventModelViewCollection.Count > 2)
                    result = String.Format(
                        "{0} {1} {2}",
                        ModelViews.ProjectModelView.GetInstance.DomainModelView.VacationModeTimeClock.TimeClockEventModelViewCollection[1].TimeClockEventTimeString,
                        VisualIdManager.GetManager().GetString(I18NStringKey.KeypadProgReport_Seq_FollowVacationMode, ReportUtilities.ReportCultureInfo),
                        ModelViews.ProjectModelView.GetInstance.DomainModelView.VacationModeTimeClock.TimeClockEventModelViewCollection[2].TimeClockEventTimeString);
                return result;
            }
        }

        /// <summary>
        /// True only when the row is a sequences row, its sequence can be fetched, the sequence has
        /// a terminate preset, and that preset's Id equals the row's PresetId.
        /// </summary>
        public bool IsSequenceTerminateStep
        {
            get
            {
                bool isTerminateStep = false;
                var seqRow = this.reportDataRow as ReportDataSet.SequencesRow;

                if (seqRow != null)
                {
                    DomainObjects.Sequence seq = DomainObjects.Sequence.Fetch(seqRow.SequenceId);

                    if (seq != null && seq.TerminatePreset != null && seq.TerminatePreset.Id == seqRow.PresetId)
                    {
                        isTerminateStep = true;
                    }
                }
                return isTerminateStep;
            }
        }
        #endregion
    }
}
