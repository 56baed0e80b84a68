/*
 * Rejects adding a container shape whose outline is not closed, meaning its last point differs
 * from its first. Only AddNewShapeChildCommand with a Container child is checked, and other
 * commands and child types pass.
 */
using System;
using System.Drawing;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validates the n points of a shape container to form a closed polygon.
    /// </summary>
    internal class ShapeContainerMustBeAClosedPolygon : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Command-bound only. The base constructor receives the command type first.
        /// </summary>
        private ShapeContainerMustBeAClosedPolygon(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Create an instance of <see cref="ShapeContainerMustBeAClosedPolygon"/>.
        /// </summary>
        /// <param name="domainObjectType">Type of the <see cref="DomainObject"/>.</param>
        /// <param name="commandType">Type of the <see cref="Command"/>.</param>
        /// <param name="errorMessageStringKey">Name of the property associated with the business rule.</param>
        /// <returns>ShapeContainerMustBeAClosedPolygon rule</returns>
        public static ShapeContainerMustBeAClosedPolygon Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new ShapeContainerMustBeAClosedPolygon(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates if the container shape is a closed polygon
        /// </summary>
        /// <param name="command">The AddNewShapeChildCommand that is being validated.</param>
        /// <param name="target">The DomainObject of the command.</param> 
        /// <returns>True if the business rules succeeds, otherwise false.</returns>
        protected override Boolean ValidateRule(ICommand command, IDomainObject target)
        {
            AddNewShapeChildCommand addShapeChild = command as AddNewShapeChildCommand;
            // Commands other than AddNewShapeChildCommand pass.
            if (addShapeChild != null)
            {
                //Only validates containers.
                if (addShapeChild.ChildObjectType == ObjectType.Container)
                {

                    //Gets the first and last points.
                    Point firstPoint = addShapeChild.Points[0];
                    // Points must hold at least one point. With exactly one, the first and last
                    // points are the same and the rule passes. For example,
                    // (0,0),(10,0),(10,10),(0,0) passes, while a list ending at (0,5) fails.
                    Point lastPoint = addShapeChild.Points[addShapeChild.Points.Count - 1];

                    // The integer coordinates must match exactly, because no tolerance is applied.
                    if (firstPoint.X == lastPoint.X && firstPoint.Y == lastPoint.Y)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
            }
            // Reached for other commands and for non-container children.
            return true;
        }

        #endregion Methods
    }
}
