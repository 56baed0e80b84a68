/*
 * Written for the build (the first commit names it and lacks it): marks the automation peers whose
 * patterns AutomationExtensions.GetSupportedPattern resolves.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Automation
{
    public interface ICustomAutomationPeer
    {
    }
}
