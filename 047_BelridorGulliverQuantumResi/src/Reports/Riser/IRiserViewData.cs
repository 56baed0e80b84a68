/*
 * Observable description of one node in the riser view tree: its type, parent, children, text,
 * border, annotation and drawing configuration.
 */
using Belridor.Gulliver.FloorPlan.Configuration;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public interface IRiserViewData : INotifyPropertyChanged
    {
        RiserViewType ViewType { get; }
        IRiserViewData ParentViewData { get; }
        IRiserViewConfiguration DrawingConfiguration { get; set; }
        bool IsBorderVisible { get; set; }
        string Text { get; set; }
        /// <summary>
        /// SortOrder is read-only here and nullable; it changes only through SetSortOrder.
        /// </summary>
        int? SortOrder { get; }

        RiserAnnotationData AnnotationData { get; set; }
        /// <summary>
        /// GetDrawingData is a settable delegate, so drawing data is produced each time it is
        /// invoked.
        /// </summary>
        Func<IRiserDrawingData> GetDrawingData { get; set; }
        IEnumerable<IRiserViewData> ChildViewData { get; }
        /// <summary>
        /// AddChildData takes an optional position; when it is null, placement is left to the
        /// implementation.
        /// </summary>
        void AddChildData(IRiserViewData childViewData, int? index = null);
        void AddChildDataRange(params IRiserViewData[] childViewData);
        void SetSortOrder(int? sortOrder);
        void FetchDxfPageModel();
    }
}
