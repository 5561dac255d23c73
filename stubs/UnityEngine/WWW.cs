// Stands in for Unity's engine API: WWW and WWWForm, posting forms over HTTP on a background thread.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly StringBuilder data = new StringBuilder();

		/// <summary>Appends name=value, both escaped as application/x-www-form-urlencoded.</summary>
		public void AddField(string fieldName, string value)
		{
			if (data.Length > 0)
			{
				data.Append('&');
			}
			data.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value));
		}
	}

	/// <summary>A coroutine that yields a WWW resumes once isDone is true.</summary>
	public class WWW
	{
		volatile bool done;
		string responseText = string.Empty;
		string responseError;

		/// <summary>Starts a POST of the form to url at once, in the background.</summary>
		public WWW(string url, WWWForm form)
		{
			byte[] body = Encoding.UTF8.GetBytes(form.data.ToString());
			Thread thread = new Thread(delegate() { Post(url, body); });
			thread.IsBackground = true;
			thread.Start();
		}

		public bool isDone
		{
			get { return done; }
		}

		/// <summary>The response body; empty until done or when nothing came back.</summary>
		public string text
		{
			get { return done ? responseText : string.Empty; }
		}

		/// <summary>Null on success; the failure's message, or the status line of a non-2xx answer.</summary>
		public string error
		{
			get { return done ? responseError : null; }
		}

		void Post(string url, byte[] body)
		{
			try
			{
				try
				{
					HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
					request.Method = "POST";
					request.ContentType = "application/x-www-form-urlencoded";
					// Only loopback is reachable here: never go through a proxy from the environment.
					request.Proxy = null;
					using (Stream stream = request.GetRequestStream())
					{
						stream.Write(body, 0, body.Length);
					}
					using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
					{
						responseText = ReadBody(response);
					}
				}
				catch (WebException e)
				{
					using (HttpWebResponse response = e.Response as HttpWebResponse)
					{
						if (response == null)
						{
							throw;
						}
						responseError = (int)response.StatusCode + " " + response.StatusDescription;
						responseText = ReadBody(response);
					}
				}
			}
			catch (Exception e)
			{
				if (responseError == null)
				{
					responseError = e.Message;
				}
			}
			done = true;
		}

		static string ReadBody(HttpWebResponse response)
		{
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}

		/// <summary>Escapes a string for a URL or a form: spaces become '+', other reserved bytes %XX.</summary>
		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}
