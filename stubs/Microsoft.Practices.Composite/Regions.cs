/*
 * Stand-in for the regions of Prism 2's Composite Application Library (not served here), written from
 * the members that 046 calls. A region holds views, by name where one is given, and the active ones
 * among them; a SingleActiveRegion keeps at most one active. A region manager keeps its regions by
 * name and can make a scoped child manager. An element that xaml or code marks with
 * RegionManager.RegionName becomes a region when UpdateRegions finds a region manager on it or on
 * one of its parents: the region adapter mapped to the element's type (or a base type) makes the
 * region and ties it to the element. The mappings are handed in by the program's bootstrapper. The
 * adapters for a ContentControl (the active view is its content), an ItemsControl (every view is an
 * item, all active) and a Selector (every view is an item, the selected one active) are the ones
 * 046 builds on and 047's bootstrapper maps.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Practices.Composite.Regions;

[assembly: XmlnsDefinition("http://www.codeplex.com/CompositeWPF", "Microsoft.Practices.Composite.Presentation.Regions")]

namespace Microsoft.Practices.Composite.Regions
{
    /// <summary>A read-only, observable view of a region's views.</summary>
    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    public interface IRegion
    {
        string Name { get; set; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        IRegionManager RegionManager { get; set; }

        IRegionManager Add(object view);

        IRegionManager Add(object view, string viewName);

        /// <summary>With createRegionManagerScope, the view gets a region manager of its own, which is returned.</summary>
        IRegionManager Add(object view, string viewName, bool createRegionManagerScope);

        void Remove(object view);

        void Activate(object view);

        void Deactivate(object view);

        object GetView(string viewName);
    }

    public interface IRegionCollection : IEnumerable<IRegion>
    {
        IRegion this[string regionName] { get; }

        void Add(IRegion region);
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager CreateRegionManager();
    }

    /// <summary>Makes a region for a control and ties the two together.</summary>
    public interface IRegionAdapter
    {
        IRegion Initialize(object regionTarget, string regionName);
    }

    /// <summary>Handed to every region adapter by the container.</summary>
    public interface IRegionBehaviorFactory
    {
    }
}

namespace Microsoft.Practices.Composite.Presentation.Regions
{
    internal sealed class ViewsCollection : IViewsCollection
    {
        private readonly ObservableCollection<object> items = new();

        public ViewsCollection()
        {
            items.CollectionChanged += (sender, e) => CollectionChanged?.Invoke(this, e);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        internal void Add(object item) => items.Add(item);

        internal bool Remove(object item) => items.Remove(item);

        public bool Contains(object value) => items.Contains(value);

        public IEnumerator<object> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A region in which any number of views may be active.</summary>
    public class Region : IRegion
    {
        private readonly ViewsCollection views = new();
        private readonly ViewsCollection activeViews = new();
        private readonly Dictionary<string, object> namedViews = new();

        public string Name { get; set; }

        public IViewsCollection Views => views;

        public IViewsCollection ActiveViews => activeViews;

        public IRegionManager RegionManager { get; set; }

        public IRegionManager Add(object view) => Add(view, null, false);

        public IRegionManager Add(object view, string viewName) => Add(view, viewName, false);

        public virtual IRegionManager Add(object view, string viewName, bool createRegionManagerScope)
        {
            ArgumentNullException.ThrowIfNull(view);
            if (views.Contains(view))
            {
                throw new InvalidOperationException("The view is already in the region.");
            }
            if (viewName != null)
            {
                if (namedViews.ContainsKey(viewName))
                {
                    throw new InvalidOperationException($"The region already holds a view named '{viewName}'.");
                }
                namedViews.Add(viewName, view);
            }

            IRegionManager manager = createRegionManagerScope ? (RegionManager ?? new RegionManager()).CreateRegionManager() : RegionManager;
            if (createRegionManagerScope && view is DependencyObject element)
            {
                Presentation.Regions.RegionManager.SetRegionManager(element, manager);
            }
            views.Add(view);
            return manager;
        }

        public virtual void Remove(object view)
        {
            if (!views.Contains(view))
            {
                throw new ArgumentException("The view is not in the region.", nameof(view));
            }
            activeViews.Remove(view);
            foreach (string name in namedViews.Where(pair => pair.Value == view).Select(pair => pair.Key).ToList())
            {
                namedViews.Remove(name);
            }
            views.Remove(view);
        }

        public virtual void Activate(object view)
        {
            if (!views.Contains(view))
            {
                throw new ArgumentException("The view is not in the region.", nameof(view));
            }
            if (!activeViews.Contains(view))
            {
                activeViews.Add(view);
            }
        }

        public virtual void Deactivate(object view)
        {
            activeViews.Remove(view);
        }

        public object GetView(string viewName)
        {
            return viewName != null && namedViews.TryGetValue(viewName, out object view) ? view : null;
        }
    }

    /// <summary>A region in which at most one view is active: activating one deactivates the other.</summary>
    public class SingleActiveRegion : Region
    {
        public override void Activate(object view)
        {
            object current = ActiveViews.FirstOrDefault();
            if (current != null && current != view)
            {
                Deactivate(current);
            }
            base.Activate(view);
        }
    }

    internal sealed class RegionCollection : IRegionCollection
    {
        private readonly Dictionary<string, IRegion> regions = new();
        private readonly IRegionManager owner;

        public RegionCollection(IRegionManager owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The region of that name, or null when there is none. Elements marked as regions since the last
        /// look-up (in a view just put into a region, or given a scoped manager) become regions first.
        /// </summary>
        public IRegion this[string regionName]
        {
            get
            {
                RegionManager.UpdateRegions();
                return regions.TryGetValue(regionName, out IRegion region) ? region : null;
            }
        }

        public void Add(IRegion region)
        {
            if (regions.ContainsKey(region.Name))
            {
                throw new ArgumentException($"A region named '{region.Name}' is already registered.");
            }
            region.RegionManager = owner;
            regions.Add(region.Name, region);
        }

        public IEnumerator<IRegion> GetEnumerator() => regions.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null));

        /// <summary>Elements named as regions that have no region yet.</summary>
        private static readonly List<WeakReference<DependencyObject>> pendingRegions = new();

        /// <summary>The adapters by control type, handed in by the bootstrapper.</summary>
        internal static RegionAdapterMappings AdapterMappings { get; set; }

        public RegionManager()
        {
            Regions = new RegionCollection(this);
        }

        public IRegionCollection Regions { get; }

        public IRegionManager CreateRegionManager() => new RegionManager();

        public static void SetRegionName(DependencyObject regionTarget, string regionName) => regionTarget.SetValue(RegionNameProperty, regionName);

        public static string GetRegionName(DependencyObject regionTarget) => (string)regionTarget.GetValue(RegionNameProperty);

        public static void SetRegionManager(DependencyObject target, IRegionManager value) => target.SetValue(RegionManagerProperty, value);

        public static IRegionManager GetRegionManager(DependencyObject target) => (IRegionManager)target.GetValue(RegionManagerProperty);

        private static void OnRegionNameChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            lock (pendingRegions)
            {
                pendingRegions.Add(new WeakReference<DependencyObject>(element));
            }
            UpdateRegions();
        }

        /// <summary>
        /// Makes a region of each element marked with a region name whose own or inherited region
        /// manager can now be found; the others wait for the next call.
        /// </summary>
        public static void UpdateRegions()
        {
            List<DependencyObject> ready = new();
            lock (pendingRegions)
            {
                pendingRegions.RemoveAll(reference => !reference.TryGetTarget(out _));
                foreach (WeakReference<DependencyObject> reference in pendingRegions.ToList())
                {
                    if (reference.TryGetTarget(out DependencyObject element) && FindRegionManager(element) != null && AdapterMappings != null)
                    {
                        ready.Add(element);
                        pendingRegions.Remove(reference);
                    }
                }
            }
            foreach (DependencyObject element in ready)
            {
                IRegionAdapter adapter = AdapterMappings.GetMapping(element.GetType());
                IRegion region = adapter.Initialize(element, GetRegionName(element));
                FindRegionManager(element).Regions.Add(region);
            }
        }

        private static IRegionManager FindRegionManager(DependencyObject element)
        {
            for (DependencyObject current = element; current != null;
                 current = LogicalTreeHelper.GetParent(current) ?? (current is Visual ? VisualTreeHelper.GetParent(current) : null))
            {
                if (GetRegionManager(current) is IRegionManager manager)
                {
                    return manager;
                }
            }
            return null;
        }
    }

    /// <summary>The region adapter for each type of control.</summary>
    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> mappings = new();

        public void RegisterMapping(Type controlType, IRegionAdapter adapter)
        {
            if (mappings.ContainsKey(controlType))
            {
                throw new InvalidOperationException($"A region adapter is already mapped to {controlType}.");
            }
            mappings.Add(controlType, adapter);
        }

        /// <summary>The adapter of the type or of its nearest base type.</summary>
        public IRegionAdapter GetMapping(Type controlType)
        {
            for (Type type = controlType; type != null; type = type.BaseType)
            {
                if (mappings.TryGetValue(type, out IRegionAdapter adapter))
                {
                    return adapter;
                }
            }
            throw new KeyNotFoundException($"No region adapter is mapped to {controlType}.");
        }
    }

    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory)
        {
            RegionBehaviorFactory = regionBehaviorFactory;
        }

        public IRegionBehaviorFactory RegionBehaviorFactory { get; }

        public IRegion Initialize(object regionTarget, string regionName)
        {
            T target = regionTarget as T ?? throw new InvalidOperationException($"A {typeof(T).Name} region adapter cannot adapt {regionTarget?.GetType()}.");
            IRegion region = CreateRegion();
            region.Name = regionName;
            Adapt(region, target);
            return region;
        }

        protected abstract void Adapt(IRegion region, T regionTarget);

        protected abstract IRegion CreateRegion();
    }

    /// <summary>Shows the region's one active view as the content of a ContentControl.</summary>
    public class ContentControlRegionAdapter : RegionAdapterBase<ContentControl>
    {
        public ContentControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, ContentControl regionTarget)
        {
            if (regionTarget.Content != null)
            {
                throw new InvalidOperationException("The ContentControl already has content.");
            }
            region.ActiveViews.CollectionChanged += (sender, e) => regionTarget.Content = region.ActiveViews.FirstOrDefault();
            region.Views.CollectionChanged += (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add && !region.ActiveViews.Any())
                {
                    region.Activate(e.NewItems[0]);
                }
            };
        }

        protected override IRegion CreateRegion() => new SingleActiveRegion();
    }

    /// <summary>A region whose views are all active from the moment they are added.</summary>
    public class AllActiveRegion : Region
    {
        public override IRegionManager Add(object view, string viewName, bool createRegionManagerScope)
        {
            IRegionManager manager = base.Add(view, viewName, createRegionManagerScope);
            Activate(view);
            return manager;
        }

        public override void Deactivate(object view)
        {
            throw new InvalidOperationException("A view of a region whose views are all active cannot be deactivated.");
        }
    }

    /// <summary>Shows every view of the region as an item of an ItemsControl.</summary>
    public class ItemsControlRegionAdapter : RegionAdapterBase<ItemsControl>
    {
        public ItemsControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, ItemsControl regionTarget)
        {
            if (regionTarget.Items.Count > 0 || regionTarget.ItemsSource != null)
            {
                throw new InvalidOperationException("The ItemsControl already has items.");
            }
            regionTarget.ItemsSource = region.Views;
        }

        protected override IRegion CreateRegion() => new AllActiveRegion();
    }

    /// <summary>Shows every view of the region as an item of a Selector; the selected item is the active view.</summary>
    public class SelectorRegionAdapter : RegionAdapterBase<Selector>
    {
        public SelectorRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, Selector regionTarget)
        {
            if (regionTarget.Items.Count > 0 || regionTarget.ItemsSource != null)
            {
                throw new InvalidOperationException("The Selector already has items.");
            }
            regionTarget.ItemsSource = region.Views;
            region.ActiveViews.CollectionChanged += (sender, e) => regionTarget.SelectedItem = region.ActiveViews.FirstOrDefault();
            regionTarget.SelectionChanged += (sender, e) =>
            {
                if (regionTarget.SelectedItem != null && region.Views.Contains(regionTarget.SelectedItem))
                {
                    region.Activate(regionTarget.SelectedItem);
                }
            };
        }

        protected override IRegion CreateRegion() => new SingleActiveRegion();
    }
}
