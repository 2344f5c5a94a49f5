/*
 * Asks the user where to save an attachment, then downloads it there. The save dialog is
 * pre-filled with the key as the file name. Only the folder the user picks is passed on to
 * UpLoadFileRequest.DownLoadRevitFile, together with the key. Cancelling the dialog returns false
 * without downloading.
 */
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.FileStream;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.RALVANO.Tools;
using System.IO;
using System.Windows;

namespace QUAVADOR.RALVANO.RequestData
{
    public class UploadAttachRequest
    {
        public static bool DownloadAttach(string key)
        {
            SaveFileDialog pSaveFileDialog = new Microsoft.Win32.SaveFileDialog();            
            pSaveFileDialog.Filter = @"All files(*.*)|txt files(*.txt)|*.txt|xls files(*.xls)|*.xls|*.*";            
            pSaveFileDialog.FileName = key;
            pSaveFileDialog.RestoreDirectory = true;
            if (pSaveFileDialog.ShowDialog() == true)
            {
                var strOutPutPath = pSaveFileDialog.FileName;
                // Only the parent folder is kept: a different file name typed by the user is not
                // passed on; only the folder and the key are.
                string directoryInfo = Directory.GetParent(strOutPutPath).ToString();
                return UpLoadFileRequest.DownLoadRevitFile(directoryInfo, key);
            }
            return false;
        }
    }
}
