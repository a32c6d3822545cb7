/*
 * Opens views in separate windows. Callers register windows under a view id with AddToCatalog.
 * ShowView builds a view through ViewFactory, places it in a new Window and can set a registered
 * window as its owner. The enums each hold one value, and that value switches on the matching
 * behaviour in ShowView.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;

namespace Logistik.Shared
{
    public enum ViewPosition
    {
        MiddleCenter
    }

    public enum ViewLayout
    {
        NoShadowAndCloseButton
    }

    public enum ViewClosingModeEnum
    {
        CloseViewIfLost
    }

    public interface IUIViewService
    {
        /// <summary>
        /// Keeps a window by its view id. The window is taken as object, so that the service can be
        /// loaded where WPF is absent (Mono).
        /// </summary>
        void AddToCatalog(object view, Guid viewId);

        void ShowView<T>(string viewName, T dataContext, ViewPosition position, ViewLayout layout, Guid ownerViewId, ViewClosingModeEnum closingMode, double width, double height);
    }

    /// <summary>
    /// Keeps the open windows by view id and shows views in windows of their own.
    /// </summary>
    [Export(typeof(IUIViewService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UIViewService : IUIViewService
    {
        /// <summary>
        /// Stored as object to avoid a WPF type in the interface. ShowView casts back to Window, so
        /// anything else stored here throws when used as an owner.
        /// </summary>
        private readonly Dictionary<Guid, object> _windows = new Dictionary<Guid, object>();
        private readonly ViewFactory _viewFactory;

        [ImportingConstructor]
        public UIViewService(ViewFactory viewFactory)
        {
            _viewFactory = viewFactory;
        }

        public void AddToCatalog(object view, Guid viewId)
        {
            // A repeated id replaces the earlier window. Nothing removes entries when a window
            // closes.
            _windows[viewId] = view;
        }

        public void ShowView<T>(string viewName, T dataContext, ViewPosition position, ViewLayout layout, Guid ownerViewId, ViewClosingModeEnum closingMode, double width, double height)
        {
            // The exported view must be a FrameworkElement, or the cast throws.
            FrameworkElement view = (FrameworkElement)_viewFactory.CreateView(viewName);
            view.DataContext = dataContext;

            Window window = new Window { Content = view, Width = width, Height = height, ShowInTaskbar = false };
            object owner;
            // An unknown id leaves owner null. The window then has no owner and centres on the
            // screen.
            if (_windows.TryGetValue(ownerViewId, out owner))
                window.Owner = (Window)owner;

            if (position == ViewPosition.MiddleCenter)
                window.WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;

            if (layout == ViewLayout.NoShadowAndCloseButton)
            {
                // ToolWindow gives a thin title bar with only a close button, and NoResize fixes
                // the size.
                window.WindowStyle = WindowStyle.ToolWindow;
                window.ResizeMode = ResizeMode.NoResize;
            }

            if (closingMode == ViewClosingModeEnum.CloseViewIfLost)
                window.Deactivated += (s, e) => window.Close();

            // Non-modal: returns at once, and the window lives on by itself.
            window.Show();
        }
    }

    /// <summary>
    /// Creates a view by its export name.
    /// </summary>
    public class ViewFactory
    {
        private readonly CompositionContainer _container;

        /// <summary>
        /// Views are built from this container, so a view must be exported in it to be found.
        /// </summary>
        public ViewFactory(CompositionContainer container)
        {
            _container = container;
        }

        public object CreateView(string viewName)
        {
            // MEF throws when no export, or more than one, matches the name. NonShared exports
            // give a new instance for each call.
            return _container.GetExportedValue<object>(viewName);
        }
    }
}
