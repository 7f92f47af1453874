// Stands in for Mono.Android: Android.Webkit (WebView, WebViewClient, WebSettings). Pages are fetched over HTTP
// and kept as text, links and forms for the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Host;

namespace Android.Webkit
{
    /// <summary>
    /// Imitates WebView by fetching pages over HTTP from this machine and keeping their text, links
    /// and first form, without running script or drawing.
    /// </summary>
    public interface IWebResourceRequest : Android.Runtime.IJavaObject
    {
        Android.Net.Uri Url { get; }
    }

    public sealed class WebSettings : Java.Lang.Object
    {
        /// <summary>
        /// These settings are only stored; loading here does not read them, and the page's script
        /// is never run.
        /// </summary>
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient() { }

        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) { return false; }

        /// <summary>As on Android, the default asks the string overload.</summary>
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            return ShouldOverrideUrlLoading(view, request.Url.ToString());
        }
    }

    public class WebView : Android.Views.ViewGroup
    {
        static readonly HttpClient http = new HttpClient(new HttpClientHandler
        {
            AllowAutoRedirect = false,
            CookieContainer = new CookieContainer(),
        });

        WebViewClient client;
        int loads;

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();

        internal string Url { get; private set; }
        internal string PageText { get; private set; } = "";
        internal List<KeyValuePair<string, string>> Links { get; } = new List<KeyValuePair<string, string>>();
        internal WebForm Form { get; private set; }

        public void SetWebViewClient(WebViewClient client) { this.client = client; }

        /// <summary>
        /// This stub ignores the MIME type and encoding, and the page gets no URL, so relative
        /// links in it stay as written.
        /// </summary>
        public void LoadData(string data, string mimeType, string encoding)
        {
            loads++;
            ShowPage(null, data ?? "");
        }

        public void LoadUrl(string url) { LoadUrl(url, null); }

        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            if (additionalHttpHeaders != null)
                foreach (var h in additionalHttpHeaders) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            Fetch(request);
        }

        /// <summary>A link on the page, followed as a tap on it: offered to the client first.</summary>
        internal void FollowLink(string href)
        {
            Navigate(Resolve(href));
        }

        /// <summary>Submits the page's form: posts without asking the client.</summary>
        internal void Submit()
        {
            if (Form == null) throw new InvalidOperationException("the page has no form");
            var target = Resolve(Form.Action ?? Url);
            HttpRequestMessage request;
            if (Form.Method == "get")
                request = new HttpRequestMessage(HttpMethod.Get, target + (target.Contains("?") ? "&" : "?")
                    + string.Join("&", Form.Fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
            else
                request = new HttpRequestMessage(HttpMethod.Post, target) { Content = new FormUrlEncodedContent(Form.Fields) };
            Fetch(request);
        }

        /// <summary>A navigation that is not LoadUrl: the client may take it over.</summary>
        void Navigate(string url)
        {
            if (client == null)
            {
                // With no client, Android hands the URL to another app.
                AndroidHost.LeaveApp("view " + url);
                return;
            }
            if (client.ShouldOverrideUrlLoading(this, new WebResourceRequest(url))) return;
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                ShowPage(url, "net::ERR_UNKNOWN_URL_SCHEME");
                return;
            }
            Fetch(new HttpRequestMessage(HttpMethod.Get, url));
        }

        /// <summary>Sends the request off the UI thread and shows the answer on it; a redirect is a
        /// navigation of its own.</summary>
        void Fetch(HttpRequestMessage request)
        {
            int load = ++loads;
            var looper = Looper.Main;
            looper.OperationStarted();
            Task.Run(async () =>
            {
                string body, location = null;
                try
                {
                    // The phone reaches this machine only.
                    if (!request.RequestUri.IsLoopback) throw new HttpRequestException("no network but this machine: " + request.RequestUri.Host);
                    using (var response = await http.SendAsync(request))
                    {
                        int code = (int)response.StatusCode;
                        if (code >= 300 && code < 400 && response.Headers.NonValidated.TryGetValues("Location", out var values))
                            location = Resolve(values.First(), request.RequestUri.ToString());
                        body = await response.Content.ReadAsStringAsync();
                        if (code >= 400 && body.Length == 0) body = "HTTP " + code;
                    }
                }
                catch (HttpRequestException e)
                {
                    // The failure text becomes the page, where Android would show its own error
                    // page and report the error to the client.
                    body = "net::ERR_CONNECTION_REFUSED " + e.Message;
                }
                looper.Post(() =>
                {
                    try
                    {
                        if (load != loads) return;
                        if (location != null) Navigate(location);
                        else ShowPage(request.RequestUri.ToString(), body);
                    }
                    finally { looper.OperationCompleted(); }
                });
            });
        }

        string Resolve(string href) { return Resolve(href, Url); }

        /// <summary>An absolute URL is kept as written (as Android passes it on); a relative one is resolved.</summary>
        static string Resolve(string href, string baseUrl)
        {
            if (baseUrl == null || Regex.IsMatch(href, "^[a-zA-Z][a-zA-Z0-9+.-]*:")) return href;
            return new Uri(new Uri(baseUrl), href).ToString();
        }

        void ShowPage(string url, string html)
        {
            Url = url;
            Links.Clear();
            foreach (Match m in Regex.Matches(html, "<a\\s[^>]*href\\s*=\\s*[\"']([^\"']*)[\"'][^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                Links.Add(new KeyValuePair<string, string>(Text(m.Groups[2].Value), m.Groups[1].Value));
            Form = WebForm.Parse(html);
            PageText = Text(Regex.Replace(html, "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase));
        }

        static string Text(string html)
        {
            var text = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " "));
            return Regex.Replace(text, "\\s+", " ").Trim();
        }

        sealed class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
        {
            public WebResourceRequest(string url) { Url = Android.Net.Uri.Parse(url); }
            public Android.Net.Uri Url { get; }
        }

        internal sealed class WebForm
        {
            public string Action, Method;
            public readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

            public static WebForm Parse(string html)
            {
                // Only the first form and only its input elements are read. Text areas, selects
                // and later forms are skipped, unlike in a browser.
                var form = Regex.Match(html, "<form([^>]*)>(.*?)</form>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                if (!form.Success) return null;
                var result = new WebForm
                {
                    Action = Attr(form.Groups[1].Value, "action"),
                    Method = (Attr(form.Groups[1].Value, "method") ?? "get").ToLowerInvariant(),
                };
                foreach (Match input in Regex.Matches(form.Groups[2].Value, "<input([^>]*)>", RegexOptions.IgnoreCase))
                {
                    string name = Attr(input.Groups[1].Value, "name");
                    if (name != null)
                        result.Fields.Add(new KeyValuePair<string, string>(name, WebUtility.HtmlDecode(Attr(input.Groups[1].Value, "value") ?? "")));
                }
                return result;
            }

            static string Attr(string tag, string name)
            {
                var m = Regex.Match(tag, "\\b" + name + "\\s*=\\s*[\"']([^\"']*)[\"']", RegexOptions.IgnoreCase);
                return m.Success ? m.Groups[1].Value : null;
            }
        }
    }
}
