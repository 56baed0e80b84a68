/*
 * Marks domain objects that use an AnnotationTemplate: they have a uint id and an ObjectType, can
 * take association callbacks for the template, expose it, and can be told to Update.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Contains the call back interface for all the classes template users
    /// </summary>
    public interface IAnnotateTemplateUser : IDomainObject, IObjectWithIdentifierAndEnumeratedType<uint,ObjectType>, ITemplateUser, IAssociationObject<IAnnotateTemplateUser,AnnotationTemplate>
    {
        AnnotationTemplate AssociatedTemplate { get; }

        void Update();

    }
}
