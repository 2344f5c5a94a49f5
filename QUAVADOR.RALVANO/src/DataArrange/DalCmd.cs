/*
 * Converts in both directions between a province/city/district code triple and a node in a
 * combobox tree whose levels hold ProvinceInfo, CityInfo and DistrictInfo items.
 */
using System.Collections.ObjectModel;
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.CmbData;
using QUAVADOR.DotNetUtils.WPF.UserControl.ComboboxTreeView;

namespace QUAVADOR.RALVANO.DataArrange
{
    public class DalCmd
    {

        //根据编码获取省市区节点
        public static CMBTreeNodeItem<ICMBTreeNodeItem> GetProvinceByCode(ObservableCollection<CMBTreeNodeItem<ICMBTreeNodeItem>> provinces, params string[] codes)
        {
            CMBTreeNodeItem<ICMBTreeNodeItem> node = null;
            // At least three codes are required; passing fewer throws IndexOutOfRangeException.
            string pCode = codes[0];
            string cCode = codes[1];
            string dCode = codes[2];

            // Returns the deepest node that matched. For example, with a known province, a known
            // city and an unknown district, it returns the city node.
            if (pCode.IsNullOrEmpty()) return node;
            foreach (var prov in provinces)
            {
                // The direct casts assume every node holds the expected info type; any other type
                // throws InvalidCastException.
                if (((ProvinceInfo)prov.Item).Code != pCode) continue;
                node = prov;
                if (cCode.IsNullOrEmpty()) return node;
                foreach (var city in prov.Children)
                {
                    if (((CityInfo)city.Item).Code != cCode) continue;
                    node = city;
                    if (dCode.IsNullOrEmpty()) return node;
                    foreach (var district in city.Children)
                    {
                        if (((DistrictInfo)district.Item).Code != dCode) continue;
                        node = district;
                        return node;
                    }
                    // The district was not found under the matched city, so the city node is
                    // returned.
                    return node;
                }
                // The city was not found under the matched province, so the province node is
                // returned.
                return node;
            }
            return node;
        }

        //获取案例对应的编码
        public static string[] GetCodeByProvinceItem(CMBTreeNodeItem<ICMBTreeNodeItem> item)
        {
            // The array always has length 3. Levels above the given node are filled by climbing
            // Parent, and levels below it stay null. A city node, for example, gives [province,
            // city, null].
            var codeArr = new string[3];
            if (item == null) return codeArr;
            DistrictInfo district;
            if ((district = item.Item as DistrictInfo) != null)
            {
                codeArr[2] = district?.Code;
                item = item.Parent;
            }
            CityInfo city;
            if ((city = item.Item as CityInfo) != null)
            {
                codeArr[1] = city?.Code;
                item = item.Parent;
            }
            ProvinceInfo province;
            if ((province = item.Item as ProvinceInfo) != null)
            {
                codeArr[0] = province?.Code;
            }
            return codeArr;
        }
    }
}
