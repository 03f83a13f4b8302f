namespace Client.Core.Communication
{
    public interface IUrlFactory
    {
        // The BO server's base URL for the account's server, without a trailing '/'.
        string BaseUrl { get; }
    }
}
