/*
 * Serializable record of one Revit file's name, MD5 code and version number.
 */
using System;

namespace QUAVADOR.RALVANO.FileStream
{
    [Serializable]
    public class RevitFileVision
    {
        private string m_FileName;
        private string m_MD5Code;
        private int m_Vision;

        public RevitFileVision()
        {
        }

        /// <summary>
        /// Starts a new file entry at version 0 with an empty MD5 code. The parameterless
        /// constructor leaves every field at its default for deserializers.
        /// </summary>
        public RevitFileVision(string floorName)
        {
            this.FileName = floorName;
            this.Vision = 0;
            this.MD5Code = "";
        }

        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        public string MD5Code
        {
            get { return m_MD5Code; }
            set { m_MD5Code = value; }
        }

        public int Vision
        {
            get { return m_Vision; }
            set { m_Vision = value; }
        }
    }
}
