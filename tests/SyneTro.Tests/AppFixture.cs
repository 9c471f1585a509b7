using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace SyneTro.Tests
{
    /// <summary>
    /// Starts the trading server stand-in on free loopback ports and the phone stand-in, whose app process
    /// launches MainActivity with a data folder of its own: the program as its user runs it. One per test
    /// run, for the one trading server.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public AppFixture()
        {
            TcpPort = FreePort();
            HttpPort = FreePort();
            System.Environment.SetEnvironmentVariable("http_proxy", $"http://127.0.0.1:{HttpPort}");
            new Thread(() => TradingServer.Program.Main(new[] { TcpPort.ToString(), HttpPort.ToString() })) { IsBackground = true }.Start();
            for (int i = 0; i < 100 && !Listening(TcpPort); i++)
                Thread.Sleep(100);
            DataFolder = Path.Combine(Path.GetTempPath(), "synetro-phone-" + Guid.NewGuid().ToString("N"));
            Phone = new Phone.PhoneProcess(DataFolder);
            Phone.Start();
        }

        public int TcpPort { get; }

        public int HttpPort { get; }

        public string DataFolder { get; }

        public Phone.PhoneProcess Phone { get; }

        /// <summary>Logs the demo user in to the server entry through the login page, unless the main page is already shown.</summary>
        public void LogIn(string server = "SyneTro Local")
        {
            if (Phone.Screen().Contains("tabs: [Quotes]"))
                return;
            Assert.True(Phone.WaitFor("LoginButton"), Phone.Screen());
            Phone.Execute("tap ServerButton");
            Phone.Execute("tap " + server);
            Phone.Execute("type UsernameEntry demo");
            Phone.Execute("type PasswordEntry demo123");
            Phone.Execute("tap LoginButton");
            Assert.True(Phone.WaitFor("tabs: [Quotes]*"), Phone.Screen());
            if (Phone.WaitFor("[Not now]", 5))
                Phone.Execute("answer Not now");
            Assert.True(Phone.WaitFor("EUR/USD"), Phone.Screen());
        }

        /// <summary>Logged in, on the Quotes tab of the main page, with no page, popup, menu or dialog over it.</summary>
        public void Home()
        {
            for (int i = 0; i < 10; i++)
            {
                var screen = Phone.Screen();
                if (screen.Contains("-- alert") || screen.Contains("-- choose") || screen.Contains("-- prompt"))
                    Phone.Execute("answer Cancel");
                else if (screen.Contains("LoginButton"))
                    LogIn();
                else if (screen.Contains("(menu open)"))
                    Phone.Execute("menu");
                else if (screen.Contains("tabs: [Quotes]*") && !screen.Contains("-- popup"))
                    return;
                else if (screen.Contains("tabs: [Quotes]") && !screen.Contains("-- popup"))
                    Phone.Execute("tap Quotes");
                else
                    Phone.Execute("back");
            }
            Assert.Contains("tabs: [Quotes]*", Phone.Screen());
        }

        /// <summary>Back to the login page, through the flyout's log out item, if a user is logged in.</summary>
        public void LogOutIfNeeded()
        {
            if (Phone.Screen().Contains("LoginButton"))
                return;
            Home();
            Phone.Execute("menu");
            Phone.Execute("tap Logout");
            if (Phone.WaitFor("-- alert", 3))
                Phone.Execute("answer Yes");
            Assert.True(Phone.WaitFor("LoginButton"), Phone.Screen());
        }

        public void Dispose()
        {
            Phone.Stop();
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static bool Listening(int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
