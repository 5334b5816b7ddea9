// Stands in for UnityEngine.Networking's UnityWebRequest over HttpClient. Hosts named in GAME_HOST_MAP
// ("host=base,...") are sent to the given base; the answer is handed to the frame thread with EngineLoop.Post.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly HttpMethod method;
        readonly WWWForm form;

        public string url { get; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(string url, HttpMethod method, WWWForm form)
        {
            this.url = url;
            this.method = method;
            this.form = form;
        }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, HttpMethod.Get, null); }
        /// <summary>Sends the form as multipart/form-data.</summary>
        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest(uri, HttpMethod.Post, formData); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                string failure = null, reason = null;
                int code = 0;
                byte[] body = new byte[0];
                try
                {
                    HttpRequestMessage request = new HttpRequestMessage(method, Map(url));
                    if (form != null)
                        request.Content = form.Content();
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        code = (int)response.StatusCode;
                        reason = response.ReasonPhrase;
                        body = await response.Content.ReadAsByteArrayAsync();
                    }
                }
                catch (Exception e)
                {
                    failure = e is HttpRequestException h && h.HttpRequestError == HttpRequestError.NameResolutionError
                        ? "Cannot resolve destination host" : "Cannot connect to destination host";
                }
                EngineLoop.Post(() =>
                {
                    responseCode = code;
                    downloadHandler.data = body;
                    isNetworkError = failure != null;
                    isHttpError = failure == null && code >= 400;
                    error = failure ?? (isHttpError ? "HTTP/1.1 " + code + " " + reason : null);
                    op.isDone = true;
                });
            });
            return op;
        }

        /// <summary>Replaces the scheme, host and port of a URL whose host GAME_HOST_MAP maps.</summary>
        static Uri Map(string url)
        {
            Uri uri = new Uri(url);
            foreach (string pair in (Environment.GetEnvironmentVariable("GAME_HOST_MAP") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                if (kv.Length == 2 && kv[0].Trim() == uri.Host)
                {
                    Uri to = new Uri(kv[1].Trim());
                    return new UriBuilder(uri) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri;
                }
            }
            return uri;
        }

        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(data); } }
    }
}
