/*
 * Keeps, per named screen region, a map from tab value to content, plus an optional default
 * content used for any tab that has no entry of its own. RegisterTabbedRegion creates or reuses a
 * TabbedRegion, runs the caller's setup against it, then preloads the content for the currently
 * selected tab. Selecting, loading and unloading a tab fan out from the outer composer to every
 * region. In each region, a TabbedContent creates its inner composer lazily and routes load, show
 * and unload through the outer composer's overridable hooks, so subclasses can observe or replace
 * each step. Subclasses register their own tab events, and Destroy removes those before the base
 * teardown runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.ObjectModel;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using Microsoft.Practices.Composite.Regions;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// This class provides mechanisms for a set of tabs under one ViewComposer
    /// </summary>
    public abstract class TabSelectCompositeViewComposer<TView, TTab> : CompositeViewComposer<TView>
        where TView : IView
        where TTab : TypeSafeEnum
    {
        /// <summary>
        /// Keyed by region name, so registering the same name twice extends the existing
        /// TabbedRegion instead of replacing it.
        /// </summary>
        private readonly Dictionary<string, TabbedRegion> tabbedRegions = new Dictionary<string, TabbedRegion>();

        protected TabSelectCompositeViewComposer(IViewModel viewModel) : base(viewModel) { }

        /// <summary>
        /// Stays null until OnTabSelected sets it or until the first AssignTab call in any region
        /// fills it in.
        /// </summary>
        protected virtual TTab SelectedTab { get; set; }

        /// <summary>
        /// GetOrCreateContent consults this on every lookup; returning true makes the content
        /// create its inner composer and add it to the region as soon as it is registered, rather
        /// than when its tab is first shown.
        /// </summary>
        protected virtual bool IsEagerLoad(TabbedContent content)
        {
            return false;
        }

        /// <summary>
        /// Returns a new read-only wrapper over the live dictionary on each access, so the loops
        /// below enumerate the real region set.
        /// </summary>
        protected ReadOnlyDictionary<string, TabbedRegion> TabbedRegions
        {
            get { return new ReadOnlyDictionary<string, TabbedRegion>(this.tabbedRegions); }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Tab events
            this.EventMessenger.SubscribeToEvent<TabPreloadRequestEvent<TTab>, UIEventArgs<TTab>>(this, OnTabPreloadRequest);


            RegisterTabSelectEvents();
        }

        /// <summary>
        /// Subclasses subscribe here to whatever events should end in OnTabSelected; this runs
        /// after the base and preload subscriptions.
        /// </summary>
        protected abstract void RegisterTabSelectEvents();
        protected abstract void UnregisterTabSelectEvents();

        public override void Destroy()
        {
            // Tab events are removed first so none arrive while base.Destroy tears down the view
            // and view model.
            UnregisterTabSelectEvents();

            this.EventMessenger.UnsubscribeAll(this);

            base.Destroy();
        }

        private void OnTabPreloadRequest(UIEventArgs<TTab> args)
        {
            EnsureTabLoaded(args.Data);
        }

        protected void RegisterTabbedRegion(string region, Action<TabbedRegion> initializeContents)
        {
            TabbedRegion.Register(this, region, initializeContents);
        }



        /// <summary>
        /// Records the tab, then lets each region show its content; a region already showing that
        /// tab does nothing.
        /// </summary>
        protected virtual void OnTabSelected(TTab tab)
        {
            this.SelectedTab = tab;

            foreach (var region in this.TabbedRegions.Values)
            {
                region.SelectTab(tab);
            }
        }

        protected virtual void EnsureTabLoaded(TTab tab)
        {
            foreach (var region in this.TabbedRegions.Values)
            {
                region.EnsureTabLoaded(tab);
            }
        }

        /// <summary>
        /// Each region unloads the tab's own content, or its default content if the tab has none,
        /// so unloading an unmapped tab unloads the shared default.
        /// </summary>
        protected void UnloadTab(TTab tab)
        {
            foreach (var region in this.TabbedRegions.Values)
            {
                region.UnloadTab(tab);
            }
        }

        /// <summary>
        /// Loading is followed by Loaded. An override that does not load the content leaves
        /// IsLoaded false, so EnsureLoaded fires both hooks again on the next show.
        /// </summary>
        protected virtual void OnTabContentLoading(TabbedContent content)
        {
            content.Load();
        }

        protected virtual void OnTabContentLoaded(TabbedContent content)
        { }

        /// <summary>
        /// Both show hooks can receive null content when the tab has no entry and the region has no
        /// default.
        /// </summary>
        protected virtual void OnTabContentShowing(TabbedRegion region, TabbedContent content)
        { }

        protected virtual void OnTabContentShown(TabbedRegion region, TabbedContent content)
        { }

        /// <summary>
        /// The base unload destroys the inner view and clears the composer, so the next show
        /// creates it again.
        /// </summary>
        protected virtual void OnTabContentUnloading(TabbedContent content)
        {
            content.Unload();
        }

        protected virtual void OnTabContentUnloaded(TabbedContent content)
        { }


        /// <summary>
        /// Holds one region's tab-to-content map; instances are created only through Register.
        /// </summary>
        protected sealed class TabbedRegion
        {
            public TabSelectCompositeViewComposer<TView, TTab> OuterComposer { get; private set; }
            public string Region { get; private set; }
            public TabbedContent DefaultContent { get; private set; }
            public ReadOnlyDictionary<TTab, TabbedContent> Contents { get { return new ReadOnlyDictionary<TTab, TabbedContent>(this.contents); } }

            private readonly Dictionary<TTab, TabbedContent> contents = new Dictionary<TTab, TabbedContent>();
            /// <summary>
            /// Holds each distinct content once, so tabs and the default that use the same composer
            /// type share a single TabbedContent.
            /// </summary>
            private readonly List<TabbedContent> allContents = new List<TabbedContent>();
            /// <summary>
            /// The last tab shown in this region; it starts null, so the first SelectTab always
            /// shows content.
            /// </summary>
            private TTab currentTab;

            private TabbedRegion(TabSelectCompositeViewComposer<TView, TTab> outerComposer, string region)
            {
                this.OuterComposer = outerComposer;
                this.Region = region;
            }

            internal static void Register(TabSelectCompositeViewComposer<TView, TTab> outerComposer, string region, Action<TabbedRegion> initializeContents)
            {
                if(!outerComposer.tabbedRegions.TryGetValue(region, out var tabbedRegion))
                {
                    tabbedRegion = new TabbedRegion(outerComposer, region);
                    outerComposer.tabbedRegions.Add(region, tabbedRegion);
                }

                initializeContents(tabbedRegion);
                // Uses SelectedTab as it stands after setup, which the first AssignTab may have
                // just set.
                tabbedRegion.PreLoadTab(outerComposer.SelectedTab);
            }

            #region Registration
            public TabbedContent RegisterTab<TTabViewModel, TTabView>(TTab tab, string viewName = null) 
                where TTabViewModel : IViewModel
                where TTabView : IView
            {
                return RegisterTab<ViewComposer<TTabViewModel, TTabView>>(tab, viewName);
            }

            public TabbedContent RegisterTab<TViewComposer>(TTab tab, string viewName = null)
                where TViewComposer : ViewComposer
            {
                var tabContent = GetOrCreateContent<TViewComposer>(viewName);
                
                return AssignTab(tab, tabContent);
            }

            public TabbedContent RegisterDefault<TTabViewModel, TTabView>(string viewName = null)
                where TTabViewModel : IViewModel
                where TTabView : IView
            {
                return RegisterDefault<ViewComposer<TTabViewModel, TTabView>>(viewName);
            }

            public TabbedContent RegisterDefault<TViewComposer>(string viewName = null)
                where TViewComposer : ViewComposer
            {
                var tabContent = GetOrCreateContent<TViewComposer>(viewName);

                return AssignDefault(tabContent);
            }

            private TabbedContent AssignTab(TTab tab, TabbedContent tabContent)
            {
                // Only the first assignment anywhere in the composer sets the selection, so the
                // first tab registered becomes the initial tab.
                if (this.OuterComposer.SelectedTab == null) this.OuterComposer.SelectedTab = tab;

                // Dictionary.Add throws ArgumentException if the same tab is assigned twice in one
                // region.
                this.contents.Add(tab, tabContent);
                return tabContent;
            }

            private TabbedContent AssignDefault(TabbedContent tabContent)
            {
                // Replaces any earlier default for this region.
                return this.DefaultContent = tabContent;
            }
            #endregion

            internal void PreLoadTab(TTab tab)
            {
                this.GetContent(tab)?.PreLoad();
            }

            internal void SelectTab(TTab tab)
            {
                if (this.currentTab == tab) return;
                this.currentTab = tab;

                // Content may be null here; ShowContent still fires the show hooks with it.
                ShowContent(this.GetContent(tab));
            }

            internal void UnloadTab(TTab tab)
            {
                UnloadContent(this.GetContent(tab));
            }

            internal void EnsureTabLoaded(TTab tab)
            {
                this.GetContent(tab)?.EnsureLoaded();
            }

            internal void ShowContent(TabbedContent content)
            {
                // Loads before the show hooks run, so handlers see a created inner composer.
                content?.EnsureLoaded();

                this.OuterComposer.OnTabContentShowing(this, content);
                this.OuterComposer.OnTabContentShown(this, content);
            }

            internal void UnloadContent(TabbedContent content)
            {
                if (content == null) return;

                this.OuterComposer.OnTabContentUnloading(content);
                this.OuterComposer.OnTabContentUnloaded(content);
            }

            public TabbedContent GetContent(TTab tab)
            {
                // For example, with tabs A and B mapped and default D, GetContent(C) returns D; it
                // returns null if no default was registered.
                return tab != null && this.Contents.TryGetValue(tab, out var content) ? content : this.DefaultContent;
            }

            public TabbedContent<ViewComposer<TTabViewModel, TTabView>> GetOrCreateContent<TTabViewModel, TTabView>(string viewName = null)
                where TTabViewModel : IViewModel
                where TTabView : IView
            {
                return GetOrCreateContent<ViewComposer<TTabViewModel,TTabView>>(viewName);
            }

            public TabbedContent<TViewComposer> GetOrCreateContent<TViewComposer>(string viewName = null)
                where TViewComposer : ViewComposer
            {
                // Lookup is by composer type only, so a region holds at most one content per
                // composer type; the view name is checked, not used as a key.
                var tabContent = this.allContents.OfType<TabbedContent<TViewComposer>>().FirstOrDefault();

                // If the existing content was made with "X", a request for "Y" throws, while a
                // request with null reuses the "X" content.
                if (tabContent != null && viewName != null && tabContent.ViewName != viewName) throw new ApplicationException("Mismatched view name, expected " + viewName +" but found " + tabContent.ViewName);
                
                if (tabContent == null)
                {
                    tabContent = new TabbedContent<TViewComposer>(this, viewName);
                    this.allContents.Add(tabContent);
                }

                // Also runs for existing content; PreLoad returns early once the inner composer
                // exists.
                if (this.OuterComposer.IsEagerLoad(tabContent))
                {
                    tabContent.PreLoad();
                }

                return tabContent;
            }
        }

        /// <summary>
        /// One loadable piece of a region; IsLoaded decides whether EnsureLoaded calls the outer
        /// composer's load hooks.
        /// </summary>
        protected abstract class TabbedContent
        {
            protected TabbedRegion Region { get; private set; }
            protected TabSelectCompositeViewComposer<TView, TTab> OuterComposer { get { return this.Region.OuterComposer; } }
            public string ViewName { get; private set; }
            public abstract bool IsLoaded { get; }

            protected TabbedContent(TabbedRegion region, string viewName)
            {
                this.Region = region;
                this.ViewName = viewName;
            }

            protected internal abstract void PreLoad();
            protected internal abstract void Load();
            protected internal abstract void Unload();

            public void EnsureLoaded()
            {
                if (this.IsLoaded) return;
                this.OuterComposer.OnTabContentLoading(this);
                this.OuterComposer.OnTabContentLoaded(this);
            }


            /// <summary>
            /// Goes through the region, so it fires the show hooks without changing the region's
            /// current tab.
            /// </summary>
            public void Show()
            {
                this.Region.ShowContent(this);
            }
        }

        protected sealed class TabbedContent<TViewComposer> : TabbedContent
            where TViewComposer : ViewComposer
        {
            public TViewComposer InnerComposer { get; private set; }

            public override bool IsLoaded
            {
                get
                {
                    return this.InnerComposer != null;
                }
            }

            public TabbedContent(TabbedRegion region, string viewName) : base(region, viewName)
            {

            }

            /// <summary>
            /// Resolves the composer from the service locator and adds it to the region itself,
            /// whereas Load uses CreateViewComposer; both do nothing once a composer exists.
            /// </summary>
            protected internal override void PreLoad()
            {
                if (this.InnerComposer != null) return;

                this.InnerComposer = this.OuterComposer.ServiceLocator.GetViewComposer<TViewComposer>();
                // Sets ViewName only when one was given, so the composer otherwise keeps its own.
                if (this.ViewName != null) this.InnerComposer.ViewName = this.ViewName;

                this.OuterComposer.AddViewComposerToRegion(this.Region.Region, this.InnerComposer);
            }

            protected internal override void Load()
            {
                if (this.InnerComposer == null)
                {
                    this.InnerComposer = this.OuterComposer.CreateViewComposer<TViewComposer>(this.Region.Region, this.ViewName);
                }
            }

            protected internal override void Unload()
            {
                if(this.InnerComposer != null)
                {
                    // Clearing the reference makes IsLoaded false, so a later EnsureLoaded creates
                    // a fresh composer.
                    this.OuterComposer.DestroyViewInRegion(this.Region.Region, this.InnerComposer.View);
                    this.InnerComposer = null;
                }
            }
        }
    }
}
