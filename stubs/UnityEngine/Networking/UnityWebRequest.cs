// Stand-in for the Unity engine's UnityWebRequest and its handlers: real HTTP on a background task (see WebTransport), written for this project.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] _data;

        public byte[] data => _data;
        public bool isDone { get; private set; }

        public string text
        {
            get
            {
                byte[] b = _data;
                int skip = b != null && b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return b == null ? null : Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        internal void Receive(byte[] body)
        {
            _data = body;
            isDone = true;
        }

        public void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] _data;

        public byte[] data => _data;
        public string contentType { get; set; }

        public void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) => _data = data;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone => webRequest.isDone;
        /// <summary>
        /// Progress stays fixed at 0.5 until the request is done, whereas Unity reports the
        /// request's actual progress as it runs.
        /// </summary>
        public override float progress => webRequest.isDone ? 1f : 0.5f;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4
        }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private Task<WebResponse> _task;
        private WebResponse _response;

        public UnityWebRequest(string url = null, string method = kHttpVerbGET, DownloadHandler downloadHandler = null, UploadHandler uploadHandler = null)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer());

        // The string goes out as given, form-url-encoded.
        public static UnityWebRequest Post(string uri, string postData) => Post(uri, Encoding.UTF8.GetBytes(postData ?? string.Empty), "application/x-www-form-urlencoded");
        public static UnityWebRequest Post(string uri, WWWForm formData) => Post(uri, formData.data, formData.ContentType);

        private static UnityWebRequest Post(string uri, byte[] body, string contentType)
        {
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(body) { contentType = contentType });
        }

        public void SetRequestHeader(string name, string value) => _headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_task != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its method cannot be changed");
            }
            _task = WebTransport.Send(method ?? kHttpVerbGET, url, uploadHandler?.data, uploadHandler?.contentType, new Dictionary<string, string>(_headers), timeout, _cancel.Token);
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { webRequest = this };
            op.Watch();
            return op;
        }

        public void Abort() => _cancel.Cancel();

        // Done when the background request has finished; the body then goes to the download handler.
        public bool isDone
        {
            get
            {
                if (_response == null && _task != null && _task.IsCompleted)
                {
                    _response = _task.Result;
                    if (_response.ConnectionError == null)
                    {
                        downloadHandler?.Receive(_response.Body);
                    }
                }
                return _response != null;
            }
        }

        public Result result => !isDone ? Result.InProgress
            : _response.ConnectionError != null ? Result.ConnectionError
            : _response.StatusCode >= 400 ? Result.ProtocolError
            : Result.Success;

        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public string error => result == Result.ConnectionError ? _response.ConnectionError
            : result == Result.ProtocolError ? "HTTP/1.1 " + WebTransport.StatusText(_response)
            : null;

        public long responseCode => isDone && _response.ConnectionError == null ? _response.StatusCode : 0;
        public string GetResponseHeader(string name) => isDone && _response.Headers.TryGetValue(name, out string v) ? v : null;

        public void Dispose()
        {
            if (_task != null && !_task.IsCompleted)
            {
                _cancel.Cancel();
            }
        }
    }
}
