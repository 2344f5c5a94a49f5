/*
 * Extends the process PATH with the given folders, or with this assembly's folder when none are
 * given. It also shuts CEF down on request.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Collections.Generic;

namespace CEFSharpWpf
{
    public class SetBrowserEnvironment
    {
        public static void SetEnvironment(params string[] paths)
        {
            List<string> pathList = new List<string>();
            if(!paths.Any())
            {
                string betDirPath = Path.GetDirectoryName(Assembly.GetAssembly(typeof(SetBrowserEnvironment)).Location);
                pathList.Add(betDirPath);
            }
            else
            {
                pathList.AddRange(paths);
            }
            var pathBuilder = new StringBuilder();
            foreach (var item in pathList)
            {
                // Each folder gets a leading separator, so PATH "C:\A" plus folder "D:\app"
                // becomes "C:\A;D:\app". Every call appends again, even when the folder is already
                // listed.
                pathBuilder.Append(";" + item);
            }
            var betPath =  Path.Combine(pathBuilder.ToString());
            var newPath = Environment.GetEnvironmentVariable("PATH") + betPath;
            Environment.SetEnvironmentVariable("PATH", newPath, EnvironmentVariableTarget.Process);
        }

        public static void StopCef()
        {
            CefSharp.Cef.Shutdown();
        }
    }
}
