/*
 * Rejects a floor-plan image update when the new image size and resolution could no longer hold
 * the items already placed on it. The rule is bound to one command type and one domain object type
 * through the base constructor. ValidateRule reads the new resolution and size from the command's
 * positional parameter array and asks the FloorPlanImage to compare them against its contents. It
 * reports a failure by throwing rather than by returning false.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// UpdateFloorPlanImageCommand Validate rule
    /// </summary>
    class CanUpdateFloorPlanImage : PreValidationBusinessRuleBase
    {
        private CanUpdateFloorPlanImage(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Every instance reports failures with the dimension-exceeded error code, which
            // travels in the exception thrown below.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotExceedDimensions;
        }

        /// <summary>
        /// Create rule
        /// Check if device exceed FloorPlan boundary
        /// </summary>
        /// <param name="commandType">Command type to cover</param>
        /// <param name="domainObjectType">Domain Object type to cover</param>
        /// <param name="errorMessageStringKey">Message string key</param>
        /// <returns>CanUpdateFloorPlanImage rule object</returns>
        public static CanUpdateFloorPlanImage Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CanUpdateFloorPlanImage(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Returns true if target Design Area is enough to contain child objects after update the FloorPlanImage size and resolution ratio properties.
        /// </summary>
        /// <param name="command">Command to validate</param>
        /// <param name="target">Target to validate the rule against. Target is null for non instance objects</param>
        /// <returns>False if the change to the FloorPlanImage data exceeds the size of any device under DesignArea.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Stays true on every path, because a refused update leaves through the exception;
            // targets or commands of other types always pass.
            bool retVal = true;
            if (target is FloorPlanImage && command is UpdateFloorPlanImageCommand)
            {
                FloorPlanImage floorPlanImage = target as FloorPlanImage;
                UpdateFloorPlanImageCommand updateFloorPlanImage_Command = (UpdateFloorPlanImageCommand)command;
                double[] difference;
                // Positional contract with UpdateFloorPlanImageCommand: slot 3 must hold a boxed
                // double (the resolution) and slot 4 a boxed System.Windows.Size. Unboxing any
                // other type throws InvalidCastException.
                double resolution = (double)((object[])updateFloorPlanImage_Command.CommandParameters)[3];
                System.Windows.Size newBaseRect = (System.Windows.Size)((object[])updateFloorPlanImage_Command.CommandParameters)[4];               

                //if new base image size is smaller than the children of slidee, throw exception with the rectangle difference details
                if (floorPlanImage.CompareImageSize(newBaseRect, resolution, false, out difference))
                {
                    // The four difference values are passed on in order as message arguments, so
                    // the error can say by how much the new size falls short.
                    throw new PreValidationException(errorMessageStringKey,
                        businessRulesErrorCodeEnum,
                        difference[0],
                        difference[1],
                        difference[2],
                        difference[3]);
                }
            }
            return retVal;
        }
    }
}
