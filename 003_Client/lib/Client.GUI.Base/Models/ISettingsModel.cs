using System;
using Client.GUI.Base.Data;

namespace Client.GUI.Base.Models
{
    public interface ISettingsModel
    {
        // Setting saves them and raises Updated.
        Settings Settings { get; set; }

        event Action<Settings> Updated;
    }
}
