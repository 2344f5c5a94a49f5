/*
 * Adds UI state and tri-state check propagation to a self-typed tree node and raises
 * PropertyChanged for each change. Setting IsChecked pushes the value down to every node from
 * GetAllChildNodes. It then recomputes each ancestor from its direct children, up to the root.
 * Leaves only ever report true or false, while branches can also hold null for a mixed state.
 * Descendants and ancestors are written through their backing fields, so their setters don't run
 * and propagation never recurses.
 */
using System.ComponentModel;

namespace WelraTec.Data
{
    public class TSelfShowNode<T> : TSelfNode<T>, INotifyPropertyChanged where T : TSelfShowNode<T>
    {
        #region IsSelected,IsExpanded

        bool m_IsSelected;
        bool m_IsExpanded;
        bool m_IsEnabled;

        /// <summary>
        /// A new node starts expanded, enabled and unselected, with no stored check state, which a
        /// leaf reads as false.
        /// </summary>
        public TSelfShowNode()
        {
            IsExpanded = true;
            IsEnabled = true;
        }

        /// <summary>
        /// 获取或设置一个值，该值指示当前节点是否为选中状态
        /// </summary>
        public virtual bool IsSelected
        {
            get => m_IsSelected;
            set
            {
                m_IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指示当前节点是否展开状态
        /// </summary>
        public virtual bool IsExpanded
        {
            get => m_IsExpanded;
            set
            {
                m_IsExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }
        public virtual bool IsEnabled
        {
            get => m_IsEnabled;
            set
            {
                m_IsEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        #endregion IsSelected,IsExpanded

        #region IsChecked

        bool? m_IsChecked;

        public virtual void RaiseCheckedChange()
        {
            RaisePropertyChanged("IsChecked");
        }

        /// <summary>
        /// 获取或设置一个值，该值指示当前节点是否选中状态
        /// </summary>
        public virtual bool? IsChecked
        {
            get
            {
                //如果是子节点
                if (this.IsLeaf)
                {
                    // A leaf maps a stored null to false; a null can still be stored there when it
                    // is written straight into the field from above.
                    return this.m_IsChecked == true ? true : false;
                }

                return m_IsChecked;
            }
            set
            {

                //如果是子节点
                if (this.IsLeaf)
                {
                    //直接赋值
                    this.m_IsChecked = (value == true) ? true : false;
                }
                else {
                    m_IsChecked = value;
                }

                //null没有意义 不需要计算
                if (value == null && !this.IsLeaf)
                {
                    //持久化
                    RaisePropertyChanged("IsChecked");
                    return;
                }


                //计算子节点
                foreach (var item in this.GetAllChildNodes())
                {
                    // Each node from GetAllChildNodes takes the same value directly, and only that
                    // node's own IsChecked notification fires.
                    item.m_IsChecked = value;
                    item.RaiseCheckedChange();
                }

                ///计算父节点 
                {
                    var pNode = this.Parent;
                    while (pNode != null)
                    {
                        int trueCount = 0;
                        int fasleCount = 0;
                        int nullCount = 0;
                        // Children are read through the IsChecked getter, so leaf children count
                        // only as true or false.
                        foreach (var item in pNode.Nodes)
                        {
                            if (item.IsChecked == true)
                            {
                                trueCount++;
                            }
                            else if (item.IsChecked == false)
                            {
                                fasleCount++;
                            }
                            else if (item.IsChecked == null)
                            {
                                nullCount++;
                            }
                        }


                        // Any mixed child makes the parent mixed; otherwise all true gives true,
                        // all false gives false, and a blend gives null, e.g. children true, true,
                        // false make the parent null. With no children all counts stay zero and
                        // the stored state is kept.
                        if (nullCount != 0)
                        {
                            pNode.m_IsChecked = null;
                        }
                        else if (trueCount > 0 && fasleCount == 0)
                        {
                            pNode.m_IsChecked = true;
                        }
                        else if (trueCount == 0 && fasleCount > 0)
                        {
                            pNode.m_IsChecked = false;
                        }
                        else if (trueCount > 0 && fasleCount > 0)
                        {
                            pNode.m_IsChecked = null;
                        }

                        pNode.RaiseCheckedChange();
                        pNode = pNode.Parent;
                    }
                    //持久化
                    RaisePropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// Re-assigns the current state of the first leaf (or of this node if it is a leaf) so that
        /// the setter runs again and recomputes that leaf's ancestors from their children's current
        /// states; branches off that path aren't recounted.
        /// </summary>
        public void UpdateCheckedState() {
            var tar = (TSelfShowNode<T>)this;
            if (!this.IsLeaf) {
                tar = (TSelfShowNode<T>)GetFirstLeave();
            }
            tar.IsChecked = tar.IsChecked;
            
        }

        #endregion IsChecked

        #region INotifyPropertyChanged 成员

        /// <summary>
        ///实现<see cref="INotifyPropertyChanged"/>接口使用，
        /// 触发<see cref="INotifyPropertyChanged.PropertyChanged"/>事件。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 触发属性变化事件。
        /// </summary>
        /// <param name="propertyName">属性的名称。</param>
        protected void RaisePropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }

}
