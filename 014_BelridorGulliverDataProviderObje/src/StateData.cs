/*
 * Adds no fields of its own: a state is transferred with only what DataObjectBase provides from
 * the domain object.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Contains data specific to a state
    /// </summary>
    public class StateData : DataObjectBase
    {
        #region Constructor

        public StateData(IDomainObject domainObject) : base(domainObject)
        {
            
        }
        #endregion       
    }
}
