/*
 * Allows only one running copy of the program per session by using a named mutex kept in the
 * shared AppContext. A later copy broadcasts a registered window message and shuts down. The first
 * copy sets culture, theme, dispatcher helper and localization, then runs the bootstrapper. On
 * exit, Dispose releases and closes the mutex.
 */
using Logistik.Shared;
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using Telerik.Windows.Controls;

namespace Logistik
{
    public partial class App: IDisposable
    {
        private void Dispose(bool disposing)
        {
            // A second copy sets AppMutex to null at startup, so its exit skips ReleaseMutex on a
            // mutex it never owned.
            if (disposing && Logistik.Shared.AppContext.Current.AppMutex != null)
            {
                Logistik.Shared.AppContext.Current.AppMutex.ReleaseMutex();
                Logistik.Shared.AppContext.Current.AppMutex.Close();
                // Clearing the reference makes a repeated Dispose call do nothing.
                Logistik.Shared.AppContext.Current.AppMutex = null;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();

            bool createdNew;

            // Doubled braces are literal, so the name becomes "Local\{guid}{assembly name}"; the
            // "Local\" prefix limits the mutex to the current session.
            string mutexName = string.Format(CultureInfo.InvariantCulture, "Local\\{{{0}}}{{{1}}}", typeof(App).GUID, executingAssembly.GetName().Name);

            // The new mutex is requested as initially owned; createdNew is false when another
            // process already created it.
            Logistik.Shared.AppContext.Current.AppMutex = new Mutex(true, mutexName, out createdNew);
            Logistik.Shared.AppContext.Current.AppMutexMessage = NativeMethods.RegisterWindowMessage(mutexName);

            if (!createdNew)
            {
                // App is already running! Exit the application.
                Logistik.Shared.AppContext.Current.AppMutex = null;
                // RegisterWindowMessage returns the same id for the same string, so windows that
                // registered this name can recognise the broadcast.
                NativeMethods.PostMessage((IntPtr)NativeMethods.HWND_BROADCAST, Logistik.Shared.AppContext.Current.AppMutexMessage, IntPtr.Zero, IntPtr.Zero);
                Application.Current.Shutdown();
            }
            else
            {
                base.OnStartup(e);

                // Culture is set before the bootstrapper runs, so views created afterwards use it.
                CultureInfo ci = new CultureInfo("sr");
                Thread.CurrentThread.CurrentCulture = ci;
                Thread.CurrentThread.CurrentUICulture = ci;
                StyleManager.ApplicationTheme = new Windows8Theme();
                GalaSoft.MvvmLight.Threading.DispatcherHelper.Initialize();

                LocalizationManager.Manager = new LocalizationManager
                {
                    ResourceManager = Localization.LocalizationRS.ResourceManager
                };

                LogistikBootstrapper bootstrapper = new LogistikBootstrapper();
                bootstrapper.Run();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            Dispose();
            base.OnExit(e);
        }

        internal class NativeMethods
        {
            public const int HWND_BROADCAST = 0xffff;
            public static readonly int WM_SHOWME = RegisterWindowMessage("WM_SHOWME");
            [DllImport("user32")]
            public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);
            [DllImport("user32")]
            public static extern int RegisterWindowMessage(string message);
        }
    }
}
