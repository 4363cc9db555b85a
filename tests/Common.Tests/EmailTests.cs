/*
 * Sends one exception report to a local netDumbster SMTP server through Email.SendExceptionMail,
 * then checks the sender, the single recipient, a subject built from the user's address, and that
 * the body carries the exception's message.
 */
using System;
using Common.Net;
using netDumbster.smtp;
using Xunit;

namespace Common.Tests
{
    public class EmailTests
    {
        [Fact]
        public void ExceptionMailReachesTheConfiguredServer()
        {
            // App.config points EmailServer at localhost and the mailSettings port at 2525.
            using (var server = SimpleSmtpServer.Start(2525))
            {
                Email.SendExceptionMail("user@mail.example", new InvalidOperationException("Shape file broken"));

                // Exactly one mail must arrive, so one call sends a single message.
                Assert.Equal(1, server.ReceivedEmailCount);
                var mail = server.ReceivedEmail[0];
                Assert.Equal("reporter@mail.example", mail.FromAddress.Address);
                Assert.Equal("errors@mail.example", Assert.Single(mail.ToAddresses).Address);
                // The subject is a fixed prefix followed by the user address that was passed in.
                Assert.Equal("CMS error from user@mail.example", mail.Subject);
                Assert.Contains("Message: Shape file broken", mail.MessageParts[0].BodyData);
            }
        }
    }
}
