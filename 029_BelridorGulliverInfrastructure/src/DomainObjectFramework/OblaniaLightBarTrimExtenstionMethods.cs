/*
 * Extension methods turn a OblaniaLightBarTrim value into a two-letter model code, or into
 * description text from BelridorEnum.GetValueString.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Globalization;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class OblaniaLightBarTrimExtenstionMethods
    {
        public static string GetModelNumberString(this OblaniaLightBarTrim oblaniaLightBarTrim)
        {
            // Any value other than White or Black, including an undefined integer cast to the
            // enum, falls through to the XX code.
            return oblaniaLightBarTrim switch
            {
                OblaniaLightBarTrim.White => "WH",
                OblaniaLightBarTrim.Black => "BL",
                _ => "XX",
            };
        }

        public static string GetDescriptionString(this OblaniaLightBarTrim oblaniaLightBarTrim)
        {
            return BelridorEnum.GetValueString(oblaniaLightBarTrim, (CultureInfo)null);
        }
    }
}
