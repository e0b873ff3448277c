using System.Net.Http.Headers;

namespace QuasaDex.Network.Core.BasicAuth
{
    /// <summary>
    /// Makes HTTP Basic authorization headers.
    /// </summary>
    public interface INMBasicAuthService
    {
        AuthenticationHeaderValue CreateAuthorizationHeader(string username, string password);
    }
}
