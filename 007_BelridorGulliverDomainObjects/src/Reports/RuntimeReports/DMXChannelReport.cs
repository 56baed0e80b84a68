/*
 * Lists the channel assignments of DMX interface devices by area. Execute creates an empty typed
 * table and FillData fills it. FillData first gathers the leaf areas below RootArea, then visits
 * each DMX interface enclosure device in those areas. It adds one row for every switch-leg
 * controller that has an assigned switch leg, giving the device id and path, the output path and
 * the A, B and C channels as text.
 */
using System;
using System.Collections.Generic;
using static Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports.ReportDataSet;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
   internal class DMXChannelReport : DomainObjectReportBase
   {
      /// <summary>
      /// Executes the report i.e., gets the channel assignments of the DMX devices
      /// </summary>
      /// <param name="reportTemplate">the report template</param>
      /// <returns>a DataTable representing the report</returns>
      internal override System.Data.DataTable Execute(ReportTemplate reportTemplate)
      {
         // A new table is built on every call, so rows from an earlier run never carry over.
         DMXChannelReportDataTable returnDataTable = new DMXChannelReportDataTable();
          
         FillData(returnDataTable);
         return returnDataTable;
      }

      /// <summary>
      /// Rows follow area order, then device order, then controller order, all as the collections
      /// return them.
      /// </summary>
      private void FillData(DMXChannelReportDataTable dmxChannelDataTable)
      {
         List<Area> areas = new List<Area>();
         PopulateChildLeafAreas(RootArea, areas);
         foreach (Area area in areas)
         {
            // An area with no enclosures is skipped before its enclosure devices are requested.
            if (area.GetEnclosures().Count <= 0)
            {
               continue;
            }
            foreach (var dmx in area.GetEnclosureDevices())
            {
               if (dmx.DeviceClassType != DeviceClass.DEVICE_CLASS_DMX_INTERFACE)

               {
                  continue;
               }
               // A controller with no assigned switch leg gives no row, so a device that has no
               // assigned legs adds nothing to the table.
               foreach (ChannelSwitchLegController channelSwitchLeg in dmx.GetSwitchLegControllers())
               {
                  if (channelSwitchLeg.AssignedSwitchLeg == null)
                  {
                     continue;
                  }
                  var rows = dmxChannelDataTable.NewDMXChannelReportRow();
                  rows.DMXID = dmx.Id;
                  rows.DMXPath = dmx.DisplayPathWithoutRootArea.ToString();
                  rows.ControllableOutput = channelSwitchLeg.AssignedSwitchLeg.Path.FullPathWithoutRootArea.ToString();
                                    
                  // A channel with no value is written as "-", so the column always holds text;
                  // for example, an A channel of 12 becomes "12".
                  if (channelSwitchLeg.AChannel != null)
                  {
                     rows.AChannel = channelSwitchLeg.AChannel.Value.ToString();
                  }
                  else
                  {
                     rows.AChannel = "-";
                  }
                                    
                  // Only LOAD_TYPE_NLIGHT_LVDIM loads show B and C channels. For any other load
                  // type both columns read "-", even if the controller holds values for them.
                  if (channelSwitchLeg.AssignedSwitchLeg.LoadType == LoadType.LOAD_TYPE_NLIGHT_LVDIM)
                  {
                     if (channelSwitchLeg.BChannel != null)
                     {
                        rows.BChannel = channelSwitchLeg.BChannel.Value.ToString();
                     }
                     else
                     {
                        rows.BChannel = "-";
                     }

                     if (channelSwitchLeg.CChannel != null)
                     {
                        rows.CChannel = channelSwitchLeg.CChannel.Value.ToString();
                     }
                     else
                     {
                        rows.CChannel = "-";
                     }
                  }
                  else
                  {
                     rows.BChannel = "-";
                     rows.CChannel = "-";
                  }

                  dmxChannelDataTable.Rows.Add(rows);
               }
            }
         }
      }

      /// <summary>
      /// Walks the tree depth first and adds only leaf areas, in the order GetAreas returns them.
      /// The area passed in is never added itself, and a non-leaf area only contributes the leaves
      /// below it.
      /// </summary>
      private void PopulateChildLeafAreas(Area rootArea, List<Area> areaList)
      {
         foreach (var leafArea in rootArea.GetAreas())
         {
            if (leafArea.IsLeaf)
            {
               areaList.Add(leafArea);
            }
            else
            {
               PopulateChildLeafAreas(leafArea, areaList);
            }
         }
      }
   }
}
