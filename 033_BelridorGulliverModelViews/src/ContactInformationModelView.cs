/*
 * Exposes one contact record of a project for data-bound editing, with the project's model view as
 * its parent. Most properties read and write straight through to the wrapped ContactInformation
 * domain object. The shipping flag and account type reach into the nested shipping and billing
 * objects and raise change notifications themselves. DescriptionType turns the free-text
 * description into an enum value, and ContactInfo fetches the record again by its Id once and
 * keeps it.
 */
using System;

using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public class ContactInformationModelView : DomainObjectModelViewBase, IParentModelViewType<ProjectModelView, Project>
    {
        #region Data
        /// <summary>
        /// Cache for ContactInfo. It is filled on first read and never cleared, so later reads
        /// return the same fetched instance.
        /// </summary>
        private ContactInformation contactInfo;
        #endregion

        #region Jai Ho Properties

        /// <summary>
        /// Cast of the base DomainObject; every property below depends on it being a
        /// ContactInformation.
        /// </summary>
        internal ContactInformation ContactInformation
        {
            get
            {
                return (ContactInformation)this.DomainObject;
            }
        }

        public bool IsUsingDefaultShippingAddress
        {
            get
            {
                // Requires ShippingInfo to be set, since the value lives on the shipping object,
                // not on the contact itself.
                return this.ContactInformation.ShippingInfo.IsUsingDefaultShippingAddress;
            }
            set
            {
                // Raised after the nested write so controls bound to this view refresh.
                this.ContactInformation.ShippingInfo.IsUsingDefaultShippingAddress = value;
                this.RaisePropertyChangedEvent("IsUsingDefaultShippingAddress");
            }
        }

        public string EmailAddress
        {
            get
            {
                // Like the other string fields below, this is a direct pass-through to the domain
                // object, with no notification raised in this class.
                return this.ContactInformation.EmailAddress;
            }
            set
            {
                this.ContactInformation.EmailAddress = value;
            }
        }

        public string Address
        {
            get
            {
                return this.ContactInformation.Address;
            }
            set
            {
                this.ContactInformation.Address = value;
            }
        }

        public string Notes
        {
            get
            {
                return this.ContactInformation.Notes;
            }
            set
            {
                this.ContactInformation.Notes = value;
            }
        }

        public AccountType AccountType
        {
            get
            {
                // Read and written through the BillingInformation property, so a billing object
                // must be present.
                return this.BillingInformation.AccountType;
            }
            set
            {
                this.BillingInformation.AccountType = value;
                this.RaisePropertyChangedEvent("AccountType");
            }
        }

        public ContactInformation ContactInfo
        {
            get
            {
                if (this.contactInfo == null)
                {
                    // Fetched by the wrapped object's Id instead of returning the wrapped object,
                    // then cached in contactInfo.
                    this.contactInfo = ContactInformation.Fetch(this.ContactInformation.Id);
                }

                return this.contactInfo;
            }
        }

        public string Description
        {
            get
            {
                return this.ContactInformation.Description;
            }
            set
            {
                this.ContactInformation.Description = value;
            }
        }

        public ContactDescriptionType DescriptionType
        {
            get
            {  
                // Spaces are stripped before a case-sensitive Enum.Parse, so a description "A B"
                // is parsed as a member named AB. A null Description fails at Replace, and text
                // matching no member makes Enum.Parse throw ArgumentException.
                string str = this.Description;
                str = str.Replace(" ", "");
                return (ContactDescriptionType)Enum.Parse(typeof(ContactDescriptionType), str);
            }
        }

        public string URL
        {
            get
            {
                return this.ContactInformation.URL;
            }
            set
            {
                this.ContactInformation.URL = value;
            }
        }

        public string PhoneNumber
        {
            get
            {
                return this.ContactInformation.PhoneNumber;
            }
            set
            {
                this.ContactInformation.PhoneNumber = value;
            }
        }

        public string CellNumber
        {
            get
            {
                return this.ContactInformation.CellNumber;
            }
            set
            {
                this.ContactInformation.CellNumber = value;
            }
        }

        public string FaxNumber
        {
            get
            {
                return this.ContactInformation.FaxNumber;
            }
            set
            {
                this.ContactInformation.FaxNumber = value;
            }
        }

        public string ContactName
        {
            get
            {
                return this.ContactInformation.ContactName;
            }
            set
            {
                this.ContactInformation.ContactName = value;
            }
        }

        public string Company
        {
            get
            {
                return this.ContactInformation.Company;
            }
            set
            {
                this.ContactInformation.Company = value;
            }
        }

        public ShippingInformation ShippingInfo
        {
            get
            {
                // Setting a new shipping object replaces the whole nested record, and
                // IsUsingDefaultShippingAddress then reads from the new one.
                return this.ContactInformation.ShippingInfo;
            }
            set
            {
                this.ContactInformation.ShippingInfo = value;
            }
        }

        public BillingInformation BillingInformation
        {
            get
            {
                // AccountType reads and writes through whatever object this returns, so replacing
                // it changes where the account type is stored.
                return this.ContactInformation.BillingInformation;
            }
            set
            {
                this.ContactInformation.BillingInformation = value;
            }
        }

        public bool IsPrimaryInstaller
        {
            get
            {
                // Read-only here: the flag can be shown through this view but not edited.
                return this.ContactInformation.IsPrimaryInstaller;
            }
        }

        public string ProjectName
        {
            get
            {
                return this.ContactInformation.ProjectName;
            }
            set
            {
                this.ContactInformation.ProjectName = value;
            }
        }

        public string CompanyContactName
        {
            get
            {
                return this.ContactInformation.CompanyContactName;
            }
            set
            {
                this.ContactInformation.CompanyContactName = value;
            }
        }

        public string CompanyContactJobTitle
        {
            get
            {
                return this.ContactInformation.CompanyContactJobTitle;
            }
            set
            {
                this.ContactInformation.CompanyContactJobTitle = value;
            }
        }

        public string EmergencyPhoneNumber
        {
            get
            {
                return this.ContactInformation.EmergencyPhoneNumber;
            }
            set
            {
                this.ContactInformation.EmergencyPhoneNumber = value;
            }
        }

        public string EmergencyEmailAddress
        {
            get
            {
                return this.ContactInformation.EmergencyEmailAddress;
            }
            set
            {
                this.ContactInformation.EmergencyEmailAddress = value;
            }
        }
        #endregion
    }
}
