/*
 * Declares an internal class with only an empty constructor; it keeps no state and exposes
 * nothing.
 */
using System.Windows;
using Microsoft.Win32;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    class ProjectSettingConfigurationViewModel
    {
        public ProjectSettingConfigurationViewModel()
        {
        }
    }
}
