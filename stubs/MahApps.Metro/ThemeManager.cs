// Stand-in for the MahApps.Metro NuGet package, written from the callers in this project.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro
{
    public class Accent
    {
        internal Accent(string name, Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            Name = name;
            Brush = brush;
        }

        public string Name { get; }

        public Brush Brush { get; }
    }

    public class AppTheme
    {
    }

    public static class ThemeManager
    {
        internal const string AccentBrushKey = "AccentColorBrush";

        private static readonly Accent[] _accents =
        {
            new Accent("Blue", Colors.DodgerBlue),
            new Accent("Amber", Color.FromRgb(0xFF, 0xBF, 0x00)),
            new Accent("Red", Colors.Crimson)
        };

        private static volatile Tuple<AppTheme, Accent> _current = Tuple.Create(new AppTheme(), _accents[0]);

        public static Tuple<AppTheme, Accent> DetectAppStyle()
        {
            return _current;
        }

        /// <summary>
        /// This stub stores one brush under a single resource key and keeps the theme object only
        /// for DetectAppStyle, unlike MahApps.Metro, which swaps the accent and theme resource
        /// dictionaries.
        /// </summary>
        public static void ChangeAppStyle(Application app, Accent accent, AppTheme theme)
        {
            if (app == null) throw new ArgumentNullException(nameof(app));
            if (accent == null) throw new ArgumentNullException(nameof(accent));
            app.Resources[AccentBrushKey] = accent.Brush;
            _current = Tuple.Create(theme ?? _current.Item1, accent);
        }

        public static Accent GetAccent(string name)
        {
            return _accents.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
