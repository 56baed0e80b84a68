using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DomainObjects
{
    #region Interface - IPanelComponent

    /// <summary>
    /// A panel component.
    /// </summary>
    public interface IPanelComponent : IDomainObject
    {

        #region Properties

        /// <summary>
        /// position by logical row and column.
        /// </summary>
        uint Position { get; set; }

        /// <summary>
        /// The model info.
        /// </summary>
        ModelInfo ComponentModelInfo { get; }

        /// <summary>
        /// The enclosure.
        /// </summary>
        Enclosure ParentPanel { get; }


        #endregion Properties


    }

    #endregion Interface - IPanelComponent
}
