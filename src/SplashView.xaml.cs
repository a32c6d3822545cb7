using System.Windows;
using System.Windows.Controls;

namespace Logistik
{
    /// <summary>
    /// Interaction logic for SplashView.xaml
    /// </summary>
    public partial class SplashView : Window
    {
        /// <summary>
        /// One shared window, which ShowSplash reuses until CloseSplash has closed it.
        /// </summary>
        static SplashView _splash;
        public SplashView()
        {
            InitializeComponent();

        }

        public static void ShowSplash()
        {
            if (_splash == null)
                _splash = new SplashView();
            _splash.Show();
        }
        /// <summary>
        /// Call only after ShowSplash has created the window.
        /// </summary>
        public static void CloseSplash()
        {
            _splash.Close();
            _splash = null;
        }
        public void DisplayMessage(string message)
        {
            txtStatus.Text = message;
        }




    }
}
