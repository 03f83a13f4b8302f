/*
 * Drives the update UI through IUpdateService. It exposes version and description text and shows
 * an UpdateDialog that is created once in the constructor. Its commands check for updates, open
 * the update link or close the dialog. When the service reports a new version, all version-related
 * properties are re-raised so bindings refresh. Each manual check resolves the main window view
 * model from the container to host its dialogs.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Client.GUI.Base.Communication;
using Client.GUI.Base.Extensions;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Expression.Interactivity.Core;
using Unity;
using TradePlugin.Client.Prism;
using TradePlugin.Client.Views;

namespace TradePlugin.Client.ViewModels
{
    public class UpdateViewModel : BusyBindableBase, IUpdateViewModel
    {
        /// <summary>
        /// The running assembly's version string, shown as Version when no update is available.
        /// </summary>
        private static readonly string VersionStatic = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        private readonly IUpdateService _updateService;
        private readonly IDialogCoordinator _dialogCoordinator;
        private readonly IUnityContainer _container;
        private BaseMetroDialog _updateDialog;
        public ICommand UpdateNowCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand UpdateClick { get; private set; }

        public event EventHandler RequestClose;

        bool IUpdateViewModel.UpdateRequested => _updateService.UpdateRequested;

        public string UpdateVersion => _updateService.UpdateVersion.ToString();

        public string CurrentVersion => _updateService.CurrentVersion.ToString();

        public string UpdateDescription => _updateService.UpdateDescription;

        public bool UpdateAvailable => _updateService.UpdateAvailable;

        public void ShowUpdateDialogAsync(IMainWindowViewModel viewModel)
        {
            // Nothing is shown when no update is available, and the dialog task is not awaited
            // here.
            if (_updateService.UpdateAvailable)
                _dialogCoordinator.ShowMetroDialogAsync(viewModel, _updateDialog);
        }

        /// <summary>
        /// Acts as button text: the translated "update now" label when an update exists, otherwise
        /// the running version.
        /// </summary>
        public string Version => _updateService.UpdateAvailable ? Properties.Translations.UpdateNow : VersionStatic;

        public UpdateViewModel(IUpdateService updateService, IDialogCoordinator dialogCoordinator, IUnityContainer container)
        {
            _updateService = updateService;
            _dialogCoordinator = dialogCoordinator;
            _container = container;
            UpdateNowCommand = new ActionCommand(OnUpdateNowClick);
            CancelCommand = new ActionCommand(OnCancelClick);
            UpdateClick = new ActionCommand(OnUpdateClick);
            // The dialog receives this view model, so its buttons bind to these commands, and the
            // same instance is reused for every show.
            _updateDialog = new UpdateDialog(this);
            _updateService.VersionUpdated += _updateService_VersionUpdated;
            OnPropertyChanged(nameof(Version));
        }

        private void OnUpdateClick()
        {
            var mw = _container.Resolve<IMainWindowViewModel>();
            try
            {
                // CheckForUpdate's result picks between the update dialog and a "no updates
                // required" message. An UpdateNotAvailableException shows its own message instead,
                // and other exceptions propagate out of the command.
                if (_updateService.CheckForUpdate())
                    _dialogCoordinator.ShowMetroDialogAsync(mw, _updateDialog);
                else
                    _dialogCoordinator.ShowDefaultMessageAsync(mw, Properties.Translations.Update, Properties.Translations.NoUpdatesRequired);
            }
            catch (UpdateNotAvailableException e)
            {
                _dialogCoordinator.ShowDefaultMessageAsync(mw, Properties.Translations.Update, e.Message);
            }
        }

        private void _updateService_VersionUpdated(Version obj)
        {
            OnPropertyChanged(nameof(UpdateVersion));
            OnPropertyChanged(nameof(CurrentVersion));
            OnPropertyChanged(nameof(UpdateDescription));
            OnPropertyChanged(nameof(Version));
        }

        private void OnCancelClick()
        {
            OnRequestClose();
        }

        private void OnUpdateLaterClick()
        {
            _updateService.UpdateRequested = true;
            OnRequestClose();
        }

        private void OnUpdateNowClick()
        {
            // new Uri throws if UpdateURL is not an absolute URI. Only http and https links are
            // handed to Process.Start; other schemes are ignored, but the dialog still closes.
            var updateUri = new Uri(_updateService.UpdateURL);
            if (updateUri.Scheme == Uri.UriSchemeHttp || updateUri.Scheme == Uri.UriSchemeHttps)
            {
                var processStartInfo = new ProcessStartInfo(updateUri.AbsoluteUri);
                Process.Start(processStartInfo);
            }
            OnCancelClick();
        }

        protected void OnRequestClose()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }
    }
}
