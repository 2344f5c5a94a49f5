/*
 * Base class for checks that each own a worksheet in an NPOI workbook. Check2 stores the context
 * and calls the virtual Check only when RIsChecked is set. Export2 points DCRExport at the
 * context's template path, runs the virtual Export, then hides the sheets of unchecked items.
 * Subclasses override Check, Correct and Export, because the base versions throw
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using NPOI.SS.UserModel;

using QUAVADOR.DotNetUtils.Others;

using QUAVADOR.RALVANO.ToolsData.CheckBase;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    public class ModeCheckBase : INotifyPropertyChanged, ICheckBase
    {
        /// <summary>
        /// 工作表名称
        /// </summary>
        public string Name { get; set; }
        internal List<ModeCheckResultBase> Results
        {
            get => results;
            set => results = value;
        }
        List<ModeCheckResultBase> results = new List<ModeCheckResultBase>();
        protected ModeCheckBase RBase { get; set; }
        /// <summary>
        /// Context is stored before the RIsChecked test, so it is set even when the check itself is
        /// skipped.
        /// </summary>
        public void Check2(CheckContext context)
        {
            Context = context;
            if (!RIsChecked) return;
            Check();
        }
        public virtual bool Check()
        {
            throw new NotImplementedException();
        }
        public virtual void Correct()
        {
            throw new NotImplementedException();
        }
        public virtual void Export()
        {
            throw new NotImplementedException();
        }
        public void SetBaseCheck(ModeCheckBase checkBase)
        {
            RBase = checkBase;
        }
        public bool IsRight { get; set; }
        public CheckContext Context { get; set; }
        public string RMessage { get; set; }
        public bool SetSheetVisible()
        {
            // Returns RIsChecked. When it is false, the sheet named Name and each sheet listed in
            // RSPecificationSheet are set to VeryHidden. Any exception goes to
            // MessageShowBase.Show and is not rethrown.
            var val = RIsChecked;
            if (val == false)
            {
                try
                {
                    var book = DCRExport.GetWorkbook(false);
                    var index = book.GetSheetIndex(Name);
                    book.SetSheetHidden(index, SheetState.VeryHidden);
                    foreach (var item in RSPecificationSheet)
                    {
                        var index2 = book.GetSheetIndex(item);
                        book.SetSheetHidden(index2, SheetState.VeryHidden);
                    }
                }
                catch (Exception ex)
                {
                    MessageShowBase.Show(ex);
                }
            }
            return val;

        }
        public void Export2()
        {
            // Context must already be set, by Check2 or directly, because its TemplatePath is read
            // here before Export runs.
            DCRExport.SetTemplatePath(Context.TemplatePath);
            Export();
            SetSheetVisible();

        }
        public bool RIsReadOnly { get; set; }
        bool m_RIsChecked;
        public bool RIsChecked
        {
            get { return m_RIsChecked; }
            set
            {
                m_RIsChecked = value;

                // The event is raised on every set, even when the value is unchanged.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RIsChecked)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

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

        List<string> m_SpecificationSheet = new List<string>();
        public bool RIsNeedTwoMoreFloors { get; set; }
    }
}
