/*
 * Exposes the settings model's Settings for binding, passing reads and writes straight to
 * ISettingsModel without holding a value of its own.
 */
using Client.GUI.Base.Data;
using Client.GUI.Base.Models;

namespace TradePlugin.Client.ViewModels
{
    internal class SettingsViewModel : ISettingsViewModel
    {
        private readonly ISettingsModel _model;

        public SettingsViewModel(ISettingsModel model)
        {
            _model = model;
        }

        public Settings Settings
        {
            get => _model.Settings;
            set => _model.Settings = value;
        }
    }
}
