/*
 * Lists weather lookup outcomes with display-text keys; numbering starts at NoError = 1, so the
 * failures are 2 to 4 and a default value of 0 matches no member.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    public enum WeatherErrorCode
    {
        [I18NInformation(I18NResourceDefine.Weather_NoError_2817)]
        NoError = 1,
        [I18NInformation(I18NResourceDefine.Weather_NoError_2817)]
        AuthenticationFailed,
        [I18NInformation(I18NResourceDefine.Weather_NoError_2817)]
        ErrorRetrievingData,
        [I18NInformation(I18NResourceDefine.Weather_NoError_2817)]
        InvalidParameter
    }
}
