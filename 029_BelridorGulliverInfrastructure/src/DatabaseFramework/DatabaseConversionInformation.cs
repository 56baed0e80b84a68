/*
 * Holds one step of a version-to-version database conversion: the source and target
 * DatabaseVersion, the delegate that performs the step and how many progress steps it takes. Each
 * of the three constructors fills a different subset of the readonly fields and leaves the rest
 * null or 0. The first pairs an IDBConversionInformation action with a fixed step count. The
 * second replaces the fixed count with a callback that computes it. The third takes an action over
 * an XmlDocument instead. Code consuming an instance must therefore check which delegate and which
 * step source are set.
 */
using System;
using System.Xml;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// Container class that contains the from version, to version and the method that implements the conversion.
    /// This class is used for the cascaded conversion between multiple versions.
    /// </summary>
    public class DatabaseConversionInformation
    {
        public readonly DatabaseVersion FromVersion;
        public readonly DatabaseVersion ToVersion;
        /// <summary>
        /// Null when the XmlDocument constructor was used.
        /// </summary>
        public readonly Action<IDBConversionInformation> ConversionMethod;
        /// <summary>
        /// Set only by the second constructor; there NumberOfSteps stays 0, so the step count comes
        /// only from calling this delegate with the conversion information.
        /// </summary>
        public readonly Func<IDBConversionInformation, int> GetStepCountMethod;
        /// <summary>
        /// Set only by the third constructor, which leaves ConversionMethod and GetStepCountMethod
        /// null.
        /// </summary>
        public readonly Action<XmlDocument> ConversionMethodXml;
        public readonly int NumberOfSteps;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseConversionInformation"/> class.
        /// </summary>
        /// <param name="fromVersion">From version.</param>
        /// <param name="toVersion">To version.</param>
        /// <param name="conversionMethod">The conversion method.</param>
        /// <param name="numberOfSteps">number of steps the conversion</param>
        public DatabaseConversionInformation(DatabaseVersion fromVersion, DatabaseVersion toVersion, Action<IDBConversionInformation> conversionMethod, int numberOfSteps)
        {
            FromVersion = fromVersion;
            ToVersion = toVersion;
            ConversionMethod = conversionMethod;
            NumberOfSteps = numberOfSteps;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseConversionInformation"/> class.
        /// </summary>
        /// <param name="fromVersion">From version.</param>
        /// <param name="toVersion">To version.</param>
        /// <param name="conversionMethod">The conversion method.</param>
        /// <param name="stepCountMethod">Returns the number of steps the conversion</param>
        public DatabaseConversionInformation(DatabaseVersion fromVersion, DatabaseVersion toVersion, Action<IDBConversionInformation> conversionMethod, Func<IDBConversionInformation, int> stepCountMethod)
        {
            FromVersion = fromVersion;
            ToVersion = toVersion;
            ConversionMethod = conversionMethod;
            GetStepCountMethod = stepCountMethod;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseConversionInformation"/> class.
        /// </summary>
        /// <param name="fromVersion">From version.</param>
        /// <param name="toVersion">To version.</param>
        /// <param name="conversionMethod">The conversion method.</param>
        /// <param name="numberOfSteps">number of steps the conversion</param>
        public DatabaseConversionInformation(DatabaseVersion fromVersion, DatabaseVersion toVersion, Action<XmlDocument> conversionMethod, int numberOfSteps)
        {
            FromVersion = fromVersion;
            ToVersion = toVersion;
            ConversionMethodXml = conversionMethod;
            NumberOfSteps = numberOfSteps;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Formats a localized header from the from-version, the to-version and the conversion
            // delegate; for instances built with an XmlDocument action, that delegate argument is
            // null.
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CONVERSION_HEADER_INFO, FromVersion, ToVersion, ConversionMethod);
        }
    }
}
