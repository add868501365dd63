/*
 * Runs WebRegistration against a WebServiceStandIn on a free loopback port, shared by the whole
 * test class. The service reports 2.0.0 as its latest version. The tests cover a refused
 * registration and the log line it writes, update offers by version, a failed update request and
 * an unreachable service.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Entity;
using log4net;
using log4net.Appender;
using ProductRegistrationWeb;
using WebService;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit builds this once for the class and disposes it after the last test, which stops the
    /// listener.
    /// </summary>
    public class WebServiceFixture : IDisposable
    {
        public readonly string BaseUrl;
        private readonly WebServiceStandIn service;

        public WebServiceFixture()
        {
            int port = WebRegistrationTests.FreePort();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            service = new WebServiceStandIn(port, "2.0.0");
            service.Start();
        }

        public void Dispose()
        {
            service.Stop();
        }
    }

    public class WebRegistrationTests : IClassFixture<WebServiceFixture>
    {
        public WebRegistrationTests(WebServiceFixture fixture)
        {
            // xUnit builds a new test-class instance per test, so this resets the static URLs
            // before each test, including after the test that points RegistrationURL at a dead
            // port.
            CommonEntity.RegistrationURL = fixture.BaseUrl + "register";
            CommonEntity.UpdateInstallationURL = fixture.BaseUrl + "update";
        }

        public static int FreePort()
        {
            // Port 0 lets the OS pick an unused port; it is released on Stop and reused later, so
            // another process could take it in between.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static string LogFile()
        {
            // Single expects exactly one FileAppender, which FileLogService attaches once a
            // WebRegistration has been created; each test creates one before calling this.
            return LogManager.GetRepository(typeof(WebRegistration).Assembly).GetAppenders().OfType<FileAppender>().Single().File;
        }

        private static string ReadLog(long from)
        {
            // FileShare.ReadWrite is needed because the appender keeps the log file open for
            // writing.
            using (FileStream stream = new FileStream(LogFile(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // Starting at the earlier file length returns only the lines this test wrote.
                stream.Position = from;
                return new StreamReader(stream).ReadToEnd();
            }
        }

        [Fact]
        public void RegisterProductIsRefusedAndLogsThePostLength()
        {
            WebRegistration web = new WebRegistration();
            long logStart = new FileInfo(LogFile()).Length;

            OdiaLipiKeyboard.RegisterResponse response = web.RegisterProduct(new RegistrationEntity { UserName = "name", Email = "user+tag@example.com", ToolName = "tool", Version = "1.0" });

            Assert.False(response.Flag);
            Assert.Equal("refused", response.Status);
            // The "+" must survive form encoding on the way to the service, or the address in the
            // refusal would differ.
            Assert.Contains("user+tag@example.com", response.msg);
            Assert.Contains("postData length :", ReadLog(logStart));
        }

        [Fact]
        public void CheckforUpdatesOffersAnUpdateOnlyToAnOlderVersion()
        {
            WebRegistration web = new WebRegistration();

            // 1.5.0 is below 2.0.0, so an update is offered; 2.0.0 equals the latest version, so
            // none is offered.
            UpdateResponse older = web.CheckforUpdates(new RegistrationEntity { ToolName = "tool", Version = "1.5.0" });
            UpdateResponse latest = web.CheckforUpdates(new RegistrationEntity { ToolName = "tool", Version = "2.0.0" });

            Assert.True(older.update_status);
            Assert.Contains("2.0.0", older.setup_zip);
            Assert.False(latest.update_status);
        }

        [Fact]
        public void CheckforUpdatesGivesNullAndKeepsTheExceptionOnAFailedRequest()
        {
            WebRegistration web = new WebRegistration();

            Assert.Null(web.CheckforUpdates(new RegistrationEntity { ToolName = "tool" }));
            Assert.Equal(HttpStatusCode.BadRequest, ((HttpWebResponse)web.exception.Response).StatusCode);
        }

        [Fact]
        public void RegisterProductThrowsWhenTheServiceCannotBeReached()
        {
            // Nothing listens on the probed port, so the connection is refused; unlike
            // CheckforUpdates, RegisterProduct lets the WebException through.
            CommonEntity.RegistrationURL = "http://127.0.0.1:" + FreePort() + "/register";

            Assert.Throws<WebException>(() => new WebRegistration().RegisterProduct(new RegistrationEntity()));
        }
    }
}
