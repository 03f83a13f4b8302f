// Stand-in for the MahApps.Metro NuGet package, written from the callers in this project.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MahApps.Metro.Controls.Dialogs
{
    // Dialogs are shown as plain windows owned by the MetroWindow, which is disabled while they are open.
    // All work runs on the window's Dispatcher, so the methods may be called from any thread.
    public static class DialogManager
    {
        // Only touched on the UI thread.
        private static readonly Dictionary<BaseMetroDialog, Window> _hosts = new Dictionary<BaseMetroDialog, Window>();

        public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message,
            MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            // Only the button texts of settings are used here; MahApps also applies the others,
            // such as the color scheme and the show and hide animations.
            settings = settings ?? new MetroDialogSettings();
            return Run(window.Dispatcher, () =>
            {
                var completion = new TaskCompletionSource<MessageDialogResult>(TaskCreationOptions.RunContinuationsAsynchronously);
                var result = MessageDialogResult.Negative;
                var body = CreateBody(title, message);
                var host = CreateHost(window, title, body);

                var affirmative = CreateButton(settings.AffirmativeButtonText);
                affirmative.IsDefault = true;
                affirmative.Click += (sender, e) =>
                {
                    result = MessageDialogResult.Affirmative;
                    host.Close();
                };
                var buttons = CreateButtonRow(affirmative);
                if (style == MessageDialogStyle.AffirmativeAndNegative)
                {
                    var negative = CreateButton(settings.NegativeButtonText);
                    negative.IsCancel = true;
                    negative.Click += (sender, e) => host.Close();
                    buttons.Children.Add(negative);
                }
                body.Children.Add(buttons);

                host.Closed += (sender, e) => completion.TrySetResult(result);
                host.Show();
                return completion.Task;
            });
        }

        public static Task<ProgressDialogController> ShowProgressAsync(this MetroWindow window, string title, string message,
            bool isCancelable = false, MetroDialogSettings settings = null)
        {
            settings = settings ?? new MetroDialogSettings();
            return Run(window.Dispatcher, () =>
            {
                var body = CreateBody(title, message);
                body.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 4, Margin = new Thickness(0, 15, 0, 0) });
                var host = CreateHost(window, title, body);
                var controller = new ProgressDialogController(host, isCancelable);
                if (isCancelable)
                {
                    var cancel = CreateButton(settings.NegativeButtonText);
                    cancel.IsCancel = true;
                    cancel.Click += (sender, e) => controller.Cancel();
                    body.Children.Add(CreateButtonRow(cancel));
                }
                host.Show();
                return Task.FromResult(controller);
            });
        }

        public static Task ShowMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog, MetroDialogSettings settings = null)
        {
            return Run(window.Dispatcher, () =>
            {
                // A dialog that is already open is only activated here, while MahApps throws
                // InvalidOperationException when the dialog is already visible in the window.
                if (_hosts.TryGetValue(dialog, out var shown))
                {
                    shown.Activate();
                    return Task.CompletedTask;
                }

                // The same dialog instance is shown again later: detach it from its previous host.
                if (dialog.Parent is Window oldHost)
                {
                    oldHost.Content = null;
                }

                var host = CreateHost(window, dialog.Title, dialog);
                host.DataContext = window.DataContext;
                host.Closed += (sender, e) =>
                {
                    _hosts.Remove(dialog);
                    host.Content = null;
                };
                _hosts.Add(dialog, host);
                host.Show();
                return Task.CompletedTask;
            });
        }

        public static Task HideMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog, MetroDialogSettings settings = null)
        {
            return Run(window.Dispatcher, () =>
            {
                // Hiding a dialog that is not open does nothing here, while MahApps throws
                // InvalidOperationException when the dialog is not visible in the window.
                if (_hosts.TryGetValue(dialog, out var host))
                {
                    host.Close();
                }
                return Task.CompletedTask;
            });
        }

        internal static Task<T> Run<T>(Dispatcher dispatcher, Func<Task<T>> action)
        {
            return dispatcher.CheckAccess() ? action() : dispatcher.InvokeAsync(action).Task.Unwrap();
        }

        internal static Task Run(Dispatcher dispatcher, Func<Task> action)
        {
            return dispatcher.CheckAccess() ? action() : dispatcher.InvokeAsync(action).Task.Unwrap();
        }

        private static Window CreateHost(MetroWindow owner, string title, object content)
        {
            var host = new Window
            {
                Title = title,
                Content = content,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            // Like the overlays they stand for, the window's dialogs take its input while any of them is open.
            owner.OpenDialogs++;
            owner.IsEnabled = false;
            host.Closed += (sender, e) => owner.IsEnabled = --owner.OpenDialogs == 0;
            // Owner can only be set to a window that has been shown.
            if (PresentationSource.FromVisual(owner) != null)
            {
                host.Owner = owner;
                host.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            return host;
        }

        private static StackPanel CreateBody(string title, string message)
        {
            var body = new StackPanel { Margin = new Thickness(20), MinWidth = 300 };
            body.Children.Add(new TextBlock { Text = title, FontSize = 18, Margin = new Thickness(0, 0, 0, 10) });
            body.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 500 });
            return body;
        }

        private static Button CreateButton(string text)
        {
            return new Button { Content = text, MinWidth = 80, Margin = new Thickness(8, 0, 0, 0), Padding = new Thickness(8, 2, 8, 2) };
        }

        private static StackPanel CreateButtonRow(Button first)
        {
            var row = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 15, 0, 0)
            };
            row.Children.Add(first);
            return row;
        }
    }
}
