/*
 * Fixed list of three membership plans, each with a list price and a promotion price as text.
 */
using talbeno.Models;
using System.Collections.ObjectModel;

namespace talbeno.ViewModels
{
    /// <summary>
    /// 会员套餐
    /// </summary>
    public class VipViewModel
    {
        /// <summary>
        /// index matches each plan's position, 0 to 2, and productId holds the plan's display name
        /// rather than a numeric id.
        /// </summary>
        public ObservableCollection<VipInfoModel> VipInfoModels { get; set; } = new ObservableCollection<VipInfoModel>()
        {
            new VipInfoModel() { index = 0, price = "68", promotionPrice = "38", productType = "1", productId = "月度会员" },
            new VipInfoModel() { index = 1, price = "198", promotionPrice = "128", productType = "2", productId = "年度会员" },
            new VipInfoModel() { index = 2, price = "398", promotionPrice = "268", productType = "3", productId = "永久会员" }
        };
    }
}
