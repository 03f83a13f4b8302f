namespace Client.Core.Communication
{
    // The connection to the BO server that the configuration clients load through.
    public interface IClientConnection
    {
        // Connects when not connected; false when the server does not answer.
        bool Start();

        // The named configuration (REST resource or hub method); throws when the server fails.
        T Get<T>(string name);
    }
}
