// Stand-in for Unity's WWW and WWWForm: real HTTP with HttpClient, GET without a form, POST
// application/x-www-form-urlencoded with one. The url's scheme, host and port are replaced by
// "http://" + StandIn.Server (path and query kept), so no request leaves the machine. The request starts at
// construction; its result is delivered on the frame loop at the start of the next frame (the frame waits for
// requests still running, up to 30 s, so a run does not depend on how fast frames are stepped).
// text is the body as UTF-8 (also on an error status); error is null on a 2xx answer, else a message.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<WWW> running = new List<WWW>();

        readonly Task<(byte[] body, string error)> task;
        byte[] body = new byte[0];

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            task = Send(MapUrl(url), form);
            running.Add(this);
        }

        public bool isDone { get; private set; }

        public string error { get; private set; }

        public string text
        {
            get { return isDone ? Encoding.UTF8.GetString(body) : ""; }
        }

        public void Dispose()
        {
        }

        static string MapUrl(string url)
        {
            Uri uri;
            string pathAndQuery = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.PathAndQuery : "/" + url.TrimStart('/');
            return "http://" + StandIn.Server + pathAndQuery;
        }

        static async Task<(byte[], string)> Send(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(url).ConfigureAwait(false)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
                byte[] data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                string err = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                return (data, err);
            }
            catch (Exception e)
            {
                return (new byte[0], e.GetBaseException().Message);
            }
        }

        // Called at the start of a frame: every request started before it is finished and delivered.
        internal static void DeliverAll()
        {
            if (running.Count == 0)
                return;
            var list = running.ToArray();
            var tasks = new List<Task>();
            foreach (var w in list)
                tasks.Add(w.task);
            Task.WaitAll(tasks.ToArray(), TimeSpan.FromSeconds(30));
            foreach (var w in list)
            {
                if (!w.task.IsCompleted)
                    continue;
                running.Remove(w);
                var result = w.task.Result;
                w.body = result.body;
                w.error = result.error;
                w.isDone = true;
            }
        }

        internal static void Reset()
        {
            running.Clear();
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }
}
