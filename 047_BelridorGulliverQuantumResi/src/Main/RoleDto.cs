/*
 * Defines RoleDto, a role id paired with a string key; Description looks the key up through the
 * I18N reader each time it is read instead of storing text.
 */
using System.Timers;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public record class RoleDto(int Id, I18NStringKey DescriptionStringKey)
    {
        public string Description => BelridorI18NReader.GetReader().GetInstance().GetString(DescriptionStringKey);
    }
}
