/*
 * Event data holding the database and GUI version strings from before and after a project
 * conversion. PerformDBConversion fills all four from DatabaseVersionManager before converting and
 * writes them to its log entry afterwards.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Microsoft.Extensions.Logging;
    using System;

    /// <summary>
    /// This event happens on conversion.
    /// </summary>
    [BelridorLogging]
    public class ProjectConversionArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets oldDbVersion
        /// Db version before conversion
        /// </summary>
        public string OldDbVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Db version after conversion
        /// </summary>
        public string NewDbVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets GUI version before conversion
        /// </summary>
        public string OldGuiVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets GUI version after conversion
        /// </summary>
        public string NewGuiVersion
        {
            get;
            set;
        }
    }
}
