/*
 * Internal contract letting a controller store a parameterless delete method handed in from
 * outside.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal delegate void DeleteDelegate();
    internal interface IAutoAssociatedController 
    {
        void RegisterDeleteDelegate(DeleteDelegate deleteMethod);
    } 
}
