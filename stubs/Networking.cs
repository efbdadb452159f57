// Stand-in for UnityEngine.Networking.UnityWebRequest: a real HTTP GET. The AD_HOST_MAP setting
// ("host=http://127.0.0.1:PORT") sends a named host to a local server; a request to any other
// host that is not on this machine fails, as on a phone with no network. Each request is answered
// (or times out) before the next frame goes on.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        /// <summary>The frame loop waits for the answer, so a request is done by the next frame.</summary>
        public override bool isDone { get { task.Wait(); return true; } }
    }

    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        string url;
        public bool isError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        public UnityWebRequestAsyncOperation Send()
        {
            return new UnityWebRequestAsyncOperation { task = Fetch() };
        }

        async Task Fetch()
        {
            try
            {
                var uri = Resolve(new Uri(url));
                var bytes = await client.GetByteArrayAsync(uri);
                downloadHandler.data = bytes;
                downloadHandler.text = System.Text.Encoding.UTF8.GetString(bytes);
            }
            catch (Exception e)
            {
                isError = true;
                error = e is HttpRequestException h && h.StatusCode != null ? "HTTP/1.1 " + (int)h.StatusCode : e.Message;
            }
        }

        static Uri Resolve(Uri uri)
        {
            var map = Environment.GetEnvironmentVariable("AD_HOST_MAP");
            if (!string.IsNullOrEmpty(map))
            {
                var parts = map.Split('=', 2);
                if (parts.Length == 2 && uri.Host == parts[0])
                    return new Uri(parts[1].TrimEnd('/') + uri.PathAndQuery);
            }
            if (uri.IsLoopback) return uri;
            throw new HttpRequestException("Cannot resolve destination host");
        }
    }
}
