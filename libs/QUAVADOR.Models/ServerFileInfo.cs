/*
 * Holds a server file's shown name and storage key, and an attribute that ties a class to the name
 * of its data table.
 */
using System;

namespace QUAVADOR.Models
{
    /// <summary>
    /// 服务器上的文件：显示的名称和存储的键
    /// </summary>
    public class ServerFileInfo
    {
        public string FileName { get; set; }

        public string FileKey { get; set; }
    }

    /// <summary>
    /// 类型对应的数据表（服务器文件）名称
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableNameAttribute : Attribute
    {
        public TableNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
