/*
 * Tracks a version number and MD5 hash per floor model file, both on the cloud and in a local
 * record, and compares them to decide whether a floor needs downloading or has local edits. Local
 * records are loaded lazily into a shared static list, changed in memory, and written back to a
 * file in the project folder. GetDownBackupState returns state 1, 2, 3 or null, which
 * IsFileChanged, IsModifyFileOverdue and GetNeedDownLoadFiles each filter differently.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Encrypt;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.DotNetUtils.Serializer;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using System.Linq;

namespace QUAVADOR.RALVANO.DataArrange
{
    /// <summary>
    /// 楼层版本操作
    /// </summary>
    public class DalVisionOperate
    {

        /// <summary>
        /// Read once, when the type is first initialized, so it holds the local path of the project
        /// current at that moment.
        /// </summary>
        public static string LocalVisionFilePath = RALVANOControl.ProjectCur.LocalPath;
        public static readonly string FileVisionName = "FileVision.json";
        static List<RevitFileVision> m_LocalVisions = null;
        public static List<RevitFileVision> LocalVisions
        {
            get
            {
                // The file is read only on first access; later calls return the same list, and
                // every edit below acts on it.
                if (m_LocalVisions == null)
                    m_LocalVisions = SerializerByXml.DeserializeList<RevitFileVision>(LocalVisionFilePath, FileVisionName);

                return m_LocalVisions;
            }
        }

        /// <summary>
        /// 获取云端版本号
        /// </summary>
        /// <param name="floorid"></param>
        /// <returns></returns>
        public static RevitFileVision GetCloudFileVision(string floorid)
        {
            return FloorVisionConvert.Query(floorid);
        }

        /// <summary>
        /// 获取本地版本号
        /// </summary>
        /// <param name="floorid"></param>
        /// <returns></returns>
        public static RevitFileVision GetLocalFileVision(string floorid)
        {
            var result = LocalVisions.FirstOrDefault(t => t.FileName == floorid);
            if (result == null)
            {
                // A floor with no local record gets a new one in the cached list, persisted only
                // when a later save writes the list.
                result = new RevitFileVision(floorid);
                LocalVisions.Add(result);
            }
            return result;

        }

        /// <summary>
        /// 更新云端版本号
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool UpdateVisionFile(string path)
        {
            bool result = false;
            if (!File.Exists(path)) return result;

            try
            {
                string floorid = path.GetFileName();
                RevitFileVision cvision = GetCloudFileVision(floorid);
                // The cloud version is bumped by one and stamped with the hash of the file on
                // disk, e.g. version 4 becomes 5 with the new MD5.
                cvision.Vision++;
                cvision.MD5Code = MD5Tools.GetMD5HashFromFile(path);

                result = FloorVisionConvert.Update(cvision);
                // The local copy is saved only when the cloud update succeeded.
                if (result) SaveLocalVision(floorid, cvision);

            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }

            return result;
        }
        /// <summary>
        /// 模型文件是否变更
        /// 1、本地没有楼层，说明云端已经新建楼层
        /// 2、版本号不一致，说明模型已经更新
        /// 3、MD5值不一致，说明模型在本地有修改
        /// </summary>
        /// <param name="path"></param>
        /// <param name="floorName"></param>
        /// <returns></returns>
        public static bool IsFileChanged(string path, string floorName)
        {
            var tmpState = GetDownBackupState(path, floorName);
            return tmpState?.Item2 == 1 || tmpState?.Item2 == 2 || tmpState?.Item2 == 3;
        }

        public static bool IsModifyFileOverdue(string path, string floorName)
        {
            var tmpState = GetDownBackupState(path, floorName);
            // States 1 and 2 mean the cloud holds a newer version; state 3, local edits on an
            // up-to-date version, is not counted here.
            return tmpState?.Item2 == 1 || tmpState?.Item2 == 2;
        }

        public static List<Tuple<string, int, string>> GetNeedDownLoadFiles()
        {
            List<Tuple<string, int, string>> result = new List<Tuple<string, int, string>>();
            List<MFloor> mFloors = DalProjectTree.GetAllFloors(true);
            foreach (var item in mFloors)
            {
                string path = item.FullPath;
                string floorName = item.ToString();
                var tmpState = GetDownBackupState(path, floorName);
                if (tmpState?.Item2 == 1 || tmpState?.Item2 == 2)
                    result.Add(tmpState);
            }
            return result;
        }

        private static Tuple<string, int, string> GetDownBackupState(string floorPath, string floorName)
        {
            Tuple<string, int, string> result = null;

            string floorid = floorPath.GetFileName();
            RevitFileVision cloudVision = GetCloudFileVision(floorid);
            RevitFileVision localVisision = GetLocalFileVision(floorid);

            // State 1 needs no hash: the file is absent locally but the cloud version is above
            // zero. An absent file with cloud version 0 falls through to the branch below.
            if (!File.Exists(floorPath) && cloudVision.Vision != 0)
            {
                result = new Tuple<string, int, string>(floorPath, 1, floorName);
            }
            else
            {
                try
                {
                    // The document is closed before hashing; a failure to close is only written to
                    // the console. An empty hash leaves the result null.
                    DocExtend.CloseDoc(floorPath);

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                string md5 = MD5Tools.GetMD5HashFromFile(floorPath);
                if (md5.IsNotNullEmpty())
                {
                    // Example: cloud 5, local 4 and a file hash equal to the stored local hash
                    // gives 1 (newer cloud, no local edits); a differing hash gives 2.
                    if (cloudVision.Vision > localVisision.Vision)
                    {
                        if (md5 == localVisision.MD5Code)
                        {
                            result = new Tuple<string, int, string>(floorPath, 1, floorName);
                        }
                        else
                        {
                            result = new Tuple<string, int, string>(floorPath, 2, floorName);
                        }
                    }
                    else
                    {
                        // With the cloud not ahead, e.g. both at 4, only a hash differing from the
                        // stored one gives 3; a match leaves null.
                        if (md5 != localVisision.MD5Code)
                        {
                            result = new Tuple<string, int, string>(floorPath, 3, floorName);
                        }

                    }
                }
            }


            return result;

        }

        /// <summary>
        /// 保存全部的文件版本信息（文件不存在时）
        /// </summary>
        public static void SaveLocalVision()
        {
            string path = Path.Combine(LocalVisionFilePath, FileVisionName);
            // Writes the whole list only when the file does not exist yet; an existing file is
            // left untouched.
            if (!File.Exists(path)) SerializerByXml.SerializeAndSave(LocalVisionFilePath, FileVisionName, LocalVisions);
        }

        /// <summary>
        /// 仅保存指定的楼层文件版本信息
        /// </summary>
        public static void SaveLocalVision(string floorName, RevitFileVision cvision)
        {
            var tmpFileVision = GetLocalFileVision(floorName);
            tmpFileVision.Vision = cvision.Vision;
            tmpFileVision.MD5Code = cvision.MD5Code;
            // Copies the cloud version and hash into the local record, then rewrites the whole
            // list file.
            SerializerByXml.SerializeAndSave(LocalVisionFilePath, FileVisionName, LocalVisions);
        }

        /// <summary>
        /// 删除本地及云端的文件版本信息
        /// </summary>
        /// <param name="floorid"></param>
        public static void DeleteVisionFile(string floorid)
        {
            // Removes the local record and rewrites the list before deleting the cloud record.
            LocalVisions.RemoveAll(t => t.FileName == floorid);
            SerializerByXml.SerializeAndSave(LocalVisionFilePath, FileVisionName, LocalVisions);
            FloorVisionConvert.Delete(floorid);

        }

    }
}
