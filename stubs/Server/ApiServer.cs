// Stands in for the game's web API server, the one DalrilinNet.apiURL points at. It runs on 127.0.0.1,
// checks the signed "request" field DalrilinRequest posts, answers identify, scores/submit, scores/get and
// analytics in XML, and keeps players, scores and events in an XML data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

public class ApiServer
{
	string dataFile;
	string applicationId;
	string secretKey;
	XmlDocument data;
	HttpListener listener;
	Thread thread;

	public ApiServer(string dataFile, string applicationId, string secretKey)
	{
		this.dataFile = dataFile;
		this.applicationId = applicationId;
		this.secretKey = secretKey;
	}

	/// <summary>
	/// Reads the data file, listens on a free port of 127.0.0.1 and returns the base URL.
	/// </summary>
	public string Start()
	{
		data = new XmlDocument();
		if (File.Exists(dataFile))
		{
			data.Load(dataFile);
		}
		else
		{
			data.AppendChild(data.CreateElement("data"));
		}

		for (int attempt = 1; ; attempt++)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			string url = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(url);
			try
			{
				listener.Start();
			}
			catch (HttpListenerException)
			{
				listener.Close();
				if (attempt == 10)
				{
					throw;
				}
				continue;
			}

			thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
			return url;
		}
	}

	public void Stop()
	{
		if (listener == null)
		{
			return;
		}
		listener.Close();
		thread.Join();
		listener = null;
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				// The listener was closed by Stop.
				return;
			}

			string reply;
			try
			{
				reply = Handle(context.Request);
			}
			catch (Exception e)
			{
				// Every refusal is a root holding only an <error> element, with HTTP 200.
				XmlDocument document = Response();
				Add(document.DocumentElement, "error", e is FormatException ? "Malformed request: " + e.Message : e.Message);
				reply = document.OuterXml;
			}

			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(reply);
				context.Response.ContentType = "text/xml; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
				// The client went away; nothing to answer.
			}
		}
	}

	string Handle(HttpListenerRequest request)
	{
		string body;
		using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
		{
			body = reader.ReadToEnd();
		}
		string payload = Encoding.ASCII.GetString(Convert.FromBase64String(Field(ParseForm(body), "request")));
		Dictionary<string, string> fields = ParseForm(payload);

		if (Field(fields, "appID") != applicationId)
		{
			throw new Exception("Bad application id");
		}
		string udid = Field(fields, "udid");
		string time = Field(fields, "time");
		if (Field(fields, "accessToken") != Sha1(applicationId + secretKey + udid + time))
		{
			throw new Exception("Bad access token");
		}

		string path = request.Url.AbsolutePath.Trim('/');
		XmlDocument response = Response();
		XmlElement root = response.DocumentElement;
		XmlElement player = Find(data.DocumentElement, "player", "udid", udid);

		if (path == "identify")
		{
			if (player == null)
			{
				player = data.CreateElement("player");
				player.SetAttribute("id", (data.DocumentElement.ChildNodes.Count + 1).ToString());
				player.SetAttribute("udid", udid);
				player.SetAttribute("name", "Guest");
				data.DocumentElement.AppendChild(player);
			}
			string name;
			if (fields.TryGetValue("username", out name) && name.Length > 0)
			{
				player.SetAttribute("name", name);
			}
			Save();
			Add(root, "id", player.GetAttribute("id"));
			Add(root, "username", player.GetAttribute("name"));
			return response.OuterXml;
		}

		if (path != "scores/submit" && path != "scores/get" && path != "analytics")
		{
			throw new Exception("Unknown path: " + path);
		}
		if (player == null)
		{
			throw new Exception("Unknown player");
		}

		if (path == "scores/submit")
		{
			Dictionary<string, int> scores = new Dictionary<string, int>();
			foreach (KeyValuePair<string, string> field in fields)
			{
				if (field.Key != "appID" && field.Key != "udid" && field.Key != "time" && field.Key != "accessToken")
				{
					scores[field.Key] = int.Parse(field.Value);
				}
			}
			foreach (KeyValuePair<string, int> score in scores)
			{
				XmlElement best = Find(player, "score", "mode", score.Key);
				if (best == null)
				{
					best = data.CreateElement("score");
					best.SetAttribute("mode", score.Key);
					best.InnerText = score.Value.ToString();
					player.AppendChild(best);
				}
				else if (score.Value > int.Parse(best.InnerText))
				{
					best.InnerText = score.Value.ToString();
				}
			}
			Save();
		}
		else if (path == "scores/get")
		{
			string mode = Field(fields, "mode");
			int limit = int.Parse(Field(fields, "limit"));
			List<XmlElement> ranked = new List<XmlElement>();
			foreach (XmlElement other in data.DocumentElement.ChildNodes)
			{
				if (Find(other, "score", "mode", mode) != null)
				{
					ranked.Add(other);
				}
			}
			// Best first; equal scores keep the older player first.
			ranked.Sort(delegate(XmlElement a, XmlElement b)
			{
				int order = Score(b, mode).CompareTo(Score(a, mode));
				return order != 0 ? order : int.Parse(a.GetAttribute("id")).CompareTo(int.Parse(b.GetAttribute("id")));
			});
			int place = ranked.IndexOf(player);
			Add(root, "place", (place < 0 ? ranked.Count + 1 : place + 1).ToString());
			Add(root, "score", Score(player, mode).ToString());
			XmlElement top = Add(root, "top", null);
			for (int i = 0; i < ranked.Count && i < limit; i++)
			{
				XmlElement entry = Add(top, "entry", null);
				Add(entry, "username", ranked[i].GetAttribute("name"));
				Add(entry, "score", Score(ranked[i], mode).ToString());
			}
			return response.OuterXml;
		}
		else
		{
			foreach (KeyValuePair<string, string> field in fields)
			{
				if (field.Key.StartsWith("e["))
				{
					XmlElement evt = data.CreateElement("event");
					evt.SetAttribute("key", field.Key);
					evt.SetAttribute("time", time);
					evt.InnerText = field.Value;
					player.AppendChild(evt);
				}
			}
			Save();
		}
		Add(root, "ok", null);
		return response.OuterXml;
	}

	void Save()
	{
		string folder = Path.GetDirectoryName(Path.GetFullPath(dataFile));
		Directory.CreateDirectory(folder);
		data.Save(dataFile);
	}

	static XmlDocument Response()
	{
		XmlDocument document = new XmlDocument();
		document.AppendChild(document.CreateElement("response"));
		return document;
	}

	static XmlElement Add(XmlElement parent, string name, string text)
	{
		XmlElement element = parent.OwnerDocument.CreateElement(name);
		if (text != null)
		{
			element.InnerText = text;
		}
		parent.AppendChild(element);
		return element;
	}

	static XmlElement Find(XmlElement parent, string name, string attribute, string value)
	{
		foreach (XmlNode node in parent.ChildNodes)
		{
			XmlElement element = node as XmlElement;
			if (element != null && element.Name == name && element.GetAttribute(attribute) == value)
			{
				return element;
			}
		}
		return null;
	}

	static int Score(XmlElement player, string mode)
	{
		XmlElement score = Find(player, "score", "mode", mode);
		return score == null ? 0 : int.Parse(score.InnerText);
	}

	static string Field(Dictionary<string, string> fields, string key)
	{
		string value;
		if (!fields.TryGetValue(key, out value))
		{
			throw new FormatException("missing field " + key);
		}
		return value;
	}

	/// <summary>
	/// Splits form-URL-encoded text ('+' is a space, %XX an escaped byte) into its fields.
	/// </summary>
	static Dictionary<string, string> ParseForm(string text)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (string pair in text.Split('&'))
		{
			if (pair.Length == 0)
			{
				continue;
			}
			int equals = pair.IndexOf('=');
			string key = equals < 0 ? pair : pair.Substring(0, equals);
			string value = equals < 0 ? "" : pair.Substring(equals + 1);
			fields[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
		}
		return fields;
	}

	static string Sha1(string text)
	{
		using (SHA1 sha1 = SHA1.Create())
		{
			byte[] hash = sha1.ComputeHash(Encoding.ASCII.GetBytes(text));
			StringBuilder result = new StringBuilder();
			foreach (byte b in hash)
			{
				result.Append(b.ToString("x2"));
			}
			return result.ToString();
		}
	}
}
