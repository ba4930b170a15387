// Stand-in for the remote deposit SOAP web service (the real one can't be had here): a SOAP 1.1
// document/literal endpoint on an HttpListener that hands each call to RemoteDepositService.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace RemoteDepositStandIn
{
    public static class SoapEndpoint
    {
        private const string ServiceNamespace = "http://tempuri.org/";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>
        /// Usage: RemoteDepositService.exe [url] [settings file]; serves until the process ends.
        /// </summary>
        public static void Main(string[] args)
        {
            var url = args.Length > 0 ? args[0] : "http://127.0.0.1:37180/";
            var settingsFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RemoteDepositSettings.xml");
            var service = new RemoteDepositService(RemoteDepositSettings.Load(settingsFile));

            var listener = new HttpListener();
            listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
            listener.Start();
            Console.WriteLine("Remote deposit stand-in listening on " + url);
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Answer(context, service);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    Reply(context.Response, 500, Fault(ex.Message));
                }
            }
        }

        private static void Answer(HttpListenerContext context, RemoteDepositService service)
        {
            var call = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
            var method = typeof(RemoteDepositService).GetMethod(call.Name.LocalName, BindingFlags.Public | BindingFlags.Instance);
            if (method == null || call.Name.NamespaceName != ServiceNamespace)
            {
                Reply(context.Response, 500, Fault("Unknown method " + call.Name));
                return;
            }

            var parameters = method.GetParameters();
            var values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                var element = call.Element(XName.Get(parameters[i].Name, ServiceNamespace));
                if (!parameters[i].IsOut && element != null)
                {
                    values[i] = Serializer(parameters[i].ParameterType, parameters[i].Name).Deserialize(element.CreateReader());
                }
            }

            var result = method.Invoke(service, values);

            var response = new XElement(XName.Get(method.Name + "Response", ServiceNamespace),
                ToElement(method.ReturnType, method.Name + "Result", result));
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i].IsOut)
                {
                    response.Add(ToElement(parameters[i].ParameterType.GetElementType(), parameters[i].Name, values[i]));
                }
            }
            Reply(context.Response, 200, response);
        }

        private static XmlSerializer Serializer(Type type, string name)
        {
            return new XmlSerializer(type, new XmlRootAttribute(name) { Namespace = ServiceNamespace });
        }

        private static XElement ToElement(Type type, string name, object value)
        {
            var document = new XDocument();
            using (var writer = document.CreateWriter())
            {
                Serializer(type, name).Serialize(writer, value);
            }
            return document.Root;
        }

        private static XElement Fault(string message)
        {
            return new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", message));
        }

        private static void Reply(HttpListenerResponse response, int status, XElement body)
        {
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body));
            var bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            response.StatusCode = status;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
