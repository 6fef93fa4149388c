/*
 * Sends one GET or POST request built from the command-line arguments through HttpRequestService,
 * then prints the JSON reply and exits with 0, or prints the exception's message and exits with 1.
 */
using System;
using CmHttpService;
using Newtonsoft.Json.Linq;

namespace Example
{
    public class Program
    {
        // get URL [jid] [token] | post URL CONTENT [token]
        public static int Main(string[] args)
        {
            // Optional arguments that are absent become empty strings, so jid and token are passed
            // as "" rather than null.
            string Arg(int i) => args.Length > i ? args[i] : "";
            try
            {
                // Any first argument other than "post" takes the GET branch, and missing required
                // arguments throw inside the try, so they exit with 1.
                JObject reply = args[0] == "post"
                    ? HttpRequestService.Post<JObject>(args[1], args[2], Arg(3))
                    : HttpRequestService.Get<JObject>(args[1], Arg(2), Arg(3));
                Console.WriteLine(reply);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
