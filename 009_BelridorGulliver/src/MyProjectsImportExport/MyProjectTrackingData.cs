/*
 * Holds the record of one myProject export or import operation. The tracking loggers fill it in,
 * and it is serialized to JSON for the support log; MyProjectTrackingDataHandler keeps the one
 * shared instance.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class MyProjectTrackingData
    {
        public string UserID { get; set; }

        public string Location { get; set; }

        public string ProjectGuid { get; set; }

        public string ProjectName { get; set; }

        public string MyProjectNumber { get; set; }

        public bool IsFirstExport { get; set; }

        public string OperationType { get; set; }

        public string OperationStatus { get; set; }

        public List<string> ProjectErrors { get; set; }

        /// <summary>
        /// On export this holds the line items from the request; on import it holds the line-item
        /// instances from the response. The element types therefore differ by operation.
        /// </summary>
        public List<object> LineItems { get; set; }

        public List<string> LineItemErrors { get; set; }

        public List<string> FilteredDevices { get; set; }

        public TimeSpan TotalOperationTime { get; set; }

        public List<string> DevicesInGUI { get; set; }
    }
}
