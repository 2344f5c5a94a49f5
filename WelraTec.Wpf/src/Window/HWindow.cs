/*
 * Window base class that can save and restore the values of its marked controls. SaveData collects
 * items with ControlDataManager.GetControlData and stores them under the window's full type name.
 * LoadData reads that entry and applies the items with SetControlData. Both create the
 * StorageManager lazily and build a fresh ControlDataManager from this window's providers on each
 * call. Neither is called from the code here.
 */
using WelraTec.Common;
using WelraTec.Data;
using WelraTec.Tools;
using WelraTec.Wpf.History;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace WelraTec.Wpf.Windows
{
    /// <summary>
    /// 基础窗体支持控件保存
    /// </summary>
    public class HWindow : System.Windows.Window
    {
        /// <summary>
        /// Field initializers run before the base constructor, so the list already exists when the
        /// constructor calls InitProviders.
        /// </summary>
        protected List<ElementValueProvider> m_ValueProviders = new List<ElementValueProvider>();
        public HWindow() : base()
        {
            this.Loaded += HWindow_Loaded;

            // InitProviders is virtual and called during construction, so an override in a derived
            // window runs before that window's constructor body.
            InitProviders();
        }
        private void HWindow_Loaded(object sender, RoutedEventArgs e)
        {
            OnLoaded(e);
        }
        protected virtual void OnLoaded(RoutedEventArgs e) { }

        protected virtual void InitProviders()
        {
            m_ValueProviders.AddRange(ControlDataManager.GetDefaultProvider());
        }

        public StorageManager StorageManager { get; private set; }
        void InitStorageManager()
        {
            if (StorageManager == null)
            {
                // Every HWindow-derived window uses this one data file; DataKey keeps their
                // entries apart.
                string dataPath = Path.Combine(App.AppDataPath, "HWindow.dll");
                List<Type> cusTypes = new List<Type>();
                cusTypes.Add(typeof(ControlSaveItem));
                cusTypes.Add(typeof(List<ControlSaveItem>));
                StorageManager = new StorageManager(dataPath, cusTypes);
            }
        }

        public void LoadData()
        {
            InitStorageManager();
            ControlDataManager manager = new ControlDataManager();
            // Each Insert(0) reverses the order, so m_ValueProviders [A, B] becomes [B, A] in the
            // manager.
            m_ValueProviders.ForEach(c => manager.RegistValueProvider(c));
            List<ControlSaveItem> datas = TypeUtil.ConvertToList<ControlSaveItem>(StorageManager.LoadData(DataKey()));
            manager.SetControlData(this, datas);
        }

        public void SaveData()
        {
            InitStorageManager();
            ControlDataManager manager = new ControlDataManager();
            m_ValueProviders.ForEach(c => manager.RegistValueProvider(c));
            List<ControlSaveItem> datas = manager.GetControlData(this);
            StorageManager.SaveData(DataKey(), datas);
        }

        private string DataKey()
        {
            // The key is the full type name, so all instances of the same window class read and
            // write the same entry.
            return this.GetType().FullName;
        }

        public void RegistValueProvider(ElementValueProvider provider)
        {
            // A provider added here is used only by LoadData and SaveData calls made afterwards.
            m_ValueProviders.Insert(0, provider);
        }
    }
}
