/*
 * Keeps HTTPS and SOCKS proxy settings on a ProcessorSystem mutually exclusive whenever one of
 * their hostname or port properties is set. A non-blank value for an HTTPS field is accepted only
 * if both stored SOCKS fields are null or empty, and the same holds the other way round. Blank or
 * whitespace-only values are always accepted, so either proxy can be cleared at any time.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{

  /// <summary>
  /// The CannotApplyBothHttpsProxyAndSocksProxy gets applied when when both HttpsProxy and SocksProxy are added.
  /// </summary>
  internal class CannotApplyBothHttpsAndSocksProxySetting : PreValidationBusinessRuleBase
  {
    #region Constructor

    /// <summary>
    /// private constructor for CannotApplyBothHttpsProxyAndSocksProxy
    /// </summary>
    /// <param name="domainObjectType">IMPORTANT: If you pass domainObjectType as null, that means that command execution will not check against target type</param>
    /// <param name="propertyName">IMPORTANT: If you pass propertyName as null, that means that command execution will check against target type only</param>
    /// <param name="errorMessageStringKey">Container for the business rule violation error message set by the command</param>
    private CannotApplyBothHttpsAndSocksProxySetting(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
      : base(domainObjectType, propertyName, errorMessageStringKey)
    {

    }
    #endregion

    #region Behavior

    /// <summary>
    /// Method for creation of CannotApplyBothHttpsSocksProxySetting class
    /// </summary>
    /// <param name="domainObjectType">Type of the target</param>
    /// <param name="propertyName">Name of the property</param>
    /// <param name="errorMessageStringKey">The error message string key</param>
    /// <returns>object of type <see cref="CannotApplyBothHttpsAndSocksProxySetting"/> </returns>
    internal static CannotApplyBothHttpsAndSocksProxySetting Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
    {
      return new CannotApplyBothHttpsAndSocksProxySetting(domainObjectType, propertyName, errorMessageStringKey);
    }

    /// <summary>
    ///Method to validate CannotApplyBothHttpsSocksProxySetting business rule
    /// </summary>
    /// <param name="target">The domain object against which the business rule will be validated</param>
    /// <param name="propertyValue">The new value of the property to be set</param>
    /// <returns>True if valid, False otherwise</returns>
    protected override bool ValidateRule(IDomainObject target, object propertyValue)
    {
        // Targets other than ProcessorSystem pass unchecked at the final return.
        if (target is ProcessorSystem processorSystemObject)
        {
            // A null value or a value that is not a string fails this test, so such values are
            // allowed.
            string propetyStringValue = propertyValue as string;
            if (propetyStringValue != null)
            {
                // PropertyName is the property this rule instance was created for. Names outside
                // the four proxy fields fall out of the switch and pass.
                switch (PropertyName)
                {
                    case "HttpsProxyHostname":
                    case "HttpsProxyPort":
                        // Trim makes a whitespace-only value count as clearing the field.
                        if (!String.IsNullOrEmpty(propetyStringValue.Trim()))
                        {
                            // The stored SOCKS values are tested without trimming, so a stored
                            // whitespace-only value still counts as set. Example: a SOCKS hostname
                            // of "" with a SOCKS port of "1080" makes a new HTTPS hostname
                            // invalid.
                            if (String.IsNullOrEmpty(processorSystemObject.SocksProxyHostname))
                            {
                                return String.IsNullOrEmpty(processorSystemObject.SocksProxyPort);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    case "SocksProxyHostname":
                    case "SocksProxyPort":
                        // Mirror of the HTTPS case: a SOCKS value is refused while either HTTPS
                        // field holds a value.
                        if (!String.IsNullOrEmpty(propetyStringValue.Trim()))
                        {
                            if (String.IsNullOrEmpty(processorSystemObject.HttpsProxyHostname))
                            {
                                return String.IsNullOrEmpty(processorSystemObject.HttpsProxyPort);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return true;
                        }
                }
            }
        }
        return true;
    }

    #endregion
  }
}
