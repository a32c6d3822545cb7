/*
 * Main window that MEF builds and fills. The constructor stores the view service and waits for
 * Loaded to hook the window's Win32 message stream. When the app-wide message from AppContext
 * arrives, the window brings itself to the front. Setting the imported ViewModel makes it the
 * DataContext and may give the shell a new view id.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;

using System.ComponentModel.Composition;
using GalaSoft.MvvmLight;
using Logistik.Shared;
using System.Windows.Interop;


namespace Logistik
{
    [Export]
    public partial class ShellView : Window
    {
        private readonly IUIViewService _uiService;

            [Import(AllowRecomposition = false)]
            public IModuleManager ModuleManager;


            [Import(AllowRecomposition = false)]
            public IRegionManager RegionManager;

        

        [ImportingConstructor]
        public ShellView( IUIViewService uiService )
        {
            this.InitializeComponent();
            this._uiService = uiService;

            // The window handle only exists once the window has been shown, so the hook waits for
            // Loaded.
            this.Loaded += ShellView_Loaded;
        }

        private void ShellView_Loaded( object sender, RoutedEventArgs e )
        {
            HwndSource hwndSource = HwndSource.FromHwnd((new WindowInteropHelper(this)).Handle);

            hwndSource.AddHook(HandleMessages);
        }

        private IntPtr HandleMessages( IntPtr handle, int message,
                                       IntPtr wParameter, IntPtr lParameter, ref bool handled )
        {
            if (message == AppContext.Current.AppMutexMessage)
            {
                if (this.WindowState == WindowState.Minimized) this.WindowState = WindowState.Normal;
                // Setting Topmost to true raises the window above others, and setting it back
                // keeps the user's own Topmost choice.
                bool alwaysOnTop = this.Topmost;
                this.Topmost = true;
                this.Topmost = alwaysOnTop;
            }
            // handled is never set, so other hooks still see every message.
            return IntPtr.Zero;
        }




            [Import("ShellVM", typeof(ViewModelBase) )]
            public ViewModelBase ViewModel
            {
                set
                {
                    this.DataContext = value;

                    var elem = this.DataContext as IViewIdData;
                    if (elem != null)
                    {
                        // Each assignment makes a new Guid, registers it with the service under
                        // this window and also stores it as the app-wide shell id.
                        var newviewid = Guid.NewGuid();
                        //set new guid and add to catalog
                        _uiService.AddToCatalog(this, newviewid);
                        elem.ViewID = newviewid;

                        AppContext.Current.ShellViewID = newviewid;
                    }

                }
            }

        private void Window_Closed( object sender, EventArgs e )
        {
        }

   
    }
}
