/*
 * Implements an integer up/down spinner whose number lives in three places: the Value property,
 * the Text string property and the templated PART_TextBox. Value is coerced into Minimum..Maximum,
 * and each change rewrites Text and raises the bubbling ValueChanged event; Text changes are
 * parsed back into Value unless ForceType is KeyDown. Typing in the box flows into Text, while the
 * buttons change Value and Enter, first load and lost focus call CommitInput, which re-parses
 * Text, rebuilds it from Value and writes it to the box. Three flags stop these paths from feeding
 * back into each other.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace WelraTec.Wpf.Controls
{
    /// <summary>
    /// Represents a control that allows you to select from a range of
    /// integer values by clicking an up/down button or by entering text.
    /// </summary>
    [TemplatePart(Name = PART_TextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = PART_Up, Type = typeof(Button))]
    [TemplatePart(Name = PART_Down, Type = typeof(Button))]
    public class IntegerSpinner : Control
    {
        /// <summary>
        /// m_OutChanged is false only while ValueToText writes Text, so TextChanged ignores text
        /// the control produces itself.
        /// </summary>
        private bool m_OutChanged = true;
        /// <summary>
        /// m_UiChanged is true only while GetTextBoxText copies the box into Text, telling
        /// TextChanged and OnValueChanged not to write back into the box the user is typing in.
        /// </summary>
        private bool m_UiChanged = false;
        /// <summary>
        /// m_UseTextBoxChangeEvent is false only while SetTextBoxText writes the box, so the box's
        /// own TextChanged event does not copy that text back into Text.
        /// </summary>
        private bool m_UseTextBoxChangeEvent = true;

        public IntegerSpinner()
        {
            this.LostFocus += new RoutedEventHandler(IntegerSpinner_LostFocus);
            this.Loaded += IntegerSpinner_Loaded;
        }

        void IntegerSpinner_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes first so the commit runs on the first load only, even if the control is
            // unloaded and loaded again.
            this.Loaded -= IntegerSpinner_Loaded;
            this.CommitInput();
        }

        void IntegerSpinner_LostFocus(object sender, RoutedEventArgs e)
        {
            // The commit is queued at Background priority, so it runs after higher-priority
            // dispatcher work such as input and rendering instead of inside the focus change.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                this.CommitInput();
            }));
        }
        static IntegerSpinner()
        {
            IsReadOnlyProperty = DependencyProperty.Register(
                   "IsReadOnly", typeof(bool),
                   typeof(IntegerSpinner),
                   new FrameworkPropertyMetadata(false));

            ValueChangedEvent = EventManager.RegisterRoutedEvent(
                "ValueChanged", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<int>),
                typeof(IntegerSpinner));

            MinimumProperty = DependencyProperty.Register(
                 "Minimum", typeof(int),
                 typeof(IntegerSpinner),
                 new FrameworkPropertyMetadata(1, OnMinimumChanged));

            MaximumProperty = DependencyProperty.Register(
                  "Maximum", typeof(int),
                  typeof(IntegerSpinner),
                  new FrameworkPropertyMetadata(100, OnMaximumChanged, CoerceMaximum));

            // Value binds two-way by default and is journaled; every write, from any path, passes
            // through ConstrainToRange before OnValueChanged sees it.
            ValueProperty = DependencyProperty.Register(
                "Value", typeof(int),
                typeof(IntegerSpinner),
                new FrameworkPropertyMetadata(
                   0,
                   FrameworkPropertyMetadataOptions.BindsTwoWayByDefault |
                   FrameworkPropertyMetadataOptions.Journal,
                  OnValueChanged,
                  ConstrainToRange));

            StepProperty = DependencyProperty.Register(
                "Step", typeof(int),
                typeof(IntegerSpinner),
                new FrameworkPropertyMetadata(1));

            ForceTypeProperty = DependencyProperty.Register(
                  "ForceType", typeof(InputTextForceType),
                typeof(IntegerSpinner),
                new FrameworkPropertyMetadata(InputTextForceType.Time));

            TextProperty = DependencyProperty.Register(
                 "Text", typeof(string),
                 typeof(IntegerSpinner),
                 new FrameworkPropertyMetadata(null, Text_Changed));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(IntegerSpinner),
                 new FrameworkPropertyMetadata(typeof(IntegerSpinner)));
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public static readonly DependencyProperty IsReadOnlyProperty;

        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public static readonly RoutedEvent ValueChangedEvent;

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly DependencyProperty MinimumProperty;

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public static readonly DependencyProperty MaximumProperty;

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public static readonly DependencyProperty ValueProperty;

        public int Step
        {
            get { return (int)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        public static readonly DependencyProperty StepProperty;

        private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntegerSpinner ds = (IntegerSpinner)d;

            // Maximum is re-coerced first so it is not below the new minimum, then Value against
            // the updated pair; e.g. raising Minimum to 50 with Maximum 20 and Value 10 gives
            // Maximum 50 and Value 50, while the set Maximum of 20 is kept as the base value and
            // returns if Minimum drops again.
            ds.CoerceValue(IntegerSpinner.MaximumProperty);
            ds.CoerceValue(IntegerSpinner.ValueProperty);

            ds.OnMinimumChanged((int)e.OldValue, (int)e.NewValue);
        }

        /// <summary>
        /// Hook for subclasses, called after both coercions have run.
        /// </summary>
        protected virtual void OnMinimumChanged(int oldMinimum, int newMinimum)
        {
        }

        private static object CoerceMaximum(DependencyObject d, object value)
        {
            IntegerSpinner ds = (IntegerSpinner)d;

            int minimum = ds.Minimum;

            // Only the lower bound is enforced; Maximum may equal Minimum, which pins Value to
            // that single number.
            if ((int)value < minimum)
            {
                return minimum;
            }
            else
            {
                return value;
            }
        }

        private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntegerSpinner ds = (IntegerSpinner)d;

            ds.CoerceValue(IntegerSpinner.ValueProperty);

            ds.OnMaximumChanged((int)e.OldValue, (int)e.NewValue);
        }

        protected virtual void OnMaximumChanged(int oldMaximum, int newMaximum)
        {
        }

        /// <summary>
        /// Clamps to Minimum first and reads Maximum only when the value is not below it; e.g. with
        /// the range 1..100, 150 gives 100 and -3 gives 1.
        /// </summary>
        internal static object ConstrainToRange(DependencyObject d, object value)
        {
            IntegerSpinner ds = (IntegerSpinner)d;

            int minimum = ds.Minimum;
            int val = (int)value;

            if (val < minimum)
            {
                return minimum;
            }
            else
            {
                int maximum = ds.Maximum;

                if (val > maximum)
                {
                    return maximum;
                }
                else
                {
                    return value;
                }
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntegerSpinner ds = (IntegerSpinner)d;

            ds.OnValueChanged((int)e.OldValue, (int)e.NewValue);
        }

        /// <summary>
        /// Text is rebuilt from the new number first; the box is written only when the change did
        /// not come from typing in it, so what the user is typing is not replaced.
        /// </summary>
        protected virtual void OnValueChanged(int oldValue, int newValue)
        {
            ValueToText(newValue);
            if (!m_UiChanged)
                SetTextBoxText(TextBox, this);

            // The event carries the old and new coerced values; it is not raised when coercion
            // leaves Value unchanged, since this callback then does not run.
            RoutedPropertyChangedEventArgs<int> mvcea =
                new RoutedPropertyChangedEventArgs<int>(oldValue, newValue);

            mvcea.RoutedEvent = IntegerSpinner.ValueChangedEvent;

            RaiseEvent(mvcea);
        }

        #region  内置模板

        public const string PART_TextBox = "PART_TextBox";

        /// <summary>
        /// Up按钮
        /// </summary>
        public const string PART_Up = "PART_Up";

        /// <summary> 
        /// Down 按钮
        /// </summary>
        public const string PART_Down = "PART_Down";

        protected TextBox TextBox
        {
            get;
            private set;
        }

        /// <summary>
        /// UpButton
        /// </summary>
        protected Button UpButton
        {
            get; private set;
        }

        /// <summary>
        /// DownButton
        /// </summary>
        protected Button DownButton
        {
            get; private set;
        }
        #endregion

        #region 文本支持


        /// <summary>
        /// 获取或设置编辑框的内容(如果你要使用时间秒级,你必须先都转换成秒)
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// 标识 Text 依赖属性
        /// </summary>
        public static readonly DependencyProperty TextProperty;

        /// <summary>
        /// 获取或设置强制类型
        /// </summary>
        public InputTextForceType ForceType
        {
            get { return (InputTextForceType)GetValue(ForceTypeProperty); }
            set { SetValue(ForceTypeProperty, value); }
        }
        /// <summary>
        /// 标识 ForceType 依赖属性
        /// </summary>
        public static readonly DependencyProperty ForceTypeProperty;
        /// <summary>
        /// Text属性更改时发生
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void Text_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntegerSpinner spinner = d as IntegerSpinner;
            if (spinner == null)
                return;

            spinner.TextChanged(e);
        }

        private void TextChanged(DependencyPropertyChangedEventArgs e)
        {
            // Returns while ValueToText is writing Text, so reformatting is not parsed again.
            if (!m_OutChanged)
                return;
            string nvalue = (string)e.NewValue;
            // With ForceType KeyDown the new text is kept as given and Value is not updated from
            // it.
            if (ForceType == InputTextForceType.KeyDown)
            {
                // 键入事件已经处理过,不再修正
            }
            else if (!m_UiChanged)
            {
                // 当更UI无关时 可以直接用值覆盖INutPut显示
                TextToValue(nvalue);
                // After parsing, Text is rebuilt from the coerced Value and pushed to the box;
                // e.g. a binding setting "250" with range 1..100 yields Value 100 and text "100",
                // and unparsable text leaves Value as it was but still resets Text from it.
                ValueToText(Value);
                // 开始普通的赋值,值会自动矫正
                SetTextBoxText(TextBox, this);
            }
            else
            {
                // UI改变的先改值
                TextToValue(nvalue);
            }
        }

        private void ValueToText(int value)
        {
            // The flag is restored in finally, so an exception from a Text change handler cannot
            // leave TextChanged disabled.
            m_OutChanged = false;
            try
            {
                Text = value.ToString();
            }
            finally
            {
                m_OutChanged = true;
            }
        }

        private void TextToValue(string text)
        {
            // Null or empty text is ignored, and text that is not a whole Int32, such as "1.5" or
            // "abc", leaves Value unchanged; parsed numbers are still clamped by the Value
            // coercion.
            if (string.IsNullOrEmpty(text))
                return;

            int i_val = 0;
            if (int.TryParse(text, out i_val))
            {
                Value = i_val;
            }
        }

        private void SetTextBoxText(TextBox textBox, IntegerSpinner spinner)
        {
            try
            {
                // The flag is cleared before the null check, and the finally block resets it on
                // every path, including the early return when no text box exists.
                m_UseTextBoxChangeEvent = false;

                if (textBox == null)
                    return;

                textBox.Text = spinner.Text;
            }
            finally
            {
                m_UseTextBoxChangeEvent = true;
            }
        }

        private void GetTextBoxText(TextBox textBox, IntegerSpinner spinner)
        {
            if (textBox == null)
                return;
            try
            {
                // Marks the copy as user typing, so TextChanged only parses it and OnValueChanged
                // leaves the box alone.
                m_UiChanged = true;
                spinner.Text = textBox.Text;
            }
            finally
            {
                m_UiChanged = false;
            }
        }
        #endregion
        #region Public methods

        protected override void OnAccessKey(AccessKeyEventArgs e)
        {
            // An access key moves focus into the text box when the template supplied one.
            if (TextBox != null) TextBox.Focus();

            base.OnAccessKey(e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // 如果之前是附加状态,先卸载
            Detaching();

            // Detaching above has already removed handlers from the previous parts; a missing part
            // becomes null and is skipped in Attached and in every text update.
            TextBox = GetTemplateChild(PART_TextBox) as TextBox;
            UpButton = GetTemplateChild(PART_Up) as Button;
            DownButton = GetTemplateChild(PART_Down) as Button;
            // 附加事件
            Attached();
        }

        private void Attached()
        {
            if (TextBox != null)
            {
                // The box is filled from Text before TextChanged is subscribed, so this first
                // write is not copied back.
                SetTextBoxText(TextBox, this);
                TextBox.TextChanged += TextBox_TextChanged;
            }

            if (UpButton != null)
            {
                UpButton.Click += UpButton_Click;
            }

            if (DownButton != null)
            {
                DownButton.Click += DownButton_Click;
            }
        }

        private void Detaching()
        {
            if (TextBox != null)
            {
                TextBox.TextChanged -= TextBox_TextChanged;
            }

            if (UpButton != null)
            {
                UpButton.Click -= UpButton_Click;
            }

            if (DownButton != null)
            {
                DownButton.Click -= DownButton_Click;
            }
        }
        #endregion
        #region 辅助
        void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Ignored while the control itself is writing the box.
            if (!m_UseTextBoxChangeEvent) return;
            GetTextBoxText((TextBox)sender, this);
        }

        void DownButton_Click(object sender, RoutedEventArgs e)
        {
            // The result is clamped by the Value coercion, e.g. Value 2, Step 5 and Minimum 1 give
            // 1.
            Value -= Step;
            SetTextBoxText(TextBox, this);
        }

        void UpButton_Click(object sender, RoutedEventArgs e)
        {
            // The box is rewritten even when the clamp leaves Value unchanged, e.g. Up at Value
            // 100 with Maximum 100, because OnValueChanged then does not run.
            Value += Step;
            SetTextBoxText(TextBox, this);
        }

        public void CommitInput()
        {
            // After a commit Value, Text and the box agree; e.g. typing "007" already sets Value 7
            // and Text "7" while the box still shows "007", and the commit writes "7" into the
            // box.
            TextToValue(Text);
            ValueToText(Value);
            SetTextBoxText(TextBox, this);
        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // 我们只响应回车
                    this.CommitInput();
                    // Puts the caret after the committed text; a null Text counts as length 0.
                    if (TextBox != null) TextBox.Select((this.Text ?? string.Empty).Length, 0);
                    break;
            }

        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {

        }
        #endregion
    }
}
