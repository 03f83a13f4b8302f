/*
 * The requote dialog binds to its view model and hides itself over the main window when the view
 * model raises RequestClose.
 */
using MahApps.Metro.Controls.Dialogs;
using TradePlugin.Client.ViewModels;

namespace TradePlugin.Client.Views
{
	public partial class RequoteDialog
	{
		public RequoteDialog(IRequoteDialogViewModel viewModel, IDialogCoordinator dialogCoordinator,
			IMainWindowViewModel mainWindowViewModel)
		{
			DataContext = viewModel;
			InitializeComponent();
			// The main window's view model is passed to the coordinator as the context that the
			// dialog belongs to.
			viewModel.RequestClose += (sender, e) => dialogCoordinator.HideMetroDialogAsync(mainWindowViewModel, this);
		}
	}
}
