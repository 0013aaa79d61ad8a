/*
 * Plain data holders for lists shown in the UI. TypeModel and RadioButtonModel route their check
 * state through NotifyModel.Set so selection changes reach bindings, while the other classes raise
 * no notifications.
 */
namespace talbeno.Models
{
    /// <summary>
    /// 办公文档
    /// </summary>
    public class DocumentsModel
    {
        public string title { get; set; }
        /// <summary>
        /// For office documents this follows CreationModel's numbering, "201" upward by position.
        /// </summary>
        public string promptId { get; set; }
    }

    /// <summary>
    /// 助手
    /// </summary>
    public class AssistantModel
    {
        public string title { get; set; }
        /// <summary>
        /// 助手的角色设定，随问题发送
        /// </summary>
        public string prompt { get; set; }
    }

    /// <summary>
    /// 会员套餐
    /// </summary>
    public class VipInfoModel
    {
        /// <summary>
        /// 在列表中的位置
        /// </summary>
        public int index { get; set; }
        /// <summary>
        /// Prices are text, such as "68" and "38" in VipViewModel, and are not parsed here.
        /// </summary>
        public string price { get; set; }
        public string promotionPrice { get; set; }
        public string productType { get; set; }
        public string productId { get; set; }
    }

    /// <summary>
    /// 伪原创文章类型
    /// </summary>
    public class TypeModel : NotifyModel
    {
        /// <summary>
        /// OriginalSetViewModel assigns 0 upward by position, and APP.ChangeType holds this Id as
        /// text.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }

        private bool _isChecked;
        public bool isChecked
        {
            get { return _isChecked; }
            set { Set(ref _isChecked, value); }
        }
    }

    /// <summary>
    /// 单选项
    /// </summary>
    public class RadioButtonModel : NotifyModel
    {
        public string type { get; set; }

        private bool _isChecked;
        public bool isChecked
        {
            get { return _isChecked; }
            set { Set(ref _isChecked, value); }
        }
    }

    /// <summary>
    /// 绘画风格
    /// </summary>
    public class PaintingModel
    {
        /// <summary>
        /// 风格代码，如 "401"
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// Display name for the style code in type; PaintingViewModel pairs, for example, "402"
        /// with "水墨画".
        /// </summary>
        public string text { get; set; }
    }

    /// <summary>
    /// 图片尺寸
    /// </summary>
    public class CreationTypeModel
    {
        /// <summary>
        /// 如 "768:768"
        /// </summary>
        public string title { get; set; }
    }
}
