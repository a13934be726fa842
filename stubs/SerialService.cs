// Stand-in for the vendor's check_serial service, which can't be had here. As a licence server's
// stand-in it always refuses: each request gets XML whose <response> is "refused" and whose
// <description> names the serial_number it was sent.
// Run: mono stubs/bin/Debug/net48/Stubs.exe http://127.0.0.1:8444/
using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Stubs
{
    public static class SerialService
    {
        public static HttpListener Start(string prefix)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() => serve(listener)) { IsBackground = true }.Start();
            return listener;
        }

        private static void serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }
                string serial = context.Request.QueryString["serial_number"];
                XElement answer = new XElement("check",
                    new XElement("response", "refused"),
                    new XElement("description", "serial " + serial + " is not valid"));
                byte[] body = Encoding.UTF8.GetBytes(answer.ToString());
                context.Response.ContentType = "text/xml";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public static void Main(string[] args)
        {
            Start(args[0]);
            Console.WriteLine("serial service stand-in on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
