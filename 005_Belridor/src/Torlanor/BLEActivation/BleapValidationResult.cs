/*
 * Carries one validator's outcome: the import error code, a business error code, the file value
 * behind a mismatch, the rejected file objects and the localized message.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.BLEActivation
{
    /// <summary>
    /// Defines <see cref="BleapValidationResult"/>.
    /// </summary>
    public class BleapValidationResult
    {
        public ImportErrorCodeType ImportErrorCode { get; set; }

        public BleapBusinessRunErrorCode BleapErrorCode { get; set; }

        public string BleapFileValue { get; set; }

        public List<IBleapObject> InValidResponses { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
