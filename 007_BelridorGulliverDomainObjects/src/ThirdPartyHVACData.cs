/*
 * Gives the program one replaceable point for reaching third-party climate-control data. Callers
 * go through GetData, which asks the current resolver. The default resolver always hands back the
 * single data object it created, so every caller shares the same manufacturer settings,
 * configuration document and load state until the resolver is replaced.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public static partial class ThirdPartyHVACData
    {
        private class LogT { }
        /// <summary>
        /// IThirdPartyHVACDataResolver
        /// </summary>
        public static IThirdPartyHVACDataResolver ThirdPartyHVACDataResolver { get; set; } = new SingletonThirdPartyHVACDataResolver();

        /// <summary>
        /// To resolve and return IThirdPartyHVACData.
        /// </summary>
        public static IThirdPartyHVACData GetData()
        {
            // Reads the resolver on every call, so assigning a different resolver redirects all
            // later callers; a null resolver makes this throw.
            return ThirdPartyHVACDataResolver.ResolveThirdPartyHVACData();
        }

        private static ILogger<LogT> Log { get { return BelridorLogging<LogT>.Log; } }
    }

    [BelridorLogging]
    public class SingletonThirdPartyHVACDataResolver : IThirdPartyHVACDataResolver
    {
        /// <summary>
        /// The ThirdPartyHVACDataImplementation instance.
        /// </summary>
        private readonly ThirdPartyHVACDataImplementation thirdPartyHVACDataImplementation = new ThirdPartyHVACDataImplementation();

        /// <summary>
        /// To resolve and return IThirdPartyHVACData.
        /// </summary>
        public IThirdPartyHVACData ResolveThirdPartyHVACData()
        {
            // Returns the same object each time, so changes made through one caller are visible to
            // all others using this resolver.
            return thirdPartyHVACDataImplementation;
        }

        private static ILogger<SingletonThirdPartyHVACDataResolver> Log { get { return BelridorLogging<SingletonThirdPartyHVACDataResolver>.Log; } }
    }

    /// <summary>
    /// Holds the values only: the dictionary and the document stay null until something sets them.
    /// </summary>
    [BelridorLogging]
    public class ThirdPartyHVACDataImplementation : IThirdPartyHVACData
    {
        /// <summary>
        /// This stores the mapping between manufacturer name and its settings.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, ThirdPartyHVACManufacturerSettings> ManufacturerAndItsSettings { get; set; }

        /// <summary>
        /// This stores the XDocument of the loaded XML file.
        /// </summary>
        public System.Xml.Linq.XDocument XDoc { get; set; }

        /// <summary>
        /// This stores the state of the XML file (load status).
        /// </summary>
        public ThirdPartyHVACXMLFileState XmlFileState { get; set; }

        private static ILogger<ThirdPartyHVACDataImplementation> Log { get { return BelridorLogging<ThirdPartyHVACDataImplementation>.Log; } }
    }
}
