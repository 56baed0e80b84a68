/*
 * Works out which emergency test groups run a one-shot test on a given date, and turns that into a
 * display colour and tooltip. GetTestInformation walks the first domain's emergency-testing
 * timeclock. It visits every recurring exception schedule that falls on the date, then its
 * routine's events, their presets, and the preset assignments that target a DaliEmergencyTestGroup
 * with a TestOneShot command. Each group number is filed into a function, duration or both bucket,
 * and the sorted non-empty buckets are assigned to a new instance. Every bucket setter reruns
 * SetColorAndTooltip, so Color and Tooltip reflect all three current arrays whatever order they
 * are set in.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using System.Text;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class DaliEmergencyTestInformation
    {
        /// <summary>
        /// Null means no groups in that bucket; SetColorAndTooltip treats null and empty arrays
        /// alike.
        /// </summary>
        private string[] groupNumbersForFunctionTest = null;
        private string[] groupNumbersForDurationTest = null;
        private string[] groupNumbersForBothTests = null;

        public string[] GroupNumbersForFunctionTest
        {
            get { return groupNumbersForFunctionTest; }
            set
            {
                groupNumbersForFunctionTest = value;

                SetColorAndTooltip();
            }
        }

        public string[] GroupNumbersForDurationTest
        {
            get { return groupNumbersForDurationTest; }
            set
            {
                groupNumbersForDurationTest = value;

                SetColorAndTooltip();
            }
        }

        public string[] GroupNumbersForBothTests
        {
            get { return groupNumbersForBothTests; }
            set
            {
                groupNumbersForBothTests = value;

                SetColorAndTooltip();
            }
        }

        /// <summary>
        /// Keeps the default Color value when all three arrays are null or empty, since only the
        /// branches in SetColorAndTooltip assign it.
        /// </summary>
        public Color Color { get; private set; }

        public string Tooltip { get; private set; }
        /// <summary>
        /// Builds Color and Tooltip from the three buckets in a fixed order: duration, then
        /// function, then both. Duration alone gives PaleTurquoise, function alone gives Yellow,
        /// and duration plus function gives Green. Any both-tests groups override the colour to
        /// PaleGreen. Example: duration {"1"} and function {"2"} give Green and a two-line tooltip.
        /// </summary>
        private void SetColorAndTooltip()
        {
            IBelridorI18NReaderInstance i18n = BelridorI18NReader.GetReader().GetInstance();
            // Starting at null lets the later checks tell whether a line has already been written,
            // so a newline goes only between entries; appending to a null string in C# just yields
            // the appended text.
            string tooltip = null;
            if (this.GroupNumbersForDurationTest != null && this.GroupNumbersForDurationTest.Length > 0)
            {
                this.Color = Colors.PaleTurquoise;
                tooltip += i18n.GetString(I18NStringKey.TimeclockEventPodGroupAssignmentsReportDurationTestColorToolTip, string.Join(",", this.GroupNumbersForDurationTest));
            }
            if (this.GroupNumbersForFunctionTest != null && this.GroupNumbersForFunctionTest.Length > 0)
            {
                this.Color = Colors.Yellow;
                if (tooltip != null)
                {
                    tooltip += Environment.NewLine;
                    // Reaching here means duration groups were already listed, so the combined
                    // case replaces the Yellow set just above.
                    this.Color = Colors.Green;
                }
                tooltip += i18n.GetString(I18NStringKey.TimeclockEventPodGroupAssignmentsReportFunctionTestColorToolTip, string.Join(",", this.GroupNumbersForFunctionTest));
            }
            if (this.GroupNumbersForBothTests != null && this.GroupNumbersForBothTests.Length > 0)
            {
                this.Color = Colors.PaleGreen;
                if (tooltip != null)
                {
                    tooltip += Environment.NewLine;
                }
                tooltip += i18n.GetString(I18NStringKey.TimeclockEventPodGroupAssignmentsReportBothTestsColorToolTip, string.Join(",", this.GroupNumbersForBothTests));
            }

            this.Tooltip = tooltip;
        }

        /// <summary>
        /// Retrieves the test assignments occuring on the given dateTime. Test group numbers are categorized into function test, duration test and both tests buckets.
        /// </summary>
        /// <param name="dateTime">Date from which test assignments are to be retrieved</param>
        /// <returns>The test information for the given date, or null if no tests are assigned</returns>
        public static DaliEmergencyTestInformation GetTestInformation(DateTime dateTime)
        {
            // Stays null unless at least one bucket ends up non-empty, which gives the null return
            // for dates without tests.
            DaliEmergencyTestInformation testInformation = null;
            RecurringExceptionSchedule reusableRoutineSchedule = null;
            List<string> funcitonTestList = [];
            List<string> durationTestList = [];
            List<string> bothTestList = [];

            //Get PresetAssignments for function and duration tests from the effective Timeclock Event schedule.

            TimeClock podTimeClock = Project.Fetch().GetDomains()[0].DaliEmergencyTestingSystemTimeclock;

            foreach (RecurringExceptionSchedule exceptionSchedule in podTimeClock.Schedule.GetChildRecurringExceptionSchedules())
            {
                if (exceptionSchedule.ShouldScheduleHappenOnGivenDate(dateTime))
                {
                    reusableRoutineSchedule = exceptionSchedule;

                    if (reusableRoutineSchedule != null)
                    {
                        foreach (RoutineEventAssociation routineEventAssociation in reusableRoutineSchedule.AssociatedReusableRoutine.GetChildRoutineEventAssociations())
                        {
                            foreach (Preset preset in routineEventAssociation.TimeClockEventAssignedTo.ProgrammingModel.ObservablePresets)
                            {
                                foreach (PresetAssignment presetAssignment in preset.GetChildPresetAssignments())
                                {
                                    if (presetAssignment.AssignableObject is DaliEmergencyTestGroup && presetAssignment.AssignmentCommandType == AssignmentCommandType.TestOneShot)
                                    {
                                        int commandParameterValue = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.Test).ParameterValue;
                                        string podGroupNumber = ((DaliEmergencyTestGroup)presetAssignment.AssignableObject).TestGroupNumber.ToString();
                                        // A parameter value of 1 is filed as a function test and 2
                                        // as a duration test; any other value is ignored. A group
                                        // seen with both values moves from its single bucket into
                                        // bothTestList. For group 4 seen first with 2 and then
                                        // with 1, durationTestList loses "4" and bothTestList
                                        // gains it.
                                        if (commandParameterValue == 1)
                                        {
                                            if (durationTestList.Contains(podGroupNumber))
                                            {
                                                bothTestList.Add(podGroupNumber);
                                                durationTestList.Remove(podGroupNumber);
                                            }
                                            else
                                            {
                                                funcitonTestList.Add(podGroupNumber);
                                            }
                                        }
                                        else if (commandParameterValue == 2)
                                        {
                                            if (funcitonTestList.Contains(podGroupNumber))
                                            {
                                                bothTestList.Add(podGroupNumber);
                                                funcitonTestList.Remove(podGroupNumber);
                                            }
                                            else
                                            {
                                                durationTestList.Add(podGroupNumber);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (funcitonTestList.Count > 0 || durationTestList.Count > 0 || bothTestList.Count > 0)
            {
                // Sorting is on the string form, so "10" comes before "9".
                funcitonTestList.Sort();
                durationTestList.Sort();
                bothTestList.Sort();

                testInformation = new DaliEmergencyTestInformation();
                // Empty buckets are not assigned, so their properties stay null.
                if (funcitonTestList.Count > 0)
                {
                    testInformation.GroupNumbersForFunctionTest = funcitonTestList.ToArray();
                }
                if (durationTestList.Count > 0)
                {
                    testInformation.GroupNumbersForDurationTest = durationTestList.ToArray();
                }
                if (bothTestList.Count > 0)
                {
                    testInformation.GroupNumbersForBothTests = bothTestList.ToArray();
                }
            }

            return testInformation;
        }

    }
}
