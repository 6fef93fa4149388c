/*
 * Sends blocking HTTP GET and POST requests and deserializes the UTF-8 JSON response body into a
 * type the caller picks, using Newtonsoft.Json. Both methods set a 10-second timeout, ask for JSON
 * and send no-cache. Optional header values are added only when non-empty. Any failure, including
 * non-success statuses that GetResponse throws as WebException, is rethrown as a plain Exception
 * that keeps only the message.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace CmHttpService
{
    public class HttpRequestService
    {           
        public static T Get<T>(string url, string jid = "", string vwt = "", string contentType = "application/json")
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                // Timeout is in milliseconds, so 10000 gives 10 seconds for getting the response.
                webRequest.Timeout = 10000;
                webRequest.Method = "Get";
                webRequest.ContentType = contentType;
                webRequest.Accept = "application/json";
                webRequest.Headers.Add("Cache-Control", "no-cache");
                // Empty or null jid and vwt values leave their headers out entirely, so "" is the
                // same as not passing them.
                if (!string.IsNullOrEmpty(jid)) webRequest.Headers.Add("jid", jid);
                if (!string.IsNullOrEmpty(vwt)) webRequest.Headers.Add("token", vwt);
                using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
                using (Stream stream = webResponse.GetResponseStream())
                using (StreamReader streamReader = new StreamReader(stream, Encoding.UTF8))
                {
                    string json = streamReader.ReadToEnd();
                    return JsonConvert.DeserializeObject<T>(json);
                }
            }
            catch (Exception ex)
            {
                // Callers get only the message text, with no inner exception or original exception
                // type.
                throw new Exception(ex.Message);
            }
        }

        public static T Post<T>(string url, string content, string token = "", string contentType = "application/json")
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                // The body is always encoded as UTF-8, whatever charset contentType names.
                byte[] bytes = Encoding.UTF8.GetBytes(content);
                webRequest.Timeout = 10000;
                webRequest.Method = "POST";
                webRequest.ContentType = contentType;
                webRequest.Accept = "application/json";
                webRequest.Headers.Add("Cache-Control", "no-cache");
                if (!string.IsNullOrEmpty(token)) webRequest.Headers.Add("token", token);
                Stream stream = webRequest.GetRequestStream();
                // The request stream is closed before GetResponse so the full body is sent first.
                using (stream) stream.Write(bytes, 0, bytes.Length);
                WebResponse webResponse = webRequest.GetResponse();
                stream = webResponse.GetResponseStream();
                using (StreamReader streamReader = new StreamReader(stream, Encoding.UTF8))
                {
                    string json = streamReader.ReadToEnd();
                    stream.Close();
                    webResponse.Close();
                    return JsonConvert.DeserializeObject<T>(json);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

    }
}
