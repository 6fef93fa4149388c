// A stand-in for the back end, which can't be had here: it answers every request with a JSON
// object of what that request carried (method, path, jid and token headers, body).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace Stubs
{
    public class BackEnd
    {
        public static void Start(string prefix)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    HttpListenerRequest request = context.Request;
                    string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                    byte[] reply = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                    {
                        method = request.HttpMethod,
                        path = request.Url.AbsolutePath,
                        jid = request.Headers["jid"],
                        token = request.Headers["token"],
                        body
                    }));
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8080/";
            Start(prefix);
            Console.WriteLine("Back end stand-in listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
