// Stand-in for the Unity engine's HTTP transport under WWW and UnityWebRequest: real requests through HttpClient on a background task, "file://" read from disk, hosts redirected by STANDIN_HOSTS, written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class WebResponse
    {
        public long StatusCode;
        public string ReasonPhrase = string.Empty;
        public byte[] Body = new byte[0];
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string ConnectionError;
    }

    internal static class WebTransport
    {
        /// <summary>
        /// This client gives up on every request after 30 seconds at most, which SendAsync reports
        /// as "Request timeout". That holds even when UnityWebRequest.timeout is 0 or a WWW is
        /// used, where Unity sets no time limit.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true })
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        private static Dictionary<string, string> _hosts;

        // "name" or "name:port" -> "host:port" (or "host"); read from STANDIN_HOSTS="a=h:p;b=h:p" on first use.
        public static Dictionary<string, string> Hosts
        {
            get
            {
                if (_hosts == null)
                {
                    Dictionary<string, string> hosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    string env = Environment.GetEnvironmentVariable("STANDIN_HOSTS") ?? string.Empty;
                    foreach (string pair in env.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        int eq = pair.IndexOf('=');
                        if (eq > 0)
                        {
                            hosts[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
                        }
                    }
                    _hosts = hosts;
                }
                return _hosts;
            }
        }

        // A url with no scheme is http; the host (and port) is replaced when Hosts names it.
        public static string Resolve(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }
            if (!url.Contains("://"))
            {
                url = "http://" + url;
            }
            Uri uri;
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return url;
            }
            string target;
            if (!Hosts.TryGetValue(uri.Host + ":" + uri.Port, out target) && !Hosts.TryGetValue(uri.Host, out target))
            {
                return url;
            }
            UriBuilder b = new UriBuilder(uri);
            int colon = target.LastIndexOf(':');
            int port;
            if (colon > 0 && int.TryParse(target.Substring(colon + 1), out port))
            {
                b.Host = target.Substring(0, colon);
                b.Port = port;
            }
            else
            {
                b.Host = target;
            }
            return b.Uri.ToString();
        }

        private static readonly List<Task> _inFlight = new List<Task>();

        public static Task<WebResponse> Send(string method, string url, byte[] body, string contentType, IDictionary<string, string> headers, int timeoutSeconds, CancellationToken cancel)
        {
            Task<WebResponse> task = Task.Run(() => SendAsync(method, url, body, contentType, headers, timeoutSeconds, cancel));
            lock (_inFlight)
            {
                _inFlight.RemoveAll(t => t.IsCompleted);
                _inFlight.Add(task);
            }
            return task;
        }

        // Blocks until every request sent so far has its answer (or the time is up); tells whether they all did.
        public static bool WaitAll(TimeSpan timeout)
        {
            Task[] pending;
            lock (_inFlight)
            {
                pending = _inFlight.ToArray();
            }
            return Task.WaitAll(pending, timeout);
        }

        private static async Task<WebResponse> SendAsync(string method, string url, byte[] body, string contentType, IDictionary<string, string> headers, int timeoutSeconds, CancellationToken cancel)
        {
            WebResponse response = new WebResponse();
            try
            {
                string resolved = Resolve(url);
                if (resolved != null && resolved.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    string path = FilePath(resolved);
                    if (File.Exists(path))
                    {
                        response.Body = File.ReadAllBytes(path);
                        response.StatusCode = 0;
                    }
                    else
                    {
                        response.ConnectionError = "Cannot connect to destination host";
                    }
                    return response;
                }
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), resolved))
                using (CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(cancel))
                {
                    if (timeoutSeconds > 0)
                    {
                        cts.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
                    }
                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                        if (!string.IsNullOrEmpty(contentType))
                        {
                            request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                        }
                    }
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                            {
                                request.Content.Headers.Remove(h.Key);
                                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                        }
                    }
                    using (HttpResponseMessage r = await _client.SendAsync(request, cts.Token).ConfigureAwait(false))
                    {
                        response.StatusCode = (long)r.StatusCode;
                        response.ReasonPhrase = r.ReasonPhrase ?? string.Empty;
                        response.Body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        foreach (var h in r.Headers.Concat(r.Content.Headers))
                        {
                            response.Headers[h.Key] = string.Join(", ", h.Value);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                response.ConnectionError = cancel.IsCancellationRequested ? "Request aborted" : "Request timeout";
            }
            catch (HttpRequestException e)
            {
                response.ConnectionError = e.InnerException != null && e.InnerException.Message.Contains("resolve")
                    ? "Cannot resolve destination host"
                    : "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                response.ConnectionError = e.Message;
            }
            return response;
        }

        private static string FilePath(string url)
        {
            string path = Uri.UnescapeDataString(url.Substring(url.IndexOf(':') + 1));
            path = path.TrimStart('/');
            if (path.Length > 1 && path[1] == ':')
            {
                return path;
            }
            return "/" + path;
        }

        public static string StatusText(WebResponse r) => r.StatusCode + " " + r.ReasonPhrase;
    }
}
