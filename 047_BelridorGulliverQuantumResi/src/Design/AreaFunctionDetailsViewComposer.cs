using System.Diagnostics.CodeAnalysis;

using Belridor.Gulliver.Infrastructure;
using Configuration = Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

using Microsoft.Practices.Composite.Presentation.Events;
using Unity;
namespace Belridor.Gulliver.QuantumResi.Design
{   
    /// <summary>
    /// Composer for the Quantum area function details view.
    /// </summary>
    [ValidProductTypes(ProductTypes = new[]
    {
        Configuration.ProductType.Quantum,
        Configuration.ProductType.StandaloneQS,
        Configuration.ProductType.MyRoom,
    })]
    public class AreaFunctionDetailsViewComposer : CompositeViewComposer<AreaFunctionDetailsView>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="areaFunctionDetailsViewModel"><see cref="AreaFunctionDetailsViewModel"/></param>
        /// <param name="areaTemplateSettingsViewComposer"> <see cref="AreaTemplateSettingsViewComposer"/></param>
        public AreaFunctionDetailsViewComposer(AreaFunctionDetailsViewModel areaFunctionDetailsViewModel,
            AreaTemplateSettingsViewComposer areaTemplateSettingsViewComposer) 
            : base(areaFunctionDetailsViewModel)
        {
        }
    }
}
