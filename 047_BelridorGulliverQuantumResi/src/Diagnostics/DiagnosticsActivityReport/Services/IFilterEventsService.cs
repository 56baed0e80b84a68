/*
 * Written here (not in the first commit): the event-category tree of the activity report's filter,
 * read from an XML file, written from FilterEventService<T> (its implementation) and
 * ActivityReportContentViewModel, which sets the file and reads the list.
 */
using System.Collections.Generic;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Events;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Services
{
    public interface IFilterEventsService<T> where T : EventCategory
    {
        string FilePath { get; set; }

        List<T> PopulateEventsList();
    }
}
