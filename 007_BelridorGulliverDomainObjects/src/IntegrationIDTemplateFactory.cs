/*
 * Maps an integration-ID template type to the template object that handles it. Freeform and
 * TypeAreaUnit each return their class's static Instance, and any other enum value throws an
 * exception whose localized message names that value.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Factory class that creates instance of IIntegration ID based on the input template type
    /// </summary>
    public class IntegrationIDTemplateFactory
    {
        /// <summary>
        /// Gets the template instance based on template type passed in the as input parameter
        /// </summary>
        /// <param name="templateType">Instance of integration ID type which determines the type of the template</param>
        /// <returns>Integration ID template</returns>
        public static IIntegrationIdTemplate GetTemplateInstance(IntegrationIDTemplateType templateType)
        {
            // This null is never returned, because every branch of the switch either assigns a
            // template or throws.
            IIntegrationIdTemplate integrationIdTemplate = null;
            switch (templateType)
            {
                case IntegrationIDTemplateType.Freeform:
                    integrationIdTemplate = FreeFormIntegrationIdTemplate.Instance;
                    break;

                case IntegrationIDTemplateType.TypeAreaUnit:
                    integrationIdTemplate = TypeAreaUnitIntegrationIdTemplate.Instance;
                    break;
                default:
                    // The message is looked up through the I18N reader by the error key, with the
                    // type's name filled in, so an enum member with no case here fails when it is
                    // first requested.
                    throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.INVALID_INTEGRATION_ID_TEMPLATE_8284, templateType.ToString()));
            }
            return integrationIdTemplate;
        }
    }
}
