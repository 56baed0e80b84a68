/*
 * Nine activation sections numbered 0 to 8, with StartActivationSection = 0 as the default value.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum ActivationSection
    {
        StartActivationSection = 0,
        ExitActivationSection = 1,
        DeviceHeardSection = 2,
        ButtonPressSection = 3,
        UsePCSection = 4,
        BallastPreparingForActivationSection = 5,
        VerifyActivationSection = 6,
        Q96WiggleView = 7,
        MobileAppSection = 8
    }
}
