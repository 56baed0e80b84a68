/*
 * Holds progress counters for a diagnostics report: totals and current indexes for major items and
 * their sub-items, plus a flag for whether the major progress bar is shown. Any caller can read
 * the values, but only code in the same assembly can set them, so the report code advances the
 * counters and a caller only observes them. The counters are never checked against one another
 * here, so keeping each current index within its total is up to the code that sets them.
 */
using System;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;


///<summary>
///Class for reporting progress of a diagnostics report
///</summary>
public class DiagnosticsReportProgress : ReportProgressBase
{
   /// <summary>
   /// The setters store every value exactly as given, so a zero or negative total, or an index
   /// above its total, is kept unchanged.
   /// </summary>
   private int totalNumberOfMajorItems;
   private int totalNumberOfSubItems;
   private int currentMajorItemIndex;
   private int currentSubItemIndex;
   private bool showMajorProgressBar;

   /// <summary>
   /// Both totals start at one rather than zero and the major bar starts visible, so a report that
   /// never sets them still reports one major item with one sub-item.
   /// </summary>
   internal DiagnosticsReportProgress() 
   {
      totalNumberOfMajorItems   = 1;
      totalNumberOfSubItems     = 1;
      showMajorProgressBar      = true;
   }
   
   /// <summary>
   /// Total number of "Major" items that will be processed for this report. A major item could be
   /// an area, a processor, etc.
   /// </summary>
   public int TotalNumberOfMajorItems
   {
      get
      {
         return totalNumberOfMajorItems;
      }
      internal set
      {
         totalNumberOfMajorItems = value;
      }
   }

   /// <summary>
   /// Total number of subitems that will be processed for this report. A subitem could be
   /// a processor, a device, a loadController, etc depending on the reports that is generated.
   /// For e.g., The column report has, for each area, multiple processors. So for an area, the
   /// subitem would be the processor. Similarly the Load Controller diagnostics report has, for each
   /// area, multitple loadControllers. The subitem of each area is the set of loadControllers in the
   /// area.
   /// </summary>
   public int TotalNumberOfSubItems
   {
      get
      {
         return totalNumberOfSubItems;
      }
      internal set
      {
         totalNumberOfSubItems = value;
      }
   }

   /// <summary>
   /// Index of the current major item being processed
   /// </summary>
   public int CurrentMajorItemIndex
   {
      get
      {
         return currentMajorItemIndex;
      }
      internal set
      {
         currentMajorItemIndex = value;
      }
   }
   

   /// <summary>
   /// Index of the current subitem being processed
   /// </summary>
   public int CurrentSubItemIndex
   {
      get
      {
         return currentSubItemIndex;
      }
      internal set
      {
         currentSubItemIndex = value;
      }
   }

   /// <summary>
   /// Indication whether the major progress bar should be shown to the user
   /// </summary>
   public bool ShowMajorProgressBar
   {
      get
      {
         return showMajorProgressBar;
      }
      internal set
      {
         showMajorProgressBar = value;
      }
   }
}
