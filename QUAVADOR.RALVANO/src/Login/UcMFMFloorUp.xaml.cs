/*
 * Backs a floor row in which the user chooses where the floor's model file comes from. The control
 * reads its MFloor from DataContext. It sets BeCopyPath to a picked .rvt file or to
 * RALVANOConst.EmptyFilePath, and it sets PathDisplay for display. Two grids swap visibility:
 * GridNoFile shows until a file or mode is known, and GridHasFile shows after that.
 * MFloorSequenceConverter turns a FloorModifyType into a bool that is false only for ItemAddDown
 * and ItemAddUp.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;

namespace QUAVADOR.RALVANO.Login
{
    internal class MFloorSequenceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Compares by ToString text, so an enum value and its name string both match; any
            // other value, for example None, gives true.
            return value.ToString() != FloorModifyType.ItemAddDown.ToString() &&
                   value.ToString() != FloorModifyType.ItemAddUp.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The conversion is one-way; binding back throws.
            throw new NotSupportedException();
        }
    }

    public partial class UcMFMFloorUp : UserControl
    {
        public UcMFMFloorUp()
        {
            InitializeComponent();
            Loaded += UcMFMFloorUpNone_Loaded;
        }

        private void UcMFMFloorUpNone_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts from the no-file layout; if DataContext is not an MFloor, this layout stays.
            GridNoFile.Visibility = Visibility.Visible;
            GridHasFile.Visibility = Visibility.Hidden;

                var mFloor = DataContext as MFloor;
                if (mFloor != null)
                    if (mFloor.ModifyType == FloorModifyType.None)
                    {
                        // An unchanged floor whose file is present shows its FullPath and switches
                        // to the has-file grid. An unchanged floor without a file keeps the
                        // no-file grid.
                        if (!mFloor.IsMissFile)
                        {
                            //副轮廓按照有文件处理
                            lblStateTip.Content = "";
                            lblButtonTip.Content = "重新指定模型文件";
                            mFloor.PathDisplay = mFloor.FullPath;
                            ChangeUIDisplay();
                        }
                        else
                        {
                            lblStateTip.Content = "无模型文件";
                        }
                    }
                    else
                    {
                        // Any ModifyType other than None gets the import tip and the auto-create
                        // message, and shows the has-file grid.
                        lblStateTip.Content = "无模型文件";
                        lblButtonTip.Content = "导入已经存在的模型文件";
                        mFloor.PathDisplay = "系统将自动创建模型文件,若您已有模型文件也可以导入";
                        ChangeUIDisplay();
                    }
            
        }
     

        /// <summary>
        /// Stores the picked file as BeCopyPath and displays it as "picked name =》 FullPath".
        /// Unlike BtnExportFile_OnClick, it leaves the grids as they are.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            //状态有 刚加载未操作和操作了三中状态
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = @"项目文件|*.rvt";
            // Cancelling the dialog changes nothing.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = dialog.FileName;
                string lastName = fileName.GetFileName();
                lblStateTip.Content = "保存修改后生效";
                lblButtonTip.Content = "重新指定模型文件";
                var mFloor = DataContext as MFloor;
                if (mFloor != null)
                {
                    // Only the floor object is updated here; the tip tells the user that the
                    // choice applies once the change is saved.
                    mFloor.BeCopyPath = fileName;
                    mFloor.PathDisplay = lastName + " =》 " + mFloor.FullPath;
                    lblStateTip.Content = "保存修改后生效";
                }
            }
        }

        /// <summary>
        /// Points BeCopyPath at RALVANOConst.EmptyFilePath in place of a user file, then shows the
        /// floor's own path.
        /// </summary>
        private void BtnAutoGenerateMode_OnClick(object sender, RoutedEventArgs e)
        {
            string filePath = RALVANOConst.EmptyFilePath;
            lblButtonTip.Content = "重新指定模型文件";
            lblStateTip.Content = "保存修改后生效";
            var mFloor = DataContext as MFloor;
            if (mFloor != null)
            {
                mFloor.BeCopyPath = filePath;
                mFloor.PathDisplay = mFloor.FullPath;
            }

            // Runs even when DataContext is not an MFloor, so the grid switches without any path
            // being stored.
            ChangeUIDisplay();
        }

        /// <summary>
        /// Same file pick as ButtonBase_OnClick, but after a pick it also switches to the has-file
        /// grid.
        /// </summary>
        private void BtnExportFile_OnClick(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = @"项目文件|*.rvt";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = dialog.FileName;
                string lastName = fileName.GetFileName();
                lblStateTip.Content = "保存修改后生效";
                lblButtonTip.Content = "重新指定模型文件";
                var mFloor = DataContext as MFloor;
                if (mFloor != null)
                {
                    mFloor.BeCopyPath = fileName;
                    mFloor.PathDisplay = lastName + " =》 " + mFloor.FullPath;
                }

                ChangeUIDisplay();
            }
        }

        /// <summary>
        /// Used by every handler that settles a file or the auto-create mode; outside the Loaded
        /// handler, nothing here switches back to GridNoFile.
        /// </summary>
        private void ChangeUIDisplay()
        {
            GridNoFile.Visibility = Visibility.Hidden;
            GridHasFile.Visibility = Visibility.Visible;
        }
    }
}
