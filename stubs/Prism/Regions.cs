// Stand-in for Prism's Regions (Microsoft.Practices.Prism.Regions), on Unity: only what the program calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>Implemented by a view, or by its DataContext, to take part in navigation.</summary>
    public interface INavigationAware
    {
        bool IsNavigationTarget(NavigationContext navigationContext);
        void OnNavigatedTo(NavigationContext navigationContext);
        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    /// <summary>A view (or its DataContext) whose KeepAlive is false leaves the region when another view replaces it.</summary>
    public interface IRegionMemberLifetime
    {
        bool KeepAlive { get; }
    }

    /// <summary>The target of one navigation request; Parameters holds its query.</summary>
    public class NavigationContext
    {
        public NavigationContext(Uri uri)
        {
            int q = uri.OriginalString.IndexOf('?');
            Parameters = new UriQuery(q < 0 ? "" : uri.OriginalString.Substring(q));
        }

        public UriQuery Parameters { get; }
    }

    public interface IRegion
    {
        /// <summary>A value shared through the region.</summary>
        object Context { get; set; }
        void RequestNavigate(string target);
    }

    public interface IRegionManager
    {
        RegionCollection Regions { get; }
        void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);
        void RequestNavigate(string regionName, Uri source);
    }

    /// <summary>The regions of one region manager by name; a region is made on first use and gets its control when that appears.</summary>
    public class RegionCollection
    {
        readonly Dictionary<string, Region> regions = new Dictionary<string, Region>();
        readonly RegionManager manager;

        internal RegionCollection(RegionManager manager) { this.manager = manager; }

        public IRegion this[string regionName]
        {
            get
            {
                lock (regions)
                {
                    if (!regions.TryGetValue(regionName, out Region region))
                        regions.Add(regionName, region = new Region(manager, regionName));
                    return region;
                }
            }
        }
    }

    public class RegionManager : IRegionManager
    {
        /// <summary>Set in XAML on a ContentControl or ItemsControl: when the control is loaded it hosts the region of that name.</summary>
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, (d, e) => OnRegionNameChanged(d)));

        /// <summary>Set on the shell: the regions below it belong to this region manager.</summary>
        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null));

        public static string GetRegionName(DependencyObject d) => (string)d.GetValue(RegionNameProperty);
        public static void SetRegionName(DependencyObject d, string value) => d.SetValue(RegionNameProperty, value);
        public static IRegionManager GetRegionManager(DependencyObject d) => (IRegionManager)d.GetValue(RegionManagerProperty);
        public static void SetRegionManager(DependencyObject d, IRegionManager value) => d.SetValue(RegionManagerProperty, value);

        readonly Dictionary<string, List<Func<object>>> registered = new Dictionary<string, List<Func<object>>>();

        public RegionManager(IUnityContainer container)
        {
            Container = container;
            Regions = new RegionCollection(this);
        }

        internal IUnityContainer Container { get; }

        public RegionCollection Regions { get; }

        /// <summary>The view is made by the delegate and added when the region's control appears (at once if it is there already).</summary>
        public void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            if (!registered.TryGetValue(regionName, out var list)) registered.Add(regionName, list = new List<Func<object>>());
            list.Add(getContentDelegate);
            var region = (Region)Regions[regionName];
            if (region.Host != null) region.Add(getContentDelegate());
        }

        public void RequestNavigate(string regionName, Uri source) => ((Region)Regions[regionName]).Navigate(source);

        internal IEnumerable<Func<object>> RegisteredViews(string regionName) =>
            registered.TryGetValue(regionName, out var list) ? list.ToList() : Enumerable.Empty<Func<object>>();

        static void OnRegionNameChanged(DependencyObject d)
        {
            if (!(d is FrameworkElement control)) return;
            if (control.IsLoaded) Attach(control);
            control.Loaded += (s, e) => Attach(control);
        }

        // The region manager set on the control or the nearest one above it.
        static void Attach(FrameworkElement control)
        {
            string name = GetRegionName(control);
            for (DependencyObject d = control; d != null; d = (d is Visual ? VisualTreeHelper.GetParent(d) : null) ?? LogicalTreeHelper.GetParent(d))
                if (GetRegionManager(d) is RegionManager manager)
                {
                    if (name != null) ((Region)manager.Regions[name]).SetHost(control);
                    return;
                }
        }
    }

    /// <summary>The views of one region, its active view and its context; shown in its hosting control once that appears.</summary>
    class Region : IRegion
    {
        readonly RegionManager manager;
        readonly string name;
        readonly List<object> views = new List<object>();
        object active;

        internal Region(RegionManager manager, string name)
        {
            this.manager = manager;
            this.name = name;
        }

        internal DependencyObject Host { get; private set; }

        public object Context { get; set; }

        public void RequestNavigate(string target) => Navigate(new Uri(target, UriKind.Relative));

        // The first control to host the region gets the views registered for it.
        internal void SetHost(DependencyObject host)
        {
            if (Host == host) return;
            bool first = Host == null;
            Host = host;
            if (first) foreach (var view in manager.RegisteredViews(name)) Add(view());
            Show();
        }

        internal void Add(object view)
        {
            views.Add(view);
            if (active == null) active = view;
            if (Host != null) Show();
        }

        /// <summary>
        /// OnNavigatedFrom on the active view, then the target: a view of the region of the type
        /// registered under that name whose IsNavigationTarget agrees, else a new one resolved from
        /// the container by name; it becomes active and gets OnNavigatedTo.
        /// </summary>
        internal void Navigate(Uri source)
        {
            var navigationContext = new NavigationContext(source);
            string target = source.OriginalString.Split('?')[0];
            if (active != null) foreach (var aware in Parts<INavigationAware>(active)) aware.OnNavigatedFrom(navigationContext);
            Type type = manager.Container.Registrations.FirstOrDefault(r => r.RegisteredType == typeof(object) && r.Name == target)?.MappedToType;
            object view = views.FirstOrDefault(v => (v.GetType() == type || v.GetType().Name == target)
                && Parts<INavigationAware>(v).All(aware => aware.IsNavigationTarget(navigationContext)));
            if (view == null) views.Add(view = manager.Container.Resolve(typeof(object), target));
            Activate(view);
            foreach (var aware in Parts<INavigationAware>(view)) aware.OnNavigatedTo(navigationContext);
        }

        void Activate(object view)
        {
            object previous = active;
            active = view;
            if (previous != null && previous != view && Parts<IRegionMemberLifetime>(previous).Any(member => !member.KeepAlive)) views.Remove(previous);
            if (Host != null) Show();
        }

        // A ContentControl shows the active view, an ItemsControl all views.
        void Show()
        {
            if (Host is ContentControl contentControl) contentControl.Content = active;
            else if (Host is ItemsControl itemsControl)
            {
                foreach (var view in itemsControl.Items.Cast<object>().Except(views).ToList()) itemsControl.Items.Remove(view);
                foreach (var view in views.Except(itemsControl.Items.Cast<object>()).ToList()) itemsControl.Items.Add(view);
            }
        }

        // The view itself and its DataContext, where they are a T.
        static IEnumerable<T> Parts<T>(object view) where T : class
        {
            if (view is T part) yield return part;
            if (view is DependencyObject d && DataContextOf(d) is T dataContext && !ReferenceEquals(dataContext, view)) yield return dataContext;
        }

        static object DataContextOf(DependencyObject d) => (d as FrameworkElement)?.DataContext;
    }
}
