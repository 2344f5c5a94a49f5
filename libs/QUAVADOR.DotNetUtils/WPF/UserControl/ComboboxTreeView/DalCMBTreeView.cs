using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace QUAVADOR.DotNetUtils.WPF.UserControl.ComboboxTreeView
{
    public static class DalCMBTreeView
    {
        /// <summary>
        /// The tree of a dictionary in JSON: a server answer {"Content":[...]} or a bare array of
        /// {code, name} items whose children are under "content" or "children". Empty for no text.
        /// </summary>
        public static List<CMBTreeNodeItem<ICMBTreeNodeItem>> ConvertToDataSource(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return new List<CMBTreeNodeItem<ICMBTreeNodeItem>>();
            var token = JToken.Parse(json);
            if (token is JObject answer) token = answer["Content"];
            return ToNodes(token as JArray);
        }

        static List<CMBTreeNodeItem<ICMBTreeNodeItem>> ToNodes(JArray array)
        {
            var nodes = new List<CMBTreeNodeItem<ICMBTreeNodeItem>>();
            if (array == null) return nodes;
            foreach (var item in array.OfType<JObject>())
            {
                var codeName = new BaseCodeName { Code = (string)item["code"], Name = (string)item["name"] };
                var children = (item["content"] ?? item["children"]) as JArray;
                nodes.Add(new CMBTreeNodeItem<ICMBTreeNodeItem>(codeName, children == null ? null : ToNodes(children)));
            }
            return nodes;
        }

        /// <summary>
        /// The first node, depth first, whose item has the code; null when there is none.
        /// </summary>
        public static CMBTreeNodeItem<ICMBTreeNodeItem> GetItemByCode(ObservableCollection<CMBTreeNodeItem<ICMBTreeNodeItem>> items, string code)
        {
            if (items == null || code == null) return null;
            return Find(items, code);
        }

        static CMBTreeNodeItem<ICMBTreeNodeItem> Find(IEnumerable<CMBTreeNodeItem<ICMBTreeNodeItem>> nodes, string code)
        {
            foreach (var node in nodes)
            {
                if (node.Item?.Code == code) return node;
                var found = Find(node.Children, code);
                if (found != null) return found;
            }
            return null;
        }
    }
}
