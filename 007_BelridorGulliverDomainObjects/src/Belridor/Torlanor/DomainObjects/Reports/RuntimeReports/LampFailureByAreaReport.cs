/*
 * Builds a table of areas that report failed lamps, covering the first chosen area and its whole
 * sub-tree. A first recursive pass collects every area whose runtime object has no failure count
 * yet and subscribes to its change events. Execute then polls until all those areas have reported
 * or a one-minute timer fires. A second pass reads the counts and adds rows. The pending id list,
 * the timer flag and the result table are fields shared between the passes and the event handlers.
 */
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Timers;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Timer = System.Timers.Timer;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    internal class LampFailureByAreaReport : DomainObjectReportBase
    {
        List<Area> areaList = new List<Area>();
        /// <summary>
        /// Ids of areas still waiting for a count: the first pass adds them and the change handler
        /// removes them, so an empty list ends the wait.
        /// </summary>
        List<uint> areaIds = new List<uint>();
        DataTable returnDataTable;
        private const string objectIdColumnName = "ObjectId";        
        private const string valueColumnName = "Value";
        /// <summary>
        /// Set by the timer handler, which runs on a timer thread, to end the wait loop.
        /// </summary>
        private bool timerElapsed = false;

        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            ParseParameters(reportTemplate);

            returnDataTable = InitializeReturnDataTable();

            // Only the first area taken from the parameters is reported; if no area parameter was
            // set, the list is empty and this index throws.
            Area area = areaList[0];

            // This first pass only records pending areas and adds no rows.
            GetLampFailureStatus(area, false);

            // if any area's runtimedomainobject doesn't have data yet, wait up to 60 seconds for it
            const double waitForDataInterval = 60000;
            Timer waitingTimer = new Timer(waitForDataInterval);
            waitingTimer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            waitingTimer.Start();

            // Checks every millisecond; if no area was pending, the loop is skipped at once,
            // otherwise it ends when the last area reports or after 60 seconds.
            while (!timerElapsed && areaIds.Count > 0)
            {
                System.Threading.Thread.Sleep(1);
            }
            waitingTimer.Dispose();

            // This second pass adds the rows; an area still without a count by now is left out.
            GetLampFailureStatus(area, true);

            return returnDataTable;
        }

        protected override void ParseParameters(ReportTemplate reportTemplate)
        {
            foreach (ReportTemplateParameterValue reportTemplateParameterValue in reportTemplate.GetReportTemplateParameterValues())
            {
                if ((reportTemplateParameterValue.ReportFunctionParameterInfo.ParameterType == ReportFunctionParameterType.ListOfDomainObjects) &&
                    (reportTemplateParameterValue.HasValueBeenSet()))
                {
                    foreach (uint Id in reportTemplateParameterValue.GetValuesAsIds())
                    {
                        areaList.Add(Area.Fetch(Id));
                    }
                }
            }
        }

        private void GetLampFailureStatus(Area area, bool addToDataTable)
        {
            AreaRuntimeDomainObject areaRDO = area.RuntimeDomainObject as AreaRuntimeDomainObject;
            if (areaRDO != null)
            {
                var numberOfLampsFailed = areaRDO.NumberOfLampsFailed;
                // A null count means no live data has arrived yet for this area.
                if (!addToDataTable && numberOfLampsFailed == null)
                {
                    // add to list of area ids and subscribe to property changed to check for NumberOfLampsFailed to have value
                    areaIds.Add(area.Id);
                    areaRDO.PropertyChanged += new PropertyChangedEventHandler(areaRuntimeDomainObject_PropertyChanged);
                }
                if (addToDataTable)
                {
                    areaRDO.PropertyChanged -= new PropertyChangedEventHandler(areaRuntimeDomainObject_PropertyChanged);
                }
                // Only a positive count gives a row, so 3 failed lamps gives (Id, 3) and 0 gives
                // no row.
                if (addToDataTable && (numberOfLampsFailed != null && numberOfLampsFailed > 0))
                {
                    returnDataTable.Rows.Add(new object[] { area.Id, numberOfLampsFailed });
                }
            }
            // Child areas are visited even when the parent has no runtime object.
            foreach (Area childArea in area.GetAreas())
            {
                GetLampFailureStatus(childArea, addToDataTable);
            }
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Timer timer = (Timer)sender;
            timer.Stop();
            timerElapsed = true;
        }

        private void areaRuntimeDomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            AreaRuntimeDomainObject areaRDO = sender as AreaRuntimeDomainObject;

            if (e.PropertyName == "NumberOfLampsFailed")
            {
                // The handler is removed after the first change of this property, so it runs only
                // once for each area.
                areaRDO.PropertyChanged -= new PropertyChangedEventHandler(areaRuntimeDomainObject_PropertyChanged);
                areaIds.Remove(areaRDO.ObjectId);
            }
        }

        private DataTable InitializeReturnDataTable()
        {
            DataTable returnDataTable = new DataTable();
            returnDataTable.Columns.Add(objectIdColumnName, typeof(uint));
            returnDataTable.Columns.Add(valueColumnName, typeof(ushort));
            return returnDataTable;
        }
    }
}
