/*
 * Each instance makes a uniquely named folder from a new GUID; File joins a name onto it without
 * creating anything, and Dispose removes the folder with everything in it if it still exists.
 */
using System;
using System.IO;

namespace RALVANO.Tests.WelraTec
{
    /// <summary>A fresh folder under the temp path, deleted on dispose.</summary>
    sealed class TempDir : IDisposable
    {
        /// <summary>
        /// The field is named Path, so the class has to be written out as System.IO.Path.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public TempDir() { Directory.CreateDirectory(Path); }

        public string File(string name) => System.IO.Path.Combine(Path, name);

        public void Dispose()
        {
            if (Directory.Exists(Path)) Directory.Delete(Path, true);
        }
    }
}
