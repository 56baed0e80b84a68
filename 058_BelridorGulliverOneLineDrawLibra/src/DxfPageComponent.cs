/*
 * Wraps one drawing component for a page: either a single shape, or a block reference with its own
 * nested components. The one-argument constructor builds a leaf with an empty line list. The
 * two-argument constructor also sets IsReference and creates the sub-component list that
 * AddSubPageComponent appends to.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.Generic;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// Represents a component (and hence any possible sub-components)
    /// of a dxf block. The contained component is represented by 'Component'.
    /// Compnents always represent a shape or a block reference. In the case
    /// of a block reference, the 'IsReference' will be set to true and would
    /// have a list of sub components representing the components found within
    /// the referenced block.
    /// </summary>
    internal class DxfPageComponent : IDxfPageComponent, ILineReductionSupport
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DxfPageComponent"/> class.
        /// </summary>
        /// <param name="component">Component represented</param>
        public DxfPageComponent(object component)
        {
            this.Component = component;
            // The line list always starts empty; IsReference stays false and SubPageComponents
            // stays null unless the other constructor sets them.
            this.Lines = new List<Line2D>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DxfPageComponent"/> class
        /// </summary>
        /// <param name="component">Component represented</param>
        /// <param name="isReference">Whether or not the component is a block reference</param>
        public DxfPageComponent(object component, bool isReference) : this (component)
        {
            // The sub-component list is created here even when isReference is false, so the flag
            // and the list do not depend on each other.
            this.IsReference = isReference;
            this.SubPageComponents = new List<IDxfPageComponent>();
        }

        /// <summary>
        /// Gets the component represented
        /// </summary>
        public object Component { get; private set; }

        /// <summary>
        /// Gets whether or not the component represented is a block reference
        /// </summary>
        public bool IsReference { get; private set; }

        /// <summary>
        /// Gets sub-components represented
        /// </summary>
        public IList<IDxfPageComponent> SubPageComponents { get; private set; }

        /// <summary>
        /// Adds another component to the list of sub components
        /// </summary>
        /// <param name="pageComponent">Page component to add</param>
        public void AddSubPageComponent(IDxfPageComponent pageComponent)
        {
            // Only instances built with the two-argument constructor have a list. On a leaf built
            // with the one-argument constructor SubPageComponents is null, so this call throws
            // NullReferenceException.
            this.SubPageComponents.Add(pageComponent);
        }

        /// <summary>
        /// Gets the line that are part of this page component
        /// </summary>
        public IList<Line2D> Lines { get; private set; }
    }
}
