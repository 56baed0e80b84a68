/*
 * Builds the one-line item for an emergency lighting interface power supply from a set of
 * available options. The first option's optional model info supplies the base model number and a
 * localized description. When no such option exists, both fields fall back to localized
 * not-available strings. The item also records the non-emergency flag that the caller passes in.
 */
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// Concrete implementation of an Emergency Lighting Interface power supply.
    /// </summary>
    public class OneLineLightingInterfacePowerSupply : OneLineItem, IOneLineLightingInterfacePowerSupply
    {
        /// <summary>
        /// Initializes a new instance of the OneLineLightingInterfacePowerSupply class.
        /// </summary>
        /// <param name="availableOptions">available options</param>
        public OneLineLightingInterfacePowerSupply(IEnumerable<AvailableOption> availableOptions, bool isNonEmergency)
            : base(OneLineItemType.EmergencyLightingInterfacePowerSupply)
        {
            // Falls back when the options are null, empty, or the first option has no optional
            // model info. Only the first option is ever considered, even if later ones have model
            // info, and the sequence is enumerated once per Count or First call.
            if (availableOptions != null
                && availableOptions.Count() > 0
                && availableOptions.First().AvailableOptionalModelInfo != null)
            {
                // Uses the base model number of the optional model, localized description
                // alongside it in the report culture.
                this.ModelNumber = availableOptions.First().AvailableOptionalModelInfo.BelridorModelNumberBase;
                this.Description = availableOptions.First().AvailableOptionalModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
            }
            else
            {
                // Both fallback strings are looked up in the report culture, so they match the
                // rest of the diagram text.
                this.ModelNumber = VisualIdManager.GetManager().GetString(I18NStringKey.StringNotAvailable, ReportUtilities.ReportCultureInfo);
                this.Description = VisualIdManager.GetManager().GetString(I18NStringKey.NotAvailablePowerSupply, ReportUtilities.ReportCultureInfo);
            }

            this.IsNonEmergency = isNonEmergency;
        }

        /// <summary>
        /// Gets the Description field
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the IsNonEmergency field
        /// </summary>
        public bool IsNonEmergency { get; private set; }

        /// <summary>
        /// Gets or sets an indicator to check if the LPPS is connected to power a BelridorSCC.
        /// </summary>
        public bool IsPoweringTelneriaELIConnectedToEmergencyPanel { get; set; }
    }
}
