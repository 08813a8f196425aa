// Stand-in for SYSPRO's client object sysproreportingservices (SYSPRO's own COM component, not to be had here).
// It opens and closes a session and translates text from a file; it never answers a business-object query:
// with no open session it answers that the SYSPRO instance is no longer valid, otherwise it refuses the
// licence that the request carries, always. Its answers take SYSPRO's error form (an ErrorDescription element).
// Translations: the file named by the environment variable SYSPRO_TRANSLATION_FILE, one "text=translation" a line;
// the text is looked up, and unlisted text answered, without its trailing blanks.
using System;
using System.IO;
using System.Security;
using System.Xml;

namespace sysproreportingservices
{
    public enum ClientServer
    {
        Not_Client_Server,
        Client_Server
    }

    public class sysproreportingservices
    {
        private string session;

        public ClientServer ClientServer { get; set; }

        public string InitializeSession(string XmlIn)
        {
            new XmlDocument().LoadXml(XmlIn);
            session = Guid.NewGuid().ToString("N");
            return session;
        }

        public void CloseSession(string SessionId)
        {
            if (SessionId == session)
            {
                session = null;
            }
        }

        public string Translate(string Text)
        {
            Text = Text.TrimEnd(' ');
            var file = Environment.GetEnvironmentVariable("SYSPRO_TRANSLATION_FILE");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return Text;
            }
            foreach (var line in File.ReadAllLines(file))
            {
                var equals = line.IndexOf('=');
                if (equals > 0 && line.Substring(0, equals) == Text)
                {
                    return line.Substring(equals + 1);
                }
            }
            return Text;
        }

        public string CallSYSPRO(string UserId, string XmlIn)
        {
            if (session == null)
            {
                return Error("SYSPRO instance no longer valid");
            }
            var request = new XmlDocument();
            request.LoadXml(XmlIn);
            var product = request.SelectSingleNode("//Logon/Product");
            return Error("Licence refused: the token given for '" + (product == null ? "" : product.InnerText) + "' is not a valid licence");
        }

        private static string Error(string Description)
        {
            return "<ErrorMessage><ErrorDescription>" + SecurityElement.Escape(Description) + "</ErrorDescription></ErrorMessage>";
        }
    }
}
