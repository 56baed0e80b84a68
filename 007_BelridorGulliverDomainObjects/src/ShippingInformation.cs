/*
 * Holds the shipping details of an order and tells any listener, such as a data-bound screen,
 * which property changed by raising PropertyChanged with that property's name. Every setter stores
 * the value and then notifies. City, State and Country notify only when the new value differs from
 * the old one, while the other setters notify on every assignment. ShippingAddress is computed on
 * each read from the two address lines and has no change notification of its own.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.ComponentModel;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
    public class ShippingInformation: INotifyPropertyChanged
    {
        bool isUsingDefaultShippingAddress;
        string shippingName;
        string addressLine1;
        /// <summary>
        /// Starts as an empty string rather than null, so reading AddressLine2 before it is set
        /// returns "".
        /// </summary>
        string addressLine2 = string.Empty;
        string companyName;
        string stateName;
        string city;
        LocationStateInfo state;
        string zipPostalCode;
        LocationCountryInfo country;
        string specialInstructions;
        ShippingMethod shippingMethod;

        public string AddressLine1
        {
            get { return addressLine1; }
            set
            {
                addressLine1 = value;
                OnPropertyChanged("AddressLine1");
            }
        }
        public string AddressLine2  {
            get { return addressLine2; }
            set
            {
                addressLine2 = value;
                OnPropertyChanged("AddressLine2");
            }
        }
        public string ShippingName
        {
            get { return shippingName; }
            set
            {
                shippingName= value;
                OnPropertyChanged("ShippingName");
            }
        }
        /// <summary>
        /// Joins the two lines with one space, so AddressLine1 "12 Main St" and AddressLine2 ""
        /// give "12 Main St " with a trailing space. Setting either line raises only that line's
        /// name, never "ShippingAddress", so a listener must refresh this value itself.
        /// </summary>
        public string ShippingAddress
        {
            get
            {
                return (AddressLine1 + " " + AddressLine2);
            }
        }
        public string City
        {
            get { return city; }
            set
            {
                // The guard leaves the field alone and raises nothing when the same value is
                // assigned again. State and Country below use the same pattern with their types'
                // != operator.
                if (city != value)
                {
                    city = value;
                    OnPropertyChanged("City");
                }
            }
        }
        
        public string CompanyName
        {
            get { return companyName; }
            set
            {
                companyName = value;
                OnPropertyChanged("CompanyName");
            }
        }
        public string StateName
        {
            get { return stateName; }
            set
            {
                stateName = value;
                OnPropertyChanged("StateName");
            }
        }
        public bool IsUsingDefaultShippingAddress
        {
            get { return isUsingDefaultShippingAddress; }
            set
            {
                isUsingDefaultShippingAddress = value;
                OnPropertyChanged("IsUsingDefaultShippingAddress");
            }
        }
        public LocationStateInfo State
        {
            get { return state; }
            set
            {
                if (state != value)
                {
                    state = value;
                    OnPropertyChanged("State");
                }
            }
        }
        public LocationCountryInfo Country
        {
            get { return country; }
            set
            {
                if (country != value)
                {
                    country = value;
                    OnPropertyChanged("Country");
                }
            }
        }
        public string ZipPostalCode
        {
            get { return zipPostalCode; }
            set
            {
                zipPostalCode = value;
                OnPropertyChanged("ZipPostalCode");
            }
        }
        public string SpecialInstructions
        {
            get { return specialInstructions; }
            set
            {
                specialInstructions = value;
                OnPropertyChanged("SpecialInstructions");
            }
        }
        public ShippingMethod ShippingMethod
        {
            get { return shippingMethod; }
            set
            {
                shippingMethod= value;
                OnPropertyChanged("ShippingMethod");
            }
        }

        // Occurs when a property value changes.
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when there are no subscribers. The name passed in must match the property
        /// name exactly, or bound listeners will not update.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Raise the PropertyChanged event.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
