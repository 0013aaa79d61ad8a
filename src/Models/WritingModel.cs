/*
 * Carries one saved piece of writing: its prompt, question, generated text, creation time,
 * conditions and an illegal flag.
 */
namespace talbeno.Models
{
    /// <summary>
    /// 作品
    /// </summary>
    public class WritingModel
    {
        public int writeId { get; set; }
        public string promptId { get; set; }
        /// <summary>
        /// 0 模板创作，1 伪原创，2 办公文档
        /// </summary>
        public int type { get; set; }
        public string createTime { get; set; }
        public string text { get; set; }
        public string question { get; set; }
        /// <summary>
        /// 输入条件，以"|"连接
        /// </summary>
        public string conditions { get; set; } = "";
        public bool illegal { get; set; }

        /// <summary>
        /// Leaves conditions as an empty string and every other member at its default.
        /// </summary>
        public WritingModel()
        {
        }

        /// <summary>
        /// The parameter order differs from the property order, with text and question first, so
        /// callers must pass arguments in this order.
        /// </summary>
        public WritingModel(string text, string question, int writeId, string promptId, int type, string createTime, bool illegal, string conditions)
        {
            this.text = text;
            this.question = question;
            this.writeId = writeId;
            this.promptId = promptId;
            this.type = type;
            this.createTime = createTime;
            this.illegal = illegal;
            this.conditions = conditions;
        }
    }
}
