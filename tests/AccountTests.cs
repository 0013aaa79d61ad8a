using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using talbeno.Api;
using talbeno.Common;
using talbeno.Utils;
using Xunit;

namespace talbeno.Tests
{
    public class AccountTests
    {
        public AccountTests()
        {
            // Reads TestServer.Address only for the effect of the read; the value is discarded.
            _ = TestServer.Address;
        }

        [Fact]
        public async Task PhoneLogin()
        {
            JObject code = await RequestApi.sendAuthCode(new JObject { { "telephone", "13800000001" }, { "signname", "示例科技" } });
            Assert.Matches("^[0-9]{4}$", code["authcode"].ToString());

            JObject first = await TestServer.Login("13800000001");
            Assert.Equal("0", first["status"].ToString());
            Assert.NotEmpty(first["sid"].ToString());
            // The second log-in finds the existing user by union id and its matching password, so
            // the id is unchanged and isFirstLogin is "0".
            JObject again = await TestServer.Login("13800000001");
            Assert.Equal(first["userid"], again["userid"]);
            Assert.Equal("0", again["isFirstLogin"].ToString());

            // LoginView keeps the id as "userId"; the settings it reads back name it "userid".
            Assert.Equal(again["userid"].ToString(), UserInfo.GetSettingString("userid"));
            JObject info = await RequestApi.getPaymentInfo(null);
            Assert.Equal(again["userid"], info["userid"]);
            Assert.Equal("0", info["vipStatus"].ToString());
            Assert.Equal("0", info["coins"].ToString());
        }

        [Fact]
        public async Task RefusedLoginCarriesReason()
        {
            await TestServer.Login("13800000002");
            // Same union id as the user just created but the password "other"; the server answers
            // status 1 with a reason whenever the stored password differs.
            JObject wrong = await RequestApi.thirdPartyLogin(new JObject { { "authtype", "SMS" }, { "authpassword", "other" }, { "authunionid", "13800000002" + APP.CompanyName } });
            Assert.Equal("1", wrong["status"].ToString());
            Assert.NotEmpty(wrong["descinfo"].ToString());
            // An empty union id or password fails the server's completeness check before any user
            // lookup.
            JObject empty = await RequestApi.thirdPartyLogin(new JObject { { "authtype", "weixin" }, { "authpassword", "" }, { "authunionid", "" } });
            Assert.NotEmpty(empty["descinfo"].ToString());
        }

        [Fact]
        public async Task QrAndAppScanLoginWaitForConfirmation()
        {
            JObject qr = await RequestApi.WxLoginQrcode(new JObject { { "wxappid", APP.AppId } });
            var query = new JObject { { "ticket", qr["ticket"] }, { "senceid", qr["senceid"] }, { "wxappid", APP.AppId } };
            // Until confirmed, the scene maps to null on the server, which GetWxLoginInfo turns
            // into an empty openid.
            Assert.Equal("", (await RequestApi.GetWxLoginInfo(query))["openid"].ToString());
            // Confirming without a userid stores a fresh numeric id as the scene's value, which
            // comes back as both openid and unionid.
            await new HttpClient().GetStringAsync(TestServer.Address + "/confirm?scene=" + qr["senceid"]);
            JObject wx = await RequestApi.GetWxLoginInfo(query);
            Assert.NotEmpty(wx["openid"].ToString());
            // That openid is used as password and union id, so this log-in registers a new user.
            JObject login = await RequestApi.thirdPartyLogin(new JObject { { "authtype", "weixin" }, { "authname", "微信用户" }, { "authpassword", wx["openid"] }, { "authunionid", wx["unionid"] } });
            Assert.Equal("0", login["status"].ToString());

            JObject scene = await RequestApi.ScanLogin(new JObject { { "type", "sceneCreate" } });
            var search = new JObject { { "type", "searchUserInfo" }, { "scene_id", scene["data"]["scene_id"] } };
            // The new scene is still unconfirmed, so the search answers status 1.
            Assert.Equal("1", (await RequestApi.ScanLogin(search))["status"].ToString());
            // Passing userid maps the scene to that existing user, so the next search returns the
            // same id.
            await new HttpClient().GetStringAsync(TestServer.Address + "/confirm?scene=" + scene["data"]["scene_id"] + "&userid=" + login["userid"]);
            JObject scanned = await RequestApi.ScanLogin(search);
            Assert.Equal("0", scanned["status"].ToString());
            Assert.Equal(login["userid"], scanned["data"]["userid"]);
        }

        [Fact]
        public async Task VipPurchaseStaysUnpaid()
        {
            await TestServer.Login("13800000003");
            var plan = new ViewModels.VipViewModel().VipInfoModels[1];
            JObject parameters = new JObject
            {
                { "fee", (Tools.GetInt(plan.promotionPrice) - 0).ToString() }, { "originPrice", plan.price }, { "neednotifyadd", 1 },
                { "type", plan.productType }, { "productName", plan.productId }
            };
            JObject wx = await RequestApi.getWXPayBarcode(parameters);
            Assert.Equal("0", wx["status"].ToString());
            Assert.StartsWith("weixin://", wx["code_url"].ToString());
            parameters.Add("descinfo", "支付宝支付");
            parameters.Add("subject", "支付宝支付");
            JObject ali = await RequestApi.aliPayQRcode(parameters);
            Assert.Equal("10000", ali["code"].ToString());
            Assert.NotEmpty(ali["qr_code"].ToString());

            Assert.Equal("0", (await RequestApi.getPaymentInfo(null))["vipStatus"].ToString());
            JArray bills = (JArray)(await RequestApi.getBills(null))["bills"];
            // Each payment call appends one unpaid bill, and this number is used by no other test,
            // so exactly two exist.
            Assert.Equal(2, bills.Count);
            Assert.All(bills, b => Assert.Equal(plan.promotionPrice, b["fee"].ToString()));
        }

        [Fact]
        public async Task ReportAndLogout()
        {
            JObject login = await TestServer.Login("13800000004");
            JObject param = new JObject { { "advice", "内容违规" }, { "contact", "13800000004" }, { "title", "意见反馈" }, { "type", "举报" }, { "url", "" } };
            Assert.NotNull(await RequestApi.SendAdvice(param));
            // The server appends the advice parameters plus the sender's userid, newest last.
            Assert.Equal("内容违规", TestServer.Server.Advice.Last()["advice"].ToString());
            Assert.Equal(login["userid"], TestServer.Server.Advice.Last()["userid"]);
            Assert.Equal("0", (await RequestApi.UserLogout(null))["status"].ToString());
        }

        [Fact]
        public async Task AdsReportFirstLoginAndPurchase()
        {
            UserInfo.UpdateSettingString("vipendtime", "2030-01-01");
            Advertisement.AdVipPay("2030-01-01");
            Advertisement.AdFirstLogin("0");
            Advertisement.AdVipPay("");
            Advertisement.AdFirstLogin("1");
            // Polls up to 100 times at 50 ms (5 s) for at least two reports, then waits another
            // 100 ms so that any extra report would arrive before the exact counts are checked.
            for (int i = 0; i < 100 && TestServer.Server.Ads.Count < 2; i++)
            {
                await Task.Delay(50);
            }
            await Task.Delay(100);
            var types = TestServer.Server.Ads.Select(a => a["param"]["type"].ToString()).ToList();
            // Of the four calls, the assertions require exactly one vipPay and one firstLogin
            // report to reach the server.
            Assert.Single(types, "vipPay");
            Assert.Single(types, "firstLogin");
        }
    }
}
