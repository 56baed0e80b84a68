/*
 * Decides whether a load type may be applied to a fixture or fixture group, either when a property
 * changes or when a zone-type change command runs against a fixture. The property path first works
 * out the candidate load type from the changed value. Both paths then hand it to ValidateLoadType,
 * which accepts BelridorLtLoad and any type for which IsObsoleteLoadTypeForQuantumOrStandAlone is
 * true, and otherwise requires the type to be listed in ProductInfo.Instance.LoadTypes. A false
 * result reports a failure, and targets or commands the rule does not handle always pass.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Checks that the load type is supported for the current 
    /// product and compatible with the other requirements of
    /// the fixture or fixture group.
    /// </summary>
    class LoadTypeIsValidWithCurrentProductTypeRule : PreValidationBusinessRuleBase
    {
        private LoadTypeIsValidWithCurrentProductTypeRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Command-based form: the base constructor receives the command type first and the domain
        /// object type second, which is the reverse of this constructor's own parameter order.
        /// </summary>
        private LoadTypeIsValidWithCurrentProductTypeRule(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static LoadTypeIsValidWithCurrentProductTypeRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new LoadTypeIsValidWithCurrentProductTypeRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static LoadTypeIsValidWithCurrentProductTypeRule Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new LoadTypeIsValidWithCurrentProductTypeRule(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Returns true for any target that is neither a Fixture nor a FixtureGroup, so only those
        /// two types can fail this rule.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            if (target is Fixture fixture)
            {
                // BelridorLtLoad is the starting value because ValidateLoadType accepts it
                // unconditionally, so a property name matching no case below passes.
                LoadType loadType = LoadType.BelridorLtLoad;

                switch (PropertyName)
                {
                    case nameof(Fixture.LoadType):
                        {
                            loadType = (LoadType)propertyValue;
                            break;
                        }
                    // For FixtureLoadType and Options the new value is a FixtureDimension, not a
                    // LoadType, and the fixture derives the load type it would have after that
                    // change.
                    case nameof(LSIFixture.FixtureLoadType):
                        {
                            loadType = fixture.GetLoadTypeFromUpdatedFixtureDimension((FixtureDimension)propertyValue);
                            break;
                        }
                    case nameof(LSIFixture.Options):
                        {
                            loadType = fixture.GetLoadTypeFromUpdatedFixtureDimension((FixtureDimension)propertyValue);
                            break;
                        }
                }

                return ValidateLoadType(loadType);
            }
            else if (target is FixtureGroup) 
            {
                // On a FixtureGroup the property value is cast straight to LoadType, whatever the
                // property name is.
                return ValidateLoadType((LoadType)propertyValue);
            }

            return true;
        }

        private bool ValidateLoadType(LoadType loadType)
        {
            // The order matters: an obsolete type is accepted before the product list is
            // consulted, so it passes even when the current product does not offer it.
            if (loadType != LoadType.BelridorLtLoad)
            {
                if (loadType.IsObsoleteLoadTypeForQuantumOrStandAlone())
                {
                    return true;
                }
                else if (!ProductInfo.Instance.LoadTypes.Contains(loadType))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only ChangeZoneTypeCommand applied to a Fixture is checked, and then against the load
        /// type the command will set rather than the fixture's current one.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (command is ChangeZoneTypeCommand changeZoneTypeCommand
                && target is Fixture)
            {
                return ValidateLoadType(changeZoneTypeCommand.LoadTypeToSet);
            }

            return true;
        }
    }
}
