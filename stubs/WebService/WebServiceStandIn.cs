// Stand-in for the maker's registration and update web service that WebRegistration posts to;
// it is not that service. It listens on 127.0.0.1 at the port it is given:
// /register always refuses, as a stand-in for a licence service must, and /update compares the
// posted version with the latest version that it was started with.
// Run on its own: mono WebService.exe PORT LATEST
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace WebService
{
    public class WebServiceStandIn
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string baseUrl;
        private readonly Version latest;

        public WebServiceStandIn(int port, string latestVersion)
        {
            baseUrl = "http://127.0.0.1:" + port + "/";
            latest = new Version(latestVersion);
            listener.Prefixes.Add(baseUrl);
        }

        public static void Main(string[] args)
        {
            new WebServiceStandIn(int.Parse(args[0]), args[1]).Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + args[0] + "/ (register, update)");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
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
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            NameValueCollection form;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                form = HttpUtility.ParseQueryString(reader.ReadToEnd());
            }

            object reply = null;
            string path = context.Request.Url.AbsolutePath;
            if (path == "/register")
            {
                reply = new
                {
                    Flag = false,
                    Status = "refused",
                    msg = "Registration of " + form["tool_name"] + " for " + form["email"] + " is refused by the stand-in."
                };
            }
            else if (path == "/update")
            {
                string tool = form["tool_name"];
                Version version;
                if (!string.IsNullOrEmpty(tool) && Version.TryParse(form["version"], out version))
                {
                    bool older = version < latest;
                    reply = new
                    {
                        update_status = older,
                        msg = older ? "Version " + latest + " of " + tool + " is available." : tool + " is up to date.",
                        setup_zip = older ? baseUrl + "setup/" + tool + "-" + latest + ".zip" : null
                    };
                }
                else
                {
                    context.Response.StatusCode = 400;
                }
            }
            else
            {
                context.Response.StatusCode = 404;
            }

            byte[] body = Encoding.UTF8.GetBytes(reply == null ? "" : JsonConvert.SerializeObject(reply));
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
