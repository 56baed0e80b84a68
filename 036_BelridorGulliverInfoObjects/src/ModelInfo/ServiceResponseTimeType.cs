/*
 * Service response time options; value order is not time order, since FourtyEightHoursOrLess is 4
 * and TwentyFourHoursOrLess is 3. Unknown has no display text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum ServiceResponseTimeType
{
    Unknown = 0,
    [I18NInformation(37535)] WhenAvailable = 1,
    [I18NInformation(18400)] SeventyTwoHoursOrLess = 2,
    [I18NInformation(18401)] TwentyFourHoursOrLess = 3,
    [I18NInformation(37476)] FourtyEightHoursOrLess = 4,
    // members named by 007, written here; numbers not in the first commit
    PRIORITY_RESPONSE_1_YEAR = 5,
    NextBusinessDay = 6,
    // members named by 047, written here; numbers not in the first commit
    FourHour = 7,
    NextAvailable = 8,
    TwoHour = 9
}
