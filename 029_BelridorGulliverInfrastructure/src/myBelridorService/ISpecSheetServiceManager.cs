/*
 * Contract for the spec-sheet service, monitored through IMonitorService. One call sends a request
 * DTO and returns a response DTO. Another takes any sequence of model numbers and returns the
 * result of finding which of them are invalid.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Services;
using System.ServiceModel;
namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
    public interface ISpecSheetServiceManager : IMonitorService
    {
        /// <summary>
        /// Gets the spec sheets.
        /// </summary>
        /// <param name="specSheetRequest">
        /// </param>
        /// <returns>
        /// </returns>
        SpecSheetServiceResponseDto GetSpecSheets(SpecSheetServiceRequestDto specSheetRequest);

        /// <summary>
        /// Gets the invalid model numbers.
        /// </summary>
        /// <param name="modelNumbersToValidate">
        /// The model numbers to validate.
        /// </param>
        /// <returns>
        /// </returns>
        FindInvalidModelNumberByPostResult GetInvalidModelNumbers(IEnumerable<string> modelNumbersToValidate);
    }
}
