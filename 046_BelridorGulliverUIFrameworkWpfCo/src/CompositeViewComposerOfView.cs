/*
 * Composer base whose view type is fixed by the type parameter: CreateView resolves that type from
 * the service locator under the composer's view name.
 */
using System;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// Type safe version of  CompositeViewComposer.
    /// </summary>
    /// <typeparam name="ViewType"></typeparam>
    public abstract class CompositeViewComposer<ViewType>: CompositeViewComposer 
                                      where ViewType : IView
    {
        /// <summary>
        /// DefaultConstructor.
        /// </summary>
        protected CompositeViewComposer()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="viewModel"></param>
        protected CompositeViewComposer(IViewModel? viewModel): base(viewModel)
        {
        }

        /// <summary>
        /// CreateView implementation for this class.
        /// </summary>
        /// <returns></returns>
        protected override IView CreateView()
        {
            // The cast throws InvalidCastException when the located object is not a ViewType.
            return (ViewType)ServiceLocator.GetView(typeof(ViewType), ViewName);
        }
    }
}
