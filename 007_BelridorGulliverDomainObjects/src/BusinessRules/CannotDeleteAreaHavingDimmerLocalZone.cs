/*
 * Blocks deleting an area that still holds cross-connected local-zone devices, and lists those
 * devices in the error message. The check runs only for products that support auto-assignment. For
 * a graphical-area delete it runs only when the underlying area is deleted too. The devices come
 * from LocalZoneCrossConnectionHelper, and their paths, one per line, become the message token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class CannotDeleteAreaHavingDimmerLocalZone : PreValidationBusinessRuleBase
    {
        private CannotDeleteAreaHavingDimmerLocalZone(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotDeleteAreaHavingDimmerLocalZone;
        }

        public static CannotDeleteAreaHavingDimmerLocalZone Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteAreaHavingDimmerLocalZone(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool ruleIsSatisfied = true;

            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
            {
                DeleteAreaGraphicalObjectCommand deleteAreaGraphicalCmd = command as DeleteAreaGraphicalObjectCommand;
                // A null here means some other delete command, which is always checked; removing
                // only the drawing of an area passes.
                if (deleteAreaGraphicalCmd == null || deleteAreaGraphicalCmd.DeleteDomainObjectAsWell)
                {
                    GraphicalArea graphicalArea = target as GraphicalArea;
                    // The target may be the graphical area or the area itself; both resolve to the
                    // same Area.
                    Area area = graphicalArea != null ? graphicalArea.AssociatedDomainObject : target as Area;
                    IEnumerable<ControlStationDevice> ccDevices = LocalZoneCrossConnectionHelper.GetCrossConnectedDevices(area);
                    if (ccDevices.Any())
                    {
                        ruleIsSatisfied = false;
                        // Failure is reported by returning false rather than by throwing; the
                        // joined paths fill the single message token.
                        tokenReplacementValues = new[] { string.Join(Environment.NewLine, ccDevices.Select(domainObject => domainObject.Path.FullPathWithoutProcessorSystemName)) };
                    }
                }
            }

            return ruleIsSatisfied;
        }
    }
}
