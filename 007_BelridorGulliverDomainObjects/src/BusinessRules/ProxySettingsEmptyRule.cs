/*
 * Requires the SOCKS or HTTPS proxy hostname and port to be non-blank whenever that proxy is
 * enabled on a ProcessorSystem. The rule is registered per property, and it uses its base
 * PropertyName to decide which proxy's switch governs the value. Any target, value or property
 * outside those cases passes.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class ProxySettingsEmptyRule : PreValidationBusinessRuleBase
    {
        ProxySettingsEmptyRule(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        { }

        internal static ProxySettingsEmptyRule Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ProxySettingsEmptyRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            ProcessorSystem processorSystem = target as ProcessorSystem;
            if (processorSystem != null)
            {
                // Non-string values pass because the 'as' cast yields null and the checks below
                // are skipped.
                string stringValue = propertyValue as string;

                if (stringValue != null)
                {
                    if (processorSystem.IsSocksProxyEnabled)
                    {
                        // nameof ties these comparisons to the real property names, so renaming a
                        // property keeps the match. If SOCKS is enabled but the property is an
                        // HTTPS one, control falls through to the HTTPS check below.
                        if (PropertyName == nameof(ProcessorSystem.SocksProxyHostname) || PropertyName == nameof(ProcessorSystem.SocksProxyPort))
                        {
                            // Trimming makes whitespace-only input fail. For example, "  " becomes
                            // "", which is empty, so the result is false.
                            return !string.IsNullOrEmpty(stringValue.Trim());
                        }
                    }
                    if (processorSystem.IsHttpsProxyEnabled)
                    {
                        if (PropertyName == nameof(ProcessorSystem.HttpsProxyHostname) || PropertyName == nameof(ProcessorSystem.HttpsProxyPort))
                        {
                            return !string.IsNullOrEmpty(stringValue.Trim());
                        }
                    }
                }
            }
            return true;
        }
    }
}
