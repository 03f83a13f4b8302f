/*
 * Maps trade results to colours, shows MahApps message dialogs, watches dependency property
 * changes and turns icons into WPF images.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Shared.Public;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;

namespace Client.GUI.Base.Extensions
{
    // The extensions that touch WPF, apart from those that run without it.
    public static class WpfExtensions
    {
        public static Brush ToBrush(this TradeResult result)
        {
            // Win is green, Loss red, and any other value gray.
            switch (result)
            {
                case TradeResult.Win:
                    return Brushes.Green;
                case TradeResult.Loss:
                    return Brushes.Red;
                default:
                    return Brushes.Gray;
            }
        }

        // Shows the message on the main window from any thread.
        public static Task<MessageDialogResult> ShowMessageAsync(this string title, string message,
            MetroDialogSettings settings)
        {
            // InvokeAsync runs the dialog call on the UI thread; its
            // Task<Task<MessageDialogResult>> is unwrapped so callers await the dialog's own
            // result.
            var dispatcher = Application.Current.Dispatcher;
            // The main window must be a MetroWindow, otherwise the cast throws
            // InvalidCastException.
            return dispatcher.InvokeAsync(() => ((MetroWindow) Application.Current.MainWindow)
                .ShowMessageAsync(title, message, MessageDialogStyle.Affirmative, settings)).Task.Unwrap();
        }

        public static Task<MessageDialogResult> ShowDefaultMessageAsync(this IDialogCoordinator coordinator,
            object context, string title, string message, MetroDialogSettings settings = null)
        {
            // Always a single-button Affirmative dialog, shown for the given view model context.
            return coordinator.ShowMessageAsync(context, title, message, MessageDialogStyle.Affirmative, settings);
        }

        public static void AddValueChangedHandler(this DependencyProperty property, object component,
            EventHandler handler)
        {
            // The handler stays attached to the component until RemoveValueChanged is called for
            // it.
            DependencyPropertyDescriptor.FromProperty(property, component.GetType()).AddValueChanged(component, handler);
        }

        public static ImageSource ToImageSource(this Icon icon)
        {
            // Int32Rect.Empty converts the whole icon at its own size.
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
