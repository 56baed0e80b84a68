/*
 * Attribute for enum-style fields, at most one per field, that pairs the field with a hardware
 * LoadType and an optional abbreviation. The abbreviation comes from a localized string lookup or
 * a literal string, or is left unset.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    internal class LoadTypeAttribute : Attribute
    {
        private LoadType hardwareLoadType;
        private string abbreviation;

        public LoadType HardwareLoadType
        {
            get { return hardwareLoadType; }
        }

        public string Abbrevation
        {
            get { return abbreviation; }
        }

        /// <summary>
        /// Casts the integer to I18NStringKey and resolves the text through VisualIdManager when
        /// the attribute is constructed, which happens each time reflection reads it.
        /// </summary>
        public LoadTypeAttribute(LoadType loadType, int stringID)
        {
            hardwareLoadType = loadType;
            abbreviation = VisualIdManager.GetManager().GetString((I18NStringKey)stringID);
        }

        public LoadTypeAttribute(LoadType loadType, string abbrevation)
        {
            hardwareLoadType = loadType;
            abbreviation = abbrevation;
        }

        /// <summary>
        /// Leaves the abbreviation null, so Abbrevation returns null for fields marked this way.
        /// </summary>
        public LoadTypeAttribute(LoadType loadType)
        {
            hardwareLoadType = loadType;
        }
    }
}
