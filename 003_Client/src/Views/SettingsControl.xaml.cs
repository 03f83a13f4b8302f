/*
 * The settings dialog lists the topmost choices from the TopmostType enum. Closing it builds a new
 * Settings object from the controls, hands it to the view model, then hides the dialog.
 */
using System;
using System.Windows;
using Client.GUI.Base.Data;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using TradePlugin.Client.ViewModels;

namespace TradePlugin.Client.Views
{
	public partial class SettingsControl
	{
		private readonly ISettingsViewModel _viewModel;

		public SettingsControl(ISettingsViewModel viewModel)
		{
			_viewModel = viewModel;
			InitializeComponent();
			// Every TopmostType value is listed, so the choices always match the enum.
			Topmost.ItemsSource = Enum.GetValues(typeof(TopmostType));
			DataContext = viewModel;
		}

		private void CloseClick(object sender, RoutedEventArgs e)
		{
			// The settings are replaced as a whole rather than edited. A one-click box that is
			// unchecked or in its third state gives false.
			_viewModel.Settings = new Settings
			{
				OneClickEnabled = OneClick.IsChecked == true,
				TopmostType = (TopmostType) Topmost.SelectedItem
			};
			((MetroWindow) Application.Current.MainWindow).HideMetroDialogAsync(this);
		}
	}
}
