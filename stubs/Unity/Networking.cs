// Stand-in for UnityEngine.Networking and UnityEngine.SceneManagement. Web requests are really sent:
// the game's web hosts are sent to the address in the CARDGAME_SERVER setting, on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Requests time out after 10 seconds here. A UnityWebRequest's timeout is 0 by default,
        /// which means no limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly string[] gameHosts = { "cardgame.example", "cardgame-api.example", "game-server.example", "game-api.example" };
        readonly string url;
        readonly WWWForm form;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler();

        UnityWebRequest(string url, WWWForm form) { this.url = url; this.form = form; }

        public static UnityWebRequest Post(string uri, WWWForm form) => new UnityWebRequest(uri, form);
        internal static UnityWebRequest Get(string uri, DownloadHandler handler) => new UnityWebRequest(uri, null) { downloadHandler = handler };

        /// <summary>The address a request really goes to: a game host is replaced by the server setting.</summary>
        public static string Route(string uri)
        {
            var u = new Uri(uri);
            if (!gameHosts.Contains(u.Host)) return uri;
            return StandIn.Settings.Server.TrimEnd('/') + u.PathAndQuery;
        }

        /// <summary>Sends the request and waits for its answer; the yielded operation is done at once.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                byte[] body;
                var u = new Uri(url);
                if (u.IsFile)
                {
                    body = File.ReadAllBytes(u.LocalPath);
                }
                else
                {
                    using var response = form == null
                        ? client.GetAsync(Route(url)).GetAwaiter().GetResult()
                        : client.PostAsync(Route(url), new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult();
                    body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if ((int)response.StatusCode >= 400) { isHttpError = true; error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase; }
                }
                downloadHandler.data = body;
                if (!isHttpError && downloadHandler is DownloadHandlerTexture t)
                {
                    var texture = new Texture2D(2, 2) { name = Path.GetFileName(u.AbsolutePath) };
                    if (texture.LoadImage(body)) t.texture = texture;
                    else { isHttpError = true; error = "Failed to decode image"; }
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is TaskCanceledException || e is UriFormatException || e is UnauthorizedAccessException)
            {
                isNetworkError = true;
                error = "Cannot connect to destination host";
            }
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        /// <summary>
        /// Does nothing here, while in Unity Dispose releases the request's native resources.
        /// </summary>
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => UnityWebRequest.Get(uri, new DownloadHandlerTexture());
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of this frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
