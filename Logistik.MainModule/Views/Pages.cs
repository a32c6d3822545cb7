/*
 * Declares the main module's pages as MEF exports, each under a contract name equal to its class
 * name. Each page builds its content in code as a single large title TextBlock. The NonShared
 * policy gives each request for a name a new control, so a page instance is never shared between
 * two regions or windows.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Logistik.Views
{
    // The main module's pages, each exported by its name; their forms are not in this source.
    [Export("HomeView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class HomeView : UserControl
    {
        /// <summary>
        /// Sets Content directly rather than loading XAML, so no InitializeComponent call is
        /// needed.
        /// </summary>
        public HomeView()
        {
            Content = new TextBlock { Text = "Početna", FontSize = 20, Margin = new Thickness(20) };
        }
    }

    /// <summary>
    /// Same pattern as HomeView: a NonShared export named after the class, showing only its title.
    /// </summary>
    [Export("SettingsView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SettingsView : UserControl
    {
        public SettingsView()
        {
            Content = new TextBlock { Text = "Podešavanja", FontSize = 20, Margin = new Thickness(20) };
        }
    }

    [Export("HelpView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class HelpView : UserControl
    {
        public HelpView()
        {
            Content = new TextBlock { Text = "Pomoć", FontSize = 20, Margin = new Thickness(20) };
        }
    }

    /// <summary>
    /// The database setup page for the client's own database.
    /// </summary>
    [Export("DBSetupView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DBSetupView : UserControl
    {
        public DBSetupView()
        {
            Content = new TextBlock { Text = "Podešavanje baze podataka", FontSize = 20, Margin = new Thickness(20) };
        }
    }

    /// <summary>
    /// The setup page for the external Logistic manager 2007 database, which LogisticDBRepository
    /// reads.
    /// </summary>
    [Export("LogisticDBSetupView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LogisticDBSetupView : UserControl
    {
        public LogisticDBSetupView()
        {
            Content = new TextBlock { Text = "Podešavanje baze Logistic manager 2007", FontSize = 20, Margin = new Thickness(20) };
        }
    }

    /// <summary>
    /// The company setup page, which fits with AppContext.CompanyInitialized and CompanyData.
    /// </summary>
    [Export("CompanySetupView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CompanySetupView : UserControl
    {
        public CompanySetupView()
        {
            Content = new TextBlock { Text = "Podaci o preduzeću", FontSize = 20, Margin = new Thickness(20) };
        }
    }

    /// <summary>
    /// The org unit setup page, which fits with AppContext.OUInitialized and OrgUnitData.
    /// </summary>
    [Export("OrgUnitSetupView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class OrgUnitSetupView : UserControl
    {
        public OrgUnitSetupView()
        {
            Content = new TextBlock { Text = "Organizaciona jedinica", FontSize = 20, Margin = new Thickness(20) };
        }
    }

    /// <summary>
    /// The administrator account page, which fits with AppContext.AdminInitialized.
    /// </summary>
    [Export("UserSetupView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class UserSetupView : UserControl
    {
        public UserSetupView()
        {
            Content = new TextBlock { Text = "Administratorski nalog", FontSize = 20, Margin = new Thickness(20) };
        }
    }

    /// <summary>
    /// The activation page, which fits with AppContext.IsActivated.
    /// </summary>
    [Export("ActivationView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ActivationView : UserControl
    {
        public ActivationView()
        {
            Content = new TextBlock { Text = "Aktivacija", FontSize = 20, Margin = new Thickness(20) };
        }
    }
}
