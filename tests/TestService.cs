using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using StandIns;
using System.Net;
using System.Net.Sockets;

namespace Bars.Message.Service.Tests
{
    /// <summary>
    /// Starts the service's own Program in-process with settings pointed at servers the test starts.
    /// </summary>
    public static class TestService
    {
        public static int FreePort()
        {
            // Port 0 lets the operating system pick an unused port; the listener is stopped so the
            // caller can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static WebApplicationFactory<Program> Start(params (string Key, string Value)[] settings) =>
            new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
            {
                foreach (var (key, value) in settings)
                {
                    // Keys use colon paths such as SendPolicySettings:TestMode, which override the
                    // configuration that Program binds into SettingsBase.
                    builder.UseSetting(key, value);
                }
            });

        public static WebApplicationFactory<Program> StartWithGateway(out SmsGateway gateway, params (string Key, string Value)[] settings)
        {
            var url = $"http://127.0.0.1:{FreePort()}/";
            gateway = new SmsGateway(url).Start();
            return Start(settings.Concat(new[]
            {
                ("SmsServiceCredentials:SmsSendUrl", url + "sms/send"),
                ("SmsServiceCredentials:FlashCallUrl", url + "flashcall/send"),
            }).ToArray());
        }
    }
}
