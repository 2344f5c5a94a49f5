/*
 * Models a floor and its local model file, named after the floor Id with the .rvt extension inside
 * the floor's local folder. GetNewFloor fills in a new floor's sequence and names, Save(parent)
 * takes any missing building Id and folder from the parent building node, and Save then acts on
 * ModifyType: it creates, updates or deletes the floor on the platform and copies, uploads or
 * deletes the model file. Restore also rolls back the pending copy path and change type when an
 * edit is cancelled.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Login;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 楼层及其本地模型文件：工作目录\项目Id\楼栋Id\楼层Id.rvt
    /// </summary>
    public class MFloor : MFileBase
    {
        private string m_LocalName;
        private int m_Sequence;
        private FloorModifyType m_ModifyType;

        /// <summary>
        /// The Description text is the info-point key used to fill this property and to build the
        /// info JSON sent on save.
        /// </summary>
        [Description("FloorName")]
        public string Name { get; set; }

        [Description("FloorLocalID")]
        public string LocalId { get; set; }

        [Description("FloorLocalName")]
        public string LocalName
        {
            get { return m_LocalName; }
            set { m_LocalName = value; NotifyPropertyChanged(nameof(LocalName)); }
        }

        /// <summary>
        /// 楼层序号：地上为正，地下为负
        /// </summary>
        [Description("FloorSequenceID")]
        public int Sequence
        {
            get { return m_Sequence; }
            set { m_Sequence = value; NotifyPropertyChanged(nameof(Sequence)); }
        }

        /// <summary>
        /// 楼层类型，"4"为夹层
        /// </summary>
        [Description("FloorType")]
        public string FloorType { get; set; }

        public string BuildingId { get; set; }

        /// <summary>
        /// 模型文件名（不含扩展名）就是楼层Id
        /// </summary>
        public string RevitName
        {
            // A floor not yet created on the platform has no Id, so it has no file name;
            // IsMissFile treats that case as missing.
            get { return Id; }
        }

        public string FullPath
        {
            // For example, a local path D:\W\P\B and Id F give D:\W\P\B\F.rvt.
            get { return Path.Combine(LocalPath, RevitName + ".rvt"); }
        }

        /// <summary>
        /// 保存时复制为本楼层模型的文件
        /// </summary>
        public string BeCopyPath { get; set; }

        /// <summary>
        /// Picks the branch that Save takes; a successful save resets it to None.
        /// </summary>
        public FloorModifyType ModifyType
        {
            get { return m_ModifyType; }
            set { m_ModifyType = value; NotifyPropertyChanged(nameof(ModifyType)); }
        }

        public bool IsMissFile
        {
            // True when there is no Id or no file at FullPath.
            get { return RevitName.IsNullOrEmpty() || !File.Exists(FullPath); }
        }

        /// <summary>
        /// 平台上的锁定状态，每次读取都查询
        /// </summary>
        public MFloorLock FloorLock
        {
            // Each read is a platform query; keep the result instead of reading the property
            // repeatedly.
            get { return LockConvert.QueryFloorLockState(Id); }
        }

        protected override object CreateUserControlUp()
        {
            return new UcMFMFloorUp();
        }

        /// <summary>
        /// 新建的楼层：没有序号时排在所属楼栋最高楼层之上，没有名称时按序号命名
        /// </summary>
        public void GetNewFloor()
        {
            // A sequence of 0 means none has been assigned yet.
            if (Sequence == 0)
            {
                // Collects the floors under the tree node whose item is this floor's building.
                var floors = RALVANOControl.ProjectTree.Children.Where(t => t.Item.Id == BuildingId)
                    .SelectMany(t => t.Children).Select(t => t.Item).OfType<MFloor>().ToList();
                // Highest above-ground sequence, or 0 if there is none. For example, floors 1, 2
                // and -1 give top = 2, so the new floor gets 3; a building with only basements
                // gives the new floor 1.
                var top = floors.Where(f => f.Sequence > 0).Select(f => f.Sequence).DefaultIfEmpty(0).Max();
                Sequence = top + 1;
            }
            if (LocalName.IsNullOrEmpty())
                LocalName = CommonTool.GetFloorRevitFileName(Sequence);
            if (Name.IsNullOrEmpty())
                Name = LocalName;
            // Marks the new floor as having unsaved changes.
            State = true;
        }

        /// <summary>
        /// 保存到所属楼栋
        /// </summary>
        public bool Save(TreeNodeItem parent)
        {
            // Only a building parent fills in missing values; existing BuildingId and RelativePath
            // are kept. Floors share their building's relative folder.
            if (parent?.Item is MBuilding building)
            {
                if (BuildingId.IsNullOrEmpty()) BuildingId = building.Id;
                if (RelativePath.IsNullOrEmpty()) RelativePath = building.RelativePath;
            }
            return Save();
        }

        /// <summary>
        /// 按变更类型保存：新增的楼层在平台上创建并建立、上传模型文件；修改的楼层更新信息点，
        /// 指定了模型文件时重新上传；删除的楼层连同模型文件一起删除
        /// </summary>
        public override bool Save()
        {
            bool result;
            switch (ModifyType)
            {
                case FloorModifyType.ItemDel:
                    // A floor with no Id never reached the platform and counts as deleted already.
                    // Otherwise the local model file is removed only after the platform deletion
                    // succeeds.
                    result = Id.IsNullOrEmpty() || ModeFileConvert.DelFloor(Id);
                    if (result && Id.IsNotNullEmpty())
                        FloorFileOperate.DelFile(FullPath);
                    break;
                case FloorModifyType.ParentAdd:
                case FloorModifyType.ItemAddUp:
                case FloorModifyType.ItemAddDown:
                    // All three add types create the floor on the platform under BuildingId with
                    // the current info points.
                    var response = ModeFileRequest.AddFloor(BuildingId, GetInfosJObject());
                    result = response.IsSuccessRequest();
                    if (result)
                    {
                        // The new platform Id also becomes the model file name, so it must be set
                        // before SaveFile.
                        Id = (string)JObject.Parse(response)["id"];
                        // Without a chosen source file, the empty template is copied so the new
                        // floor still gets a model.
                        result = SaveFile(BeCopyPath ?? RALVANOConst.EmptyFilePath);
                    }
                    break;
                default:
                    // A floor without an Id skips the info update; the model is copied and
                    // uploaded again only when a source path was chosen.
                    result = Id.IsNullOrEmpty() || CommonConvert.UpdateInfosSigle(Id, GetInfosJObject());
                    if (result && BeCopyPath.IsNotNullEmpty())
                        result = SaveFile(BeCopyPath);
                    break;
            }
            // On failure, ModifyType, BeCopyPath and State are kept, so the same save can be run
            // again.
            if (result)
            {
                ModifyType = FloorModifyType.None;
                BeCopyPath = null;
                State = false;
            }
            return result;
        }

        /// <summary>
        /// 把文件复制为本楼层模型并上传
        /// </summary>
        private bool SaveFile(string sourcePath)
        {
            // The upload runs only if the copy into LocalPath under the floor's file name
            // succeeded; the file is uploaded under the floor's display name.
            return FloorFileOperate.CopyFile(sourcePath, LocalPath, RevitName)
                && FloorFileOperate.UploadFile(ToString(), FullPath, 1, 1);
        }

        /// <summary>
        /// 重新下载本楼层模型，isShowTip为真时提示结果
        /// </summary>
        public bool? ReDownLoad(bool isShowTip)
        {
            string msg = "";
            // The helper returns a nullable result and fills msg with the message text, which is
            // shown only when asked for.
            var result = DalUploadFloor.ReDownLoadFile(this, ref msg);
            if (isShowTip)
                MessageShowBase.Infomation(msg);
            return result;
        }

        /// <summary>
        /// Besides the base rollback, also brings back the pending copy source and change type, so
        /// a cancelled edit does not leave a queued add, delete or file replacement.
        /// </summary>
        protected override void Restore(MFileBase snapshot)
        {
            base.Restore(snapshot);
            var floor = (MFloor)snapshot;
            BeCopyPath = floor.BeCopyPath;
            ModifyType = floor.ModifyType;
        }

        public override string ToString()
        {
            // Display order is local name, then name, then the platform Id.
            if (LocalName.IsNotNullEmpty()) return LocalName;
            return Name.IsNotNullEmpty() ? Name : Id;
        }
    }
}
