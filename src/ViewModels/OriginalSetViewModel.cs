/*
 * Supplies reader and style choices as plain strings and article types as TypeModel items. The
 * type list is built when the view model is created and checks the entry whose Id, as text, equals
 * APP.ChangeType: ChangeType "2" checks 论文, and a value outside "0" to "5" checks none.
 */
using talbeno.Common;
using talbeno.Models;
using System.Collections.ObjectModel;
using System.Linq;

namespace talbeno.ViewModels
{
    /// <summary>
    /// 伪原创设置：人群、风格与文章类型
    /// </summary>
    public class OriginalSetViewModel
    {
        public ObservableCollection<string> ReaderList { get; set; } = new ObservableCollection<string>() { "学生", "职场人士", "宝妈", "老年人", "年轻人", "专业人士" };
        public ObservableCollection<string> StyleList { get; set; } = new ObservableCollection<string>() { "正式", "幽默", "通俗", "专业", "文艺", "简洁" };
        /// <summary>
        /// Id 从 0 起，APP.ChangeType 对应的一项选中
        /// </summary>
        public ObservableCollection<TypeModel> TypeList { get; set; } = new ObservableCollection<TypeModel>(
            new[] { "通用", "新闻", "论文", "营销", "小说", "自媒体" }.Select((name, i) => new TypeModel() { Id = i, Name = name, isChecked = i.ToString() == APP.ChangeType }));
    }
}
