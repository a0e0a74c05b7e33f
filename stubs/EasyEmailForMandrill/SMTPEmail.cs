// Stands in for the EasyEmailForMandrill library: fills the text and HTML templates and sends one message through System.Net.Mail (system.net/mailSettings).
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;
using System.Net.Mime;
using System.Web.Hosting;
using EasyEmailForMandrill.Constants;

namespace EasyEmailForMandrill.Constants
{
    public enum TemplatePathType
    {
        File,
        FilePath,
        Server
    }
}

namespace EasyEmailForMandrill
{
    public class EmailContent
    {
        public EmailContent(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class SMTPEmail
    {
        private readonly string to, from, subject, textPath, htmlPath;
        private readonly List<EmailContent> contents = new List<EmailContent>();

        public SMTPEmail(string to, string from, string subject, string textPath, string htmlPath, TemplatePathType pathType = TemplatePathType.File)
        {
            this.to = to;
            this.from = from;
            this.subject = subject;
            this.textPath = textPath;
            this.htmlPath = htmlPath;
        }

        public void AddContent(List<EmailContent> list)
        {
            contents.AddRange(list);
        }

        public void Send()
        {
            using (var message = new MailMessage(from, to, subject, Fill(textPath)))
            using (var client = new SmtpClient())
            {
                message.AlternateViews.Add(AlternateView.CreateAlternateViewFromString(Fill(htmlPath), null, MediaTypeNames.Text.Html));
                var smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                client.DeliveryMethod = smtp.DeliveryMethod;
                if (smtp.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                {
                    client.PickupDirectoryLocation = MapPath(smtp.SpecifiedPickupDirectory.PickupDirectoryLocation);
                    Directory.CreateDirectory(client.PickupDirectoryLocation);
                }
                client.Send(message);
            }
        }

        private string Fill(string path)
        {
            string text = File.ReadAllText(MapPath(path));
            foreach (var c in contents)
            {
                text = text.Replace(c.Key, c.Value);
            }
            return text;
        }

        private static string MapPath(string path)
        {
            if (Path.IsPathRooted(path))
            {
                return path;
            }
            return HostingEnvironment.IsHosted ? HostingEnvironment.MapPath("~/" + path.TrimStart('~', '/')) : Path.GetFullPath(path);
        }
    }
}
