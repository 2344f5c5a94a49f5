/*
 * Plain holder for a QR key along with project, object and FmId values. Unlike the other models,
 * its setters raise no change notification, so bound views won't refresh when a value changes.
 */
using QUAVADOR.DotNetUtils;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// MBQRCode
    /// </summary>
    public  class MQRCode 
    {
        private string m_QRKey;

        private string m_ProjectId;

        private string m_ObjectId;

        private string m_FmId;

        /// <summary>
        /// Each property is a bare field wrapper with no checks; null and empty strings are stored
        /// as given.
        /// </summary>
        public string QRKey
        {
            get
            {
                return m_QRKey;
            }
            set
            {
                 m_QRKey = value;
            }
        }

        public string ProjectId
        {
            get
            {
                return m_ProjectId;
            }
            set
            {
                 m_ProjectId = value;
            }
        }

        public string ObjectId
        {
            get
            {
                return m_ObjectId;
            }
            set
            {
                 m_ObjectId = value;
            }
        }

        public string FmId
        {
            get
            {
                return m_FmId;
            }
            set
            {
                 m_FmId = value;
            }
        }


    }
}
