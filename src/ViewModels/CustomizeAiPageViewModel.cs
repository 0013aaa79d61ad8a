/*
 * Supplies the option groups for the creation page. Options builds each group as a fresh
 * collection of RadioButtonModel, with the first option preselected in every group except
 * WriterContentTypes.
 */
using talbeno.Models;
using System.Collections.ObjectModel;
using System.Linq;

namespace talbeno.ViewModels
{
    /// <summary>
    /// 创作页面的选项，每组第一项为默认选项
    /// </summary>
    public class CustomizeAiPageViewModel
    {
        public ObservableCollection<RadioButtonModel> ToneTypes { get; set; } = Options(true, "有说服力", "专业", "幽默", "正式", "轻松", "热情");
        public ObservableCollection<RadioButtonModel> LanguageTypes { get; set; } = Options(true, "中文", "英文", "日文", "韩文", "法文");
        public ObservableCollection<RadioButtonModel> JihuaTypes { get; set; } = Options(true, "日报", "周报", "月报");
        public ObservableCollection<RadioButtonModel> RedBooksTypes { get; set; } = Options(true, "通用", "美妆", "美食", "穿搭", "旅行", "家居");
        public ObservableCollection<RadioButtonModel> Cuisines { get; set; } = Options(true, "鲁菜", "川菜", "粤菜", "苏菜", "闽菜", "浙菜", "湘菜", "徽菜");
        /// <summary>
        /// 新媒体平台，未点击时不选
        /// </summary>
        public ObservableCollection<RadioButtonModel> WriterContentTypes { get; set; } = Options(false, "公众号文章", "头条文章", "知乎回答", "小红书笔记", "百家号文章");
        public ObservableCollection<RadioButtonModel> Poesy { get; set; } = Options(true, "讽刺诗", "抒情诗", "叙事诗", "哲理诗", "山水诗");
        public ObservableCollection<RadioButtonModel> Gongshi { get; set; } = Options(true, "平均值", "求和", "最大值", "最小值", "计数", "条件判断");

        private static ObservableCollection<RadioButtonModel> Options(bool firstChecked, params string[] types)
        {
            // Select's index marks only position 0, and only when firstChecked is true:
            // Options(true, "日报", "周报", "月报") checks 日报 alone, while Options(false, ...) leaves
            // every option unchecked. Each view model instance gets its own collections, so
            // selections are not shared.
            return new ObservableCollection<RadioButtonModel>(types.Select((type, i) => new RadioButtonModel() { type = type, isChecked = firstChecked && i == 0 }));
        }
    }
}
