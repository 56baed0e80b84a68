/*
 * Lets a Prism region show its views inside a TransitionControl, one at a time. The adapter
 * creates a SingleActiveRegion, so only one view is active at once. In Adapt it subscribes to two
 * region collections: adding a view activates it, activating a view puts it into the control's
 * Content, and removing the view on display empties the Content.
 */
using System;
using System.Collections.Specialized;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class TransitionPresenterRegionAdapater : RegionAdapterBase<TransitionControl>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="TransitionPresenterRegionAdapater"/>.
        /// </summary>
        /// <param name="regionBehaviorFactory">Factory used to create the region behaviors to attach to the created regions.</param>
        public TransitionPresenterRegionAdapater(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        #endregion

        /// <summary>
        /// Adapts a region to a <see cref="TransitionControl"/>, showing the active view as its content.
        /// </summary>
        protected override void Adapt(IRegion region, TransitionControl regionTarget)
        {
            #region Argument Checks

            if (regionTarget == null)
                throw new ArgumentNullException("regionTarget");

            // The handlers below overwrite Content with no regard for what was there, so a control
            // that already has content is refused.
            if (regionTarget.Content != null)
                throw new System.InvalidOperationException("ContentControlHasContentException");

            #endregion

            region.ActiveViews.CollectionChanged += (sender, e) => 
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    // Only the first item of the notification is shown, and removals from
                    // ActiveViews are ignored here, so a deactivated view stays displayed until
                    // another view is activated or it leaves Views.
                    regionTarget.Content = e.NewItems[0];
                }
            };

            region.Views.CollectionChanged += (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    // Every newly added view is activated at once, so the most recently added view
                    // is the one displayed.
                    region.Activate(e.NewItems[0]);
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    // This is a reference comparison, so Content is cleared only when the removed
                    // view is the one on display; removing a view that is not shown changes
                    // nothing.
                    if (regionTarget.Content == e.OldItems[0])
                        regionTarget.Content = null;
                }
            };
        }

        /// <summary>
        /// Returns a new instance of <see cref="SingleActiveRegion"/> 
        /// </summary>
        /// <returns></returns>
        protected override IRegion CreateRegion()
        {
            return new SingleActiveRegion();
        }
    }
}
