/*
 * Holds report billing fields (account type, purchase order and account number) for binding, and
 * raises PropertyChanged only when a value actually changes. The constructor seeds the account
 * type from a stored preference. It seeds the account number from the current user, falling back
 * to a stored preference. Later edits to AccountNumber are written back to that same preference
 * before observers are notified. Purchase order lives only in memory.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.DomainObjects
{
    public class BillingInformation : INotifyPropertyChanged
    {
        #region Members
        private AccountType accountType;
        private string purchaseOrder = string.Empty;
        private string accountNumber = string.Empty;
        #endregion

        #region Properties
        public string PurchaseOrder
        {
            get { return purchaseOrder; }
            set
            {
                // String != is an ordinal comparison, so assigning an equal value raises no event.
                if (purchaseOrder != value)
                {
                    purchaseOrder = value;
                    OnPropertyChanged("PurchaseOrder");
                }
            }
        }

        public AccountType AccountType
        {
            get { return accountType; }
            set
            {
                if (accountType != value)
                {
                    accountType = value;
                    OnPropertyChanged("AccountType");
                }
            }
        }

        public string AccountNumber
        {
            get { return accountNumber; }
            set
            {
                if (accountNumber != value)
                {
                    accountNumber = value;
                    // Written to the preference before PropertyChanged is raised; only
                    // AccountNumber is written back here, while AccountType changes stay in this
                    // object.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.Report_AccountNumber,
                    InfoObjects.ReferenceInfo.PreferenceTypes.DOBASE, value);
                    OnPropertyChanged("AccountNumber");
                }
            }
        }
        #endregion 

        #region functions
        /// <summary>
        /// Assigns backing fields directly, so construction raises no events and writes no
        /// preference.
        /// </summary>
        public BillingInformation()
        {
            PreferenceDomainObjectBase serializedPreferenceValue =
                Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.Report_AccountType,
                    InfoObjects.ReferenceInfo.PreferenceTypes.DOBASE);
            if (serializedPreferenceValue != null)
            {
                // The cast throws InvalidCastException if the stored value is not an AccountType;
                // with no stored preference the field keeps its default value.
                this.accountType = (AccountType)serializedPreferenceValue.PreferenceValue;
            }
            // The user's own AccountNumber wins; an empty one falls back to the ship-to number,
            // and a null Accounts yields null through ?. instead of throwing.
            string accountNumberValue = !string.IsNullOrEmpty(UserManager.Instance.GetCurrentUser().AccountNumber)
                ? UserManager.Instance.GetCurrentUser().AccountNumber
                : UserManager.Instance.GetCurrentUser().Accounts?.ShipToNumber;
            // The preference lookup runs only when both user sources gave null or empty.
            if(string.IsNullOrEmpty(accountNumberValue))
            {
                serializedPreferenceValue =
                Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.Report_AccountNumber,
                    InfoObjects.ReferenceInfo.PreferenceTypes.DOBASE);
                if (serializedPreferenceValue != null)
                {
                    accountNumberValue = (string)serializedPreferenceValue.PreferenceValue;
                }
            }
            // Leaves the field non-null after construction; for example, no user value and no
            // stored preference give string.Empty.
            this.accountNumber = accountNumberValue ?? string.Empty;
        }
        #endregion

        #region Events

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion 

        #endregion
    }
}
