using System;

namespace Client.GUI.Base.Communication
{
    public interface IUpdateService
    {
        // The user chose to update later.
        bool UpdateRequested { get; set; }

        Version UpdateVersion { get; }

        Version CurrentVersion { get; }

        string UpdateDescription { get; }

        bool UpdateAvailable { get; }

        string UpdateURL { get; }

        event Action<Version> VersionUpdated;

        // Whether the server offers a newer version; UpdateNotAvailableException when there is no update source.
        bool CheckForUpdate();
    }
}
