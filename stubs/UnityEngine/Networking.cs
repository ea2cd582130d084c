// Stand-in for Unity's web requests (UnityEngine.Networking.UnityWebRequest and DownloadHandler,
// the older WWW) and the network's reachability: no address beyond this machine is ever called.
// A request for a local file (file://...) answers with the file's bytes; anything else fails as a
// network error does, so the code's own fallback runs. The answer comes at the start of the next
// frame.
using System;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public class WWW : CustomYieldInstruction
    {
        byte[] data;
        bool isDone;

        public WWW(string url)
        {
            EngineLoop.AnswerLater(() =>
            {
                error = UnityWebRequest.Fetch(url, out data);
                isDone = true;
            });
        }

        /// <summary>Null once the file is read; the network error otherwise.</summary>
        public string error { get; private set; }

        public int bytesDownloaded => data?.Length ?? 0;

        public override bool keepWaiting => !isDone;

        /// <summary>Lets go of the downloaded bytes.</summary>
        public void Dispose() => data = null;

        /// <summary>Reads a PNG's size into the texture; any other data gives Unity's 8x8
        /// question-mark image. The pixels are not kept.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            bool png = bytesDownloaded > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            texture.width = png ? data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19] : 8;
            texture.height = png ? data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23] : 8;
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        internal byte[] data;

        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequest
    {
        readonly string url;

        /// <summary>Whatever the method, the answer is what the address gives.</summary>
        public UnityWebRequest(string url, string method) => this.url = url;

        public bool isDone { get; private set; }

        /// <summary>Null once the file is read; the network error otherwise.</summary>
        public string error { get; private set; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation { isDone = false };
            EngineLoop.AnswerLater(() =>
            {
                error = Fetch(url, out downloadHandler.data);
                isDone = operation.isDone = true;
            });
            return operation;
        }

        /// <summary>Lets go of the downloaded bytes.</summary>
        public void Dispose() => downloadHandler.data = null;

        /// <summary>The error of a request for the address, or null with the bytes of the local
        /// file it names.</summary>
        internal static string Fetch(string url, out byte[] bytes)
        {
            bytes = null;
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || !uri.IsFile || !File.Exists(uri.LocalPath))
                return "Cannot connect to destination host";
            bytes = File.ReadAllBytes(uri.LocalPath);
            return null;
        }
    }
}
