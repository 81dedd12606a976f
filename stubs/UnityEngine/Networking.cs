// Stand-in for the Unity engine: UnityWebRequest as a real, blocking HTTP GET (5 s timeout).
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient m_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        private readonly string m_Url;
        public DownloadHandler downloadHandler;

        public UnityWebRequest(string url)
        {
            m_Url = url;
        }

        public bool isNetworkError { get; private set; }

        public bool isHttpError { get; private set; }

        /// <summary>
        /// Performs the request before it returns; the operation is already done.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                HttpResponseMessage response = m_Client.GetAsync(m_Url).GetAwaiter().GetResult();
                isHttpError = (int)response.StatusCode >= 400;
                downloadHandler?.ReceiveData(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
            }
            catch (Exception)
            {
                isNetworkError = true;
            }
            return new UnityWebRequestAsyncOperation();
        }

        /// <summary>
        /// Nothing native is held here; the download handler is let go.
        /// </summary>
        public void Dispose()
        {
            downloadHandler = null;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        internal virtual void ReceiveData(byte[] data)
        {
        }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture(bool readable)
        {
        }

        /// <summary>
        /// A texture holding the downloaded bytes; null when nothing was downloaded.
        /// </summary>
        public Texture2D texture { get; private set; }

        internal override void ReceiveData(byte[] data)
        {
            texture = new Texture2D(data);
        }
    }
}
