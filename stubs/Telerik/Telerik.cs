// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls), which no registry serves: plain
// holders for the theme and localization settings that App sets; no Telerik control is used.
using System.Resources;

namespace Telerik.Windows.Controls
{
    public abstract class Theme
    {
    }

    public class Windows8Theme : Theme
    {
    }

    public static class StyleManager
    {
        public static Theme ApplicationTheme { get; set; }
    }

    public class LocalizationManager
    {
        public static LocalizationManager Manager { get; set; }

        public ResourceManager ResourceManager { get; set; }
    }
}
