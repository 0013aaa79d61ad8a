/*
 * Runs the AI request methods of RequestApi against the local test server and checks what comes
 * back. Each streaming test goes through TestServer.Stream, which attaches a handler to the event
 * matching its key, joins the chunks and returns them with the method's own return value. The
 * other tests check that a chat history survives the setting store, that two paintings use up two
 * free uses, and that keywords come back for a text. The tests run one after another because they
 * share APP settings and Request's static events.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using talbeno.Api;
using talbeno.Common;
using talbeno.Utils;
using talbeno.ViewModels;
using Xunit;

namespace talbeno.Tests
{
    public class AiTests
    {
        public AiTests()
        {
            // Reading the field runs TestServer's static constructor, so the server is listening
            // and APP points at it before any request is sent.
            _ = TestServer.Address;
        }

        [Fact]
        public async Task CreationStreamsTextBuiltFromConditions()
        {
            var obj = new JObject { { "conditions", new JArray("有说服力", "春天的公园") }, { "promptId", "56" } };
            // Key "1038" makes Subscribe attach to Request.MyEvent1038. The method itself is
            // expected to return null, so the text arrives only through the event.
            var (returned, text) = await TestServer.Stream(() => RequestApi.MagicChatStream(obj), "1038");
            Assert.Null(returned);
            Assert.Contains("春天的公园", text);
            // In these tests every stream ends with "|"; the history test strips it before storing
            // the reply.
            Assert.EndsWith("|", text);
        }

        [Fact]
        public async Task QuizStreamsAndHistorySurvivesTheSetting()
        {
            var (_, text) = await TestServer.Stream(() => RequestApi.BdStream(new JObject { { "content", "写一首诗" } }), "1012");
            Assert.Contains("写一首诗", text);
            Assert.EndsWith("|", text);

            // Entry 0 is the question with type "1", and entry 1 is the reply with type "0". The
            // reply's empty content is filled from the stream next.
            var messages = new ObservableCollection<ChatMessage> { new ChatMessage("/Assets/Images/1_icon3.png", "Transparent", "写一首诗", "1"), new ChatMessage("/Assets/Images/1_icon2.png", "#F5F5F5", "", "0") };
            messages[1].Content = text.Replace("|", "");
            UserInfo.UpdateSettingString("aiDialoageRecord", JsonConvert.SerializeObject(messages));
            var loaded = JsonConvert.DeserializeObject<ObservableCollection<ChatMessage>>(UserInfo.GetSettingString("aiDialoageRecord"));
            Assert.Equal(messages[1].Content, loaded[1].Content);
            // After JSON restores the record, the Content property and the content member must
            // hold the same text.
            Assert.Equal(loaded[1].Content, loaded[1].content);
            Assert.Equal("1", loaded[0].type);
        }

        [Fact]
        public async Task AssistantStreamsThroughItsOwnEvent()
        {
            var param = new JObject { { "prompt", "你是一名英语老师" }, { "content", "hello" } };
            // BdStreamNew raises MyEvent1013 rather than the shared MyEvent, which is why this key
            // is used.
            var (_, text) = await TestServer.Stream(() => RequestApi.BdStreamNew(param), "1013");
            Assert.Contains("英语老师", text);
            Assert.EndsWith("|", text);
        }

        [Fact]
        public async Task RewriteStreamsAndStopsOnBreak()
        {
            var param = new JObject { { "content", "我们非常重要" }, { "intensity", "5" }, { "changeType", 1 } };
            // Keys "1020" and "1019" fall to the default case in Subscribe, so both rewrite calls
            // are collected from the shared Request.MyEvent.
            var (_, text) = await TestServer.Stream(() => RequestApi.PseudoBd(param), "1020");
            Assert.Equal("咱们十分关键|", text);
            var (_, max) = await TestServer.Stream(() => RequestApi.PseudoMaxBd(param), "1019");
            Assert.Equal("咱们十分关键|", max);

            int chunks = 0;
            // The first chunk sets APP.BreakOutput to "0". PseudoBd is expected to stop reading
            // there, so a 40-character input yields exactly one chunk and an empty return.
            MyDelegate stop = message => { chunks++; APP.BreakOutput = "0"; };
            Request.MyEvent += stop;
            string returned = await RequestApi.PseudoBd(new JObject { { "content", new string('字', 40) } });
            // Detaching matters because MyEvent is static; otherwise this handler would reset
            // BreakOutput during later tests.
            Request.MyEvent -= stop;
            Assert.Equal("", returned);
            Assert.Equal(1, chunks);
        }

        [Fact]
        public async Task PaintingGivesServedImages()
        {
            await TestServer.Login("13800000010");
            JObject token = await RequestApi.GetPaintToken(null);
            // Later painting calls depend on this token held in APP.PaintingToken.
            APP.PaintingToken = token["access_token"].ToString();
            JObject times = await RequestApi.GetFreeTimes(null);
            Assert.Equal("200", times["code"].ToString());
            // Free uses left before painting; the final check expects this number less two.
            int before = int.Parse(times["data"]["results"].ToString());

            // Mode 0 draws from the prompt alone and returns an image URL. The first byte 0x89 is
            // the start of the PNG signature.
            JObject text = await RequestApi.AiImage(new JObject { { "styles", "401" }, { "resolution", "768:768" }, { "prompt", "一只猫" } }, 0);
            Assert.Equal("SUCCESS", text["message"].ToString());
            byte[] png = await new HttpClient().GetByteArrayAsync(text["data"]["results"].ToString());
            Assert.Equal(0x89, png[0]);

            string local = Path.GetTempFileName();
            File.WriteAllBytes(local, png);
            // The returned Uri is expected to be a local file holding exactly the bytes that were
            // uploaded.
            Uri uploaded = AliyunOssUtil.upload("web2/winImage/test/" + APP.UserId + ".png", local);
            Assert.Equal(png, File.ReadAllBytes(uploaded.LocalPath));
            // Mode 1 paints from inputUrl with an empty prompt.
            JObject image = await RequestApi.AiImage(new JObject { { "styles", "401" }, { "resolution", "768:768" }, { "prompt", "" }, { "inputUrl", uploaded.ToString() } }, 1);
            Assert.Equal("200", image["code"].ToString());
            Assert.Equal("SUCCESS", image["message"].ToString());

            // Each of the two paintings costs one free use; for example, 5 before leaves "3".
            Assert.Equal((before - 2).ToString(), (await RequestApi.GetFreeTimes(null))["data"]["results"].ToString());
        }

        [Fact]
        public async Task KeywordsOfTheText()
        {
            // The text goes as a one-element array, with num set to 20.
            var postData = new JObject { { "text", new JArray("人工智能改变写作,人工智能帮助办公") }, { "num", 20 } };
            JObject res = await RequestApi.GetDictInfo(postData);
            Assert.Equal("200", res["code"].ToString());
            Assert.Equal("人工", res["data"]["results"][0].ToString());
        }
    }
}
