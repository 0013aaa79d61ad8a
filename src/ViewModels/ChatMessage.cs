/*
 * One chat bubble, where type "1" marks a question and "0" an answer. Content raises change
 * notifications, so streamed text updates the shown bubble.
 */
using talbeno.Models;

namespace talbeno.ViewModels
{
    /// <summary>
    /// 问答消息
    /// </summary>
    public class ChatMessage : NotifyModel
    {
        public string icon { get; set; }
        public string background { get; set; }
        /// <summary>
        /// "1" 提问，"0" 回答
        /// </summary>
        public string type { get; set; }

        public string content;

        public string Content
        {
            get { return content; }
            set { Set(ref content, value); }
        }

        public ChatMessage(string icon, string background, string content, string type)
        {
            this.icon = icon;
            this.background = background;
            // Sets the field directly, so construction raises no PropertyChanged.
            this.content = content;
            this.type = type;
        }
    }
}
