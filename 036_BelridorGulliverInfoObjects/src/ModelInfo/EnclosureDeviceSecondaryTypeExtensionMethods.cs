/*
 * Gives the localized short name of an enclosure device secondary type. The string is read from
 * the shared I18N reader for the requested culture.
 */
using System.Text;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Globalization;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
  public static class EnclosureDeviceSecondaryTypeExtensionMethods
  {
    /// <summary>
    /// Passes the locale, null or not, straight to GetString, so its null handling decides which
    /// culture is used.
    /// </summary>
    public static string Abbreviation( this EnclosureDeviceSecondaryType enclosureDeviceSecondaryType,
      CultureInfo locale = null )
    {
      // Any type not named in the switch below gets this empty string, and no lookup is made for
      // it.
      string abbreviation = string.Empty;

      switch( enclosureDeviceSecondaryType )
      {
        case EnclosureDeviceSecondaryType.UniversalRpm:
          abbreviation = BelridorI18NReader.GetReader().GetInstance().GetString( I18NStringKey.EnclosureDeviceSecondaryType_UniversalRpm, locale );
          break;
        case EnclosureDeviceSecondaryType.RelayRpm:
          abbreviation = BelridorI18NReader.GetReader().GetInstance().GetString( I18NStringKey.EnclosureDeviceSecondaryType_RelayRpm, locale );
          break;
        case EnclosureDeviceSecondaryType.MotorRpm:
          abbreviation = BelridorI18NReader.GetReader().GetInstance().GetString( I18NStringKey.EnclosureDeviceSecondaryType_MotorRpm, locale );
          break;
        case EnclosureDeviceSecondaryType.AdaptiveRpm:
          abbreviation = BelridorI18NReader.GetReader().GetInstance().GetString( I18NStringKey.EnclosureDeviceSecondaryType_AdaptiveRpm, locale );
          break;
        case EnclosureDeviceSecondaryType.ElectronicLowVoltageRpm:
          abbreviation = BelridorI18NReader.GetReader().GetInstance().GetString( I18NStringKey.EnclosureDeviceSecondaryType_ElectronicLowVoltageRpm, locale );
          break;
        case EnclosureDeviceSecondaryType.QuietFanSpeedControlRpm:
          abbreviation = BelridorI18NReader.GetReader().GetInstance().GetString( I18NStringKey.EnclosureDeviceSecondaryType_QuietFanSpeedControlRpm, locale );
          break;
      }

      return abbreviation;
    }
  }
}
