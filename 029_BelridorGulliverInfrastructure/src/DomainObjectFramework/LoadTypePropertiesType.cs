/*
 * Lists the property groups a load can belong to, such as lighting, fan, shade or receptacle;
 * Unknown is first and so equals 0.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
   public enum LoadTypePropertiesType
   {
      Unknown,
      ContactClosureOutput,
      Fan,
      HighVoltage3WireMotor,
      Lighting,
      QedShade,
      QSShade,
      HeatingVentilationAirConditioning,
      VenetianBlind,
      Receptacle,
      OblaniaLighting
   }
}
