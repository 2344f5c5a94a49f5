/*
 * Defines the shared base for a named check step that can be switched on or off. Check2 stores the
 * CheckContext and runs the virtual Check only while RIsChecked is true. Export2 points DCRExport
 * at the context's template path, runs the virtual Export, then hides the sheets of unselected
 * checks. Export2 reads Context, so Context must be set first, for example by Check2. RIsChecked
 * raises PropertyChanged so listeners see selection changes.
 */
using NPOI.SS.UserModel;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RALVANO.ToolsData.ModeCheck;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace QUAVADOR.RALVANO.ToolsData.DataCheck
{
    public class DataCheckBase : INotifyPropertyChanged ,ICheckBase
    {
        public string Name { get; set; }
        public CheckContext Context { get; set; }
        List<DataCheckResultBase> results = new List<DataCheckResultBase>();

        internal List<DataCheckResultBase> Results
        {
            get {return results;  }
            set {results = value; } 
        }

        /// <summary>
        /// Context is stored before the RIsChecked test, so even an unselected check keeps the
        /// context that Export2 needs later.
        /// </summary>
        public void Check2(CheckContext context)
        {
            Context = context;
            if(!RIsChecked)return;
            Check();
        }
        /// <summary>
        /// The base returns false and does nothing; subclasses override Check, Correct and Export.
        /// </summary>
        public virtual bool Check() { return false; }
        public virtual void Correct() { }
        public virtual void Export() { }
        public bool IsRight { get; set; }
        public string RMessage { get; set; }

        /// <summary>
        /// For an unselected check, hides the sheet called Name and each listed specification sheet
        /// as VeryHidden in the workbook from DCRExport.GetWorkbook(false). Any exception is shown
        /// through MessageShowBase instead of being thrown.
        /// </summary>
        public bool SetSheetVisible()
        {
            if (!RIsChecked)
            {
                try
                {
                    IWorkbook book = DCRExport.GetWorkbook(false);
                    int index = book.GetSheetIndex(Name);
                    book.SetSheetHidden(index, SheetState.VeryHidden);
                    foreach (var item in RSPecificationSheet)
                    {
                        int i = book.GetSheetIndex(item);
                        book.SetSheetHidden(i, SheetState.VeryHidden);
                    }
                }
                catch (Exception e)
                {
                    MessageShowBase.Show(e);
                }
            }
            return RIsChecked;
        }
        public void Export2()
        {
            DCRExport.SetTemplatePath(Context.TemplatePath);
            Export();
            SetSheetVisible();
        }
        public bool RIsReadOnly { get; set; }

        public bool RIsChecked
        {
            get
            {
                return m_RIsChecked;
            }

            set
            {

                m_RIsChecked = value;
                // The event fires on every set, even when the value does not change.
                PropertyChanged?.Invoke(this,new PropertyChangedEventArgs("RIsChecked"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private bool m_RIsChecked;
        private List<string> m_SpecificationSheet = new List<string>();

        /// <summary>
        /// Names of extra sheets that SetSheetVisible hides together with this check's own sheet.
        /// </summary>
        public List<string> RSPecificationSheet
        {
            get
            {
                return m_SpecificationSheet;
            }

            set
            {

                m_SpecificationSheet = value;
            }
        }
    }
}
