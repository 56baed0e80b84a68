/*
 * Maps a OblaniaLightBarLensStyle to a fixed model code and to a localized description fetched
 * through VisualIdManager. Both methods cover the same three styles. Any other value gets the code
 * XXXXX and an empty description, so a new style needs a case in each method.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class OblaniaLightBarLensStyleExtenstionMethods
    {
        /// <summary>
        /// The codes are literals, not localized, so they read the same in every language.
        /// </summary>
        public static string GetModelNumberString(this OblaniaLightBarLensStyle oblaniaLightBarLensStyle)
        {
            string ModelNumberString;
            switch (oblaniaLightBarLensStyle)
            {
                case OblaniaLightBarLensStyle.HighOutput:
                    ModelNumberString = "HO350";
                    break;

                case OblaniaLightBarLensStyle.UniformLens:
                    ModelNumberString = "UL250";
                    break;

                case OblaniaLightBarLensStyle.LongRun:
                    ModelNumberString = "LR200";
                    break;

                default:
                    ModelNumberString = "XXXXX";
                    break;
            }

            return ModelNumberString;
        }

        /// <summary>
        /// The manager is fetched afresh on each call and returns the string for the style's key.
        /// </summary>
        public static string GetDescriptionString(this OblaniaLightBarLensStyle oblaniaLightBarLensStyle)
        {
            string DescriptionString;
            switch (oblaniaLightBarLensStyle)
            {
                case OblaniaLightBarLensStyle.HighOutput:
                    DescriptionString = VisualIdManager.GetManager().GetString(I18NStringKey.HighOutput);
                    break;

                case OblaniaLightBarLensStyle.UniformLens:
                    DescriptionString = VisualIdManager.GetManager().GetString(I18NStringKey.UniformLens);
                    break;

                case OblaniaLightBarLensStyle.LongRun:
                    DescriptionString = VisualIdManager.GetManager().GetString(I18NStringKey.LongRun);
                    break;

                default:
                    DescriptionString = string.Empty;
                    break;
            }

            return DescriptionString;
        }
    }
}
