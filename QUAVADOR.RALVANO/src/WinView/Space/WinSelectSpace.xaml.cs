/*
 * Dialog for resolving conflicting server spaces, which are listed grouped by GroupName. The user
 * either picks spaces by hand or switches to automatic merging. In manual mode, every group needs
 * at least one checked space before OK closes the dialog with true. In automatic mode, a single
 * placeholder item is shown, and on OK each group keeps checked only its first member that
 * SpaceManager.IsNewSpaceFlag rejects. Results are written into the ServerSpace objects passed in,
 * for the caller to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QUAVADOR.RevitUtils;

namespace QUAVADOR.RALVANO.WinView.Space
{
    /// <summary>
    /// WinSelectSpace.xaml 的交互逻辑
    /// </summary>
    public partial class WinSelectSpace
    {
        /// <summary>
        /// These are the caller's own objects; DealServerSpace sets IsChecked on them directly.
        /// </summary>
        private List<ServerSpace> m_Data;
        public WinSelectSpace()
        {
            InitializeComponent();
            Loaded += WinSelectSpace_Loaded;
            // Both radio buttons share one handler, which checks rbtnManual to decide which list
            // to show.
            rbtnManual.Checked += RbtnManual_Checked;
            rbtnAuto.Checked += RbtnManual_Checked;
        }

        public WinSelectSpace(List<ServerSpace> data) : this()
        {
            m_Data = data;
            lbMain.ItemsSource = data;
        }

        private void WinSelectSpace_Loaded(object sender, RoutedEventArgs e)
        {
            var dataSource = System.Windows.Data.CollectionViewSource.GetDefaultView(lbMain.ItemsSource);
            dataSource.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("GroupName"));
        }

        private void RbtnManual_Checked(object sender, RoutedEventArgs e)
        {
            if (rbtnManual.IsChecked != true)
            {
                // In automatic mode, a single checked placeholder item replaces the real spaces in
                // the view.
                lbMain.ItemsSource = new List<ServerSpace>()
                {
                    new ServerSpace()
                    {
                        Name = "根据算法自动合并",
                        GroupName = "自动合并",
                        IsChecked = true
                    }
                };
            }
            else
            {
                lbMain.ItemsSource = m_Data;
            }
        }

        public bool IsManual => rbtnManual.IsChecked.Value;

        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            if (DealServerSpace())
            {
                DialogResult = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private bool DealServerSpace()
        {

            // Always works on m_Data, never on the placeholder list shown in automatic mode.
            var groups = m_Data.GroupBy(t => t.GroupName);
            if (IsManual)
            {

                foreach (var group in groups)
                {
                    // A group passes when at least one of its members is checked.
                    var flag = group.Any(sp => sp.IsChecked);
                    if (!flag)
                    {
                        MessageBox.Show("您还有冲突空间没有处理！");
                        return false;
                    }
                }
            }
            else
            {
                //清空选项
                foreach (var group in groups)
                {
                    // Example: a group of [new, existing A, existing B] ends with only A checked.
                    // A group made up only of new spaces ends with none checked.
                    bool flag = false;
                    foreach (var member in group)
                    {
                        member.IsChecked = false;
                        if (!flag && !SpaceManager.IsNewSpaceFlag(member))
                        {
                            flag = true;
                            member.IsChecked = true;
                        }
                    }
                }
            }

            return true;
        }
    }

    public class SumSpaceConverter : System.Windows.Data.IValueConverter
    {

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Shows one less than the bound value, for example 3 becomes 2. The value's text must
            // parse as an integer, or int.Parse throws.
            return int.Parse(string.Concat(value)) - 1;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
