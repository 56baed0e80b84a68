using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Engraving;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// GraphicalSheet that serves as top level graphical object
    /// It can contains Areas, ControlStationSystems and SmartLamps
    /// </summary>
    public partial class GraphicalSheet : GraphicalDomainObject<Area, IImageData>, IObjectActivationState
    {
    }
}
