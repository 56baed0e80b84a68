/*
 * Stops the last default window type from losing its default flag. When a window type's default
 * property is set to false, its sibling window types under the parent HyperionInfo are searched
 * for another default. The change is allowed only if one exists. Setting the property to true
 * always passes.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Window Type Must contain atleast one default Window Type whereint the default window type could not be irremoveable.
    /// </summary>
    internal class AtleastOneWindowTypeShouldBeDefault : PreValidationBusinessRuleBase
    {
        private AtleastOneWindowTypeShouldBeDefault(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="AtleastOneWindowTypeShouldBeDefault"/> rule
        /// </summary>
        /// <param name="domainObjectType">The type of Domain Object to which the rule will apply to</param>
        /// <param name="propertyName">The name of the property of the given domain object type that is associated with the given rule.</param>
        /// <param name="errorMessageStringKey">The I18NStringKey that will be used by this rule instance to display error message</param>
        /// <returns>Created business rule.</returns>
        public static AtleastOneWindowTypeShouldBeDefault Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new AtleastOneWindowTypeShouldBeDefault(domainObjectType, propertyName, errorMessageStringKey);
        }
        /// <summary>
        /// Checks whether the atleast one default window type exists or not
        /// </summary>
        /// <param name="target">Too which rule will to be applied.</param>
        /// <param name="propertyValue">value of the property specified by the rule.</param>
        /// <returns>Returns true if the window type stays default or another default window type exists</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The target is cast directly, so the rule must only be registered for WindowType. If
            // the parent is not a HyperionInfo, infoObject becomes null and the loop throws.
            var window = ((WindowType)target);
            var infoObject = window.BelridorParent as HyperionInfo;

            // propertyValue is the proposed new value of the default flag, converted to a bool.
            if (!Convert.ToBoolean(propertyValue))// checking whether the window type has become non-default
            {                            
                foreach (var child in infoObject.GetChildWindowTypes())  //iterate through other window types
                {
                    // The window type being changed is skipped, so its own current default flag
                    // never counts. For example, with A and B both default, clearing A passes;
                    // with only A default, clearing A fails.
                    if (child != window && child.IsDefault) //if any other window type is default window type
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
            // Reached only when the flag is being cleared and no other default was found.
            return false;
        }        
    }
}
