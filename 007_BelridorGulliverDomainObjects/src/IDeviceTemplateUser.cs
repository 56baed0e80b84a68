/*
 * Ties a domain object to the read-only device template it uses, through an IAssociationObject
 * pairing with DeviceTemplateReadOnly. The object's ModelInfo identifies the model, and
 * AssociatedTemplate exposes the template as a getter only on this interface.
 */
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects
{
  
    /// <summary>
    /// Any domain type that needs to use DeviceTemplateReadOnly type must implement this Interface
    /// defining a Device Template User is a user friendly way to define an object that uses a template instance
    /// (instead of calling it an owner)
    /// The DeviceTemplateFactory registers this interface type upon encountering an instance of object that
    /// implements this interface and maintains Referece Count so that the templates that are no longer in use
    /// can be trashed.
    /// 
    /// Currently Dimmers, QSs and eMotors use this interface to put DeviceTemplates to use
    /// </summary>
    public interface IDeviceTemplateUser : IDomainObject, ITemplateUser, IAssociationObject<IDeviceTemplateUser, DeviceTemplateReadOnly>
	{
        
        /// <summary>
        /// This is the same ModelInfo type that IDeviceTemplateFactory.GetTemplate and
        /// DoesTemplateExists accept.
        /// </summary>
        Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ModelInfo { get; }

   
        /// <summary>
        /// Used to set the template instance that the object uses
        /// </summary>
        DeviceTemplateReadOnly AssociatedTemplate { get; }
	}

}
