/*
 * Holds one node of the riser view tree: its view type, parent, ordered children, drawing
 * configuration, text, annotation and a callback that supplies layout geometry. Parents add
 * children through AddChildData or AddChildDataRange. FetchDxfPageModel walks the tree depth
 * first, so every descendant fetches its page model in child order.
 */
using Belridor.Gulliver.OneLineDrawLibrary.RiserReport;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserViewData : IRiserViewData, INotifyPropertyChanged
    {
        public RiserViewData(RiserViewType viewType, IRiserViewData parentViewData)
        {
            this.ViewType = viewType;
            this.ParentViewData = parentViewData;
            // The child list starts empty, so ChildViewData is never null and drawing code can
            // call Any on it directly.
            this.childViewData = new List<IRiserViewData>();
        }


        public RiserViewType ViewType { get; protected set; }

        public IRiserViewData ParentViewData { get; private set; }

        private List<IRiserViewData> childViewData; 

        public Belridor.Gulliver.FloorPlan.Configuration.IRiserViewConfiguration DrawingConfiguration { get; set; }


        public virtual int? SortOrder { get; private set; }

        public virtual bool IsBorderVisible { get; set; }

        public virtual string Text { get; set; }
        public RiserAnnotationData AnnotationData { get; set; }
        public IEnumerable<IRiserViewData> ChildViewData => this.childViewData;

        /// <summary>
        /// The DXF views invoke this each time they need bounds or insertion points, so geometry is
        /// read at drawing time, not when the tree is built.
        /// </summary>
        public Func<IRiserDrawingData> GetDrawingData { get; set; }

        
        public void AddChildData(IRiserViewData childViewData, int? index=null)
        {
            // A null index, or one equal to or past the current count, appends instead of
            // inserting; for example, index 5 with 3 children adds at the end.
            if (index != null && index <this.childViewData.Count)
            {
                this.childViewData.Insert((int)index, childViewData);
            }
            else
            {
                this.childViewData.Add(childViewData);
            }
         }

        public void AddChildDataRange(params IRiserViewData[] childViewData)
        {
            this.childViewData.AddRange(childViewData);
        }

        public void SetSortOrder(int? sortOrder)
        {
            this.SortOrder = sortOrder;
        }

        public virtual void FetchDxfPageModel() 
        {
            // ToList takes a snapshot before recursing, so each child's fetch runs over a copy of
            // the children list.
            this.ChildViewData.ToList().ForEach(child => child.FetchDxfPageModel());
        }
        #region interfaces        
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The event is raised only when a handler is attached; CallerMemberName fills in the
            // name of the calling property.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
