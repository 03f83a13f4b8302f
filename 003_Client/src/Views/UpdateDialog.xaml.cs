/*
 * The update dialog binds to the update view model and hides itself when that view model raises
 * RequestClose.
 */
using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using TradePlugin.Client.ViewModels;

namespace TradePlugin.Client.Views
{
	public partial class UpdateDialog
	{
		public UpdateDialog(UpdateViewModel viewModel)
		{
			DataContext = viewModel;
			InitializeComponent();
			// This cast assumes the application's main window is a MetroWindow and throws if it is
			// not.
			viewModel.RequestClose += (sender, e) => ((MetroWindow) Application.Current.MainWindow).HideMetroDialogAsync(this);
		}
	}
}
