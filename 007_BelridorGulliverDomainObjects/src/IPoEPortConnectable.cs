using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    #region Interface - IPoEPortConnectable
    /// <summary>
    /// An interface to reprsent any domain object that has the ability to connect to POEPort.
    /// </summary>
    public interface IPoEPortConnectable : IDomainObject, IAssociationObject<IPoEPortConnectable, PoEPort>
    {
        /// <summary>
        /// Gets the POE Port assigned to this IPOEPortConnectable Object.
        /// </summary>
        PoEPort PoEPortAssignedTo { get; }
        /// <summary>
        /// Get Ancestor Device Object
        /// </summary>
        /// <param name="objectTypeOfAncestor"></param>
        /// <returns></returns>
        DomainObjectBase GetAncestorObject(ObjectType objectTypeOfAncestor);
    }
    #endregion Interface - IPoEPortConnectable
}
