/*
 * Checks changes to associations between an RFI and areas. Removing an association fails when the
 * RFI is tied to exactly one area, since that would leave it with none. Creating an RFI for an
 * area, or adding an association, fails when that area is an instance area. GetRFIContextOfArea
 * maps an area to a context type: root to Project, sheet to Floor, leaf to Area, otherwise
 * Unknown.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class validates the association of an RFI with areas
    /// 
    /// </summary>
    #region Execution flow

    #endregion Execution flow

    internal class CanAssignRFIToArea : PreValidationBusinessRuleBase
    {
        #region CONSTRUCTOR

        private CanAssignRFIToArea(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanAssignRFIToArea;
        }

        #endregion CONSTRUCTOR

        #region FACTORY METHODS

        public static CanAssignRFIToArea Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CanAssignRFIToArea(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion FACTORY METHODS

        #region INTERNAL BEHAVIOR

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool blnRetVal = true;

            if (command is RemoveContextRFIAssociationCommand)
            {
                // For RemoveContextRFIAssociationCommand the target must be an RFI; a count of
                // exactly one blocks, while counts of two or more pass.
                RFI rfiToBeAssociated = target as RFI;
                if (rfiToBeAssociated.GetAreasAssociatedWithRFI().Count() == 1)
                {
                    blnRetVal = false;
                }
            }
            else if (command is AddNewRFIForAreaCommand || command is AddNewContextRFIAssociationCommand)
            {
                // Slot 0 of the command parameters must hold the Area. A missing or non-Area value
                // passes.
                Area area = ((object[])(command.CommandParameters))[0] as Area;

                if (area != null && area.IsInstanceArea == true)
                {
                    blnRetVal = false;
                }
            }

            return blnRetVal;
        }

        private RFIContextType GetRFIContextOfArea(Area area)
        {
            var rfiContextType = RFIContextType.Unknown;
            // Root is tested before sheet and sheet before leaf, so an area matching several of
            // these gets the first type that applies.
            if (area.IsRoot)
            {
                rfiContextType = RFIContextType.Project;
            }
            else if (area.IsSheet())
            {
                rfiContextType = RFIContextType.Floor;
            }
            else if (area.IsLeaf)
            {
                rfiContextType = RFIContextType.Area;
            }
            return rfiContextType;
        }
        #endregion INTERNAL BEHAVIOR
    }
}
