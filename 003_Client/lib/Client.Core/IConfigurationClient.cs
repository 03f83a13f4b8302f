using System;

namespace Client.Core
{
    // A configuration loaded from the BO server: null until loaded.
    public interface IConfigurationClient<out T>
    {
        T ClientConfiguration { get; }

        event Action ConfigurationUpdated;
    }
}
