/*
 * Generic contract letting a domain object C receive callbacks for its association with a P. The
 * constraint that C itself implement IAssociationObject<C,P> ties the callbacks to the
 * implementing type, as IAnnotateTemplateUser does with AnnotationTemplate.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Interface to associate a object of type P. i.e any type that derives from <see cref="DomainObjectBase"/> and allow setting the callback method for the same.
    /// <param name="P">
    /// Type of the object which the implementation of this class will associate. It has to be a type that derives from <see cref="DomainObjectBase"/> 
    /// </param>
    /// </summary>
    public interface IAssociationObject<C,P>
        where C : IDomainObject,IAssociationObject<C,P>
        where P : DomainObjectBase
    {
        void SetAssociationCallback(AssociationCallbackMethods<C, P> callbackMethods);
    }
}
