using System.IO;
using Newtonsoft.Json;

namespace QUAVADOR.DotNetUtils.Logger
{
    /// <summary>
    /// What was done to an element of a model. The names are written into the change logs.
    /// </summary>
    public enum DocumentChangedOperator
    {
        Unknow = 0,
        None,
        Add,
        ADDED,
        Update,
        Modify,
        Delete,
        Del,
        Deleted,
        DeleteSave,
        ClearBIMID,
        Correct,
        DoNothing,
        Name,
        Syn
    }

    /// <summary>
    /// One line of a model's change log.
    /// </summary>
    public class DocumentChangedLogMode
    {
        public string DataTime { get; set; }
        public string DocPath { get; set; }
        public string DocName { get; set; }
        /// <summary>
        /// The name of a <see cref="DocumentChangedOperator"/>.
        /// </summary>
        public string Operator { get; set; }
        public string Id { get; set; }
        public string Type { get; set; }
        public string Family { get; set; }
        public string Category { get; set; }

        /// <summary>
        /// The entry as JSON on one line.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.None);
        }
    }

    /// <summary>
    /// The temporary change log of a model, kept until the model is saved.
    /// </summary>
    public static class DocumentChangedLog
    {
        /// <summary>
        /// Appends one entry, ending in "\r\n", to the model's temporary log: "RALVANO\" + MD5 of the
        /// model's path + "TempRevit.log" in the user's folder, where the save of the model reads it.
        /// </summary>
        public static void Log(string docPath, string json)
        {
            var path = Path.Combine(AppBaseInfo.AppTempFilePath, $"RALVANO\\{docPath.ToMD5()}TempRevit.log");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, json + "\r\n");
        }
    }
}
