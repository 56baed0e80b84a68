/*
 * Declares an internal class whose only member is an empty constructor, so it holds no state and
 * builds no view.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi
{
    class ProjectSettingConfigurationViewComposer
    {
        public ProjectSettingConfigurationViewComposer()
        {
        }
    }
}
