/*
 * Loads the settings once from a JSON file under the roaming application data folder, or starts
 * with defaults when there is no file. Each set writes the whole object back and then raises
 * Updated.
 */
using System;
using System.IO;
using System.Web.Script.Serialization;
using Client.GUI.Base.Data;

namespace Client.GUI.Base.Models
{
    // The settings, kept as JSON in the user's application data folder.
    public class SettingsModel : ISettingsModel
    {
        private readonly JavaScriptSerializer _serializer = new JavaScriptSerializer();
        private readonly string _path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TradePlugin", "settings.json");
        private Settings _settings;

        public SettingsModel()
        {
            _settings = File.Exists(_path)
                ? _serializer.Deserialize<Settings>(File.ReadAllText(_path))
                : new Settings();
        }

        public Settings Settings
        {
            get => _settings;
            set
            {
                // The folder is created on first save. The write comes before the field and the
                // event, so if the write throws, the old settings stay and Updated is not raised.
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllText(_path, _serializer.Serialize(value));
                _settings = value;
                Updated(value);
            }
        }

        public event Action<Settings> Updated = _ => { };
    }
}
