using System;
using System.Net.Http.Headers;
using System.Text;

namespace QuasaDex.Network.Core.BasicAuth
{
    /// <summary>
    /// Makes an Authorization header of scheme Basic from the Base64 of UTF-8 "username:password".
    /// </summary>
    public class NMBasicAuthService : INMBasicAuthService
    {
        public AuthenticationHeaderValue CreateAuthorizationHeader(string username, string password)
        {
            if (username.Contains(":"))
            {
                throw new ArgumentException("A user name for Basic authentication cannot hold ':'", nameof(username));
            }

            var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password));
            return new AuthenticationHeaderValue("Basic", credentials);
        }
    }
}
