/*
 * Main-window view model: it builds the title and icon from the account's server name and decides
 * whether the window stays on top. On-top is recomputed when the settings change the topmost mode
 * and when the foreground tracker reports a change. Child view models and the settings control
 * come in through Unity property injection, so they are set after construction. On load it offers
 * a pending update, and its closing command cannot execute once an update has been requested.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Client.GUI.Base.Data;
using Client.GUI.Base.Hooking;
using Client.GUI.Base.Models;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Expression.Interactivity.Core;
using Microsoft.Practices.Prism.Commands;
using Unity;
using TradePlugin.Client.Views;
using TradePlugin.Proxy.Data;

namespace TradePlugin.Client.ViewModels
{
    internal class MainWindowViewModel : Prism.BusyBindableBase, IMainWindowViewModel, INotifyPropertyChanged
    {
        private readonly ForegroundTracker _foregroundTracker;
        private readonly IDialogCoordinator _dialogCoordinator;
        private readonly string _serverName;

        /// <summary>
        /// Property injection happens after the constructor runs, so the constructor must not use
        /// any of these members.
        /// </summary>
        [Dependency]
        public SettingsControl SettingsControl { get; set; }

        [Dependency]
        public IUpdateViewModel UpdateViewModel { get; set; }

        [Dependency]
        public NewOrderViewModel NewOrderViewModel { get; set; }

        [Dependency]
        public AutoTradeViewModelBase AutoTradeViewModelBase { get; set; }

        [Dependency]
        public OrdersViewModel OrdersViewModel { get; set; }

        public string UpdateNow
        {
            get { return Properties.Translations.UpdateNow; }
        }

        public string Title
        {
            // Looks up a display name in the ServerNames resources and falls back to the raw
            // prefix.
            get { return Properties.ServerNames.ResourceManager.GetString(_serverName) ?? _serverName; }
        }

        public System.Drawing.Icon Icon
        {
            get { return IconFactory.GetIcon(_serverName); }
        }

        private TopmostType _topmostType;
        public TopmostType TopmostType
        {
            get { return _topmostType; }
            set
            {
                // On-top is only recomputed when the mode actually changes.
                if (SetProperty(ref _topmostType, value))
                {
                    IsTopmost = GetTopmostValue();
                }
            }
        }

        private bool _isTopmost;
        public bool IsTopmost
        {
            get { return _isTopmost; }
            set { SetProperty(ref _isTopmost, value); }
        }

        public ICommand SettingsClick { get; private set; }

        public ICommand WindowLoading { get; private set; }

        public ICommand WindowClosing { get; private set; }

        public MainWindowViewModel(ForegroundTracker tracker,
            ISettingsModel settingsModel,
            AccountInfo accountInfo,
            IDialogCoordinator dialogCoordinator)
        {
            _foregroundTracker = tracker;
            // The tracker is assigned before TopmostType is set below, because the WhenForeground
            // case reads it.
            _foregroundTracker.IsForegroundChanged += ForegroundTrackerOnIsForegroundChanged;
            settingsModel.Updated += SettingsModelOnUpdated;
            TopmostType = settingsModel.Settings.TopmostType;
            SettingsClick = new ActionCommand(OnSettingsClick);
            _dialogCoordinator = dialogCoordinator;
            // Only the part before the first '-' is kept, so "Demo-01" becomes "Demo". A null
            // server gives an empty name.
            _serverName = (accountInfo.Server ?? "").Split('-').First();
            WindowLoading = new ActionCommand(OnWindowLoading);
        }

        private void OnWindowLoading()
        {
            // Reads the injected UpdateViewModel, which is set by the time the window-loading
            // command runs.
            if (UpdateViewModel.UpdateAvailable)
            {
                UpdateViewModel.ShowUpdateDialogAsync(this);
            }
        }

        private void SettingsModelOnUpdated(Settings settings)
        {
            TopmostType = settings.TopmostType;
        }

        private void ForegroundTrackerOnIsForegroundChanged(bool isForeground)
        {
            // The event argument is not used; the tracker's IsForeground is read again through
            // GetTopmostValue.
            IsTopmost = GetTopmostValue();
        }

        /// <summary>
        /// Never maps to false, Always to true, and WhenForeground to whether the window is
        /// currently in the foreground. Any other value gives false.
        /// </summary>
        private bool GetTopmostValue()
        {
            switch (TopmostType)
            {
                case TopmostType.Never:
                    return false;
                case TopmostType.WhenForeground:
                    return _foregroundTracker.IsForeground;
                case TopmostType.Always:
                    return true;
                default:
                    return false;
            }
        }

        private void OnSettingsClick()
        {
            _dialogCoordinator.ShowMetroDialogAsync(this, SettingsControl, null);
        }

        private DelegateCommand _closingCommand;
        public ICommand ClosingCommand
        {
            get
            {
                if (_closingCommand == null)
                {
                    // Created on first access. Executing it does nothing; its only effect is its
                    // CanExecute result.
                    _closingCommand = new DelegateCommand(() => { }, CanExecuteMethod);
                }
                return _closingCommand;
            }
        }

        private bool CanExecuteMethod()
        {
            // Returns false once an update has been requested.
            return !UpdateViewModel.UpdateRequested;
        }
    }
}
