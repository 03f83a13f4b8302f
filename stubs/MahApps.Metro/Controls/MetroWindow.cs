// Stand-in for the MahApps.Metro NuGet package, written from the callers in this project.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        // Dialogs open over this window; only touched on its Dispatcher.
        internal int OpenDialogs { get; set; }

        public MetroWindow()
        {
            // The accent set by ThemeManager.ChangeAppStyle shows as the window border.
            BorderThickness = new Thickness(1);
            SetResourceReference(BorderBrushProperty, ThemeManager.AccentBrushKey);
        }
    }
}
