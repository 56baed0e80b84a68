/*
 * Exposes a state variable's integration ID, type, BACnet ID, default state and scope as numbers
 * for transfer. The two optional IDs go through GetDefaultValue and stay nullable, and the default
 * state is resolved to an ID with GetDefaultID. Type and Scope are cast to int and then widened to
 * long.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Contains data specific to a StateVariable
    /// </summary>
    public class StateVariableData : DataObjectBase
    {
        #region Constructor

        private Variable stateVariable;

        public StateVariableData(IDomainObject domainObject)
         : base(domainObject)
        {
            // The domain object must be a Variable; otherwise this is null and every property
            // throws NullReferenceException.
            stateVariable = domainObject as Variable;
        }

        #endregion

        /// <summary>
        /// Converts the IntegrationId property
        /// </summary>
        public long? IntegrationID => GetDefaultValue(stateVariable.IntegrationId);

        /// <summary>
        /// Converts the Type property
        /// </summary>
        public long Type => (int)stateVariable.Type;

        /// <summary>
        /// Converts the BACNetId property
        /// </summary>
        public long? BacNetID => GetDefaultValue(stateVariable.BACNetId);

        /// <summary>
        /// Converts the DefaultVariableState property
        /// </summary>
        public long DefaultStateID => GetDefaultID(stateVariable.DefaultVariableState);

        /// <summary>
        /// Converts the Scope property
        /// </summary>
        public long VariableContext => (int)stateVariable.Scope;
        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Clearing the reference ends use of the object: later property reads throw
                    // NullReferenceException.
                    stateVariable = null;
                }

                base.Dispose(disposing);
            }
        }
        #endregion
    };
}
