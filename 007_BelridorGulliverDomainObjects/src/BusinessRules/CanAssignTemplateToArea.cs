/*
 * Decides whether an area may be made a template through AssignAreaToTemplateCommand. A leaf area
 * is refused when it already holds content, links or a template. A non-leaf area is refused when
 * any leaf below it already points to a template, when it has nested non-leaf areas, or when any
 * leaf child is non-empty or itself a template. Every other command or target passes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class CanAssignTemplateToArea : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Keeps the constructor's key so each call can restore it after an earlier call switched
        /// to the template-failure key.
        /// </summary>
        private readonly I18NStringKey defaultErrorMessageStringKey;

        private CanAssignTemplateToArea(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            defaultErrorMessageStringKey = errorMessageStringKey;
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignInstanceAreaToTemplate;
        }

        public static CanAssignTemplateToArea Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CanAssignTemplateToArea(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Reset first; otherwise a failure key set by an earlier call would be reported for
            // this one.
            errorMessageStringKey = defaultErrorMessageStringKey;
            if (command is AssignAreaToTemplateCommand && target is Area)
            {
                Area selectedArea = target as Area;

                if (selectedArea.IsLeaf)
                {
                    // Any one of these conditions refuses the area with the default key. A riser
                    // counts only when it is not the unspecified riser.
                    if (selectedArea.GetAssociatedRFIs().Any()
                        || selectedArea.IsNonEmptyArea()
                        || (selectedArea.AssociatedAreaTemplate != null && selectedArea.AssociatedAreaTemplate.IsTemplate)
                        || selectedArea.AssignedGraphicalObjects.OfType<GraphicalArea>().Any(gArea => gArea.AssociatedRiser != null && !gArea.AssociatedRiser.IsUnspecifiedRiser))
                    {
                        return false;
                    }
                }
                else
                {
                    if (selectedArea.GetAllLeafAreas().Any(area => area.AssociatedAreaTemplate != null && area.AssociatedAreaTemplate.IsTemplate))
                    {
                        return false;
                    }

                    // The last two checks switch to the template-failure key, which stays set
                    // until the next call resets it.
                    if (IsAreaHavingNonLeafChildAreas(selectedArea))
                    {
                        errorMessageStringKey = I18NStringKey.TemplateAssignmentValidationFailure;
                        return false;
                    }

                    if(IsAreaHavingTemplateOrInstanceChildAreas(selectedArea))
                    {
                        errorMessageStringKey = I18NStringKey.TemplateAssignmentValidationFailure;
                        return false;
                    }
                }
            }

            return true;
        }

        private bool IsAreaHavingNonLeafChildAreas(Area area)
        {
            bool result = false;

            if (area.GetAllNonLeafAreas().Count > 0)
            {
                result = true;
            }

            return result;
        }

        private bool IsAreaHavingTemplateOrInstanceChildAreas(Area area)
        {
            bool result = false;
            // Unlike the earlier check, this call passes false to GetAllLeafAreas. It returns at
            // the first non-empty or template leaf, and an area with no leaves passes.
            foreach (Area childArea in area.GetAllLeafAreas(false))
            {
                if (childArea.IsNonEmptyArea() || childArea.IsTemplateArea)
                {
                    return true;
                }
            }

            return result;
        }
    }
}
