/*
 * Builds the main trading window and its three tabs: manual order entry, automatic trading, and a
 * midline trading control whose view model comes from the container. The window keeps Topmost in
 * sync with the view model and caps its height so it stays within the screen work area below its
 * top edge. On load it shows a cancellable connecting dialog until a client configuration is
 * present. Selecting a tab changes the application accent and shows or hides the orders table,
 * matched by header text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Client.Core;
using Client.GUI.Base.Extensions;
using MahApps.Metro;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Unity;
using NLog;
using TradePlugin.Client.Properties;
using TradePlugin.Client.ViewModels;
using TradePlugin.Client.Views.UserControls;
using Shared.Public;

namespace TradePlugin.Client.Views
{
	public partial class MainWindow
	{
		private static readonly Logger Logger = LogManager.GetLogger("MainWindow");

		private List<TabItem> _tabItems;
		private readonly IMainWindowViewModel _viewModel;

		public MainWindow(IMainWindowViewModel viewModel)
		{
			_viewModel = viewModel;
			// DataContext is set before InitializeComponent so that bindings declared in the XAML
			// find the view model as soon as they are created.
			DataContext = viewModel;

			InitializeComponent();

			Loaded += OnLoaded;
			LocationChanged += OnLocationChanged;
			SizeChanged += OnSizeChanged;

			Icon = _viewModel.Icon.ToImageSource();
			Title = _viewModel.Title;
			Topmost = _viewModel.IsTopmost;
			// Every property change, whatever its name, re-reads IsTopmost. BeginInvoke queues the
			// update on the window's dispatcher, so the view model may raise the event from any
			// thread.
			_viewModel.PropertyChanged += (sender, args) =>
			{
				Action action = () =>
				{
					Topmost = _viewModel.IsTopmost;
				};
				Dispatcher.BeginInvoke(action);
			};

			// This must run after InitializeComponent, because tabDynamic is created there.
			InitializeTabs();
		}

		private void InitializeTabs()
		{
			_tabItems = new List<TabItem>();

			var manual = CreateManualTabView();
			var auto = CreateAutoTabView();

			AddTabItem(Translations.Manual, manual);
			AddTabItem(Translations.AutoTabName, auto);
			AddTabItem(Translations.FXCOLT, new MidlineTradingControl { DataContext = App.Container.Resolve<MidlineTradingViewModel>() });

			// The list is handed over only after all three tabs are added, because List<T> raises
			// no change notifications.
			tabDynamic.DataContext = _tabItems;
			tabDynamic.SelectedIndex = 0;
		}

		private object CreateManualTabView()
		{
			var newOrderUserControl = new NewOrderControl();
			// A binding is used rather than a one-time assignment, so a replaced NewOrderViewModel
			// reaches the control whenever the view model raises PropertyChanged for it.
			newOrderUserControl.SetBinding(DataContextProperty, new Binding("NewOrderViewModel") {Source = _viewModel});

			return newOrderUserControl;
		}

		private object CreateAutoTabView()
		{
			var autoTradeControl = new AutoControlBase();
			autoTradeControl.SetBinding(DataContextProperty, new Binding("AutoTradeViewModelBase") { Source = _viewModel });

			return autoTradeControl;
		}

		private TabItem AddTabItem(string header, object viewContent)
		{
			var newTab = new TabItem {Content = viewContent, Header = header};
			// Inserting at Count appends the tab, so tab order matches call order and index 0 is
			// the manual tab.
			_tabItems.Insert(_tabItems.Count, newTab);

			return newTab;
		}

		#region Resizing

		/// <summary>
		///     Toggles visibility of AutoResizeButton depending on SizeToContent window property.
		/// </summary>
		private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
		{
			// WPF switches SizeToContent to Manual once the user resizes the window, which is when
			// the restore button appears.
			AutoResizeButton.Visibility = SizeToContent == SizeToContent.WidthAndHeight
				? Visibility.Collapsed
				: Visibility.Visible;
		}

		private void OnLocationChanged(object sender, EventArgs eventArgs)
		{
			UpdateMaxHeight();
		}

		private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
		{
			//MinSize to content		
			MinHeight = Height;
			// The size first laid out becomes the minimum, so the window cannot shrink below its
			// initial content size.
			MinWidth = Width;

			UpdateMaxHeight();
			(_viewModel as MainWindowViewModel)?.WindowLoading.Execute(null);

			var configurationClient = App.Container.Resolve<IConfigurationClient<ClientConfiguration>>();
			if (configurationClient.ClientConfiguration == null)
			{
				var settings = new MetroDialogSettings { NegativeButtonText = Translations.Cancel };
				// The continuation runs off the UI thread and polls every 10 ms while the dialog
				// is open. Cancel shuts down the application dispatcher; a configuration appearing
				// closes the dialog.
				DialogManager.ShowProgressAsync(this, Translations.Connecting, Translations.PleaseWait, true, settings)
					.ContinueWith(task =>
								   {
									   var controller = task.Result;
									   while (controller.IsOpen)
									   {
										   if (controller.IsCanceled)
										   {
											   Logger.Info("Cancellation! Application exits...");
											   Application.Current.Dispatcher.InvokeShutdown();
											   break;
										   }

										   if (configurationClient.ClientConfiguration != null)
										   {
											   controller.CloseAsync();
											   break;
										   }

										   Thread.Sleep(10);
									   }
								   });
			}
		}

		private void UpdateMaxHeight()
		{
			// Example: with a work area 1040 high and Top at 200, MaxHeight is 840, so the bottom
			// edge cannot pass below the work area.
			MaxHeight = SystemParameters.WorkArea.Height - Top;
		}

		/// <summary>
		///     Restores automatic window sizing.
		/// </summary>
		private void ResizeClick(object sender, RoutedEventArgs e)
		{
			SizeToContent = SizeToContent.WidthAndHeight;
			// Restoring Normal state lets SizeToContent take effect on a maximized window.
			WindowState = WindowState.Normal;
		}

		#endregion Resizing

		private void MainWindow_OnMouseUp(object sender, MouseButtonEventArgs e)
		{
			// Clicking empty space removes focus, so a text box bound with the default LostFocus
			// trigger pushes its value.
			Keyboard.ClearFocus();
		}

		private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SelectionChanged is a routed event, so combo boxes inside the tabs also raise it
			// here. Only a TabControl source with a TabItem selected goes on.
			var tabControl = e.Source as TabControl;
			var tabItem = tabControl == null ? null : tabControl.SelectedItem as TabItem;
			if (tabItem == null)
			{
				return;
			}

			if (tabControl != null)
			{
				var accent = GetAccent(tabItem.Header.ToString());
				if (accent != null)
				{
					var theme = ThemeManager.DetectAppStyle();
					// Item1 of DetectAppStyle is the current theme; it is kept, and only the
					// accent changes.
					ThemeManager.ChangeAppStyle(Application.Current, accent, theme.Item1);
				}
			}
		}

		/// <summary>
		/// Header text must equal the strings passed to AddTabItem. Besides choosing the accent,
		/// this also sets the orders table's visibility. An unknown header returns null and leaves
		/// the style unchanged.
		/// </summary>
		private Accent GetAccent(String tabName)
		{
			if (tabName == Translations.Manual)
			{
				OrdersTable.Visibility = Visibility.Visible;
				return ThemeManager.GetAccent("Blue");
			}
			if (tabName == Translations.AutoTabName)
			{
				OrdersTable.Visibility = Visibility.Visible;
				return ThemeManager.GetAccent("Amber");
			}
			if (tabName == Translations.FXCOLT)
			{
				OrdersTable.Visibility = Visibility.Collapsed;
				return ThemeManager.GetAccent("Red");
			}
			return null;
		}
	}
}
