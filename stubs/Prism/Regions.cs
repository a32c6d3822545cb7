// Stand-in for Prism 4's region navigation (Microsoft.Practices.Prism.Regions), which no registry
// serves: a region is a ContentControl marked with RegionManager.RegionName, and a view is found
// by its export name.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionManager
    {
        void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback);
    }

    public interface INavigationAware
    {
        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedTo(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    public class NavigationContext
    {
        public NavigationContext(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; private set; }
    }

    public class NavigationResult
    {
        public NavigationResult(NavigationContext context, bool? result)
        {
            Context = context;
            Result = result;
        }

        public NavigationContext Context { get; private set; }

        public bool? Result { get; private set; }
    }

    [Export(typeof(IRegionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RegionManager : IRegionManager
    {
        private static readonly Dictionary<string, ContentControl> _regions = new Dictionary<string, ContentControl>();

        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        private static void OnRegionNameChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            lock (_regions)
            {
                // Prism also adapts ItemsControl and Selector targets; here a target that is not a
                // ContentControl makes this cast throw.
                _regions[(string)e.NewValue] = (ContentControl)target;
            }
        }

        /// <summary>
        /// The view is made and shown on the region's dispatcher; the callback is always called.
        /// </summary>
        public void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback)
        {
            NavigationContext context = new NavigationContext(source);
            ContentControl region;
            lock (_regions)
            {
                _regions.TryGetValue(regionName, out region);
            }
            if (region == null)
            {
                navigationCallback(new NavigationResult(context, false));
                return;
            }

            region.Dispatcher.Invoke(new Action(() =>
            {
                object view = null;
                try
                {
                    view = ServiceLocator.Current.GetInstance(typeof(object), source.OriginalString);
                }
                catch (Exception)
                {
                }
                if (view == null)
                {
                    navigationCallback(new NavigationResult(context, false));
                    return;
                }

                // Prism first looks among the region's existing views for one whose
                // IsNavigationTarget returns true, and calls INavigationAware on a view as well as
                // on its DataContext; this stub always shows a new view, never calls
                // IsNavigationTarget and checks only the DataContext.
                INavigationAware previous = DataContextOf(region.Content);
                if (previous != null)
                    previous.OnNavigatedFrom(context);

                region.Content = view;

                INavigationAware current = DataContextOf(view);
                if (current != null)
                    current.OnNavigatedTo(context);

                navigationCallback(new NavigationResult(context, true));
            }));
        }

        private static INavigationAware DataContextOf(object view)
        {
            FrameworkElement element = view as FrameworkElement;
            return element == null ? null : element.DataContext as INavigationAware;
        }
    }
}
