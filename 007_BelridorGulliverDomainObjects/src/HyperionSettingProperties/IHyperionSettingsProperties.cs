/*
 * Requires each settings state to expose a read-only SettingsType and to write its properties
 * through an IWriter.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    public interface IHyperionSettingsProperties
    {
        HyperionSettingsType SettingsType { get; }
        void WriteProperties(IWriter writer);
    }
}
