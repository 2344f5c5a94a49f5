/*
 * Acts as the placeholder tile kept as the last item of an equipment's picture list. Its AddItem
 * command opens the type-selection dialog and inserts the chosen attachment just before itself.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMaintenance;
using QUAVADOR.RevitUtils;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMainten
{
    public class MServiceImageAdd : MServiceAttachment
    {
        public MServiceImageAdd() : base(null, null, ServiceImageType.image) { }


        [CommandAttribute]
        public void AddItem(object param)
        {
            var parentData = param as ObservableCollection<MServiceAttachment>;
            if (parentData == null) return;
            try
            {
                var winSelImage = new WinSelImageType();
                if (winSelImage.ShowDialog() == true)
                {
                    winSelImage.ServiceImage.MRevitEquip = MRevitEquip;
                    parentData.Insert(parentData.Count - 1, winSelImage.ServiceImage);
                    // For example, [A, B, Add] has Count 3, so the new item goes to index 2,
                    // giving [A, B, New, Add]. Take(3) then writes A, B and New to "Pic" without
                    // the placeholder.
                    ServiceImageOperate.UpdateAttachmentValue(MRevitEquip, parentData.Take(parentData.Count - 1).ToList(), "Pic");
                }
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex, false);
            }
        }

        public bool CanAddItem(object param)
        {
            return true;
        }
    }
}
