/*
 * Backs the change-currency dialog. CurrencyCode holds the text the user types. SubmitCurrencyCode
 * matches that text against the project's currency keys, ignoring case, then stores the matching
 * key as the project's current currency, publishes ObjectSelectedEvent and closes the popup. An
 * unknown code only clears IsCurrencyCodeValid. Both commands are created in ConfigureCommands,
 * and closing always resets the text and the validity flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.ChangeCurrencyCode
{
    /// <summary>
    /// Class ChangeCurrencyCodeViewModel.
    /// </summary>
    public class ChangeCurrencyCodeViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets the close change currency popup command.
        /// </summary>
        public ICommand CloseChangeCurrencyPopupCommand { get; private set; }
        private string currencyCode = string.Empty;
        private bool isCurrencyCodeValid = true;
        /// <summary>
        /// CurrencyList fills this on first access and never rebuilds it afterwards, so later
        /// changes to the project's currency types are not reflected.
        /// </summary>
        private IList<string> currencyList = null;
        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.CloseChangeCurrencyPopupCommand = new DelegateCommand<object>(this.CloseChangeCurrencyPopup);
            this.SubmitCurrencyCodeCommand = new DelegateCommand<object>(this.SubmitCurrencyCode);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Closes the change currency popup.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void CloseChangeCurrencyPopup(object parameter)
        {
            // The view's Unloaded handler also runs this command, so the same reset happens
            // whichever way the popup closes.
            this.CurrencyCode = string.Empty;
            this.IsCurrencyCodeValid = true;
            this.ClosePopupView("ChangeCurrencyCodeView");
        }

        /// <summary>
        /// Gets the submit currency code command.
        /// </summary>
        public ICommand SubmitCurrencyCodeCommand { get; private set; }

        /// <summary>
        /// Submits the currency code.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void SubmitCurrencyCode(object parameter)
        {
            // Without a project nothing happens: the popup stays open and IsCurrencyCodeValid is
            // not changed.
            if(ProjectModelView.IsProjectNull)
            {
                return;
            }
            ProjectModelView projectModelView = ProjectModelView.GetInstance;
            String userValue = string.Empty;
            if ((!string.IsNullOrEmpty(this.CurrencyCode)))
            {
                userValue = this.CurrencyCode.ToUpper();
            }
            IList<string> lstCurrencyCodes = new List<string>();
            // The upper-cased keys keep the dictionary's key order, so an index found in this list
            // points at the same key in CurrencyCodes.Keys below.
            projectModelView.CurrencyCodes.Keys.ToList().ForEach(key => lstCurrencyCodes.Add(key.ToUpper()));
            if (!string.IsNullOrEmpty(userValue) && lstCurrencyCodes.Contains(userValue))
            {
                // Example: with keys "usd" and "EUR", the input "Usd" becomes "USD", matches index
                // 0, and the original key "usd" is stored. If the current code already equals the
                // input ignoring case, nothing is changed and no event is raised, but the popup
                // still closes.
                if (projectModelView.CurrentCurrencyCode == null || projectModelView.CurrentCurrencyCode.ToUpper() != userValue)
                {
                    int index = lstCurrencyCodes.IndexOf(userValue);
                    projectModelView.CurrentCurrencyCode = projectModelView.CurrencyCodes.Keys.ToList().ElementAt(index);
                    UIEventArgs uIEvent = new UIEventArgs(UIContext, null);
                    // The event carries the UI context and no selected object, and it notifies
                    // subscribers that the current currency changed.
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uIEvent);
                }
                this.CloseChangeCurrencyPopup(null);
            }
            else
            {
                // An empty or unknown code keeps the popup open and only sets the validity flag to
                // false.
                this.IsCurrencyCodeValid = false;
            }
        }

        /// <summary>
        /// Gets the list of currency.
        /// </summary>
        public IList<string> CurrencyList
        {
            get
            {
                if (this.currencyList == null)
                {
                    this.currencyList = new List<string>();
                    foreach (KeyValuePair<int, string> ele in ProjectModelView.GetInstance.AllCurrencyTypes)
                    {
                        this.currencyList.Add(ele.Value);
                    }
                }
                return this.currencyList;
            }
        }

        /// <summary>
        /// Gets or sets the currency code.
        /// </summary>
        /// <value>The currency code.</value>
        public string CurrencyCode
        {
            get
            {
                return currencyCode;
            }
            set
            {
                if (currencyCode != value)
                {
                    // Values longer than 64 characters throw NotSupportedException with a
                    // localized message and leave the stored code unchanged. Because the view
                    // binds with UpdateSourceTrigger=PropertyChanged, this check runs on every
                    // keystroke.
                    if (value.Length <= 64)
                    {
                        currencyCode = value;
                        RaisePropertyChangedEvent("CurrencyCode");
                    }
                    else
                    {
                        throw new NotSupportedException(VisualIdManager.GetManager().GetString(I18NStringKey.CurrencyCodeMaximumError));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the boolean check for the Currency code validity.
        /// </summary>
        /// <value>The IsCurrencyCodeValid.</value>
        public bool IsCurrencyCodeValid
        {
            get
            {
                return isCurrencyCodeValid;
            }
            set
            {
                if (isCurrencyCodeValid != value)
                {
                    isCurrencyCodeValid = value;
                    RaisePropertyChangedEvent("IsCurrencyCodeValid");
                }
            }
        }
    }
}
