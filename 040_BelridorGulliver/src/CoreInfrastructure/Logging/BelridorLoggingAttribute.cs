/*
 * Marker attribute that may be placed on classes, structs and interfaces, with flags for the log data a class offers.
 */
using System;

namespace Belridor.Gulliver.CoreInfrastructure.Logging
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public sealed class BelridorLoggingAttribute : Attribute
    {
        // named by 020 (DrawingCanvas): which log data the class offers for collection and display
        public bool CollectSendLogData { get; set; }
        public bool CollectLogDataForDisplay { get; set; }
        public bool DisplayCompactLogData { get; set; }
    }
}
