// Stand-in for UnityEngine.WWW and WWWForm: real requests through HttpClient (GET, or POST of a
// form's fields) and file:// reads. A coroutine that yields a WWW resumes once it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW : IDisposable, IEngineWait
	{
		static readonly HttpClient s_client = new HttpClient();
		readonly string m_url;
		volatile bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			m_url = url;
			if (url.StartsWith("file://"))
			{
				try { m_bytes = File.ReadAllBytes(new Uri(url).LocalPath); }
				catch (Exception e) { m_error = e.Message; }
				m_done = true;
				return;
			}
			Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage reply = form == null ? await s_client.GetAsync(url)
						: await s_client.PostAsync(url, new FormUrlEncodedContent(form.m_fields));
					m_bytes = await reply.Content.ReadAsByteArrayAsync();
					if (!reply.IsSuccessStatusCode) m_error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
				}
				catch (Exception e) { m_error = e.Message; }
				m_done = true;
			});
		}

		public string url { get { return m_url; } }
		public float progress { get { return m_done ? 1f : 0f; } }
		/// <summary>Null on success; the status line or the failure's message otherwise.</summary>
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		bool IEngineWait.keepWaiting { get { return !m_done; } }
		public void Dispose() { }
	}
}
