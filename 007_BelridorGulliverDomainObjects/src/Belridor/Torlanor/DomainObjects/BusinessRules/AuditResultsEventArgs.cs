/*
 * Carries the result of an audit to event handlers: each invalid domain object paired with the
 * message explaining why it is invalid.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Base class for all post validation (audit) result event argument
    /// </summary>
    public class AuditResultsEventArgs : EventArgs
    {
        /// <summary>
        /// The invalid DomainObject found along with the message as to why the object is invalid
        /// </summary>
        private Dictionary<DomainObjectBase, string> invalidDomainObjects;

        /// <summary>
        /// Gets the invalid DomainObject found along with the message as to why the object is invalid
        /// </summary>
        public Dictionary<DomainObjectBase, string> InvalidDomainObjects
        {
            get
            {
                // Returns the same dictionary instance given to the constructor, so changes made
                // through either reference are visible in both.
                return this.invalidDomainObjects;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AuditResultsEventArgs"/> class.
        /// </summary>
        /// <param name="invalidDomainObjects">The invalid domain objects associated with this audit results</param>
        public AuditResultsEventArgs(Dictionary<DomainObjectBase, string> invalidDomainObjects)
        {
            // Stores the caller's dictionary by reference; nothing here checks it for null.
            this.invalidDomainObjects = invalidDomainObjects;
        }
    }
}
