/*
 * Holds one product model number as a checkable leaf item of a BOM report group, with two flags
 * about it. Each setter stores and raises PropertyChanged only when the value actually changes,
 * which lets the owning group relay flag changes and recompute its three-state check mark without
 * looping.
 */
using System;
using System.ComponentModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class BOMReportModelNumberItem : IBOMReportItem
    {

        #region Ctor

        public BOMReportModelNumberItem(string name)
        {
            this.Name = name;
        }
        #endregion
        #region IBOMReportItem Members
        /// <summary>
        /// Starts null; AddReportItem on a group assigns true or false when the item joins.
        /// </summary>
        private bool? isChecked = null;
        private bool isSpecSheetUnavailable = false;
        /// <summary>
        /// Starts valid, so a new item does not make its group invalid until this is cleared.
        /// </summary>
        private bool isValidProductInOQT = true;

        public bool? IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public string Name { get; protected set; }


        public BOMReportType Type
        {
            get { return BOMReportType.Item; }
        }

        public bool IsSpecSheetUnavailable
        {
            get
            {
                return isSpecSheetUnavailable;
            }
            // Only code in the same assembly can change the flags, and each change is announced so
            // a listening group can raise it again.
            internal set
            {
                if (isSpecSheetUnavailable != value)
                {
                    isSpecSheetUnavailable = value;
                    this.OnPropertyChanged("IsSpecSheetUnavailable");
                }
            }
        }

        public bool IsValidProductInOQT
        {
            get
            {
                return isValidProductInOQT;
            }
            internal set
            {
                if (isValidProductInOQT != value)
                {
                    isValidProductInOQT = value;
                    this.OnPropertyChanged("IsValidProductInOQT");
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
