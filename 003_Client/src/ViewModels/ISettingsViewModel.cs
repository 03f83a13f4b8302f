/*
 * The settings that the settings control shows and replaces as a whole.
 */
using Client.GUI.Base.Data;

namespace TradePlugin.Client.ViewModels
{
    public interface ISettingsViewModel
    {
        Settings Settings { get; set; }
    }
}
