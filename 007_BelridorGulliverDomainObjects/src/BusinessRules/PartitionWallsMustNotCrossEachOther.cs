/*
 * Warns when the partition lines in a shape container cross each other. A line shape never checks
 * itself; it re-runs post-validation on its parent container instead. For a container, the rule
 * looks for a seed point a few units off one end of a line that is inside the container but lies
 * on neither the line nor the container's edge. It starts the container's flood fill from the
 * first such point. It then reads the crossing flag that the fill leaves on the container.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class PartitionWallsMustNotCrossEachOther : PostValidationBusinessRuleBase
    {
        #region Constructors

        private PartitionWallsMustNotCrossEachOther(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, auditOnly, errorMessageStringKey, BusinessRuleSeverity.Warning)
        {
        }

        #endregion

        #region Static Factory Methods

        public static PartitionWallsMustNotCrossEachOther Create(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
        {
            return new PartitionWallsMustNotCrossEachOther(domainObjectType, auditOnly, errorMessageStringKey);
        }

        #endregion

        #region Overridden  Methods
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            // These are work collections that the flood fill fills in: visited lines, shapes and
            // vertices of the enclosed region. They are cleared at the start of each line's
            // attempt.
            Dictionary<LineShape, bool> visitedLineShapes = new Dictionary<LineShape, bool>();
            List<AreaPointShape> shapesBelongingToInsideIsland = new List<AreaPointShape>();
            List<System.Drawing.Point> verticesBelongingToInsideIsland = new List<System.Drawing.Point>();
            if (target is LineShape)
            {
                // Validating the container covers all of its lines, so the line itself returns
                // null, and any error comes from the container's own run.
                ShapeContainer shapeContainer = (target as LineShape).BelridorParent as ShapeContainer;
                BusinessRuleManager.GetInstance().PostValidate(shapeContainer, false);
                return null;
            }

            if (target is ShapeContainer)
            {
                ShapeContainer shapeContainer = target as ShapeContainer;
                // Tries each line in order and stops at the first line that yields a usable seed,
                // so at most one flood fill runs per validation.
                for (int i = 0; i < shapeContainer.GetLineShapes().Count; i++)
                {
                    shapesBelongingToInsideIsland.Clear();
                    visitedLineShapes.Clear();
                    verticesBelongingToInsideIsland.Clear();
                    LineShape lineShape = shapeContainer.GetLineShapes()[i];
                    int x = lineShape.GetPoints()[0].X;
                    int y = lineShape.GetPoints()[0].Y;
                    // The first candidate is 4 units diagonally toward larger x and y from the
                    // line's first point; a first point at (100, 50) tests (104, 54).
                    x += 4;
                    y += 4;
                    Point p = new Point(x, y);
                    if (!lineShape.PointLiesOn(p) && shapeContainer.ContainsPoint(p) && !shapeContainer.PointLiesOn(p))
                    {
                        shapeContainer.StartFloodFillForDetectingLineIntersections(p, 0, 0, verticesBelongingToInsideIsland, visitedLineShapes, shapesBelongingToInsideIsland);
                        break;
                    }

                    // The second candidate is the opposite point, 4 units toward smaller x and y
                    // from the same end; from (100, 50) this is (96, 46).
                    x -= 8;
                    y -= 8;
                    p = new Point(x, y);
                    if (!lineShape.PointLiesOn(p) && shapeContainer.ContainsPoint(p) && !shapeContainer.PointLiesOn(p))
                    {
                        shapeContainer.StartFloodFillForDetectingLineIntersections(p, 0, 0, verticesBelongingToInsideIsland, visitedLineShapes, shapesBelongingToInsideIsland);
                        break;
                    }

                    // The same two offsets are then tried around the line's second point.
                    x = lineShape.GetPoints()[1].X;
                    y = lineShape.GetPoints()[1].Y;

                    x += 4;
                    y += 4;
                    p = new Point(x, y);
                    if (!lineShape.PointLiesOn(p) && shapeContainer.ContainsPoint(p) && !shapeContainer.PointLiesOn(p))
                    {
                        shapeContainer.StartFloodFillForDetectingLineIntersections(p, 0, 0, verticesBelongingToInsideIsland, visitedLineShapes, shapesBelongingToInsideIsland);
                        break;
                    }

                    x -= 8;
                    y -= 8;
                    p = new Point(x, y);
                    if (!lineShape.PointLiesOn(p) && shapeContainer.ContainsPoint(p) && !shapeContainer.PointLiesOn(p))
                    {
                        shapeContainer.StartFloodFillForDetectingLineIntersections(p, 0, 0, verticesBelongingToInsideIsland, visitedLineShapes, shapesBelongingToInsideIsland);
                        break;
                    }
                }
                // The error depends on the crossing flag that the flood fill sets on the
                // container, not on anything computed in this method.
                if (shapeContainer.LinShapesCrossEachOther)
                {
                    return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PartitionWallsShouldNotCrossEachOther0, shapeContainer.Name),
                        errorMessage,
                        severity);
                }
            }
            return null;
        }
        #endregion
    }
}
