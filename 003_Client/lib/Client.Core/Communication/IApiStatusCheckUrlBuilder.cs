/*
 * Supplies the URL a connection requests to see whether the server answers.
 */
namespace Client.Core.Communication
{
    public interface IApiStatusCheckUrlBuilder
    {
        string Build();
    }
}
