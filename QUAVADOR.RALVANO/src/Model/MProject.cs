/*
 * Models a project. Its local folder is the project's own work path combined with its relative
 * path, or with its Id when no relative path is set; its display name falls back from local name
 * to name to Id.
 */
using System.ComponentModel;
using System.IO;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Common;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 项目
    /// </summary>
    public class MProject : MFileBase
    {
        /// <summary>
        /// 项目密码，请求中的secret
        /// </summary>
        public string Password { get; set; }

        [Description("ProjName")]
        public string Name { get; set; }

        [Description("ProjLocalID")]
        public string LocalId { get; set; }

        [Description("ProjLocalName")]
        public string LocalName { get; set; }

        /// <summary>
        /// 项目文件夹：工作目录下以项目Id命名
        /// </summary>
        public override string LocalPath
        {
            // Null parts become "", and Path.Combine then returns the other part. For example,
            // work path D:\W, no RelativePath and Id P give D:\W\P.
            get { return Path.Combine(CommonTool.ReadWorkPath(Id) ?? "", RelativePath ?? Id ?? ""); }
        }

        public override string ToString()
        {
            // Display order is local name, then name, then the platform Id.
            if (LocalName.IsNotNullEmpty()) return LocalName;
            return Name.IsNotNullEmpty() ? Name : Id;
        }
    }
}
