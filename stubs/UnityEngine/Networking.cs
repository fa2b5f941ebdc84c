// Stand-in for UnityEngine.Networking.UnityWebRequest: Get(url) reads the file the URL names (file:// or a plain path);
// there is no network, so other schemes end in a connection error.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        readonly string url;
        public Result result { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string url) => new UnityWebRequest(url);
        public void Dispose() { } // nothing native to release here

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url.Contains("://") ? null : url;
            if (path != null && File.Exists(path)) { downloadHandler.text = File.ReadAllText(path); result = Result.Success; }
            else { result = Result.ConnectionError; error = path == null ? "Cannot connect to destination host" : "Cannot find file: " + path; }
            // Done before returning; Unity's request completes on later frames, isDone staying
            // false until then.
            return new UnityWebRequestAsyncOperation { isDone = true };
        }
    }
}
