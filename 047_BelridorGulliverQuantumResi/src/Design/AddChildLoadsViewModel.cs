/*
 * Backs the popup that adds a numbered range of child loads to the area of a zone held on the
 * clipboard. The first and last numbers keep CloneCount equal to the range size, and
 * IDataErrorInfo flags a first number above the last. On confirm the popup closes first, then
 * AddChildLoads checks the input. It rejects a reversed range, or a range that repeats an existing
 * switch-leg name with the same base name. It caps the range so existing and new switch legs total
 * at most 99, then adds the loads and clears the clipboard.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// ViewModel class that provides properties and commands for
    /// the View (AddChildLoadsView).
    /// </summary>
    public class AddChildLoadsViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Kept equal to Last − First + 1 by the number setters; 1 matches the default range of 1
        /// to 1.
        /// </summary>
        private int cloneCount = 1;
        /// <summary>
        /// While empty, IsAlreadyExist compares against switch-leg names that consist only of
        /// digits.
        /// </summary>
        private string baseName = string.Empty;
        private int firstLoadNumber = 1;
        private int lastLoadNumber = 1;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the instance of ICommand type to close the pop up view of add child loads.
        /// </summary>
        public ICommand CloseCommand { get; private set; }
        /// <summary>
        /// Gets the instance of ICommand type for the addition of child loads.
        /// </summary>
        public ICommand AddChildLoadsCommand { get; private set; }
        /// <summary>
        /// To get the base name.
        /// </summary>
        public string BaseName
        {
            get
            {                
                return this.baseName;
            }
            set
            {
                if (this.baseName != value)
                { 
                    baseName = value;
                    RaisePropertyChangedEvent("BaseName");
                }
            }
        }
        /// <summary>
        /// To get the start/first load number.
        /// </summary>
        public int FirstLoadNumber
        {
            get
            { 
                return this.firstLoadNumber;
            }
            // CloneCount changes only when the range is not reversed. With Last 7, setting First
            // to 3 gives CloneCount 5, while setting it to 9 leaves CloneCount unchanged and
            // validation reports the error.
            set
            {
                if (this.firstLoadNumber != value)
                {
                    this.firstLoadNumber = value;
                    if (this.lastLoadNumber - value >= 0)
                    {
                        CloneCount = this.lastLoadNumber - firstLoadNumber + 1;
                    }                   
                    RaisePropertyChangedEvent("FirstLoadNumber");
                }
            }
        }
        /// <summary>
        /// To get the end/last load number.
        /// </summary>
        public int LastLoadNumber
        {
            get
            {                
                return this.lastLoadNumber;
            }
            // Mirrors the first-number setter: Last 10 with First 4 gives CloneCount 7.
            set
            {
                if (this.lastLoadNumber != value)
                {
                    this.lastLoadNumber = value;
                    if (value - firstLoadNumber >= 0)
                    {
                        CloneCount = this.lastLoadNumber - firstLoadNumber + 1;
                    }
                    RaisePropertyChangedEvent("LastLoadNumber");
                }
            }
        }
        /// <summary>
        /// To get the clone count
        /// </summary>
        public int CloneCount
        {
            get
            {
                return this.cloneCount;
            }
            set
            {
                if (this.cloneCount != value)
                {
                    this.cloneCount = value;
                    RaisePropertyChangedEvent("CloneCount");
                }
            }
        }

        #endregion

        #region Methods
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            this.CloseCommand = new DelegateCommand<object>(Close);
            this.AddChildLoadsCommand = new DelegateCommand<object>(AddLoads);
        }
      
        private void Close(object parameter)
        {
            this.ClosePopupView("AddChildLoadsView");
        }

        /// <summary>
        /// The popup is closed before the loads are added, so any warning or error from
        /// AddChildLoads appears after it is gone.
        /// </summary>
        private void AddLoads(object parameter)
        {
            this.ClosePopupView("AddChildLoadsView");
            AddChildLoads();
        }

        /// <summary>
        /// Does nothing unless the clipboard holds a zone that has a parent. The new loads are
        /// based on the zone's first assigned switch leg and are added to its parent area, which
        /// must be an AreaModelView.
        /// </summary>
        public void AddChildLoads()
        {
            ZoneModelView sourceModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as ZoneModelView;
            if (sourceModelView != null && sourceModelView.ParentModelView != null)
            {
                // A reversed range is refused before any duplicate check or change.
                if (this.LastLoadNumber - this.firstLoadNumber < 0)
                {
                    MessageDialogService.ShowWarning(VisualIdManager.GetManager().
                            GetI18NManager().GetString(I18NStringKey.LastValueLessThanStart, CultureInfo.CurrentCulture));
                    return;
                }                
                // Any clash between the requested range and existing switch-leg names stops the
                // whole addition.
                if (this.IsAlreadyExist(sourceModelView))
                {
                    MessageDialogService.ShowError(VisualIdManager.GetManager().
                            GetI18NManager().GetString(I18NStringKey.LoadsAlreadyExists, CultureInfo.CurrentCulture));
                    return;
                }
                try
                {
                    int useLastLoadNumer = LastLoadNumber;

                    // QST/GC specific rule. We want to restrict user from assigning more than 99 loads
                    int switchLegCount = sourceModelView.GetAssignedSwitchLegModelViews().Count();
                    int loadCount = LastLoadNumber - firstLoadNumber;
                    // With First 1, Last 120 and 5 existing switch legs, loadCount is 119, so the
                    // last number becomes 120 − (20 + 6) = 94. That adds 94 loads, for 99 in
                    // total. With First 1 and Last 50, 49 + 5 is below 99, so the last number
                    // stays 50.
                    if ((loadCount + switchLegCount) >= 99)
                        useLastLoadNumer = LastLoadNumber - ((loadCount - 99) + (switchLegCount + 1));

                    // With 99 existing switch legs, First 1 and Last 5 give 5 − (−95 + 100) = 0,
                    // so nothing is added. The clipboard is cleared only when loads are actually
                    // added.
                    if (switchLegCount > 0 && useLastLoadNumer > 0 && useLastLoadNumer >= firstLoadNumber)
                    {  
                        ((sourceModelView.ParentModelView) as AreaModelView).AddChildLoads(sourceModelView.GetAssignedSwitchLegModelViews().First(), this.baseName, this.firstLoadNumber, useLastLoadNumer);
                        Singleton<Clipboard>.Instance.ClearClipboard();
                    }

                    // Any capping shows the limit error, even after a partial addition has
                    // succeeded.
                    if (useLastLoadNumer != LastLoadNumber)
                        MessageDialogService.ShowError(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.MaximumDimmerModuleLoadCountCrossed, CultureInfo.CurrentCulture));
                }
                catch (PreValidationException ex)
                {
                    // A validation failure from the area is shown; if it is thrown before the
                    // clipboard is cleared, the copied zone stays on the clipboard.
                    MessageDialogService.ShowError(ex.Message);
                }                
            }
        }

        /// <summary>
        /// Splits each switch-leg name in the copied item's parent area into leading text and
        /// trailing number. A name clashes when its text is BaseName plus one space, or when both
        /// are empty, and its number lies in the range. For example, BaseName "Load" with range 1
        /// to 10 matches "Load 5" but not "Load5" or "Load 12".
        /// </summary>
        public bool IsAlreadyExist(DomainObjectModelViewBase copiedModelView)
        {
            AreaModelView destinationModelView = copiedModelView.ParentModelView as AreaModelView;
            bool isExists = false;
            foreach (var item in destinationModelView.SwitchLegModelViewCollection)
            {
                string startString = string.Empty;
                string endString = string.Empty;
                int endValue = GetEndNumericValue(item.Name, ref startString, ref endString);
                if (startString.Equals(BaseName + " ") || (string.IsNullOrEmpty(BaseName) && string.IsNullOrEmpty(startString)))
                {
                    if (endValue >= FirstLoadNumber && endValue <= LastLoadNumber)
                    {
                        isExists = true;
                        return isExists;
                    }
                }
            }

            return isExists;
        }

        /// <summary>
        /// The baseName parameter receives a switch-leg name here. The scan walks back from the end
        /// over numeric characters: "Load 12" gives start "Load " and end "12" and returns 12. "12"
        /// gives an empty start and returns 12. A name with no trailing digits, or an empty name,
        /// returns -1.
        /// </summary>
        private static int GetEndNumericValue(string baseName, ref string startString, ref string endString)
        {
            int endValue = -1;
            int kount = baseName.Length;
            while (kount > 0)
            {
                if (char.IsNumber(baseName, kount - 1) == false)
                {
                    endString = baseName.Substring(kount);
                    startString = baseName.Substring(0, kount);
                    kount = 0;
                }
                else
                {
                    // If every character is numeric, the scan reaches the first character and
                    // takes the whole name as the number.
                    if ((kount - 1) == 0)
                    {
                        endString = baseName.Substring(kount - 1);
                        startString = baseName.Substring(0, (kount - 1));
                        kount = 0;
                    }
                    else
                    {
                        kount -= 1;
                    }
                }
            }
            // TryParse also yields -1 for a trailing run that char.IsNumber accepts but Int32
            // cannot hold, such as a digit run too long for Int32.
            if (Int32.TryParse(endString, out endValue) == false)
                endValue = -1;
            return endValue;
        }

        #endregion

        #region Error handling

        /// <summary>
        /// There is no object-level error; only the two number fields are validated.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// WPF queries this for each bound property, and only the two load-number fields get a
        /// message.
        /// </summary>
        public string this[string columnName]
        {
            get
            { 
                string result = null;
                if (columnName == "FirstLoadNumber" || columnName == "LastLoadNumber")
                {
                    result = ValidateLoadNumber(columnName);
                    return result;
                }
                return result;
            }
        }
        /// <summary>
        /// LoadName validation (if First Load Number is greater than the last load number)
        /// </summary>
        /// <param name="validateProperty"></param>
        /// <returns></returns>
        private string ValidateLoadNumber(string validateProperty)
        {
            string output = null;
            // The reversed-range message is attached only to the first-number field.
            if (validateProperty == "FirstLoadNumber" && this.FirstLoadNumber > this.LastLoadNumber)
            {
                output = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LastValueLessThanStart, CultureInfo.CurrentCulture);
            }
            else 
            {
                if (validateProperty.Equals("LastLoadNumber"))
                {
                    // Editing the last number re-raises FirstLoadNumber, so WPF re-runs validation
                    // on the first field and shows or clears its error.
                    RaisePropertyChangedEvent("FirstLoadNumber");
                }
            }
            

            return output;
        }
        #endregion
    }
}
