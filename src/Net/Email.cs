/*
 * Sends exception reports by SMTP email. The static constructor reads the server host and password
 * from appSettings once, with a fallback host, while the sender and recipient addresses are fixed.
 * SendExceptionMail builds a plain-text report and hands it to SendMail, which builds a UTF-8
 * message and sends it authenticated as the sender. Any failure in either step is swallowed.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Reflection;
using System.Text;

namespace Common.Net
{
  public class Email
  {
    // ReSharper disable InconsistentNaming
    private static readonly string EmailServer; // "Server" namespace (dns) or IP address
    private static readonly string EmailRecipient; // Address that receives the reports
    private static readonly string EmailUsername; // Sender address (also used as login name)
    private static readonly string EmailPassword; // Password, from appSettings
    // ReSharper restore InconsistentNaming

    static Email()
    {
      EmailServer = ConfigurationManager.AppSettings["EmailServer"] ?? "smtp.mail.example";
      EmailRecipient = "errors@mail.example";
      EmailUsername = "reporter@mail.example";
      // There is no fallback here, so a missing EmailPassword setting leaves the password null.
      EmailPassword = ConfigurationManager.AppSettings["EmailPassword"];
    }

    public static void SendExceptionMail(string userEmail, Exception ex)
    {
      // A null ex, a configuration error or an SMTP failure all end in the empty catch, so
      // reporting never throws to the caller.
      try
      {
        var sb = new StringBuilder();

        sb.Append("Com.Fabrikam.UmbracoUtilities " + Assembly.GetExecutingAssembly().GetName().Version + "\n");
        sb.Append("An error occurred in the application.\n");

        sb.Append("OS: ");
        sb.Append(Consts.GetOSVersion() + "\n");

        sb.Append("Exception: ");
        sb.Append(ex.ToString() + "\n");
        sb.Append("Message: ");
        sb.Append(ex.Message);
        sb.Append("\nStack Trace: ");
        sb.Append(ex.StackTrace);
        sb.Append("\n");
        // Local time of the report, formatted by the current culture.
        sb.Append(DateTime.Now);

        // Passing null as the attachment path sends the report without any file.
        SendMail(EmailRecipient, "CMS error from " + userEmail, sb.ToString(), null);
      }
      catch (Exception)
      {
        // Do Nothing.
      }
    }

    /// <summary>
    /// A null recipient throws on Trim.
    /// </summary>
    private static void SendMail(string recipient, string subject, string body, string attachmentPath)
    {
      // Disposing the message at the end of this block also disposes any attachment added to it.
      using (var mailMsg = new MailMessage())
      {
        // Sender Information
        mailMsg.From = new MailAddress(EmailUsername.Trim());

        // To Information
        mailMsg.To.Add(recipient.Trim());

        // Email Subject
        mailMsg.Subject = subject;
        mailMsg.SubjectEncoding = Encoding.UTF8;

        // Email Body
        mailMsg.Body = body;
        mailMsg.IsBodyHtml = false;
        mailMsg.BodyEncoding = Encoding.UTF8;

        // When a path is given, the file is attached under its bare file name, Base64-encoded.
        if (attachmentPath != null)
        {
          var attachment = new Attachment(attachmentPath);
          attachment.Name = Path.GetFileName(attachmentPath);
          attachment.NameEncoding = Encoding.UTF8;
          attachment.TransferEncoding = TransferEncoding.Base64;
          attachment.ContentDisposition.Inline = true;
          attachment.ContentDisposition.DispositionType = "attachment";
          mailMsg.Attachments.Add(attachment);
        }

        using (var smtpClient = new SmtpClient())
        {
          smtpClient.Host = EmailServer;
          smtpClient.Credentials = new NetworkCredential(EmailUsername, EmailPassword);

          // Send It!
          smtpClient.Send(mailMsg);
        }
      }
    }
  }
}
