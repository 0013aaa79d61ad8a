/*
 * Fills the works list with every saved writing through the shared helper, only once, when the
 * view model is constructed.
 */
using talbeno.Models;
using talbeno.Utils;
using System.Collections.ObjectModel;

namespace talbeno.ViewModels
{
    /// <summary>
    /// 我的作品
    /// </summary>
    public class WorksViewModel
    {
        public ObservableCollection<WritingModel> workDatas { get; set; } = new ObservableCollection<WritingModel>(SqliteHelperUtil.Instance.queryAllWritingModels());
    }
}
