using QUAVADOR.RALVANO.Model;
using WPG.Data;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    /// Property sheets for elements that have no cloud record yet: read-only rows with the model
    /// id and what the user has to do before the element can be maintained. Every row's instance
    /// is null, since there is no record to write to.
    /// </summary>
    public static class NullPWGInstace
    {
        /// <summary>
        /// Equipment or equipment part that is modelled but not uploaded.
        /// </summary>
        public static CompositeItem GetItems(string bimId)
        {
            return GetNullItems(bimId, "未上传", "上传本层模型后可维护设备信息");
        }

        /// <summary>
        /// An element that is no equipment, part, space or beacon, or no element at all.
        /// </summary>
        public static CompositeItem GetUnknowItems(string bimId)
        {
            return GetNullItems(bimId, "不可维护", "请选择设备、设备部件、元空间或信标");
        }

        public static CompositeItem GetUnknownSpaceItems(string bimId)
        {
            return GetNullItems(bimId, "未上传", "上传本层模型后可维护元空间信息");
        }

        /// <summary>
        /// A beacon not uploaded yet; its name and location are shown besides the model id.
        /// </summary>
        public static CompositeItem GetUnknownBeaconItems(MRevitEquipBase beacon)
        {
            var collection = GetNullItems(beacon?.BimID, "未上传", "上传本层模型后可维护信标信息");
            collection.Items.Insert(0, GetRow("编码及关系", "名称", beacon?.ToString()));
            collection.Items.Add(GetRow("编码及关系", "位置", beacon?.Location));
            return collection;
        }

        private static CompositeItem GetNullItems(string bimId, string state, string tip)
        {
            var collection = new PropertyCollection();
            collection.Items.Add(GetRow("编码及关系", "模型ID", bimId));
            collection.Items.Add(GetRow("状态", "状态", state));
            collection.Items.Add(GetRow("状态", "说明", tip));
            return collection;
        }

        private static Property GetRow(string category, string name, string value)
        {
            var property = new Property(null);
            property.Category = category;
            property.Name = name;
            property.PropertyType = typeof(string);
            property.IsReadOnly = true;
            property.Value = value;
            return property;
        }
    }
}
