/*
 * Builds two fixed catalogues, writing templates and office-document types, into static
 * collections once per process in the static constructor. Every instance exposes those same shared
 * collections, so a change made through one instance is seen by all. Templates are grouped in
 * eight arrays whose position gives each entry its type, while documents get sequential prompt
 * ids. The template list is also serialized to the templateDatas setting, and lookups search the
 * collections by promptId.
 */
using talbeno.Utils;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Linq;

namespace talbeno.Models
{
    /// <summary>
    /// 创作模板与办公文档目录
    /// </summary>
    public class CreationModel
    {
        /// <summary>
        /// 模板（标题, promptId），按分类 "1".."8" 分组
        /// </summary>
        private static readonly (string title, string promptId)[][] templates =
        {
            new[] { ("智能写作", "56"), ("全文写作(步骤式）", "71"), ("文章开头段", "47"), ("文章续写", "29"), ("标题生成", "26"), ("概括总结", "101"), ("文章主题及大纲", "45"), ("文章章节内容", "44"), ("文章SEO优化", "46") },
            new[] { ("种草文案", "91"), ("餐馆探店文案", "89"), ("景点打卡文案", "90"), ("新媒体全文写作", "11302"), ("新媒体文章标题", "79"), ("社交app个性签名", "96") },
            new[] { ("带货视频口播稿", "61"), ("短视频带货文案", "95"), ("短视频带货标题", "63"), ("视频灵感", "59"), ("视频吸睛开头", "58"), ("视频标题", "66"), ("短视频脚本大纲", "62"), ("视频介绍", "60"), ("短视频分镜灵感", "65") },
            new[] { ("日报/周报/月报", "38"), ("发言稿", "97"), ("日程计划", "94"), ("论文大纲", "83"), ("论文摘要", "81"), ("论文标题", "82"), ("雅思大作文", "73"), ("学生会活动策划", "100") },
            new[] { ("营销文案-戳痛点", "76"), ("营销文案-引导下单", "107"), ("产品特性描述", "84"), ("产品简介", "74"), ("产品卖点罗列", "86"), ("商品优质好评", "85") },
            new[] { ("“离婚式”广告", "41"), ("Slogan广告语", "42"), ("广告描述", "40"), ("广告标语", "43"), ("facebook广告标题", "69"), ("facebook广告描述", "68") },
            new[] { ("网站首页SEO优化", "103"), ("网页大标题", "104"), ("公司背景", "50"), ("产品核心价值", "52"), ("产品核心要点", "51"), ("公司或产品起名", "102") },
            new[] { ("AI绘画描述词", "57"), ("大厨私房菜", "75"), ("梦境分析", "64"), ("人物塑造", "49"), ("赛博朋克鬼故事", "72"), ("疯狂星期四", "55"), ("对联", "54"), ("散文", "87"), ("现代诗", "77"), ("废话文学生成器", "80"), ("创意故事", "98") }
        };

        /// <summary>
        /// 办公文档，promptId 依次为 201 起
        /// </summary>
        private static readonly string[] documents =
        {
            "公文写作", "行政通知", "工作计划", "会议策划方案", "Excel公式表", "工作汇报", "PPT大纲", "合同模版", "大会心得", "学习总结",
            "演讲稿", "招标书", "简历制作", "整改方案", "考核总结", "整改报告", "转正总结", "自查报告", "考察报告", "搜集资料",
            "倡议书", "管理制度", "邮件撰写", "申请报告", "感谢信", "工作感想", "职称总结", "润色会议纪要", "应急预案", "先进事迹",
            "启事文书", "主要事迹", "入职报告", "岗位事迹", "心得体会", "工作总结", "分析报告", "活动方案", "检讨书", "述职报告"
        };

        private static readonly ObservableCollection<CreationContentModel> templateList = new ObservableCollection<CreationContentModel>();

        private static readonly ObservableCollection<DocumentsModel> documentList = new ObservableCollection<DocumentsModel>();

        /// <summary>
        /// Instance-level accessors over the static lists, so code holding any instance sees the
        /// shared data.
        /// </summary>
        public ObservableCollection<CreationContentModel> templateDatas => templateList;

        public ObservableCollection<DocumentsModel> documentsModels => documentList;

        /// <summary>
        /// 目录只建一次，并写入 templateDatas 设置
        /// </summary>
        static CreationModel()
        {
            // The group index i maps to type i + 1: ("种草文案", "91") sits in the second array and
            // gets type "2", and the eight groups give types "1" to "8".
            for (int i = 0; i < templates.Length; i++)
            {
                foreach (var (title, promptId) in templates[i])
                {
                    templateList.Add(new CreationContentModel() { title = title, type = (i + 1).ToString(), promptId = promptId, url = "" });
                }
            }
            // The forty names get promptIds "201" to "240" by position; "PPT大纲" at index 6 becomes
            // "207".
            for (int i = 0; i < documents.Length; i++)
            {
                documentList.Add(new DocumentsModel() { title = documents[i], promptId = (201 + i).ToString() });
            }
            // Stored as JSON that includes IsChecked, which is false for every entry at this
            // point.
            UserInfo.UpdateSettingString("templateDatas", JsonConvert.SerializeObject(templateList));
        }

        public CreationContentModel GetCreationContentModel(string promptId)
        {
            // Returns the first entry with an equal promptId, or null when none matches.
            return templateDatas.FirstOrDefault(item => item.promptId == promptId);
        }

        public DocumentsModel GetDocumentModel(string promptId)
        {
            // Same first-match-or-null search, over the document list.
            return documentsModels.FirstOrDefault(item => item.promptId == promptId);
        }
    }
}
