/*
 * Starts StubServer once per test run on a free loopback port and points APP at it. It also offers
 * the log-in and streaming helpers the test classes share. The static constructor runs on the
 * first use of TestServer, which is why every test class touches Address in its constructor.
 * Parallel runs are switched off for the whole assembly because tests share this server, APP and
 * Request's static events.
 */
extern alias server;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using talbeno.Api;
using talbeno.Common;
using server::talbeno.Server;
using talbeno.Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace talbeno.Tests
{
    /// <summary>The server stand-in on a free loopback port, with the program's addresses pointed at it.</summary>
    public static class TestServer
    {
        public static readonly string Address;
        public static readonly StubServer Server;

        static TestServer()
        {
            // Port 0 lets the system choose a free port. The probe is stopped at once so that
            // StubServer can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port;
            Server = StubServer.Start(Address + "/");
            // APP is redirected only after the server is up, so the first request finds it
            // listening.
            APP.UseServer(Address);
        }

        /// <summary>Phone log-in with the parameters LoginView sends, keeping what LoginView keeps.</summary>
        public static async Task<JObject> Login(string phone)
        {
            // The password and union id are built from the phone plus APP.AppId and
            // APP.CompanyName.
            JObject result = await RequestApi.thirdPartyLogin(new JObject
            {
                { "name", phone }, { "authname", phone }, { "sex", 0 }, { "authtype", "SMS" }, { "telephone", phone },
                { "authpassword", phone + APP.AppId }, { "authunionid", phone + APP.CompanyName }
            });
            // sid and userId are kept in settings, where later requests read them.
            UserInfo.UpdateSettingString("sid", result["sid"].ToString());
            UserInfo.UpdateSettingString("userId", result["userid"].ToString());
            return result;
        }

        /// <summary>Runs a streamed request and joins the chunks raised through the event it uses.</summary>
        public static async Task<(string returned, string text)> Stream(System.Func<Task<string>> call, string key)
        {
            string text = "";
            // The closure appends each chunk to text in the order the event raises it.
            MyDelegate handler = message => text += message;
            Subscribe(key, handler, true);
            string returned = await call();
            // Detaching after the awaited call means chunks raised later are not collected and
            // never reach another test.
            Subscribe(key, handler, false);
            return (returned, text);
        }

        static void Subscribe(string key, MyDelegate handler, bool add)
        {
            // Keys "1012", "1013" and "1038" have their own events. Any other key uses the shared
            // Request.MyEvent.
            switch (key)
            {
                case "1012": if (add) Request.MyEvent1012 += handler; else Request.MyEvent1012 -= handler; break;
                case "1013": if (add) Request.MyEvent1013 += handler; else Request.MyEvent1013 -= handler; break;
                case "1038": if (add) Request.MyEvent1038 += handler; else Request.MyEvent1038 -= handler; break;
                default: if (add) Request.MyEvent += handler; else Request.MyEvent -= handler; break;
            }
        }
    }
}
