/*
 * Supplies fixed painting choices: two style lists and a size list, each built fresh for every
 * view model instance.
 */
using talbeno.Models;
using System.Collections.ObjectModel;

namespace talbeno.ViewModels
{
    /// <summary>
    /// 绘画风格与尺寸
    /// </summary>
    public class PaintingViewModel
    {
        public ObservableCollection<PaintingModel> StyleList { get; set; } = new ObservableCollection<PaintingModel>()
        {
            new PaintingModel() { type = "401", text = "通用" },
            new PaintingModel() { type = "402", text = "水墨画" },
            new PaintingModel() { type = "403", text = "油画" },
            new PaintingModel() { type = "404", text = "动漫" },
            new PaintingModel() { type = "405", text = "写实" },
            new PaintingModel() { type = "406", text = "赛博朋克" }
        };

        /// <summary>
        /// Shares codes "401" and "404" with StyleList under the same names and adds "407" and
        /// "408", so each code keeps one meaning across both lists.
        /// </summary>
        public ObservableCollection<PaintingModel> ImageStyleList { get; set; } = new ObservableCollection<PaintingModel>()
        {
            new PaintingModel() { type = "401", text = "通用" },
            new PaintingModel() { type = "407", text = "素描" },
            new PaintingModel() { type = "408", text = "水彩" },
            new PaintingModel() { type = "404", text = "动漫" }
        };

        /// <summary>
        /// Sizes are text with two numbers joined by a colon; nothing here parses them.
        /// </summary>
        public ObservableCollection<CreationTypeModel> ResolutionList { get; set; } = new ObservableCollection<CreationTypeModel>()
        {
            new CreationTypeModel() { title = "768:768" },
            new CreationTypeModel() { title = "768:1024" },
            new CreationTypeModel() { title = "1024:768" }
        };
    }
}
