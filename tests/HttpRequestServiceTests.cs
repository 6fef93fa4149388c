/*
 * Runs xUnit tests for HttpRequestService against the in-process BackEnd stub, which echoes each
 * request as JSON. Each test reads that JSON back into a Reply to see what the service sent. The
 * stub starts once, when the class loads, on a loopback port found free at that time.
 */
using System;
using System.Net;
using System.Net.Sockets;
using CmHttpService;
using Stubs;
using Xunit;

namespace Tests
{
    public class HttpRequestServiceTests
    {
        public class Reply
        {
            public string Method, Path, Jid, Token, Body;
        }

        /// <summary>
        /// A static initializer runs once, so every test shares this one listener and URL.
        /// </summary>
        static readonly string Url = StartBackEnd();

        /// <summary>
        /// Binding to port 0 lets the operating system pick an unused port; its number is read and
        /// the socket is released so the URL can be reused.
        /// </summary>
        static string FreeUrl()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        static string StartBackEnd()
        {
            string url = FreeUrl();
            BackEnd.Start(url);
            return url;
        }

        [Fact]
        public void GetSendsHeadersAndReadsReply()
        {
            Reply reply = HttpRequestService.Get<Reply>(Url + "users/7", "J-7", "tok-7");
            Assert.Equal("GET", reply.Method);
            Assert.Equal("/users/7", reply.Path);
            Assert.Equal("J-7", reply.Jid);
            Assert.Equal("tok-7", reply.Token);
        }

        [Fact]
        public void GetSkipsEmptyHeaders()
        {
            // Expects an empty jid and a null token to send no header at all, which the stub
            // echoes as null.
            Reply reply = HttpRequestService.Get<Reply>(Url, "", null);
            Assert.Null(reply.Jid);
            Assert.Null(reply.Token);
        }

        [Fact]
        public void PostSendsContentAndToken()
        {
            // The non-ASCII character checks that the body reaches the stub, which decodes it as
            // UTF-8, without change.
            Reply reply = HttpRequestService.Post<Reply>(Url + "orders", "{\"id\":\"é\"}", "tok-9");
            Assert.Equal("POST", reply.Method);
            Assert.Equal("{\"id\":\"é\"}", reply.Body);
            Assert.Equal("tok-9", reply.Token);
        }

        [Fact]
        public void FailuresThrowPlainExceptionWithMessage()
        {
            // A freshly found free port has no listener, so the connection is expected to be
            // refused.
            Exception refused = Assert.Throws<Exception>(() => HttpRequestService.Get<Reply>(FreeUrl()));
            Assert.Contains("refused", refused.Message);
            // The echoed object cannot be read as an int, so a parse error is expected to surface
            // as a plain Exception with that message.
            Exception notT = Assert.Throws<Exception>(() => HttpRequestService.Post<int>(Url, "x"));
            Assert.StartsWith("Unexpected character", notT.Message);
        }
    }
}
