// Stand-in for the program's back-end service, which can't be had here. It speaks the client's
// protocols as src/Api/Request.cs does and computes each answer from the request. Its sign-in,
// billing and ad parts are not rebuilt: payments are never completed (every user stays unpaid),
// QR and app-scan log-ins wait for this server's own /confirm call, and ad reports are only kept.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using talbeno.Utils;

namespace talbeno.Server
{
    public class StubServer
    {
        class User
        {
            public string userid, sid, telephone, unionid, password, token = "";
            public int originalnum, seniornum, paintUsed;
            public List<JObject> bills = new List<JObject>();
        }

        const int PaintsPerDay = 10;
        static readonly string[] StreamCommands = { "bdStream", "bdStreamNew", "pseudoBd", "pseudoMaxBd", "magicChatStream" };
        static readonly (string from, string to)[] Synonyms =
        {
            ("我们", "咱们"), ("但是", "不过"), ("因为", "由于"), ("所以", "因此"), ("非常", "十分"),
            ("可以", "能够"), ("重要", "关键"), ("使用", "运用"), ("发现", "察觉"), ("开始", "着手")
        };

        readonly HttpListener listener = new HttpListener();
        readonly object sync = new object();
        readonly Dictionary<string, User> users = new Dictionary<string, User>();
        readonly Dictionary<string, string> scenes = new Dictionary<string, string>();
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        readonly Dictionary<string, string> descs = new Dictionary<string, string>();
        readonly Dictionary<string, string> tasks = new Dictionary<string, string>();
        int lastId = 10000;

        /// <summary>Reports the ad service received, and advice sent, newest last.</summary>
        public readonly List<JObject> Ads = new List<JObject>();
        public readonly List<JObject> Advice = new List<JObject>();

        public static StubServer Start(string prefix)
        {
            var server = new StubServer();
            server.listener.Prefixes.Add(prefix);
            server.listener.Start();
            Task.Run(server.Loop);
            return server;
        }

        public void Stop() => listener.Close();

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            string path = request.Url.AbsolutePath;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            string host = "http://" + request.Url.Authority;
            try
            {
                if (path.StartsWith("/files/"))
                {
                    byte[] file;
                    lock (sync) files.TryGetValue(path.Substring(7), out file);
                    if (file == null) response.StatusCode = 404;
                    else response.OutputStream.Write(file);
                }
                else if (path == "/confirm")
                {
                    Write(response, Confirm(request.QueryString["scene"], request.QueryString["userid"]).ToString());
                }
                else if (path.StartsWith("/ad/"))
                {
                    lock (sync) Ads.Add(JObject.Parse(body));
                    Write(response, "{\"status\":\"0\"}");
                }
                else
                {
                    string c = request.RawUrl.Split("c=")[1].Split('&')[0];
                    if (path.StartsWith("/data/"))
                    {
                        string d = request.QueryString["d"];
                        string key = c + d[3] + d[7] + d[11] + d[15];
                        string json = DesUtil.Decrypt(body, key);
                        Write(response, json == "error" ? "error" : DesUtil.Encrypt(Account(JObject.Parse(json), host).ToString(), key));
                    }
                    else
                    {
                        string key = "sqx" + c + "w";
                        JObject o = JObject.Parse(DesUtil.Decrypt(body, key));
                        if (o["token"] == null)
                        {
                            Write(response, new JObject { { "data", DesUtil.Encrypt(Parse((string)o["param"]["link"], host).ToString(), key) } }.ToString());
                        }
                        else if (StreamCommands.Contains((string)o["cmd"]))
                        {
                            Stream(response, o);
                        }
                        else
                        {
                            Write(response, Service(o, host).ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                response.StatusCode = 500;
                Write(response, "error: " + ex.Message);
            }
            response.Close();
        }

        static void Write(HttpListenerResponse response, string text)
        {
            response.OutputStream.Write(Encoding.UTF8.GetBytes(text));
        }

        string NewId() => (++lastId).ToString();

        /// <summary>Confirms a QR (WeChat ticket) or app-scan scene, as the phone would.</summary>
        JObject Confirm(string scene, string userid)
        {
            lock (sync)
            {
                if (scene == null || !scenes.ContainsKey(scene))
                {
                    return new JObject { { "status", "1" }, { "descinfo", "二维码不存在" } };
                }
                scenes[scene] = userid ?? NewId();
                return new JObject { { "status", "0" } };
            }
        }

        /// <summary>The account service (request): log-in, user info, billing, advice. The SMS code and
        /// the address that confirms each new QR or app-scan scene are printed to the console.</summary>
        JObject Account(JObject o, string host)
        {
            JObject p = (JObject)o["param"];
            string cmd = (string)o["cmd"];
            lock (sync)
            {
                users.TryGetValue((string)o["userid"] ?? "", out User user);
                switch (cmd)
                {
                    case "SendAuthCode":
                        string authcode = Random.Shared.Next(1000, 10000).ToString();
                        Console.WriteLine("SMS code for " + p["telephone"] + ": " + authcode);
                        return new JObject { { "status", "0" }, { "authcode", authcode } };
                    case "ThirdPartyLogin":
                        return Login(p);
                    case "WxLoginQrcodeV2":
                        string ticket = Guid.NewGuid().ToString("N");
                        scenes[ticket] = null;
                        Console.WriteLine("WeChat QR log-in, confirm at " + host + "/confirm?scene=" + ticket);
                        return new JObject { { "status", "0" }, { "ticket", ticket }, { "senceid", ticket } };
                    case "GetWxLoginInfo":
                        scenes.TryGetValue((string)p["senceid"] ?? "", out string openid);
                        return new JObject { { "status", "0" }, { "openid", openid ?? "" }, { "unionid", openid ?? "" } };
                    case "ScanLogin":
                        if ((string)p["type"] == "sceneCreate")
                        {
                            string scene = Guid.NewGuid().ToString("N");
                            scenes[scene] = null;
                            Console.WriteLine("App-scan log-in, confirm at " + host + "/confirm?scene=" + scene);
                            return new JObject { { "status", "0" }, { "data", new JObject { { "scene_id", scene } } } };
                        }
                        scenes.TryGetValue((string)p["scene_id"] ?? "", out string scanned);
                        if (scanned == null)
                        {
                            return new JObject { { "status", "1" }, { "data", new JObject() } };
                        }
                        if (!users.ContainsKey(scanned))
                        {
                            users[scanned] = new User { userid = scanned, sid = Guid.NewGuid().ToString("N") };
                        }
                        return new JObject { { "status", "0" }, { "data", new JObject { { "userid", scanned } } } };
                }
                if (user == null)
                {
                    return new JObject { { "status", "1" }, { "descinfo", "请先登录" } };
                }
                switch (cmd)
                {
                    case "GetPaymentInfo":
                        return new JObject
                        {
                            { "status", "0" }, { "userid", user.userid }, { "vipendtime", "" }, { "vipStatus", "0" }, { "coins", "0" },
                            { "originallimit", "0" }, { "seniorlimit", "0" }, { "ailimit", "0" },
                            { "ainum", "0" }, { "seniornum", user.seniornum.ToString() }, { "originalnum", user.originalnum.ToString() }
                        };
                    case "AiLimit":
                        if ((string)p["type"] == "2") user.seniornum++;
                        else user.originalnum++;
                        return new JObject { { "status", "0" } };
                    case "MixAuthToken":
                        user.token = Guid.NewGuid().ToString("N");
                        return new JObject { { "status", "0" }, { "access_token", user.token } };
                    case "WXPayWin":
                    case "AliPayQRcode":
                        string orderid = NewId();
                        user.bills.Add(new JObject
                        {
                            { "orderid", orderid }, { "productName", p["productName"] }, { "fee", p["fee"] },
                            { "state", "未支付" }, { "time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }
                        });
                        return cmd == "WXPayWin"
                            ? new JObject { { "status", "0" }, { "code_url", "weixin://wxpay/bizpayurl?pr=" + orderid } }
                            : new JObject { { "code", "10000" }, { "qr_code", "https://qr.alipay.example/" + orderid } };
                    case "GetBills":
                        return new JObject { { "status", "0" }, { "bills", new JArray(user.bills) } };
                    case "SendAdvice":
                        Advice.Add(new JObject(p) { { "userid", user.userid } });
                        return new JObject { { "status", "0" } };
                    case "UserLogout":
                        user.sid = "";
                        return new JObject { { "status", "0" } };
                }
                return new JObject { { "status", "1" }, { "descinfo", "未知命令" } };
            }
        }

        /// <summary>SMS or WeChat log-in: the same union id is the same user; a new one registers.</summary>
        JObject Login(JObject p)
        {
            string unionid = (string)p["authunionid"] ?? "";
            string password = (string)p["authpassword"] ?? "";
            if (unionid == "" || password == "")
            {
                return new JObject { { "status", "1" }, { "descinfo", "登录信息不完整" } };
            }
            User user = users.Values.FirstOrDefault(u => u.unionid == unionid);
            bool first = user == null;
            if (first)
            {
                user = new User { userid = NewId(), unionid = unionid, password = password, telephone = (string)p["telephone"] ?? "" };
                users[user.userid] = user;
            }
            else if (user.password != password)
            {
                return new JObject { { "status", "1" }, { "descinfo", "账号或密码错误" } };
            }
            user.sid = Guid.NewGuid().ToString("N");
            return new JObject
            {
                { "status", "0" }, { "userid", user.userid }, { "sid", user.sid },
                { "telephone", user.telephone }, { "isFirstLogin", first ? "1" : "0" }
            };
        }

        static JObject Reply(string code, string message, JToken data) => new JObject { { "code", code }, { "message", message }, { "data", data } };

        /// <summary>The chat, paint and tuiwen services (requestSWyc): plain JSON replies.</summary>
        JObject Service(JObject o, string host)
        {
            JObject p = (JObject)o["param"];
            lock (sync)
            {
                User user = users.Values.FirstOrDefault(u => u.token != "" && u.token == (string)o["token"]);
                switch ((string)o["cmd"])
                {
                    case "getDictInfo":
                        return Reply("200", "SUCCESS", new JObject { { "results", new JArray(Keywords(string.Join(",", p["text"]), (int?)p["num"] ?? 20)) } });
                    case "getFreeTimes":
                    case "aiImage":
                    case "imgToImg":
                        if (user == null) return Reply("401", "请先登录", new JObject());
                        if ((string)o["cmd"] == "getFreeTimes") return Reply("200", "SUCCESS", new JObject { { "results", (PaintsPerDay - user.paintUsed).ToString() } });
                        if (user.paintUsed >= PaintsPerDay) return Reply("500", "当天使用次数已经用完", new JObject());
                        string source = (string)o["cmd"] == "aiImage" ? (string)p["prompt"] : (string)p["inputUrl"];
                        if (string.IsNullOrWhiteSpace(source)) return Reply("400", "请输入创作内容", new JObject());
                        user.paintUsed++;
                        string name = NewId() + ".png";
                        files[name] = Png(source + p["styles"], (string)p["resolution"] ?? "768:768");
                        return Reply("200", "SUCCESS", new JObject { { "results", host + "/files/" + name } });
                    case "removeWatermark":
                        JObject video = Parse((string)p["link"], host);
                        return video.ContainsKey("playAddr") ? Reply("200", "SUCCESS", DesUtil.Encrypt(video.ToString(), "DES_KEY1")) : Reply("400", "链接无效", "");
                    case "videoTrans":
                        string taskId = NewId();
                        string path = (string)p["videoPath"] ?? "";
                        tasks[taskId] = descs.TryGetValue(path, out string desc) ? desc : Path.GetFileNameWithoutExtension(path);
                        return Reply("200", "SUCCESS", DesUtil.Encrypt(new JObject { { "taskId", taskId } }.ToString(), "DES_KEY2"));
                    case "getTransResult":
                        if (!tasks.TryGetValue((string)p["taskId"] ?? "", out string text)) return Reply("404", "任务不存在", "");
                        return Reply("200", "SUCCESS", DesUtil.Encrypt(new JObject { { "status", "2" }, { "result", "[0:0.000,0:5.000]  " + text } }.ToString(), "DES_KEY3"));
                }
                return Reply("404", "未知命令", "");
            }
        }

        /// <summary>A shared video link: the text around the address is its description; the video itself is served here.</summary>
        JObject Parse(string link, string host)
        {
            Match url = Regex.Match(link ?? "", @"https?://\S+");
            if (!url.Success)
            {
                return new JObject();
            }
            string desc = (link.Substring(0, url.Index) + link.Substring(url.Index + url.Length)).Trim();
            if (desc == "") desc = url.Value.TrimEnd('/').Split('/').Last();
            string playAddr;
            lock (sync)
            {
                string name = NewId() + ".mp4";
                files[name] = Encoding.UTF8.GetBytes(url.Value);
                playAddr = host + "/files/" + name;
                descs[playAddr] = desc;
            }
            return new JObject { { "playAddr", playAddr }, { "desc", desc } };
        }

        /// <summary>Keywords: the most frequent words (Latin) and two-character terms (Chinese) of the text.</summary>
        static IEnumerable<string> Keywords(string text, int num)
        {
            var terms = new List<string>();
            foreach (Match m in Regex.Matches(text, @"[A-Za-z0-9]+|\p{IsCJKUnifiedIdeographs}+"))
            {
                if (m.Value[0] < 128) terms.Add(m.Value.ToLowerInvariant());
                else for (int i = 0; i + 1 < m.Value.Length; i++) terms.Add(m.Value.Substring(i, 2));
            }
            return terms.GroupBy(t => t).OrderByDescending(g => g.Count()).Take(num).Select(g => g.Key);
        }

        /// <summary>The streamed services (requestSWycLiu): "data:" lines ending with an empty data.</summary>
        void Stream(HttpListenerResponse response, JObject o)
        {
            JObject p = (JObject)o["param"];
            string text;
            switch ((string)o["cmd"])
            {
                case "magicChatStream":
                    text = "【" + p["promptId"] + "】" + string.Join("\n", p["conditions"] ?? new JArray());
                    break;
                case "bdStreamNew":
                    text = p["prompt"] + "\n" + p["content"];
                    break;
                case "bdStream":
                    text = "关于“" + p["content"] + "”：" + p["content"];
                    break;
                default:
                    text = (string)p["content"] ?? "";
                    foreach (var (from, to) in Synonyms) text = text.Replace(from, to);
                    break;
            }
            response.SendChunked = true;
            var chunks = Enumerable.Range(0, (text.Length + 7) / 8).Select(i => text.Substring(i * 8, Math.Min(8, text.Length - i * 8)));
            foreach (string chunk in chunks.Append(""))
            {
                Write(response, "data:" + JsonConvert.SerializeObject(Reply("200", "SUCCESS", chunk), Formatting.None) + "\n\n");
                response.OutputStream.Flush();
            }
        }

        /// <summary>A PNG of the requested size ("w:h"), one colour taken from the source.</summary>
        static byte[] Png(string source, string resolution)
        {
            int[] size = resolution.Split(':').Select(int.Parse).ToArray();
            byte[] rgb = BitConverter.GetBytes(source.GetHashCode());
            var raw = new MemoryStream();
            for (int y = 0; y < size[1]; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < size[0]; x++) raw.Write(rgb, 0, 3);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new byte[13];
            Big(header, 0, size[0]);
            Big(header, 4, size[1]);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Fastest)) raw.WriteTo(z);
            Chunk(png, "IDAT", compressed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Big(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[4];
            Big(head, 0, data.Length);
            s.Write(head);
            byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(td);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in td)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            Big(head, 0, (int)~crc);
            s.Write(head);
        }
    }
}
