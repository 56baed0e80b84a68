/*
 * Class-level attribute carrying a cloud entity type string; only one is allowed per class.
 */
using System;

namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// Cloud Entity type attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class CloudEntityTypeAttribute : Attribute
    {
        public string CloudEntityType { get; set; }

        /// <summary>
        /// The value is stored as given, with no checks.
        /// </summary>
        public CloudEntityTypeAttribute(string entityType)
        {
            this.CloudEntityType = entityType;
        }
    }
}
