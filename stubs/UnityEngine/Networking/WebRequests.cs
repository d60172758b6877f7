// Stands in for the Unity engine (UnityEngine.UnityWebRequestModule, UnityWebRequestWWWModule,
// UnityWebRequestTextureModule): WWW, WWWForm and UnityWebRequest over HttpClient. A request runs in the
// background; its result is taken over by the player loop at the start of a frame, so isDone, the answer and the
// completed event change on the game's thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		internal HttpContent ToContent() { return new FormUrlEncodedContent(m_Fields); }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly UnityWebRequest m_Request;

		public WWW(string url)
		{
			m_Request = UnityWebRequest.Get(url);
			m_Request.SendWebRequest();
		}

		public override bool keepWaiting { get { return !m_Request.isDone; } }
		public bool isDone { get { return m_Request.isDone; } }
		public string url { get { return m_Request.url; } }
		public string error { get { return m_Request.error; } }
		public string text { get { return m_Request.downloadHandler.text; } }
		public byte[] bytes { get { return m_Request.downloadHandler.data; } }

		public Texture2D texture
		{
			get
			{
				Texture2D l_texture = new Texture2D(2, 2);
				byte[] l_data = m_Request.downloadHandler.data;
				if (l_data != null)
					l_texture.LoadImage(l_data);
				return l_texture;
			}
		}

		public void Dispose() { m_Request.Dispose(); }
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal byte[] m_Data;

		public byte[] data { get { return m_Data; } }
		public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }

		internal virtual void Received(byte[] data) { m_Data = data; }

		public void Dispose() { }
	}

	public class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public class DownloadHandlerTexture : DownloadHandler
	{
		Texture2D m_Texture;

		public Texture2D texture { get { return m_Texture; } }

		internal override void Received(byte[] data)
		{
			base.Received(data);
			m_Texture = new Texture2D(2, 2);
			if (data != null)
				m_Texture.LoadImage(data);
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		HttpContent m_Content;
		UnityWebRequestAsyncOperation m_Operation;

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public string url { get; set; }
		public string method { get; set; }
		public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get { return responseCode >= 400; } }
		public bool isError { get { return isNetworkError || isHttpError; } }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest(uri, "POST") { m_Content = formData.ToContent() };
		}

		public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// A second send hands back the first operation and starts nothing new. Unity throws
			// InvalidOperationException when a request is sent twice.
			if (m_Operation != null)
				return m_Operation;
			m_Operation = new UnityWebRequestAsyncOperation();
			HttpRequestMessage l_message = new HttpRequestMessage(new HttpMethod(method), url) { Content = m_Content };
			Task.Run(async () =>
			{
				long l_code = 0;
				byte[] l_body = null;
				string l_error = null;
				bool l_networkError = false;
				try
				{
					using (HttpResponseMessage l_response = await s_Client.SendAsync(l_message))
					{
						l_code = (long)l_response.StatusCode;
						l_body = await l_response.Content.ReadAsByteArrayAsync();
						if (!l_response.IsSuccessStatusCode)
							l_error = "HTTP/1.1 " + l_code + " " + l_response.ReasonPhrase;
					}
				}
				catch (Exception l_e)
				{
					l_networkError = true;
					l_error = "Cannot connect to destination host";
				}
				Engine.s_FromOtherThreads.Enqueue(() =>
				{
					responseCode = l_code;
					error = l_error;
					isNetworkError = l_networkError;
					downloadHandler?.Received(l_body);
					isDone = true;
					m_Operation.Finish();
				});
			});
			return m_Operation;
		}

		/// <summary>
		/// Dispose does nothing here. In Unity it releases the request's native resources.
		/// </summary>
		public void Dispose() { }
	}

	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string uri)
		{
			return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
		}
	}
}
