// Part of the stand-in for the Unity engine: WWW and WWWForm, the engine's web requests (a real HTTP POST of a
// form, run in the background).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Form fields to post.
    /// </summary>
    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        /// <summary>
        /// The fields as application/x-www-form-urlencoded text.
        /// </summary>
        internal byte[] Encode()
        {
            StringBuilder body = new StringBuilder();
            foreach (KeyValuePair<string, string> field in fields)
            {
                if (body.Length > 0)
                {
                    body.Append('&');
                }
                body.Append(Escape(field.Key)).Append('=').Append(Escape(field.Value));
            }
            return Encoding.ASCII.GetBytes(body.ToString());
        }

        private static string Escape(string text)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (byte value in Encoding.UTF8.GetBytes(text))
            {
                char c = (char)value;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~')
                {
                    escaped.Append(c);
                }
                else
                {
                    escaped.Append('%').Append(value.ToString("X2"));
                }
            }
            return escaped.ToString();
        }
    }

    /// <summary>
    /// A web request: posts a form in the background; isDone tells when the answer (text) or the error is in.
    /// </summary>
    public sealed class WWW
    {
        private const int TimeoutMilliseconds = 10000;

        private readonly Task task;
        private volatile bool done;
        private string errorValue;
        private string textValue = string.Empty;

        /// <summary>
        /// Posts form to url (application/x-www-form-urlencoded).
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            byte[] body = form.Encode();
            task = Task.Run(() => Post(url, body));
            World.Requests.Add(this);
        }

        public bool isDone { get { return done; } }

        /// <summary>
        /// Null on success; the message on failure or the status (e.g. "404 Not Found") for a non-2xx answer.
        /// </summary>
        public string error { get { return done ? errorValue : null; } }

        /// <summary>
        /// The answer's body once done.
        /// </summary>
        public string text { get { return done ? textValue : string.Empty; } }

        /// <summary>
        /// Decodes %XX escapes and '+' (a space).
        /// </summary>
        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        internal void WaitDone(int milliseconds)
        {
            task.Wait(milliseconds);
        }

        private void Post(string url, byte[] body)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                if (request.RequestUri.IsLoopback)
                {
                    request.Proxy = null;
                }
                // A device sends the body at once and runs several requests to a host side by side.
                request.ServicePoint.Expect100Continue = false;
                request.ServicePoint.ConnectionLimit = 16;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.Timeout = TimeoutMilliseconds;
                request.ReadWriteTimeout = TimeoutMilliseconds;
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    textValue = Read(response);
                    int status = (int)response.StatusCode;
                    if (status < 200 || status > 299)
                    {
                        errorValue = status + " " + response.StatusDescription;
                    }
                }
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response != null)
                {
                    textValue = Read(response);
                    errorValue = (int)response.StatusCode + " " + response.StatusDescription;
                    response.Close();
                }
                else
                {
                    errorValue = e.Message;
                }
            }
            catch (Exception e)
            {
                errorValue = e.Message;
            }
            finally
            {
                done = true;
            }
        }

        private static string Read(HttpWebResponse response)
        {
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
