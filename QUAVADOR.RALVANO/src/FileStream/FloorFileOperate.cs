/*
 * Manages floor model files on disk and on the server. CopyFile creates a floor's .rvt from an
 * existing file or from the empty template. UploadFile pushes a file to the server and then
 * updates the version index. DelFile undoes both by removing the local files, the server copy and
 * the index record, while the backup helpers work on files in the same directory as the model.
 */
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using System;
using System.IO;
using System.Linq;
using WelraTec.DataFramework;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using System.Windows;
using QUAVADOR.DotNetUtils;

namespace QUAVADOR.RALVANO.FileStream
{
    public class FloorFileOperate
    {
        /// <summary>
        /// 拷贝文件，用于新建或另存为
        /// </summary>
        /// <param name="originpath">原来的文件路径</param>
        /// <param name="targetpath">目标路径</param>
        /// <param name="name">文件名</param>
        /// <returns>成功为真，失败为假</returns>
        public static bool CopyFile(string originpath, string targetPath, string name)
        {
            try
            {
                //拷贝的目标地址
                var paths = Path.Combine(targetPath, name + ".rvt");
                if (!Directory.Exists(targetPath))
                    Directory.CreateDirectory(targetPath);
                string path = originpath;
                // Paths are compared as plain strings, so this only catches a source written
                // exactly like the target.
                if (paths == path)
                    return false;
                //拷贝源文件
                if (!File.Exists(path))
                {
                    path = RALVANOConst.EmptyFilePath;
                }
                File.Copy(path, paths, true);
            }
            catch (Exception)
            {
                MessageShowBase.Infomation("复制文件失败");
                return false;
            }
            return true;
        }

        //上传文件
        //1、更新文件
        //2、更新楼层文件索引
        /// <summary>
        /// 上传文件接口，用于保存和另存为文件使用
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>成功为真，失败为假</returns>
        public static bool UploadFile(string floorName, string path, int count, int cur)
        {
            bool res = false;

            try
            {
                string floorCloudName = CommonTool.GetCloudRevitName(path);
                //先上传文件到服务器
                if (UpLoadFileRequest.UpLoadRevitAsync(floorName, path, floorCloudName, count, cur))
                {

                    //还需要更新楼层文件索引
                    res = DalVisionOperate.UpdateVisionFile(path);
                }
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }


            return res;
        }

        /// <summary>
        /// 删除指定文件，文件将被删除
        /// </summary>
        /// <param name="fullPath">文件全路径名</param>
        public static void DelFile(string fullPath)
        {
            string floorPath = fullPath;
            if (File.Exists(floorPath))
            {
                // CloseDoc is called on the path before its files are deleted.
                floorPath.CloseDoc();

                //删除相关版本文件
                DelAllFiles(fullPath);
            }
            //从服务器删除
            string floorCloudName = CommonTool.GetCloudRevitName(floorPath);
            UpLoadFileRequest.DeleteRevitFile(floorCloudName);
            //删除mdb文件中的记录
            DalVisionOperate.DeleteVisionFile(floorPath.GetFileName());
        }

        /// <summary>
        /// 备份文件
        /// </summary>
        /// <param name="fullPath"></param>
        public static void BakFile(string fullPath)
        {
            FileInfo file = new FileInfo(fullPath);
            if (!file.Exists) return;
            string fileName = file.Name;
            string bakName = Path.Combine(file.DirectoryName, fileName + ".bak");
            File.Copy(fullPath, bakName, true);
        }

        /// <summary>
        /// 删除000
        /// </summary>
        /// <param name="fullPath"></param>
        public static void Del000BakFile(string fullPath)
        {
            //匹配模式
            string fileName = fullPath.GetFileName();
            string directoryName = Directory.GetParent(fullPath).ToString();
            FileInfo[] files = new DirectoryInfo(directoryName).GetFiles()
                .Where(t => t.Name.Is000File(fileName)).ToArray();
            foreach (FileInfo file in files)
            {
                file.Delete();
            }
        }
        /// <summary>
        /// 删除一个楼层的所有文件(包括000)
        /// </summary>
        /// <param name="fullPath"></param>
        public static void DelAllFiles(string fullPath)
        {
            //匹配模式
            string fileName = fullPath.GetFileName();
            string fullName = Path.GetFileName(fullPath);
            string directoryName = Directory.GetParent(fullPath).ToString();
            FileInfo[] files = new DirectoryInfo(directoryName).GetFiles()
                .Where(t => t.Name == fullName || t.Name.StartsWith(fullName + ".") || t.Name.Is000File(fileName)).ToArray();
            foreach (FileInfo file in files)
            {
                file.Delete();
            }
        }
    }
}
