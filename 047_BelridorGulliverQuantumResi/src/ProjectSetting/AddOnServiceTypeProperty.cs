/*
 * Exposes the quantity of one add-on service type as a bindable property kept in application-level
 * preferences. The service type given to the constructor picks a preference group and name through
 * extension methods. When that name is null or empty, the quantity is fixed at 1, cannot be
 * edited, and writes are dropped silently. Otherwise reads and writes go straight to the shared
 * PreferenceManager singleton, so every instance for the same service type sees one stored value.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Microsoft.Extensions.Logging;
using System.ComponentModel;


namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    [BelridorLogging]
    public  class AddOnServiceTypeProperty : INotifyPropertyChanged
    {
        private AddOnServiceType selectedServiceType;

        public AddOnServiceTypeProperty(AddOnServiceType addOnServiceType)
        {
            selectedServiceType = addOnServiceType;
        }
        private static ILogger<AddOnServiceTypeProperty> Log
        {
            get { return BelridorLogging<AddOnServiceTypeProperty>.Log; }
        }
        public int Quantity 
        {
            get
            {
                if(string.IsNullOrEmpty(AddOnServiceTypeExtensionMethods.GetPreferenceNameForQuantity(selectedServiceType)))
                {
                    return 1;
                }
                // The value is read from preferences on every get and never cached here.
                return (int)Singleton<PreferenceManager>.Instance.GetPreferenceValue(AddOnServiceTypeExtensionMethods.GetPreferenceGroupNameForQuantity(selectedServiceType), AddOnServiceTypeExtensionMethods.GetPreferenceNameForQuantity(selectedServiceType), PreferenceTypes.Application);
            }

            set
            {
                string preferenceName = AddOnServiceTypeExtensionMethods.GetPreferenceNameForQuantity(selectedServiceType);
                if (!string.IsNullOrEmpty(preferenceName))
                {
                    // The old value is not compared first, so assigning the same number still
                    // raises PropertyChanged.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(AddOnServiceTypeExtensionMethods.GetPreferenceGroupNameForQuantity(selectedServiceType), preferenceName, value, PreferenceTypes.Application);

                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs("Quantity"));
                    }
                }
            }
        }
        public bool IsQuantityEditable
        {
            get
            {
                // This uses the same test as the Quantity getter, so input is disabled exactly
                // when the quantity is fixed at 1.
                return !(string.IsNullOrEmpty(AddOnServiceTypeExtensionMethods.GetPreferenceNameForQuantity(selectedServiceType)));
            }
        }

        public string QuantityEditablePostFixText 
        {
            get
            {
                return AddOnServiceTypeExtensionMethods.GetPostFixTextForQuantity(selectedServiceType);
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }
}
