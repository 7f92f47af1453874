// Stand-in for ModernHttpClient's NativeMessageHandler (the package is not served for .NET).
// On a phone it hands HTTP to the platform's native stack; here the framework's HttpClientHandler does that work.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
