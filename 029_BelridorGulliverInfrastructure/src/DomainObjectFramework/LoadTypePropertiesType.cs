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
      OblaniaLighting,
      // members named by 007, written here; numbers not in the first commit
      BallastInterface,
      Eco,
      BallastProperties,
      Ballast,
      DefaultBallastInterface,
      SmartLoadFixture,
      HeatingVentilationAirConditioningLoadTypeProperties,
      None,
      DALIEMERGENCY,
      KETRASMARTLAMP,
      LegacyLighting,
      ELVLighting,
      MotorShade,
      eContactClosureOutputLoadTypeProperties,
      eFanLoadTypeProperties,
      eHighVoltage3WireMotorLoadTypeProperties,
      eOblaniaLightingLoadTypeProperties,
      eLightingLoadTypeProperties,
      eQSShadeLoadTypeProperties,
      eDraperyLoadTypeProperties,
      eVenetianBlindLoadTypeProperties,
      eHeatingVentilationAirConditioningLoadTypeProperties,
      eReceptacleLoadTypeProperties,
      NoAdvancedProperties,
      DigitalLighting,
      Neo0To10,
      HeatingVentilationAirConditioningProperties,
      HighEndLowEnd,
      LED,
      AdvancedProperties,
      Oblania,
      DiscreteContactClosureLoadProperties,
      DimmingLoadProperties,
      QSShadeWired,
      VenetianBlindLoadTypeProperties,
      QSShadeLoadTypeProperties,
      ShadeClass,
      ELVIncandescentShade,
      IncandescentConstantPowerShade,
      EcoSystem,
      // members named by 014, written here; numbers not in the first commit
      BlindController = 56,
      RS485Shade = 57,
      // member named by 045, written here; number not in the first commit
      RepeaterProperties = 58,
      // named by 033 (ModelViews), written here; numbers not in the first commit
      SceneController = 59
   }
}
