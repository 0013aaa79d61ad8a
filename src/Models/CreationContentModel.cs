/*
 * One writing template entry as built by CreationModel. Only IsChecked raises change
 * notifications, so bindings refresh just for selection, while the other properties are set once
 * at creation.
 */
namespace talbeno.Models
{
    /// <summary>
    /// 创作模板
    /// </summary>
    public class CreationContentModel : NotifyModel
    {
        public string title { get; set; }
        /// <summary>
        /// 分类 "1".."8"
        /// </summary>
        public string type { get; set; }
        public string promptId { get; set; }
        public string url { get; set; }

        private bool isChecked;
        public bool IsChecked
        {
            get { return isChecked; }
            set { Set(ref isChecked, value); }
        }
    }
}
