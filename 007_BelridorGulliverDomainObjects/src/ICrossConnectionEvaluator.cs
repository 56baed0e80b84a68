/*
 * Runs a cross-connection evaluation of a chosen CrossSystemEvaluationType and exposes the domain
 * objects with audit errors as a read-only collection.
 */
using System.Collections.ObjectModel;


namespace Belridor.Gulliver.DomainObjects
{
    public interface ICrossConnectionEvaluator
    {
        void Evaluate(CrossSystemEvaluationType evaluationType);

        ///<summary>
        ///Returns ReadOnly collection for all audit errors that are getting reported during cross connection evaluation
        ///</summary>
        ReadOnlyCollection<ProjectDomainObjectBase> DomainObjectsWithAuditErrors { get; }
    }
}
