/*
 * Holds short code strings as public constants for shared use elsewhere, plus a typed logger from
 * the shared logging helper.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System.Buffers;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class ConstantStringHelper
    {
        public const string Translucent = "T";
        public const string CE = "CE";
        public const string Opaque = "A";
        /// <summary>
        /// The constant named Space holds a hyphen, not a space character.
        /// </summary>
        public const string Space = "-";
        public const string AU = "AU";
        public const string WhiteMatteFinish = "WH";
        public const string GrxFaceplatePreFix = "GRX";
        public const string GrxFaceplateMiddleString = "GRC";
        private static ILogger<ConstantStringHelper> Log { get { return BelridorLogging<ConstantStringHelper>.Log; } }
    }
}
