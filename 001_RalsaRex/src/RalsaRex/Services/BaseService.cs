/*
 * Base for API services. BaseClient builds a new HttpClient over NativeMessageHandler, with the
 * current user's token header, on every read. BaseConnection builds one without that header.
 */
using RalsaRex.Utils;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using ModernHttpClient;

namespace RalsaRex.Services
{
    public  class BaseService
    {
        public HttpClient BaseClient
        {
            get
            {
                var client = new HttpClient (new NativeMessageHandler());
                client.DefaultRequestHeaders.Add("token", Constants.user.token);
                return client;
            }
        }
        public HttpClient BaseConnection
        {
            get
            {
                return new HttpClient (new NativeMessageHandler());
            }
        }

    }
}
