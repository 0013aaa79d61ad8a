/*
 * Checks video-link extraction and reading text from .docx files. In the main chain,
 * RemoveWatermark returns DES-encrypted data holding playAddr. That address goes to VideoParse,
 * whose decrypted taskId then goes to GetTransResult, and each step's data is decrypted under its
 * own key name before the next call. Further tests cover the failure replies, the lowercase
 * videoParse with its plain playAddr and desc, and ReadDocxUtil on a document built with NPOI.
 */
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.XWPF.UserModel;
using talbeno.Api;
using talbeno.Utils;
using Xunit;

namespace talbeno.Tests
{
    public class ExtractTests
    {
        public ExtractTests()
        {
            // Forces the server to start and APP to point at it before any request.
            _ = TestServer.Address;
        }

        [Fact]
        public async Task LinkIsParsedAndTranscribed()
        {
            JObject response1 = await RequestApi.RemoveWatermark(new JObject { { "link", "春日踏青 https://v.example/s/abc/ 复制此链接" } });
            Assert.Equal("200", response1["code"].ToString());
            // The data field is an encrypted JSON string, not an object, so it is decrypted and
            // then parsed.
            JObject video = JsonConvert.DeserializeObject<JObject>(DesUtil.Decrypt(response1["data"].ToString(), "DES_KEY1"));

            JObject response4 = await RequestApi.VideoParse(new JObject { { "videoPath", video["playAddr"].ToString() } });
            string taskId = JsonConvert.DeserializeObject<JObject>(DesUtil.Decrypt(response4["data"].ToString(), "DES_KEY2"))["taskId"].ToString();

            JObject response = await RequestApi.GetTransResult(new JObject { { "taskId", taskId } });
            JObject result = JsonConvert.DeserializeObject<JObject>(DesUtil.Decrypt(response["data"].ToString(), "DES_KEY3"));
            // Status "2" marks the finished transcription checked here; its result contains the
            // title that preceded the link.
            Assert.Equal("2", result["status"].ToString());
            Assert.Contains("春日踏青", result["result"].ToString());
        }

        [Fact]
        public async Task BadLinkAndUnknownTaskAreReported()
        {
            JObject response1 = await RequestApi.RemoveWatermark(new JObject { { "link", "没有链接" } });
            // A link without a URL is reported with a non-200 code and a non-empty message rather
            // than an exception.
            Assert.NotEqual("200", response1["code"].ToString());
            Assert.NotEmpty(response1["message"].ToString());
            JObject response = await RequestApi.GetTransResult(new JObject { { "taskId", "0" } });
            Assert.NotEqual("200", response["code"].ToString());
        }

        [Fact]
        public async Task WatermarkIsRemoved()
        {
            JObject output = await RequestApi.videoParse(new JObject { { "link", "小狗跳舞 https://v.example/s/dog/" } });
            // The play address is served from the test server, and desc is the text before the
            // URL.
            Assert.StartsWith(TestServer.Address, output["playAddr"].ToString());
            Assert.Equal("小狗跳舞", output["desc"].ToString());
            JObject failed = await RequestApi.videoParse(new JObject { { "link", "" } });
            // An empty link gives an object without playAddr rather than throwing.
            Assert.False(failed.ContainsKey("playAddr"));
        }

        [Fact]
        public void DocxTextIsRead()
        {
            string path = Path.Combine(Path.GetTempPath(), "extract-test.docx");
            var doc = new XWPFDocument();
            doc.CreateParagraph().CreateRun().SetText("第一段");
            doc.CreateParagraph().CreateRun().SetText("第二段");
            using (var fs = File.Create(path)) doc.Write(fs);
            // ReadFileContentDoc inserts "<br>" and "&nbsp" markup, which is removed so only the
            // two paragraphs' text is compared.
            Assert.Equal("第一段第二段", ReadDocxUtil.ReadFileContentDoc(path).Replace("<br>", "").Replace("&nbsp", ""));
            // A file that does not exist gives an empty string.
            Assert.Equal("", ReadDocxUtil.ReadFileContentDoc(path + ".missing"));
        }
    }
}
