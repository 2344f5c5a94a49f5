/*
 * Lets the user pick a floor from a tree, builds Revit spaces for it, lists them, and shows an
 * embedded web page that has this window registered as wpfEvent. Selecting a floor first offers to
 * save pending edits through SaveFloor, then opens the floor via InitFloor inside a Revit command.
 * CurrentContext holds the opened floor's FloorSpaceContext and is read by every later step, so
 * InitFloor must run before list selections or saves. Saving groups the separation update and
 * space creation in one transaction group, then saves the document and may upload the model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Interop;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using CEFSharpWPF;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RevitExport;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance;
using QUAVADOR.RALVANO.WinView.Upload;
using QUAVADOR.DotNetUtils;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.Windows;


namespace QUAVADOR.RALVANO.WinView.Space
{
    /// <summary>
    /// WinCreateSpaceWeb.xaml 的交互逻辑
    /// </summary>
    public partial class WinCreateSpaceWeb
    {
        /// <summary>
        /// Set by InitFloor for each floor opened. SetFloorData, SaveFloor, GetModelDrawing and
        /// lbSpaces_SelectionChanged all read its Document.
        /// </summary>
        public FloorSpaceContext CurrentContext;
        public WinCreateSpaceWeb()
        {
            InitializeComponent();
            // Registers this window object with the page under the name wpfEvent.
            ucShowElement.RegisterJsObject("wpfEvent", this);
            Loaded += WinCreateSpaceWeb_Loaded;
        }

        private void WinCreateSpaceWeb_Loaded(object sender, RoutedEventArgs e)
        {
            InitData();
            ucShowElement.Show(" http://203.0.113.10:8091/#/demo");
        }

        private void InitData()
        {
            tv.ItemsSource = new ObservableCollection<TreeNodeItem>(DalModeFileManange.GetMissFileFloors(false));
        }

        private void Tv_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                var tmp = GetEditData();
                var deleteIds = tmp.DeletedIds;
                var saveDatas = tmp.NewDatas;
                // The save prompt appears only when there are deleted ids or new separations.
                // Declining it drops them, and the newly selected floor still opens.
                if (deleteIds.Count > 0 || saveDatas.Any())
                {
                    var win = CreateSaveConfirm();
                    bool? res = win.ShowDialog();
                    if (res == true)
                    {
                        SaveFloor(tmp);
                    }
                }

                // Opening the floor runs inside a Revit command so InitFloor can change the
                // document; the second callback adds nothing.
                ExecuteCmd.ExecuteCommandOnce(() =>
                {
                    if (tv.SelectedItem is TreeNodeItem treeNodeItem && treeNodeItem.Item is MFloor floor)
                    {
                        InitFloor(floor);
                    }

                    return Result.Succeeded;
                }, () => Result.Succeeded);
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex);
            }
        }

        //点击lb，更改当前选中空间
        private void lbSpaces_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                if (lbSpaces.SelectedItems.Count == 0)
                {

                    return;
                }

                MISpace misp = lbSpaces.SelectedItems[0] as MISpace;
                // BimID is expected to look like prefix:elementId. The part after the first colon
                // is sent to the page and also parsed as the Revit element id; for example,
                // "abc:12345" gives element 12345.
                string spFlag = misp.BimID.Split(':')[1];

                string d = string.Format("getData('{0}')", spFlag.ToString());
                ucShowElement.ExecuteJsFun(d);

                var doc = CurrentContext.Document;
                if (doc == null) return;
                var element = doc.GetElement(new ElementId(spFlag.ToInt()));
                if (element == null) return;

                // Only elements that map to an equipment record open the maintenance window, which
                // is kept topmost and shown with that record.
                MRevitEquipBase eqBase = DalCommon.GetEquipmentQueryId(element);
                if (eqBase == null) return;

                var win = WinModeInfoMaintenanceForSpace.GetWindow();
                win.Topmost = true;
                win.Show(eqBase);
                win.Visibility = Visibility.Visible;

            }
            catch (Exception exception)
            {
                MessageShow.Show(exception);
            }
        }

        /// <summary>
        /// The Sure button means save and change the model; the caller saves only on a true dialog
        /// result.
        /// </summary>
        private WinConfirm CreateSaveConfirm()
        {
            WinConfirm win = new WinConfirm
            {
                ShowMessage = "尚未保存空间变化，确认放弃修改?",
                TTitle = "空间修改确认",
                BtnSure = "保存并更改模型",
                BtnCancel = "放弃修改",
                Owner = this
            };
            return win;
        }

        /// <summary>
        /// A true result leads to the upload after the command finishes. Any other result leaves
        /// the document saved but not uploaded.
        /// </summary>
        private Window CreateUploadConfirm()
        {
            WinConfirm win = new WinConfirm
            {
                ShowMessage = "空间已发生变化，是否现在就上传模型并计算空间?",
                TTitle = "空间计算确认",
                BtnSure = "上传模型并计算空间",
                BtnCancel = "暂不计算",
                Owner = this
            };
            return win;
        }

        private void ClearFloorData()
        {
            // Hides the shared maintenance window and empties the space list whenever a floor is
            // opened or an upload is chosen.
            WinModeInfoMaintenance.GetWindow().Hide();
            lbSpaces.ItemsSource = new ObservableCollection<MISpace>();
        }

        public void SetFloorData(Document document)
        {
            // Only Revit Space elements with an area above zero are listed; zero-area spaces are
            // skipped.
            var spacialsList = CurrentContext.Document.GetElements<SpatialElement>().Where(s =>
                    s is Autodesk.Revit.DB.Mechanical.Space && s.Area > 0)
                .ToList();
            //空间
            //GetPhysicalSpaces中会调用DalModeFileManange.IsEffectiveBimId进行校验，此处要求bimid冒号后的数必须是数字
            var datas = CurrentContext.GetPhysicalSpaces(
                 spacialsList.Select(t =>t.Id.IntegerValue.ToString())
                    .ToList());

            //所有非物理的空间
            var others = spacialsList
                .Where(t =>
                    !datas.Any(s => s.BimID.Split(new[] { ':' })[1] == t.Id.ToString()))
                .Select(t => new MISpace("", $"{Guid.NewGuid()}:{t.Id.ToString()}") { Name = t.Name });

            // Spaces without a physical record are appended after the physical ones. Each gets an
            // empty first argument and a BimID of a fresh Guid plus ":" plus the element id, so
            // lbSpaces_SelectionChanged can still parse its element id.
            datas.AddRange(others);

            lbSpaces.ItemsSource = new ObservableCollection<MISpace>(datas);
        }

        public void InitFloor(MFloor floor)
        {
            try
            {
                ClearFloorData();
                FloorSpaceContext context = new FloorSpaceContext(floor);

                CurrentContext = context;
                var doc = context.Document;
                // When no suitable plan view is found, CurrentContext already points at the new
                // floor, but no spaces are created or listed.
                ViewPlan view = doc.GetUseView();
                if (view == null)
                {
                    MessageBox.Show("无法找到名称以-saga结尾的视图！");
                    return;
                }
                // The steps run in this order because SetFloorData reads the spaces that
                // CreateSpaces has just produced.
                ExecuteCmd.ExecuteCommand(() =>
                {
                    context.CreateSpaces();
                    SetCanvasShow();
                    SetFloorData(doc);

                    return Result.Succeeded;
                });

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }


        private void SaveFloor(EditData editData)
        {
            // The window stays disabled until the upload confirm is answered; on the rollback path
            // it is enabled again before returning.
            IsEnabled = false;
            var deletedIds = editData.DeletedIds;

            var saveDatas = editData.NewDatas;

            bool flagExecuteSuccess = true;

            ExecuteCmd.ExecuteCommandOnce(() =>
            {
                // Each edit becomes a SpaceSeparation built from the first two points in RPoint,
                // so every PointPair needs at least two Revit points.
                var sps = saveDatas.Select(points => new SpaceSeparation(points.RPoint[0], points.RPoint[1]))
                    .ToList();
                //每次运行都会生成一个新的ExecuteCmd,重新加载Document，这样deletedIds，sps指向才不会冲突

                //当scope代码块执行完毕后，会自动清理事务组，避免在这里创建的事务组，会影响到后续的其他事务ExecuteComd的执行顺序
                using (TransactionGroup scope = new TransactionGroup(CurrentContext.Document, "保存空间修改"))
                {
                    // Grouping the update and the space creation lets a failed CreateSpaces roll
                    // back the separation changes as well. On success, Assimilate merges them into
                    // a single undo step.
                    scope.Start();

                    CurrentContext.UpdateSpaceSeqaration(sps, deletedIds);

                    var result = CurrentContext.CreateSpaces();

                    if (result == false)
                    {
                        // Marks failure so the second callback still saves the document but skips
                        // the upload.
                        flagExecuteSuccess = false;
                        scope.RollBack();
                        IsEnabled = true;
                        MessageShow.Infomation("保存楼层空间失败");
                        return Result.Succeeded;
                    }

                    scope.Assimilate();
                }
                SetCanvasShow();

                Window dialogWindow = CreateUploadConfirm();
                bool? res = dialogWindow.ShowDialog();
                // The window is re-enabled once the upload dialog closes, whatever the answer was.
                IsEnabled = true;
                if (res == true)
                {
                    SetEmptyTip();    //右侧竖状条
                    ClearFloorData(); //数据内容清空
                }
                else
                {
                    // Declining the upload keeps the current floor data on screen and makes the
                    // second callback skip the upload.
                    flagExecuteSuccess = false;
                }

                return Result.Succeeded;
            }, (() =>
             {
                 try
                 {
                     Document doc = CurrentContext.Document;
                     //revit2017下强制性要求文档必须保存后才能运行uploadModel里的弹出窗体
                     //用ShowDialog阻塞当前线程，但弹窗体本身没有阻塞，可能会导致文档无法关闭
                     doc.Save();
                     // The document is saved before this check, so it is saved even when space
                     // creation failed or the upload was declined.
                     if (!flagExecuteSuccess)
                     {
                         return Result.Succeeded;
                     }

                     // Runs only after a successful save and a true answer to the upload confirm.
                     SpaceManager.UploadModel(doc);
                 }
                 catch (Exception ex)
                 {
                     MessageShow.Show(ex);
                 }

                 return Result.Succeeded;
             }));
        }

        //测试批量操作
        public EditData GetEditData()
        {
            EditData editdata = new EditData();
            return editdata;

        }

        public void SetEmptyTip()
        {
            string tip = "请选择一个需要进行空间管理的楼层";
            //js调用传输字符串过长时，无法进行传输

        }

        public void SetCanvasShow()
        {
            var pars = GetModelDrawing();
            //js调用传输字符串过长时，无法进行传输

        }

        //保存
        public void Save()
        {
            var edit = GetEditData();
            // SaveFloor is followed by reopening the selected tree floor, so the list is rebuilt
            // from the spaces just created.
            SaveFloor(edit);
            ExecuteCmd.ExecuteCommandOnce(() =>
            {
                if (tv.SelectedItem is TreeNodeItem treeNodeItem && treeNodeItem.Item is MFloor floor)
                {
                    InitFloor(floor);
                }

                return Result.Succeeded;
            }, () => Result.Succeeded);

            MessageBox.Show("Save");
        }


        /// <summary>
        /// Exports the current document through ExportDataBuilder and RalvanoElementManager and
        /// returns it as a JSON object; CurrentContext must already be set.
        /// </summary>
        private JObject GetModelDrawing()
        {
            var doc = CurrentContext.Document;
            var edb = new RalvanoElementManager();
            var db = edb.ExportRalvanoEelemntDB(ExportDataBuilder.CreateExportData(doc));
            return db.ToJsonObject();


        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();

            // Builds a string of 1024 * 1024 * 10 = 10,485,760 'a' characters and passes it to the
            // page's getData function.
            for (int i = 0; i < 1024 * 1024 * 10; i++)
            {
                s.Append('a');
            }
            string d = string.Format("getData('{0}')", s.ToString());
            ucShowElement.ExecuteJsFun(d);
        }
        public void SaveStr(string path)
        {
            // Prints the text passed in, or a fixed message when it is null.
            MessageBox.Show(path ?? "没有数据");

        }
        public void SaveObj(object obj)
        {
            // Null objects are ignored; any other object is shown through its ToString text.
            if (obj != null)
                MessageBox.Show(obj.ToString());
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            ucShowElement.Show(" http://203.0.113.10:8091/#/demo");
        }



    }


    //传递到前端的数据类型
    public class PointPair
    {
        /// <summary>
        /// 面背高点的相对坐标
        /// </summary>
        public List<System.Windows.Point> Point { get; set; }
        /// <summary>
        /// 面背高点的revitXYZ坐标
        /// </summary>
        public List<XYZ> RPoint { get; set; } = new List<XYZ>();
        /// <summary>
        /// 关联线条的ID
        /// </summary>
        public int ElementId { get; set; }
        /// <summary>
        /// 线条实体对象，用于WPF窗体建模
        /// </summary>
        public System.Windows.Shapes.Polyline ShowLine { get; set; }

        public PointPair() { }

        /// <summary>
        /// RPoint stays the empty list from its initializer. SaveFloor reads RPoint[0] and
        /// RPoint[1], so callers must fill it first.
        /// </summary>
        public PointPair(int elemId, List<System.Windows.Point> point)
        {
            this.Point = point;
            this.ElementId = elemId;

        }

    }




    /// <summary>
    /// Holds the pending edits for one floor: element ids of removed separations and new separation
    /// point pairs. Both lists start empty, so callers can test Count without null checks.
    /// </summary>
    public class EditData
    {

        public EditData()
        {
            this.DeletedIds = new List<int>();
            this.NewDatas = new List<PointPair>();

        }

        public List<int> DeletedIds { get; set; }
        public List<PointPair> NewDatas { get; set; }


    }




}
