/*
 * Answers update questions from the loaded UpdateInfo: the offered version is parsed from its
 * Version string and compared with the running program's version. Each ConfigurationUpdated is
 * passed on as VersionUpdated with the new version. Before a load, or without a client, the update
 * values are null and UpdateAvailable is false.
 */
using System;
using System.Reflection;
using Client.Core;
using Client.GUI.Base.Properties;
using Shared.Public;
using Unity;

namespace Client.GUI.Base.Communication
{
    public class UpdateService : IUpdateService
    {
        private readonly IConfigurationClient<UpdateInfo> _updateClient;
        // The running program's; this library's where there is no entry assembly (a test host).
        private readonly Version _currentVersion = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
        private bool _updateRequested;

        // The SignalR branch registers no update client: then it is null.
        public UpdateService([OptionalDependency] IConfigurationClient<UpdateInfo> updateClient)
        {
            _updateClient = updateClient;
            if (_updateClient != null)
                _updateClient.ConfigurationUpdated += () => VersionUpdated?.Invoke(UpdateVersion);
        }

        public bool UpdateRequested
        {
            get => _updateRequested;
            set => _updateRequested = value;
        }

        /// <summary>
        /// Version.Parse needs at least major.minor, so "1.2" parses but "1" throws
        /// ArgumentException.
        /// </summary>
        public Version UpdateVersion => _updateClient?.ClientConfiguration == null ? null : Version.Parse(_updateClient.ClientConfiguration.Version);

        public Version CurrentVersion => _currentVersion;

        public string UpdateDescription => _updateClient?.ClientConfiguration?.Description;

        public bool UpdateAvailable => UpdateVersion > CurrentVersion;

        public string UpdateURL => _updateClient?.ClientConfiguration?.Url;

        public event Action<Version> VersionUpdated;

        public bool CheckForUpdate()
        {
            if (_updateClient == null)
                throw new UpdateNotAvailableException(Texts.UpdatesNotAvailable);
            return UpdateAvailable;
        }
    }
}
