/*
 * Written for the build: the BACnet id page of the BACnet integration screen (BACnetViewComposer, in
 * ConfigureBACnetIntegrationMainViewComposer's BACnetRegion) is composed with this view model, and the first commit
 * lacks it. It offers the kinds of object that take BACnet ids (BACnetIdAssignableObjectType), keeps the one chosen,
 * and says whether that kind takes a base address (DoesSupportBaseAddress).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ConfigureIntegration
{
    public class BACnetViewModel : ViewModelBase
    {
        private BACnetIdAssignableObjectType selectedBACnetIdAssignableObjectType;

        public IEnumerable<BACnetIdAssignableObjectType> BACnetIdAssignableObjectTypes
        {
            get { return Enum.GetValues(typeof(BACnetIdAssignableObjectType)).Cast<BACnetIdAssignableObjectType>(); }
        }

        public BACnetIdAssignableObjectType SelectedBACnetIdAssignableObjectType
        {
            get { return selectedBACnetIdAssignableObjectType; }
            set
            {
                if (selectedBACnetIdAssignableObjectType != value)
                {
                    selectedBACnetIdAssignableObjectType = value;
                    RaisePropertyChangedEvent("SelectedBACnetIdAssignableObjectType");
                    RaisePropertyChangedEvent("IsBaseAddressSupported");
                }
            }
        }

        public bool IsBaseAddressSupported
        {
            get { return SelectedBACnetIdAssignableObjectType.DoesSupportBaseAddress(); }
        }
    }
}
