/*
 * Builds a signed API request and posts it as a form. Post assembles a query-string payload from
 * the app id, the device id, the parameters set through the indexer, a Unix timestamp and a SHA-1
 * token. It then runs a coroutine on DalrilinNet that waits for identification and sends the
 * payload Base64-encoded in the request field. Text, Xml and Error read www, so they mean
 * something only after that coroutine finishes.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

class DalrilinRequest
{
    WWW www;
    string payload;
    Hashtable parameters = new Hashtable();

    internal string Text
    {
        get { return (www.error == null) ? www.text : null; }
    }

    internal XmlElement Xml
    {
        get
        {
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			try
			{
				document.LoadXml(www.text);
			}
			catch
			{
				throw new UnityException("DalrilinNet: Failed to parse response: " + www.text);
			}
            return document.DocumentElement;
        }
    }

    internal string Error
    {
        get
        {
            if (www.error != null) return www.error;
            // A response whose root holds exactly one child named error counts as a failure, and
            // that child's text is returned.
            if (Xml.ChildNodes.Count == 1 && Xml.ChildNodes[0].Name == "error") return Xml.ChildNodes[0].InnerText;
            return null;
        }
    }

    internal string this[string key]
    {
        get { return (string)parameters[key]; }
        set { parameters[key] = value; }
    }

    internal Coroutine Post(string where, bool waitForIdentify = true)
    {
        int unixTime = DateTime.Now.ToUnixTime();

        payload = "appID=" + WWW.EscapeURL(DalrilinNet.Instance.applicationId);
        payload += "&udid=" + WWW.EscapeURL(Dalrilin.UDID);

        foreach (DictionaryEntry pair in parameters)
            payload += "&" + WWW.EscapeURL((string)pair.Key) + "=" + WWW.EscapeURL(pair.Value.ToString());

        payload += "&time=" + unixTime;
        // The same unixTime appears in the time field and inside the hashed token string.
        payload += "&accessToken=" + (DalrilinNet.Instance.applicationId + DalrilinNet.Instance.secretKey + Dalrilin.UDID + unixTime).ToSHA1();

        return DalrilinNet.Instance.StartCoroutine(PostCoroutine(where, waitForIdentify));
    }

    IEnumerator PostCoroutine(string where, bool waitForIdentify)
    {
        // The payload was fixed when Post ran, so its time reflects the Post call and not the
        // moment the request is actually sent.
        while (waitForIdentify && !DalrilinNet.IsIdentified)
            yield return null;

        WWWForm form = new WWWForm();
        form.AddField("request", payload.ToBase64());

        www = new WWW(DalrilinNet.Instance.apiURL + where, form);
        yield return www;
    }
}
