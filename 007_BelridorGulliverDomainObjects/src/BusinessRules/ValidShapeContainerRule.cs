/*
 * Warns when areas drawn in a floor-plan shape container are not separated from each other by
 * lines. For each area, the container is flood-filled from the area's first point. If the fill
 * reaches more than one area, those areas share a region and their names go into the warning.
 * Validating a single line shape is passed on to its parent container, so any edit to a line is
 * checked at container level.
 */
using Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ValidShapeContainerRule : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="auditOnly"></param>
        /// <param name="errorMessageStringKey"></param>
        private ValidShapeContainerRule(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey) : base(domainObjectType, auditOnly, errorMessageStringKey, BusinessRuleSeverity.Warning)
        {}

        /// <summary>
        /// returns a new instance
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="auditOnly"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static ValidShapeContainerRule Create(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
        {
            return new ValidShapeContainerRule(domainObjectType, auditOnly, errorMessageStringKey);
        }

        protected override ValidationError ValidateRule(IDomainObject target)
        {
            ShapeContainer sc;
            // Scratch state handed to StartFloodFill; it is cleared after each area so that every
            // fill starts fresh.
            Dictionary<LineShape, bool> visitedLines = new Dictionary<LineShape, bool>();           
            List<AreaPointShape> areasBlockingFloodFill = new List<AreaPointShape>();
            List<Point> visitedPoints = new List<Point>();                    
            if (target is LineShape)
            {                
                sc = ((LineShape)target).BelridorParent as ShapeContainer;
                // Runs post-validation on the parent container through the BusinessRuleManager and
                // then returns null. Any warning therefore comes from the container's own run, not
                // from the line.
                BusinessRuleManager.GetInstance().PostValidate(sc, false);
                return null;               
            }
            else if (target is ShapeContainer)
            {                
                ShapeContainer toValidate = (ShapeContainer)target;

                for (int i = 0; i < toValidate.GetAreaPointShapes().Count; ++i)
                {
                    AreaPointShape thisArea = toValidate.GetAreaPointShapes()[i];
                    // The fill starts at the area's first point, and the list it returns replaces
                    // the one passed in.
                    areasBlockingFloodFill = toValidate.StartFloodFill(thisArea.GetPoints()[0].GetShapePointAsPoint(), 0, 0, visitedPoints, visitedLines, areasBlockingFloodFill);
                   
                    // One area means the fill reached only its starting area. Two or more means
                    // areas share a region, and the first such case ends the loop with a warning.
                    if (areasBlockingFloodFill.Count > 1)
                    {
                        string areaNames = String.Empty;
                        foreach (AreaPointShape tempArea in areasBlockingFloodFill.AsReadOnly())
                        {
                            areaNames += ", " + tempArea.AssociatedArea.Name;
                        }
                        // Trace: areas A and B build ", A, B"; removing the first two characters leaves
                        // "A, B".
                        areaNames = areaNames.Remove(0, 2);
                        return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(errorMessageStringKey, areaNames), errorMessage, severity);
                    }
                    areasBlockingFloodFill.Clear();
                    visitedLines.Clear();
                    visitedPoints.Clear();
                    
                }
            }

            return null;
        }
    }
}
