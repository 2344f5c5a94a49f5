/*
 * Reads document change logs stored per floor and turns each line into a DocumentChangedLogMode.
 * GetAllRevitFiles walks the floor tree for floor Ids, GetAllLogs reads each Id's log through
 * GetLogs, and LoadLog filters that combined result by time and floor. CombineLogs works
 * separately on a list it is given and shortens that list in place.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUAVADOR.RALVANO.DataArrange
{
    /// <summary>
    /// 管理日志操作
    /// </summary>
    public class DalLogOperate
    {
        /// <summary>
        /// 获取日志
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static List<DocumentChangedLogMode> GetLogs(string path)
        {
            List<DocumentChangedLogMode> logs = new List<DocumentChangedLogMode>();
            string logInfo = ProjectLogManager.GetLogInfo(path);
            // Records are separated by CRLF; empty pieces, such as the one after a trailing CRLF,
            // are skipped below.
            List<string> list = logInfo.Split(new string[] { "\r\n" }, StringSplitOptions.None).ToList();
            foreach (string item in list)
            {
                // A line that fails to parse is logged and dropped, so one bad record does not
                // lose the rest of the log.
                try
                {
                    if (item.IsNotNullEmpty())
                    {
                        DocumentChangedLogMode log = item.JsonToObject<DocumentChangedLogMode>();
                        logs.Add(log);
                    }
                }
                catch (Exception ex)
                {
                    Log4Net.Info(ex.StackTrace);
                }
            }
            return logs;
        }

        /// <summary>
        /// Keeps records with DataTime at or after beginTime, and, unless floorId is empty, only
        /// those whose DocName equals it. The filters run lazily, so DateTime.Parse, which throws
        /// on text it cannot read, runs at ToList.
        /// </summary>
        public static List<DocumentChangedLogMode> LoadLog(DateTime beginTime, string floorId = "")
        {
            List<DocumentChangedLogMode> logs = GetAllLogs();
            var t1 = logs.Where(t => DateTime.Parse(t.DataTime) >= beginTime);
            if (floorId != "")
                t1 = t1.Where(t => t.DocName == floorId);
            return t1.ToList();
        }

        /// <summary>
        /// 获取项目所有关键日志记录
        /// </summary>
        /// <returns>项目所有关键日志记录</returns>
        public static List<DocumentChangedLogMode> GetAllLogs()
        {
            var lst = new List<DocumentChangedLogMode>();
            List<string> files = GetAllRevitFiles();
            foreach (string file in files)
            {
                List<DocumentChangedLogMode> logs = GetLogs(file);
                lst.AddRange(logs);
            }
            return lst;
        }
        /// <summary>
        /// 获取所有楼层文件的Id
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAllRevitFiles()
        {
            List<string> floorId = new List<string>();
            List<TreeNodeItem> treeNodes = DalModeFileManange.GetMissFileFloors(false);
            treeNodes.ForEach(tni => GetFilePaths(tni, floorId));
            return floorId;
        }
        /// <summary>
        /// 获取文件的Id
        /// </summary>
        /// <param name="tni"></param>
        /// <param name="files"></param>
        private static void GetFilePaths(TreeNodeItem tni, List<string> files)
        {
            // A floor node is a leaf for this depth-first walk: its Id is added and its children
            // are not visited.
            if (tni.Item is MFloor)
            {
                files.Add((tni.Item as MFloor).Id);
                return;
            }
            foreach (TreeNodeItem item in tni.Children)
            {
                GetFilePaths(item, files);
            }
        }

        /// <summary>
        /// 比较日志
        /// </summary>
        /// <param name="logs"></param>
        /// <returns>合并日志</returns>
        public static DocumentChangedLogMode CombineLogs(List<DocumentChangedLogMode> logs)
        {
            DocumentChangedLogMode log = null;
            while (true)
            {
                // Finds the first Name and first Syn entries; when both exist the span between
                // them, inclusive, is removed from the caller's list and the search repeats. E.g.
                // [Add, Name, Edit, Syn, Del]: begin 1, end 3, start 1, count 3, leaving [Add,
                // Del], so Add is returned.
                int _begin = logs.FindIndex(t => t.Operator == DocumentChangedOperator.Name.ToString());
                int _end = logs.FindIndex(t => t.Operator == DocumentChangedOperator.Syn.ToString());
                if (_begin != -1 && _end != -1)
                {
                    int start = _begin > _end ? _end : _begin;
                    int count = Math.Abs(_begin - _end) + 1;
                    logs.RemoveRange(start, count);
                    continue;
                }
                // With no pair left, the first entry is returned, or null for an empty list; if
                // only one kind remains, its first entry is returned.
                if (_begin == -1 && _end == -1)
                {
                    log = logs.FirstOrDefault();
                    break;
                }
                else
                {
                    int index = _begin != -1 ? _begin : _end;
                    log = logs[index];
                    break;
                }
            }
            return log;
        }
    }
}
