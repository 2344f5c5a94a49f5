/*
 * Shows one floor of a Revit model as a 2D plan on a WPF canvas and lets the user edit the floor's
 * space separation lines. Walls are drawn black, existing separation lines green, columns as blue
 * squares, and spaces as selectable shapes. New lines are drawn in red, and red or green lines can
 * be deleted. When the selected floor item changes, InitFloor builds a FloorSpaceContext and reads
 * walls, lines and columns through LoadData. Inside an external command it then creates the spaces
 * and calls InitData, which computes bounds and scale and draws everything. m_minX, m_maxY and
 * m_scale map model coordinates to canvas points in MovePoint and back in WpfPointToReivt, so they
 * must be set before anything is drawn or converted. SaveFloor turns the red lines into model
 * point pairs and writes them, together with the deleted ids, inside one transaction group. After
 * the user confirms, it raises an external event that saves and uploads the document.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.Windows;
using Curve = Autodesk.Revit.DB.Curve;
using FamilyInstance = Autodesk.Revit.DB.FamilyInstance;
using Parameter = Autodesk.Revit.DB.Parameter;
using Path = System.IO.Path;
using Point = System.Windows.Point;
using XYZ = Autodesk.Revit.DB.XYZ;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace QUAVADOR.RALVANO.WinView.Space
{
    using Space = Autodesk.Revit.DB.Mechanical.Space;

    /// <summary>
    /// WinCreateSpace.xaml 的交互逻辑
    /// </summary>
    public partial class WinCreateSpaces : WinBase
    {
        /// <summary>
        /// Each read builds a new collection from DalModeFileManange.GetMissFileFloors(false); the
        /// constructor reads it once to fill the floor list.
        /// </summary>
        public ObservableCollection<TreeNodeItem> Items => new ObservableCollection<TreeNodeItem>(DalModeFileManange.GetMissFileFloors(false));
        /// <summary>
        /// 保存当前楼层涉及删除的空间分割线
        /// </summary>
        public List<int> DeletedPolylines = new List<int>();

        #region 缩放相关
        /// <summary>
        /// One point list per wall, from its tessellated location curve, set by LoadData.
        /// </summary>
        private List<List<XYZ>> m_wallsData;
        /// <summary>
        /// Minimums start at double.MaxValue and maximums at 0. GetBoundary overwrites all four
        /// only when it finds at least one point.
        /// </summary>
        private double m_minX = double.MaxValue, m_maxX = 0, m_minY = double.MaxValue, m_maxY = 0;
        /// <summary>
        /// Canvas pixels per model unit, recomputed in InitData so the drawing fits inside a 20 px
        /// margin on every side.
        /// </summary>
        private double m_scale = 10;
        /// <summary>
        /// Viewer position where the middle button was pressed; on release, the difference from it
        /// is applied as a pan.
        /// </summary>
        private Point m_previousMousePoint = new Point(0, 0);
        #endregion

        #region 空间分割线定义
        /// <summary>
        /// Existing separation lines, each with its element id and two 2D model points, drawn green
        /// in InitData.
        /// </summary>
        private List<PointPair> m_virXyzs;//虚拟线列表
        /// <summary>
        /// Column location points, with any point at the model origin filtered out by LoadData.
        /// </summary>
        private List<XYZ> m_columnsLocation;//柱子位置
        /// <summary>
        /// The red polyline being drawn. It is null between lines; a right click finishes the
        /// current one.
        /// </summary>
        private Polyline m_polyline;
        /// <summary>
        /// True while a red line is in progress, so that canvas_MouseMove drags its last point.
        /// </summary>
        private bool m_flag = false;
        /// <summary>
        /// Three-state mode: true draws red lines, false deletes lines on click, and null lets
        /// spaces be selected (Space_MouseDown requires null).
        /// </summary>
        private bool? m_isDraw = null;
        #endregion

        /// <summary>
        /// Set by InitFloor and read by InitData, SaveFloor and ShowSpacesListFrowServer; it is
        /// null until a floor has been loaded.
        /// </summary>
        public FloorSpaceContext CurrentContext;
        public WinCreateSpaces()
        {
            IsLoadHistroyData = false;
            InitializeComponent();
            tv.ItemsSource = Items;
            // The tips text is placed from canvas.ActualWidth/ActualHeight, which are only known
            // after layout, hence the Loaded handler.
            Loaded += MainWindow_Loaded;
            Closed += WinCreateSpaces_Closed;
        }

        /// <summary>
        /// Closing this window also closes the window returned by
        /// WinModeInfoMaintenance.GetWindow(), which InitFloor and SaveFloor only hide.
        /// </summary>
        private void WinCreateSpaces_Closed(object sender, EventArgs e)
        {
            ((Window)WinModeInfoMaintenance.GetWindow()).Close();
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            CanvasDefaultTips();
        }

        private void InitData()
        {
            // Must run before the scale is computed, since the scale divides the available size by
            // the bound ranges.
            GetBoundary();
            // Subtracting 40 leaves a 20 px margin on each side, matching the Offset(20, 20) in
            // MovePoint.
            double width = canvas.ActualWidth - 40, height = canvas.ActualHeight - 40;
            #region 计算缩放比例
            // The smaller ratio wins so both axes fit. For example, a 1040×440 canvas gives
            // 1000×400; with an X range of 100 and a Y range of 50 this is min(10, 8) = 8.
            m_scale = Math.Min(width / (m_maxX - m_minX), height / (m_maxY - m_minY));
            #endregion

            #region 绘制虚拟线和墙体
            // The element id goes into Tag so that delete mode can record it in DeletedPolylines
            // when the green line is clicked away.
            m_virXyzs?.ForEach(line =>
            {
                var polyline = CreateDefaultPolyLine(line.Point, Brushes.Green, 2);
                polyline.Tag = line.ElementId;
            });
            // Wall points are converted to 2D here and mapped to the canvas by
            // CreateDefaultPolyLine through AddPoints and MovePoint.
            m_wallsData.Select(wall => wall.Select(xyz => xyz.ToW2DPoint()).ToList()).ToList().ForEach(line =>
            {
                CreateDefaultPolyLine(line, Brushes.Black, 4);
            });
            #endregion

            DrawColumns();
            #region 绘制空间
            // Only Space instances with a positive area are drawn and listed.
            List<SpatialElement> spaces = CurrentContext.Document.GetElements<SpatialElement>().Where(s => s is Space && s.Area > 0).ToList();
            // Removes any Polyline tagged with a Space, then adds one SpaceElement per space.
            CreateAllSpaceSeq(spaces);

            #endregion

            ShowSpacesListFrowServer(spaces);
        }

        /// <summary>
        /// 获取窗口显示范围用来缩放
        /// </summary>
        private void GetBoundary()
        {
            // Bounds are gathered from walls, separation lines and columns; the spaces are not
            // included.
            List<double> xs = new List<double>();
            List<double> ys = new List<double>();
            m_wallsData.ForEach(list =>
            {
                list.ForEach(xyz =>
                {
                    xs.Add(xyz.X);
                    ys.Add(xyz.Y);
                });
            });

            m_virXyzs.ForEach(list =>
            {
                list.Point.ForEach(point =>
                {
                    xs.Add(point.X);
                    ys.Add(point.Y);
                });
            });

            m_columnsLocation.ForEach(point =>
            {
                xs.Add(point.X);
                ys.Add(point.Y);
            });

            // With nothing collected, the previous bounds are kept.
            if (xs.Count == 0 || ys.Count == 0) return;
            m_maxX = xs.Max();
            m_minX = xs.Min();
            m_maxY = ys.Max();
            m_minY = ys.Min();
        }

        /// <summary>
        /// 转换后画布上的点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private Point MovePoint(Point point)
        {
            // X is shifted by m_minX and Y is flipped around m_maxY, because canvas Y grows
            // downward while model Y grows upward. With m_minX = 0, m_maxY = 50 and scale 8, model
            // (10, 40) becomes (80, 80), then (100, 100) after the margin.
            Point result = new Point((point.X - m_minX) * m_scale, -(point.Y - m_maxY) * m_scale);
            result.Offset(20, 20);
            return result;

        }
        #region 柱子绘制
        /// <summary>
        /// Each column becomes a closed 14 px square outline centred on its mapped location, with
        /// the centre stored in Tag.
        /// </summary>
        private void DrawColumns()
        {
            foreach (XYZ item in m_columnsLocation)
            {
                var pt = MovePoint(new Point(item.X, item.Y));
                Polyline pline = new Polyline
                {
                    Stroke = System.Windows.Media.Brushes.Blue,
                    StrokeThickness = 2,
                    Tag = new Point(pt.X, pt.Y)
                };
                // Half the side length of the square.
                int rec = 7;
                // The path goes from the top-left corner down, right, up and back to the start, so
                // the fifth point closes the square.
                pt.Offset(-rec, -rec);
                pline.Points.Add(pt);
                pt.Offset(0, 2 * rec);
                pline.Points.Add(pt);
                pt.Offset(2 * rec, 0);
                pline.Points.Add(pt);
                pt.Offset(0, -2 * rec);
                pline.Points.Add(pt);
                pt.Offset(-2 * rec, 0);
                pline.Points.Add(pt);
                canvas.Children.Add(pline);
            }
        }
        #endregion

        #region 鼠标事件
        //鼠标移动
        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Ignores movement unless a line was started by a left click and not yet finished by a
            // right click.
            if (!m_flag)
                return;
            if (m_isDraw == true)
            {
                // Rubber-band effect: the last point follows the cursor until the next click fixes
                // it.
                m_polyline.Points[m_polyline.Points.Count - 1] = e.GetPosition(canvas);
                Console.WriteLine("Move: " + m_polyline.Points[m_polyline.Points.Count - 1]);
            }
        }

        //鼠标按下--针对于line  
        private void canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks add vertices only in draw mode.
            if (m_isDraw != true)
                return;
            Point pt = e.GetPosition(canvas);
            // The first click of a line creates a new red polyline; red is the colour that
            // GetPoints and the unsaved-change checks look for.
            if (m_polyline == null)
            {
                m_polyline = new Polyline()
                {
                    Stroke = System.Windows.Media.Brushes.Red,
                    StrokeThickness = 2,
                    FillRule = FillRule.EvenOdd
                };

                canvas.Children.Add(m_polyline);
                // The first point is passed through GeometryHelper.ConvertOnLinePoint before it is
                // stored.
                pt = GeometryHelper.ConvertOnLinePoint(pt, canvas, m_polyline);
            }
            // After the first click the line holds a fixed start and a moving end. Each later
            // click adds a point at the cursor, which becomes the new moving end, while the
            // previous end stays as a vertex.
            m_polyline.Points.Add(pt);
            if (m_polyline.Points.Count == 1)
                m_polyline.Points.Add(e.GetPosition(canvas));
            m_flag = true;
            // Any drawn point marks the floor as changed.
            btnSave.IsEnabled = true;
            Console.WriteLine("Left Down: " + e.GetPosition(canvas));
        }

        //缩放视图
        private void MoveElement(double scale, Point center, bool isReset = false)
        {
            // Zoom works by adding the delta to an existing ScaleTransform, with a floor of 0.3.
            // If a group has no scale yet, one is added at max(delta, 1). With no group at all, a
            // 1:1 group is installed and the delta only takes effect from the next call.
            if (canvas.RenderTransform is TransformGroup tg)
            {
                if (tg.Children.FirstOrDefault(tr => tr is ScaleTransform) is ScaleTransform sf)
                {
                    if (isReset)
                    {
                        sf.ScaleX = 1;
                        sf.ScaleY = 1;
                        return;
                    }
                    // Example: ScaleX 0.35 plus a delta of -0.1 gives 0.25, which is clamped to
                    // 0.3.
                    sf.ScaleX = Math.Max(sf.ScaleX + scale, 0.3);
                    sf.ScaleY = Math.Max(sf.ScaleY + scale, 0.3);
                }
                else
                {
                    scale = Math.Max(scale, 1);
                    ScaleTransform sft = new ScaleTransform { ScaleX = scale, ScaleY = scale };
                    tg.Children.Add(sft);
                }
            }
            else
            {
                TransformGroup transformGroup = new TransformGroup();
                ScaleTransform sft = new ScaleTransform { ScaleX = 1, ScaleY = 1 };
                transformGroup.Children.Add(sft);
                canvas.RenderTransform = transformGroup;
            }
        }

        /// <summary>
        /// 移动视图
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        private void MoveElement(double dx, double dy, bool isReset = false)
        {
            // Panning animates an existing TranslateTransform from its current offset to the
            // offset plus dx/dy; a reset targets 0 instead.
            if (canvas.RenderTransform is TransformGroup tg)
            {
                if (tg.Children.FirstOrDefault(tr => tr is TranslateTransform) is TranslateTransform tf)
                {
                    // The 0.01 s duration makes the pan look nearly instant while still going
                    // through the animation system.
                    DoubleAnimation animation = new DoubleAnimation(tf.X, isReset ? 0 : (tf.X + dx), TimeSpan.FromSeconds(0.01)) { EasingFunction = new SineEase() };
                    DoubleAnimation animation1 = new DoubleAnimation(tf.Y, isReset ? 0 : (tf.Y + dy), TimeSpan.FromSeconds(0.01)) { EasingFunction = new SineEase() };
                    tf.BeginAnimation(TranslateTransform.XProperty, animation);
                    tf.BeginAnimation(TranslateTransform.YProperty, animation1);
                }
                else
                {
                    TranslateTransform translateTransform = new TranslateTransform();
                    // A first pan inside an existing group starts from 0 and moves to dx/dy over
                    // 0.2 s.
                    DoubleAnimation animation = new DoubleAnimation(0, dx, TimeSpan.FromSeconds(0.2)) { EasingFunction = new SineEase() };
                    DoubleAnimation animation1 = new DoubleAnimation(0, dy, TimeSpan.FromSeconds(0.2)) { EasingFunction = new SineEase() };
                    translateTransform.BeginAnimation(TranslateTransform.XProperty, animation);
                    translateTransform.BeginAnimation(TranslateTransform.YProperty, animation1);
                    tg.Children.Add(translateTransform);
                }
            }
            else
            {
                // With no group yet, a group holding only the translation becomes the canvas
                // transform.
                TransformGroup transformGroup = new TransformGroup();
                TranslateTransform tft = new TranslateTransform();
                DoubleAnimation animation = new DoubleAnimation(0, dx, TimeSpan.FromSeconds(0.1)) { EasingFunction = new SineEase() };
                DoubleAnimation animation1 = new DoubleAnimation(0, dy, TimeSpan.FromSeconds(0.1)) { EasingFunction = new SineEase() };
                tft.BeginAnimation(TranslateTransform.XProperty, animation);
                tft.BeginAnimation(TranslateTransform.YProperty, animation1);
                transformGroup.Children.Add(tft);
                ScaleTransform sft = new ScaleTransform { ScaleX = 1, ScaleY = 1 };
                canvas.RenderTransform = transformGroup;
            }
        }

        //鼠标弹起 针对于line
        private void canvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            Point pt = e.GetPosition(canvas);

            // Delete mode removes only the first polyline that has a segment within 4 px of the
            // release point. Red lines are simply dropped. Green lines also have their element id
            // recorded. A black or blue segment hit first ends the search without removing
            // anything.
            if (m_isDraw == false)
            {
                foreach (var objVal in canvas.Children)
                {
                    if (objVal is Polyline polyline)
                    {
                        for (int i = 0; i < polyline.Points.Count - 1; i++)
                        {
                            if (PointIsInLine(pt, polyline.Points[i], polyline.Points[i + 1], 4))//去除多余的线
                            {
                                if (polyline.Stroke == Brushes.Red)
                                {
                                    canvas.Children.Remove(polyline);
                                    btnSave.IsEnabled = true;
                                }
                                else if (polyline.Stroke == Brushes.Green)
                                {
                                    // Tag holds the int element id set in InitData.
                                    DeletedPolylines.Add((int)polyline.Tag);
                                    canvas.Children.Remove(polyline);
                                    btnSave.IsEnabled = true;
                                }


                                // Returning right after the removal stops the foreach from
                                // advancing over the changed Children collection.
                                return;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        private void btnDraw_Click(object sender, RoutedEventArgs e)
        {
            // From select or delete mode this switches to drawing; a second click returns to
            // select mode (null).
            if (m_isDraw != true)
            {
                m_isDraw = true;
                Cursor = Cursors.Pen;
            }
            else
            {
                m_isDraw = null;
                Cursor = Cursors.Hand;
            }
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Delete mode, handled in canvas_PreviewMouseLeftButtonUp.
            m_isDraw = false;
            Cursor = Cursors.Cross;
        }

        /// <summary>
        /// 判断点point在不在线段p1p2上
        /// </summary>
        /// <param name="pf">判断点</param>
        /// <param name="p1">线段起点</param>
        /// <param name="p2">线段终点</param>
        /// <param name="range">范围</param>
        /// <returns>点在不在线上</returns>
        public static bool PointIsInLine(Point pf, Point p1, Point p2, double range = 0)
        {
            // k is the dot product of p1→p2 and p1→pf. It is zero or negative when pf projects at
            // or before p1, and at least d (the squared length) when it projects at or beyond p2,
            // so endpoints never count. A zero-length segment gives k = 0 and returns false before
            // any division.
            double k = (p2.X - p1.X) * (pf.X - p1.X) + (p2.Y - p1.Y) * (pf.Y - p1.Y);
            if (k <= 0)
            {
                return false;
            }
            double d = (p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y);
            if (k >= d)
            {
                return false;
            }
            // r is the fraction along the segment to the foot of the perpendicular. Example: p1
            // (0,0), p2 (10,0), pf (5,3) gives k = 50, d = 100, r = 0.5, foot (5,0) and distance
            // 3, which is within a range of 4.
            double r = k / d;
            double x = p1.X + (p2.X - p1.X) * r;
            double y = p1.Y + (p2.Y - p1.Y) * r;
            return Math.Sqrt((pf.X - x) * (pf.X - x) + (y - pf.Y) * (y - pf.Y)) <= range;
        }

        /// <summary>
        /// 创建指定的Polyline并添加到Canvas中
        /// </summary>
        /// <returns></returns>
        private Polyline CreateDefaultPolyLine(List<Point> xyzs, Brush brush, double thinkness = 2)
        {
            // Callers pass model 2D coordinates, not canvas points, because AddPoints maps each
            // one through MovePoint.
            Polyline pl = new Polyline
            {
                Stroke = brush,
                StrokeThickness = thinkness,
                StrokeStartLineCap = PenLineCap.Flat,
                StrokeEndLineCap = PenLineCap.Flat,
                StrokeLineJoin = PenLineJoin.Round
            };
            AddPoints(xyzs, pl);
            canvas.Children.Add(pl);
            return pl;
        }

        /// <summary>
        /// 对数组进行缩放处理并添加到Polyline中
        /// </summary>
        /// <param name="lstPt">点集</param>
        private void AddPoints(IEnumerable<Point> lstPt, Polyline pl)
        {
            // Each point is mapped with the current m_minX, m_maxY and m_scale, so InitData must
            // compute them first.
            foreach (Point pt in lstPt)
            {
                //循环赋值给Polyline
                pl.Points.Add(MovePoint(new Point(pt.X, pt.Y)));
            }
        }

        /// <summary>
        /// 把wpf的点转换成revit的点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private XYZ WpfPointToReivt(Point point)
        {
            // Inverse of MovePoint with Z set to 0. With m_minX = 0, m_maxY = 50 and scale 8,
            // canvas (100, 100) gives (80/8 + 0, 80/-8 + 50) = (10, 40).
            return new XYZ((point.X - 20) / m_scale + m_minX, (point.Y - 20) / (-m_scale) + m_maxY, 0);
        }
        private Window GetUploadConfirm()
        {
            // Owned by this window; SaveFloor shows it modally and uploads only on a true result.
            WinConfirm winConfirm = new WinConfirm
            {
                ShowMessage = "空间已发生变化，是否现在就上传模型并计算空间?",
                TTitle = "空间计算确认",
                BtnSure = "上传模型并计算空间",
                BtnCancel = "暂不计算",
                Owner = this
            };

            return winConfirm;
        }

        /// <summary>
        /// 保存按钮功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // After saving, InitFloor runs again for the selected MFloor item, so the canvas is
            // rebuilt with the recomputed spaces.
            SaveFloor();
            ExecuteCmd.ExecuteCommandOnce(() =>
            {
                if (tv.SelectedItem is TreeNodeItem tempNode && tempNode.Item is MFloor floor)
                {
                    InitFloor(floor);
                }
                return Result.Succeeded;
            }, () => Result.Succeeded);
        }
        private void canvas_MouseLeave(object sender, MouseEventArgs e)
        {
            // MouseEnter restores the cursor that matches the current mode.
            Cursor = Cursors.Arrow;
        }

        private void canvas_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_isDraw == true)
            {
                Cursor = Cursors.Pen;
            }
            else if (m_isDraw == false)
            {
                Cursor = Cursors.Cross;
            }
            else
            {
                Cursor = Cursors.Hand;
            }
        }

        private void canvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right click ends the current line. Its moving end is passed through
            // ConvertOnLinePoint and m_polyline is cleared, so the next left click starts a new
            // line. The red line stays on the canvas until it is saved or deleted.
            if (m_polyline == null || m_isDraw != true)
            {
                return;
            }
            m_polyline.Points[m_polyline.Points.Count - 1] = GeometryHelper.ConvertOnLinePoint(m_polyline.Points[m_polyline.Points.Count - 1], canvas, m_polyline);
            m_polyline = null;
            m_flag = false;
        }

        private void viewer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A standard wheel notch reports a Delta of 120, which gives a zoom step of 0.06.
            double dif = e.Delta / 2000.0;
            Point pt = e.GetPosition(canvas);
            MoveElement(dif, pt);
        }

        private void viewer_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The pan is one jump equal to the offset between middle-button press and release;
            // there is no continuous drag.
            if (e.ChangedButton == MouseButton.Middle)
            {
                Point pt = e.GetPosition(viewer);

                double x = pt.X - m_previousMousePoint.X;
                double y = pt.Y - m_previousMousePoint.Y;
                MoveElement(x, y);

            }
        }

        private void viewer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Middle)
            {
                m_previousMousePoint = e.GetPosition(viewer);
                // A middle-button press also enables Save.
                btnSave.IsEnabled = true;
            }
        }
        private void viewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {

            // Same zoom step as viewer_MouseWheel.
            double dif = e.Delta / 2000.0;
            Point pt = e.GetPosition(canvas);
            MoveElement(dif, pt);
        }
        private void Tv_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // Unsaved changes are any recorded green deletions or any red polyline still on
                // the canvas. GetPoints turns red lines green during a save, so none remain after
                // one.
                if (DeletedPolylines.Count > 0 || canvas.Children.OfType<UIElement>().Any(el => el is Polyline polyline && polyline.Stroke == Brushes.Red))
                {
                    WinConfirm winConfirm = new WinConfirm
                    {
                        ShowMessage = "尚未保存空间变化，确认放弃修改?",
                        TTitle = "空间修改确认",
                        BtnSure = "保存并更改模型",
                        BtnCancel = "放弃修改",
                        Owner = this
                    };
                    // Only the confirm button saves; otherwise InitFloor below clears the canvas
                    // and DeletedPolylines, and the edits are lost.
                    var res = winConfirm.ShowDialog();
                    if (res == true)
                    {
                        SaveFloor();
                    }
                }

                // The selected floor is reloaded whichever choice was made.
                ExecuteCmd.ExecuteCommandOnce(() =>
                {
                    if (tv.SelectedItem is TreeNodeItem tempNode && tempNode.Item is MFloor floor)
                    {
                        InitFloor(floor);
                    }
                    return Result.Succeeded;
                }, () => Result.Succeeded);
            }
            catch (Exception exception)
            {
                MessageShow.Show(exception);
            }
        }
        public void InitFloor(MFloor floor)
        {
            try
            {
                // All per-floor state is reset before the new context is built, so nothing from
                // the previous floor survives. The canvas stays disabled and empty if a check
                // below returns early.
                btnSave.IsEnabled = false;
                DeletedPolylines.Clear();
                ((Window)WinModeInfoMaintenance.GetWindow()).Hide();
                canvas.Children.Clear();
                m_polyline = null;
                m_flag = false;
                canvas.IsEnabled = false;
                lbSpaces.ItemsSource = null;

                FloorSpaceContext floorSpaceContext = new FloorSpaceContext(floor);
                CurrentContext = floorSpaceContext;
                var doc = floorSpaceContext.Document;
                var markFutils = doc.GetUseView();
                if (markFutils == null)
                {
                    MessageBox.Show("无法找到名称以-saga结尾的视图！");

                    return;
                }

                // Returns false only when the document has no walls; the fields then keep their
                // earlier values.
                bool dataRes = LoadData();
                if (!dataRes)
                {
                    MessageBox.Show("模型文件没有找到相关数据！");
                    return;
                }

                // Spaces are created before drawing so the drawn and listed spaces reflect this
                // floor's current separation lines. Zoom and pan are reset first so the new
                // drawing starts at 1:1.
                ExecuteCmd.ExecuteCommand(() =>
                   {
                       floorSpaceContext.CreateSpaces();
                       canvas.IsEnabled = true;
                       btnOrigin_Click(null, null);
                       InitData();

                       return Result.Succeeded;
                   });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// 在Canvas上获取分割线的点，并转换成Revit点返回
        /// </summary>
        /// <returns></returns>
        private List<PointPair> GetPoints()
        {
            // Each red polyline is split into two-point segments. Every segment becomes a new
            // green Polyline on the canvas plus a PointPair with both ends converted to model
            // coordinates. A red line with 3 points yields 2 pairs and 2 green lines.
            List<PointPair> result = new List<PointPair>();
            for (int index = 0; index < canvas.Children.Count; index++)
            {
                UIElement item = canvas.Children[index];
                if (item is Polyline pl && pl.Stroke == Brushes.Red)
                {
                    for (int i = 0; i < pl.Points.Count - 1; i++)
                    {
                        Polyline l = new Polyline
                        {
                            Stroke = Brushes.Green,
                            StrokeThickness = 2,
                        };
                        l.Points.Add(pl.Points[i]);
                        l.Points.Add(pl.Points[i + 1]);
                        result.Add(new PointPair
                        {
                            RPoint = new List<XYZ>
                        {
                            WpfPointToReivt(pl.Points[i]),
                            WpfPointToReivt(pl.Points[i +1])
                        },
                            ShowLine = l
                        });
                        canvas.Children.Add(l);
                    }
                    canvas.Children.Remove(pl);
                    // Children changed, so the scan restarts from index 0. It ends once no red
                    // lines remain, because the added lines are green.
                    index = -1;
                }
            }
            return result;
        }

        //保存楼层空间分割线
        private void SaveFloor()
        {
            // The window is disabled and any drawing is abandoned before GetPoints reads the
            // canvas, so the half-drawn line is taken as it stands.
            IsEnabled = false;
            m_isDraw = null;
            m_polyline = null;
            m_flag = false;
            var saveDatas = GetPoints();
            // Captured by the external handler below. It turns false when space creation fails or
            // the upload is declined, and then the handler saves the document but skips the
            // upload.
            bool flagExecuteSuccess = true;

            #region 外部线程更新
            // The handler runs only after Raise: it saves the current document and then uploads it
            // through SpaceManager unless the flag was cleared.
            EventCommand updateCommand = new EventCommand(
                new ExternalEventHandler(app =>
                {
                    try
                    {
                        var document = CurrentContext.Document;
                        document.Save();

                        if (!flagExecuteSuccess)
                        {
                            return;
                        }
                        SpaceManager.UploadModel(document);
                    }
                    catch (Exception exception)
                    {
                        MessageShow.Show(exception);
                    }

                }));

            ExecuteCmd.ExecuteCommandOnce(() =>
            {
                try
                {
                    updateCommand.Register();
                    // Updating the separations and recreating the spaces happen in one group.
                    // RollBack undoes both if space creation fails, and Assimilate merges them
                    // into a single undo step.
                    using (TransactionGroup tg = new TransactionGroup(CurrentContext.Document, "保存空间修改"))
                    {
                        tg.Start();
                        // Each PointPair becomes a SpaceSeparation from its two model points,
                        // passed with the ids of the green lines the user removed.
                        CurrentContext.UpdateSpaceSeqaration(saveDatas.Select(points => new SpaceSeparation(points.RPoint[0], points.RPoint[1])).ToList(), DeletedPolylines);
                        // Cleared so that later edits start from an empty list.
                        DeletedPolylines.Clear();
                        bool flagSpaceRes = CurrentContext.CreateSpaces();
                        if (!flagSpaceRes)
                        {
                            flagExecuteSuccess = false;
                            tg.RollBack();
                            MessageShow.Infomation("保存楼层空间失败");
                            return Result.Succeeded;
                        }
                        else
                        {
                            tg.Assimilate();
                        }
                    }
                    // On confirmation the canvas returns to the tips state, the space list is
                    // emptied and the property window is hidden; declining clears the upload flag.
                    var confirmWin = GetUploadConfirm();
                    var windowResult = confirmWin.ShowDialog();
                    IsEnabled = true;
                    if (windowResult == true)
                    {
                        canvas.Children.Clear();
                        CanvasDefaultTips();
                        lbSpaces.ItemsSource = new ObservableCollection<MISpace>();
                        ((Window)WinModeInfoMaintenance.GetWindow()).Hide();
                    }
                    else
                    {
                        flagExecuteSuccess = false;
                    }
                }
                finally
                {
                    // Re-enables the window even if an exception escapes the block above.
                    IsEnabled = true;
                }

                return Result.Succeeded;
            }, () =>
             {
                 // Raising the registered event lets the handler save the document and upload it
                 // if the flag allows.
                 updateCommand.Raise();
                 return Result.Succeeded;
             });
            #endregion


        }

        #region 空间分割线逻辑
        /// <summary>
        /// 绘制楼层所有的space
        /// </summary>
        private void CreateAllSpaceSeq(List<SpatialElement> spaces)
        {
            // Index-based removal with i-- keeps the scan correct after RemoveAt shifts the later
            // children down.
            for (int i = 0; i < canvas.Children.Count; i++)
            {
                var child = canvas.Children[i];
                if (child is Polyline circle && circle.Tag is Space)
                {
                    canvas.Children.RemoveAt(i);
                    i--;
                }
            }
            // The as-cast can yield null, which CreateSpaceBoundary ignores.
            spaces.ForEach(s => CreateSpaceBoundary(s as Space));
        }

        /// <summary>
        /// 从服务器获取该楼层上的所有空间，并初始化右侧的列表
        /// </summary>
        private void ShowSpacesListFrowServer(List<SpatialElement> spaces)
        {
            //展示新创建的
            List<MISpace> datas = CurrentContext.GetPhysicalSpaces(spaces.Select(t => t.Id.IntegerValue.ToString()).ToList());

            // Spaces with no entry in the returned list get a placeholder whose BimID is "{new
            // Guid}:{element id}". Matching uses the text after the first colon, the same split
            // the selection handlers rely on.
            datas.AddRange(spaces.Where(t => !datas.Any(s => s.BimID.Split(':')[1] == t.Id.ToString())).Select(t => new MISpace("", $"{Guid.NewGuid()}:{t.Id}")
            {
                Name = t.Name
            }));


            lbSpaces.ItemsSource = new ObservableCollection<MISpace>(datas);
        }


        //读取数据
        private bool LoadData()
        {
            var doc = CurrentContext.Document;
            #region 墙
            // No walls means nothing to scale or draw, so loading stops before any field is
            // changed.
            List<Wall> walls = doc.FilterElements<Wall>().ToList();
            if (walls.Count == 0)
                return false;
            List<List<XYZ>> wallData = walls.Select(t => t.GetCurve().Tessellate().ToList()).ToList();
            #endregion

            #region 虚拟线
            // Curve elements in the space separation or room separation categories are kept, but
            // only model lines. Each one is reduced to its start and end point, tagged with its
            // element id.
            List<PointPair> virPoints = doc.FilterElements<CurveElement>(line =>
   {
       int lineId = line.Category.Id.IntegerValue;
       return lineId == (int)BuiltInCategory.OST_MEPSpaceSeparationLines//空间分隔线类别
           || lineId == (int)BuiltInCategory.OST_RoomSeparationLines;//房间分隔线类别
   }).Where(line => line is ModelLine).Select(line =>
   {
       var modelLine = line as ModelLine;
       var modelline = modelLine.Location.GetLine();
       return new PointPair(modelLine.Id.IntegerValue, new List<Point>
{
                modelline.StartPoint().ToW2DPoint(),
                modelline.EndPoint().ToW2DPoint()
            });

   }).ToList();

            #endregion

            #region 柱子

            // Architectural and structural columns are drawn the same way.
            var columns = doc.GetElements<FamilyInstance>(BuiltInCategory.OST_Columns);
            var structColumns = doc.GetElements<FamilyInstance>(BuiltInCategory.OST_StructuralColumns);
            columns.AddRange(structColumns); //将结构柱子加入建筑柱子集合

            // Column locations at exactly the origin are dropped and also left out of the bounds.
            var columnsBuck = columns.Select(c => c.Location.GetPoint()).Where(t => !t.IsEqual(new XYZ(0, 0, 0))).ToList();

            #endregion
            // Fields are assigned together at the end, so a failed load leaves the previous
            // floor's data untouched.
            m_columnsLocation = columnsBuck;
            m_wallsData = wallData;
            m_virXyzs = virPoints;
            return true;

        }

        /// <summary>
        /// 窗口右侧空间列表选择改变
        /// </summary>
        private void lbSpaces_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Uses only the first selected row. The element id is the part of BimID after the
                // colon, compared with each space shape's Space id.
                if (lbSpaces.SelectedItems.Count == 0)
                    return;

                MISpace misp = lbSpaces.SelectedItems[0] as MISpace;

                string id = misp.BimID.Split(':')[1];

                foreach (SpaceElement se in canvas.Children.OfType<SpaceElement>())
                {
                    if (se.Tag is Space space)
                    {
                        if (space.Id.ToString() == id)
                        {
                            // The matching shape is highlighted and its properties are shown; any
                            // other highlighted shape goes back to transparent.
                            se.Fill = Brushes.Aquamarine;
                            ShowSpaceProperty(space);

                        }
                        else if (se.Fill == Brushes.Aquamarine)
                        {
                            se.Fill = Brushes.Transparent;
                        }
                    }
                }
            }
            catch (Exception q)
            {
                MessageShow.Show(q);
            }
        }

        private static void ShowSpaceProperty(Space space)
        {

            // The equipment record is looked up for the space; a null result shows nothing.
            var equipment = DalCommon.GetEquipmentQueryId(space);
            ShowSpaceProperty(equipment);
        }

        private static void ShowSpaceProperty(MRevitEquipBase equipment)
        {
            try
            {
                if (equipment != null)
                {
                    // The property window is made topmost so it stays above this window while a
                    // space is inspected.
                    WinModeInfoMaintenanceForSpace window = WinModeInfoMaintenanceForSpace.GetWindow();
                    window.Topmost = true;

                    window.Show(equipment);
                    window.Visibility = Visibility.Visible;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("显示属性窗口出错" + ex.Message, "系统提示");
            }

        }
        //创建区域边界线
        private void CreateSpaceBoundary(Space space)
        {

            // Null or zero-area spaces are skipped, as is a space with no boundary loops.
            if (space == null) return;
            if (space.Area.IsEqual(0)) return;

            var boundarySegmentss = space.GetBoundarySegments(new SpatialElementBoundaryOptions());
            var boundarySegments = boundarySegmentss.FirstOrDefault();
            if (boundarySegments == null)
            {
                return;
            }

            SpaceElement spaceelemnet = null;
            // The first boundary loop becomes the shape's outline and each later loop is added to
            // InPolygons. Loop points are tessellated and mapped with MovePoint directly.
            for (int i = 0; i < boundarySegmentss.Count; i++)
            {
                var segment = boundarySegmentss[i];
                List<Point> outLinePoints = new List<Point>();
                foreach (var prisegment in segment)
                {
                    outLinePoints.AddRange(prisegment.GetCurve().Tessellate().Select(xyz => xyz.ToW2DPoint()).ToList());
                }
                outLinePoints = outLinePoints.Select(p =>
                   {

                       var point = MovePoint(new Point(p.X, p.Y));
                       return point;
                   }).ToList();

                if (i == 0)
                {
                    spaceelemnet = new SpaceElement(outLinePoints);
                }
                else
                {
                    spaceelemnet?.InPolygons.Add(new PointCollection(outLinePoints));
                }
            }
            if (spaceelemnet != null)
            {
                spaceelemnet.Tag = space;
                // A transparent fill, unlike a null one, still receives mouse hits, so the whole
                // area is clickable.
                spaceelemnet.Fill = Brushes.Transparent;
                spaceelemnet.MouseLeftButtonDown += Space_MouseDown;
                canvas.Children.Add(spaceelemnet);
            }
        }



        /// <summary>
        /// 窗口绘制的空间鼠标按下选择空间
        /// </summary>
        private void Space_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Spaces can be picked only in select mode (m_isDraw null). The previous highlight is
            // cleared, the clicked shape is highlighted and the matching list row is selected by
            // id. Changing SelectedIndex also raises lbSpaces_SelectionChanged.
            if (sender is SpaceElement element && !m_isDraw.HasValue)
            {
                var temp = canvas.Children.OfType<SpaceElement>().FirstOrDefault(s => s.Fill == Brushes.Aquamarine);
                if (temp != null) temp.Fill = Brushes.Transparent;
                element.Fill = Brushes.Aquamarine;

                if (element.Tag is Space space)
                {
                    for (int i = 0; i < lbSpaces.Items.Count; i++)
                    {
                        MISpace misp = lbSpaces.Items[i] as MISpace;

                        string id = misp.BimID.Split(':')[1];
                        if (id == space.Id.ToString())
                        {
                            lbSpaces.SelectedIndex = i;
                            break;
                        }
                    }
                    ShowSpaceProperty(space);
                }
            }
        }

        #endregion


        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Lowers the scale by 0.1, clamped at 0.3 once a scale transform exists.
            MoveElement(-0.1, new Point());
        }

        private void btnOrigin_Click(object sender, RoutedEventArgs e)
        {
            // Resets both the scale and the translation; InitFloor calls this before drawing a
            // floor.
            MoveElement(0.1, new Point(), true);
            MoveElement(0, 0, true);
        }

        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // Raises the scale by 0.1.
            MoveElement(0.1, new Point());

        }

        //没有选中时提示
        private void CanvasDefaultTips()
        {
            string tips = "请选择一个需要进行空间管理的楼层";
            var txt = new TextBlock { FontSize = 21, Width = 345, Height = 40, Text = tips, Foreground = Brushes.LightCyan };
            canvas.Children.Add(txt);
            // The text is placed near the canvas centre, shifted left by 160 of its 345 px width.
            Canvas.SetLeft(txt, canvas.ActualWidth / 2 - 160);
            Canvas.SetTop(txt, canvas.ActualHeight / 2);


        }
    }
}
