/*
 * Presents a project contact record as text fields plus one numeric flag for the processor
 * configuration, covering installer, company and emergency contact details. Each string passes
 * through GetDefaultValue from the base class before export, and the description comes from
 * GetSelectedDescription rather than a stored field. Every property dereferences the typed
 * reference without a null check, so the wrapper must be built over a ContactInformation and read
 * before Dispose clears it.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// ContactInformationData is the class the wraps the ContactInformation and allows
    /// for dynamic properties to be set on the DataObjects
    /// </summary>
    public class ContactInformationData : DataObjectBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public ContactInformationData(IDomainObject domainObject) : base(domainObject)
        {
            contactInformation = domainObject as ContactInformation;
        }

        /// <summary>
        /// Set by the constructor with an as-cast, so it is null if the wrapped object is of
        /// another type.
        /// </summary>
        private ContactInformation contactInformation = null;

        public string EmailAddress => GetDefaultValue(contactInformation.EmailAddress);

        public string Address => GetDefaultValue(contactInformation.Address);

        public string PhoneNumber => GetDefaultValue(contactInformation.PhoneNumber);

        public string CellNumber => GetDefaultValue(contactInformation.CellNumber);

        public string FaxNumber => GetDefaultValue(contactInformation.FaxNumber);

        public string URL => GetDefaultValue(contactInformation.URL);

        public string Notes => GetDefaultValue(contactInformation.Notes);

        public string Description => GetDefaultValue(contactInformation.GetSelectedDescription());

        public string ContactName => GetDefaultValue(contactInformation.ContactName);

        public string Company => GetDefaultValue(contactInformation.Company);

        /// <summary>
        /// Booleans are exported as numbers: Convert.ToUInt32 turns true into 1 and false into 0,
        /// which is then widened to long.
        /// </summary>
        public long IsPrimaryInstaller => Convert.ToUInt32(contactInformation.IsPrimaryInstaller);

        public string CompanyContactName => GetDefaultValue(contactInformation.CompanyContactName);

        public string CompanyContactJobTitle => GetDefaultValue(contactInformation.CompanyContactJobTitle);

        public string EmergencyPhoneNumber => GetDefaultValue(contactInformation.EmergencyPhoneNumber);

        public string EmergencyEmailAddress => GetDefaultValue(contactInformation.EmergencyEmailAddress);

        /// <summary>
        /// dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    contactInformation = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
