// Stand-in for Unity's web requests (UnityEngine.Networking.UnityWebRequest and UnityEngine.WWW): real HTTP
// with .NET's HttpClient, finished when sent (blocking, a few seconds' timeout); no network when the host
// is offline.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
        string sectionName { get; }
        string sectionData { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public MultipartFormDataSection(string name, string data)
        {
            sectionName = name;
            sectionData = data;
        }

        public string sectionName { get; }
        public string sectionData { get; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// The 5-second timeout applies to every request, because all of them share this one
        /// client.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        HttpRequestMessage request;

        public string url { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri, request = new HttpRequestMessage(HttpMethod.Get, uri) };
        }

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            var form = new MultipartFormDataContent();
            foreach (IMultipartFormSection s in multipartFormSections)
                form.Add(new StringContent(s.sectionData), s.sectionName);
            return new UnityWebRequest { url = uri, request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = form } };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Offline, the request fails at once without touching the network.
            if (!Engine.Online)
            {
                isNetworkError = true;
                error = "Cannot resolve destination host";
                return new UnityWebRequestAsyncOperation();
            }
            try
            {
                // The call blocks until the response arrives, unlike Unity, where SendWebRequest
                // returns at once and the yielding coroutine waits; the returned operation is
                // already finished.
                using (HttpResponseMessage response = client.Send(request))
                {
                    downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
                    isHttpError = (int)response.StatusCode >= 400;
                    if (isHttpError)
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose()
        {
            // Only the HTTP request message is released.
            request?.Dispose();
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            this.url = url;
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public string url { get; }
        /// <summary>
        /// The download already finished in the constructor, which blocks, so yielding on a WWW
        /// never waits, unlike Unity.
        /// </summary>
        public override bool keepWaiting { get { return false; } }
        public string error { get { return request.error; } }

        // The PNG's width and height, from its header; the texture is named after its file.
        public Texture2D texture
        {
            get
            {
                byte[] b = request.downloadHandler.data ?? new byte[0];
                // No pixels are decoded, unlike Unity; data too short for the header gives 8 for
                // that side.
                Func<int, int> at = i => b.Length >= i + 4 ? b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3] : 8;
                return new Texture2D(at(16), at(20)) { name = Path.GetFileName(new Uri(url).AbsolutePath) };
            }
        }

        public void Dispose()
        {
            request.Dispose();
        }
    }
}
