// Stand-in for the Unity engine's WWW and WWWForm: real HTTP on a background task (see WebTransport), yieldable until done, written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, byte[]>> _fields = new List<KeyValuePair<string, byte[]>>();
        private readonly List<string> _fileNames = new List<string>();
        private readonly List<string> _types = new List<string>();
        private readonly string _boundary = "standin-" + Guid.NewGuid().ToString("N").Substring(0, 24);
        private bool _multipart;

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);

        public void AddField(string fieldName, string value, Encoding e)
        {
            _fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? string.Empty)));
            _fileNames.Add(null);
            // The part is always labelled as utf-8, even when e is another encoding, whereas Unity
            // puts e's own charset name in this Content-Type.
            _types.Add("text/plain; charset=\"utf-8\"");
        }

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, null, null);

        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, null);

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            _multipart = true;
            _fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0]));
            _fileNames.Add(fileName ?? fieldName + ".dat");
            _types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", _multipart ? "multipart/form-data; boundary=\"" + _boundary + "\"" : "application/x-www-form-urlencoded" }
                };
            }
        }

        internal string ContentType => headers["Content-Type"];

        public byte[] data
        {
            get
            {
                if (!_multipart)
                {
                    return Encoding.UTF8.GetBytes(string.Join("&", _fields.Select(f =>
                        WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.Value)))));
                }
                MemoryStream ms = new MemoryStream();
                for (int i = 0; i < _fields.Count; i++)
                {
                    StringBuilder head = new StringBuilder();
                    head.Append("--").Append(_boundary).Append("\r\n");
                    head.Append("Content-Type: ").Append(_types[i]).Append("\r\n");
                    head.Append("Content-disposition: form-data; name=\"").Append(_fields[i].Key).Append('"');
                    if (_fileNames[i] != null)
                    {
                        head.Append("; filename=\"").Append(_fileNames[i]).Append('"');
                    }
                    head.Append("\r\n\r\n");
                    byte[] h = Encoding.UTF8.GetBytes(head.ToString());
                    ms.Write(h, 0, h.Length);
                    ms.Write(_fields[i].Value, 0, _fields[i].Value.Length);
                    ms.Write(new byte[] { 13, 10 }, 0, 2);
                }
                byte[] end = Encoding.UTF8.GetBytes("--" + _boundary + "--\r\n");
                ms.Write(end, 0, end.Length);
                return ms.ToArray();
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Task<WebResponse> _task;
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private Texture2D _texture;

        public WWW(string url) : this(url, null, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.ContentType, null)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, "application/x-www-form-urlencoded", null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, null, headers)
        {
        }

        private WWW(string url, byte[] postData, string contentType, Dictionary<string, string> headers)
        {
            this.url = url;
            _task = WebTransport.Send(postData != null ? "POST" : "GET", url, postData, contentType, headers, 0, _cancel.Token);
        }

        public string url { get; private set; }

        public bool isDone => _task.IsCompleted;

        public override bool keepWaiting => !isDone;

        /// <summary>
        /// Progress is fixed at 0 until the download is done, whereas Unity's WWW reports how far
        /// the transfer has got.
        /// </summary>
        public float progress => isDone ? 1f : 0f;

        private WebResponse Response
        {
            get
            {
                if (!_task.IsCompleted)
                {
                    throw new UnityException("WWW is not ready downloading yet");
                }
                return _task.Result;
            }
        }

        // Null when the request succeeded; "Cannot connect ..." or the HTTP status line ("404 Not Found") otherwise.
        public string error
        {
            get
            {
                if (!isDone)
                {
                    return null;
                }
                WebResponse r = Response;
                if (r.ConnectionError != null)
                {
                    return r.ConnectionError;
                }
                return r.StatusCode >= 400 ? WebTransport.StatusText(r) : null;
            }
        }

        public byte[] bytes => isDone ? Response.Body : new byte[0];

        public string text
        {
            get
            {
                if (!isDone)
                {
                    return string.Empty;
                }
                byte[] b = Response.Body;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                if (!isDone || Response.ConnectionError != null)
                {
                    return result;
                }
                if (Response.StatusCode > 0)
                {
                    result["STATUS"] = "HTTP/1.1 " + WebTransport.StatusText(Response);
                }
                foreach (KeyValuePair<string, string> h in Response.Headers)
                {
                    result[h.Key.ToUpperInvariant()] = h.Value;
                }
                return result;
            }
        }

        // The downloaded image; an 8x8 placeholder when the bytes are no image.
        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = new Texture2D(2, 2);
                    if (!isDone || !_texture.LoadImage(bytes))
                    {
                        _texture.Resize(8, 8);
                    }
                }
                return _texture;
            }
        }

        internal static string EscapeURL(string s) => Uri.EscapeDataString(s ?? string.Empty).Replace("%20", "+");

        public void Dispose()
        {
            if (!_task.IsCompleted)
            {
                _cancel.Cancel();
            }
        }
    }
}
