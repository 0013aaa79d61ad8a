/*
 * Tests the parts that work without the server. These are the SQLite works table read back through
 * WorksViewModel, the built-in templates that CreationModel writes into settings, the encrypted
 * app settings, the rewrite type list, and the rules of Tools, DesUtil and AesUtil. Each works
 * check builds a new WorksViewModel so that it reads the database again.
 */
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using Newtonsoft.Json;
using talbeno.Models;
using talbeno.Utils;
using talbeno.ViewModels;
using Xunit;

namespace talbeno.Tests
{
    public class LocalTests
    {
        [Fact]
        public void WorksAreSavedUpdatedAndDeleted()
        {
            // The table must exist before the insert.
            SqliteHelperUtil.Instance.initDb();
            var model = new WritingModel { promptId = "56", type = 0, createTime = "2026-12-14 10:00:00", text = "正文", question = "智能写作", conditions = "有说服力|题目" };
            SqliteHelperUtil.Instance.insertModel(model);
            // The test takes the first entry as the row just inserted. The conditions joined with
            // "|" come back as one string.
            WritingModel saved = new WorksViewModel().workDatas.First();
            Assert.Equal("有说服力|题目", saved.conditions);
            Assert.False(saved.illegal);

            saved.text = "改过的正文";
            saved.illegal = true;
            // The later lookups go by the writeId the saved model carries.
            SqliteHelperUtil.Instance.updateModel(saved);
            WritingModel updated = new WorksViewModel().workDatas.First(w => w.writeId == saved.writeId);
            Assert.Equal("改过的正文", updated.text);
            Assert.True(updated.illegal);

            SqliteHelperUtil.Instance.deleteModel(updated);
            Assert.DoesNotContain(new WorksViewModel().workDatas, w => w.writeId == saved.writeId);
        }

        [Fact]
        public void TemplatesAreWrittenAndFound()
        {
            var creation = new CreationModel();
            // Constructing CreationModel stores the templates under "templateDatas": 61 templates
            // in 8 types.
            var stored = JsonConvert.DeserializeObject<ObservableCollection<CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));
            Assert.Equal(61, stored.Count);
            Assert.Equal(8, stored.GroupBy(t => t.type).Count());
            Assert.Equal("智能写作", creation.GetCreationContentModel("56").title);
            Assert.Equal("8", creation.GetCreationContentModel("98").type);
            // There are 40 distinct promptIds among the document models.
            Assert.Equal(40, creation.documentsModels.Select(d => d.promptId).Distinct().Count());
            DocumentsModel doc = creation.documentsModels.First(d => d.title == "述职报告");
            // Assert.Same checks that GetDocumentModel returns the instance held in the list, not
            // an equal copy.
            Assert.Same(doc, creation.GetDocumentModel(doc.promptId));
            // An unknown promptId gives null.
            Assert.Null(creation.GetCreationContentModel("0"));
        }

        [Fact]
        public void SettingsAreStoredEncrypted()
        {
            UserInfo.UpdateSettingString("telephone", "13800000000");
            Assert.Equal("13800000000", UserInfo.GetSettingString("telephone"));
            // The raw app setting holds the phone encrypted with DES under the same key, and
            // GetSettingString hands back the decrypted text.
            Assert.Equal("13800000000", DesUtil.Decrypt(ConfigurationManager.AppSettings["telephone"], "CHANGEME"));
            Assert.NotEqual("13800000000", ConfigurationManager.AppSettings["telephone"]);

            var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            configuration.AppSettings.Settings.Remove("DifferentMarket");
            configuration.AppSettings.Settings.Add("DifferentMarket", "3");
            configuration.Save(ConfigurationSaveMode.Modified);
            // RefreshSection makes ConfigurationManager reread the saved file. Without it the new
            // value would not be seen.
            ConfigurationManager.RefreshSection("appSettings");
            // A value written without encryption still comes back as written, and a key never set
            // gives an empty string.
            Assert.Equal("3", UserInfo.GetSettingString("DifferentMarket"));
            Assert.Equal("", UserInfo.GetSettingString("neverSet"));
        }

        [Fact]
        public void RewriteTypeFollowsTheChosenArticleType()
        {
            // ChangeType "2" should check only the third type. It is reset to "0" afterwards
            // because APP is shared by all tests.
            Common.APP.ChangeType = "2";
            var types = new OriginalSetViewModel().TypeList;
            Assert.True(types[2].isChecked);
            Assert.Equal(1, types.Count(t => t.isChecked));
            Common.APP.ChangeType = "0";
        }

        [Fact]
        public void ToolsRules()
        {
            // GetInt drops the fraction, so "128.90" gives 128.
            Assert.Equal(128, Tools.GetInt("128.90"));
            Assert.Equal(98, Tools.GetInt("98"));
            // 3661 seconds is 1 h 1 min 1 s, and 125 seconds is 2 min 5 s; each part is padded to
            // two digits.
            Assert.Equal("01:01:01", Tools.GetTime(3661));
            Assert.Equal("00:02:05", Tools.GetTime(125));
            Assert.Equal("00:00:09", Tools.GetTime(9));
            Assert.Equal("abc", Tools.GetQueryString("code", "https://x.example/cb?code=abc&state=S1"));
            // A missing parameter gives an empty string.
            Assert.Equal("", Tools.GetQueryString("code", "https://x.example/cb?state=S1"));
        }

        [Fact]
        public void CipherRules()
        {
            // Decrypt returns "error" for input that is not Base64 and for a wrong key, instead of
            // throwing.
            Assert.Equal("error", DesUtil.Decrypt("not base64!", "CHANGEME"));
            Assert.Equal("error", DesUtil.Decrypt(DesUtil.Encrypt("明文", "CHANGEME"), "OTHERKEY"));
            Assert.Equal("明文", AesUtil.Decrypt(AesUtil.Encrypt("明文", "winp1004abcd"), "winp1004abcd"));
        }
    }
}
