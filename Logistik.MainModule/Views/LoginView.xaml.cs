/*
 * Hosts the login form. MEF creates a new instance for each request by the name "LoginView" and
 * injects a new LoginVM, which becomes the DataContext. The password handler below relies on that
 * DataContext being a LoginVM.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using Logistik.ViewModels;

namespace Logistik.Views
{
    [Export("LoginView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class LoginView : UserControl
    {
        public LoginView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setter-only import: MEF assigns it after construction, and the value is used only as the
        /// binding source.
        /// </summary>
        [Import("LoginVM", typeof(ViewModelBase))]
        public ViewModelBase ViewModel
        {
            set { DataContext = value; }
        }

        // A PasswordBox does not bind its password, so the view hands it on.
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((LoginVM)DataContext).Password = ((PasswordBox)sender).Password;
        }
    }
}
