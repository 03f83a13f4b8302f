/*
 * An IUpdateViewModel with updates turned off: no update is ever available or requested,
 * UpdateClick has no command, showing the dialog does nothing, and Version is always the running
 * assembly's version.
 */
using System.Reflection;
using System.Windows.Input;
using TradePlugin.Client.Prism;

namespace TradePlugin.Client.ViewModels
{
    public class UpdateViewModelDummy : BindableBase, IUpdateViewModel
    {
        private static readonly string VersionStatic = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        public UpdateViewModelDummy()
        {
            OnPropertyChanged(nameof(Version));
        }

        public ICommand UpdateClick => null;

        public bool UpdateAvailable => false;

        public bool UpdateRequested => false;
        public string Version => VersionStatic;

        public void ShowUpdateDialogAsync(IMainWindowViewModel viewModel)
        {
        }
    }
}
