/*
 * Implements an integer spinner: up and down repeat buttons step Value by StepValue within
 * MinValue to MaxValue, and a text box accepts a typed number. A typed number is committed on
 * focus loss or Enter. Keystrokes are filtered against the range, and a commit snaps the number
 * toward zero onto a multiple of StepValue before range-checking it. MouseChange reports a
 * finished interaction: a press and release on a button, Space or Enter released on a button, or
 * most text commits. Each MouseChange comes with FocusObj set to the element that raised it.
 */
using FenneFen.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenneFen.View
{
    /// <summary>
    /// NumUpDown.xaml 的互動邏輯
    /// </summary>
    public partial class NumUpDown : UserControl
    {

        #region DependencyProperty
        /// <summary>
        /// When true, a commit of the same number as Value is still processed, and unparseable text
        /// raises no MouseChange; every accepted change resets it to false.
        /// </summary>
        public static readonly DependencyProperty MultiProperty = DependencyProperty.Register("Multi", typeof(bool), typeof(NumUpDown), new PropertyMetadata(false));
        public bool Multi
        {
            get { return (bool)base.GetValue(MultiProperty); }
            set { base.SetValue(MultiProperty, value); }
        }

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(NumUpDown), new PropertyMetadata(0));
        public int Value
        {
            get { return (int)base.GetValue(ValueProperty); }
            set { base.SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Min, max and step all default to 0, so a usage that sets none of them only accepts 0 and
        /// the buttons change nothing.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(int), typeof(NumUpDown), new PropertyMetadata(0));
        public int MinValue
        {
            get { return (int)base.GetValue(MinValueProperty); }
            set { base.SetValue(MinValueProperty, value); }
        }

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(int), typeof(NumUpDown), new PropertyMetadata(0));
        public int MaxValue
        {
            get { return (int)base.GetValue(MaxValueProperty); }
            set { base.SetValue(MaxValueProperty, value); }
        }
        public static readonly DependencyProperty StepValueProperty = DependencyProperty.Register("StepValue", typeof(int), typeof(NumUpDown), new PropertyMetadata(0));
        public int StepValue
        {
            get { return (int)base.GetValue(StepValueProperty); }
            set { base.SetValue(StepValueProperty, value); }
        }
        public static readonly DependencyProperty WidthValueProperty = DependencyProperty.Register("WidthValue", typeof(int), typeof(NumUpDown), new PropertyMetadata(0));
        public int WidthValue
        {
            get { return (int)base.GetValue(WidthValueProperty); }
            set { base.SetValue(WidthValueProperty, value); }
        }
        public static readonly DependencyProperty FocusObjProperty = DependencyProperty.Register("FocusObj", typeof(object), typeof(NumUpDown), new PropertyMetadata(0));
        public object FocusObj
        {
            get { return base.GetValue(FocusObjProperty); }
            set { base.SetValue(FocusObjProperty, value); }
        }
        /// <summary>
        /// Set on left-button down over either repeat button and cleared on release, so MouseChange
        /// is raised only for a release that followed such a press, once per press however many
        /// repeat clicks occurred.
        /// </summary>
        public static readonly DependencyProperty MouseLeftDownProperty = DependencyProperty.Register("MouseLeftDown", typeof(bool), typeof(FUpDown), new PropertyMetadata(false));
        public bool MouseLeftDown
        {
            get { return (bool)base.GetValue(MouseLeftDownProperty); }
            set { base.SetValue(MouseLeftDownProperty, value); }
        }
        #endregion
        #region 變數宣告
        int PrevVal;    //紀錄以前的值

        #endregion

        #region delegate
        public event FUpDown.MouseChangeHandler MouseChange;
        #endregion
        public NumUpDown()
        {
            InitializeComponent();
        }

        #region 事件
        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            // Steps only if the whole step fits: with Value 95, StepValue 10 and MaxValue 100 the
            // sum 105 is out of range, so Value stays 95 instead of clamping to 100.
            if (this.Value + this.StepValue <= this.MaxValue)
            {
                this.Value += this.StepValue;
                this.Multi = false;
            }
        }

        /// <summary>
        /// Releasing Space or Enter on the button reports the interaction through MouseChange, with
        /// the button as FocusObj.
        /// </summary>
        private void UpButton_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                if (this.MouseChange != null)
                {
                    this.FocusObj = sender;
                    this.MouseChange(this, e);
                }
            }
            if (e.Key == Key.Enter)
            {
                if (this.MouseChange != null)
                {
                    this.FocusObj = sender;
                    this.MouseChange(this, e);
                }
            }
        }
        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of the up step: with Value 3, StepValue 5 and MinValue 0 the result -2 is out
            // of range, so nothing changes.
            if (this.MinValue <= this.Value - this.StepValue)
            {
                this.Value -= this.StepValue;
                this.Multi = false;
            }
        }
        private void DownButton_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                if (this.MouseChange != null)
                {
                    this.FocusObj = sender;
                    this.MouseChange(this, e);
                }
            }
            if (e.Key == Key.Enter)
            {
                if (this.MouseChange != null)
                {
                    this.FocusObj = sender;
                    this.MouseChange(this, e);
                }
            }
        }
        private void UpButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Reports only if the press started on a repeat button, then clears the flag so a
            // later stray release does not report.
            if (this.MouseChange != null && MouseLeftDown)
            {
                this.FocusObj = sender;
                this.MouseChange(this, e);
            }
            MouseLeftDown = false;
        }

        private void DownButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.MouseChange != null && MouseLeftDown)
            {
                this.FocusObj = sender;
                this.MouseChange(this, e);
            }
            MouseLeftDown = false;
        }

        /// <summary>
        /// Commit path for the text box, also called directly from the Enter key handler; it parses
        /// with the control's culture, then snaps the number, range-checks it and writes it back.
        /// </summary>
        private void TextBlockValue_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
                return;
            if (int.TryParse(tb.Text, NumberStyles.Number | NumberStyles.AllowExponent, Constant.CultureInformation, out int n))
            {
                // An unchanged number with Multi off only normalizes the text, for example "007"
                // becomes "7", and returns without raising MouseChange.
                if (!Multi && n == Value)
                {
                    tb.Text = n.ToString(Constant.CultureInformation);
                    return;
                }
                else
                {
                    // Snaps toward zero to a multiple of StepValue: with StepValue 5, 17 becomes
                    // 15 and -17 becomes -15.
                    if (n % StepValue!=0)
                    {
                        if (n < 0)
                        {
                            n = Math.Abs(n) - Math.Abs(n) % StepValue;
                            n = -n;
                        }
                        else n = n - (n % StepValue);
                    }
                    // Out-of-range input reverts to the current Value, which also follows the
                    // up/down buttons.
                    if (MinValue <= n && n <= MaxValue)
                    {
                        this.Multi = false;
                        this.Value = n;
                        PrevVal = Value;
                        tb.Text = n.ToString(Constant.CultureInformation);
                    }
                    else
                    {
                        this.Multi = false;
                        tb.Text = Value.ToString(Constant.CultureInformation);
                    }
                }
            }
            else
            {
                // Unparseable text with Multi on returns silently; with Multi off it falls through
                // to MouseChange and leaves the text as typed.
                if (Multi)
                    return;
            }

            // Reached after an in-range commit, an out-of-range revert, or unparseable text with
            // Multi off.
            if (this.MouseChange != null)
            {
                this.FocusObj = sender;
                this.MouseChange(this, e);
            }

        }
        private void TextBlockValue_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
        private void TextBlockValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
                return;
            // Tests the would-be text, not just the typed character: with MaxValue 100 and text
            // "10", typing 5 gives "105", which is refused.
            string check_str = tb.Text.Remove(tb.SelectionStart, tb.SelectionLength).Insert(tb.SelectionStart, e.Text);
            bool IsInt = int.TryParse(check_str, NumberStyles.Number | NumberStyles.AllowExponent, Constant.CultureInformation, out int n);// return true是Int
            // A lone minus sign is let through only when negatives are in range, so a negative
            // number can be started before any digit is typed.
            if (MinValue < 0 && check_str == "-")
            {
                //输入-  
            }
            else if (IsInt == false)
            {
                e.Handled = true;    //会阻止内部处理
                return;
            }
            else if (!(MinValue <= n && n <= MaxValue))
            {
                e.Handled = true;    //会阻止内部处理
            }
        }

        //禁用粘贴功能
        private void TextBlockValue_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
                return;
            }
        }

        private void TextBlockValue_KeyDown(object sender, KeyEventArgs e)
        {

        }

        //按下Enter自動跳出lostFocus
        private void TextBlockValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Comma and Space are refused before they can become text, and Enter commits at once
            // through the focus-loss logic while focus stays in the box.
            if (e.Key == Key.OemComma)
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Enter)
            {
                TextBlockValue_LostFocus(sender, e);
                e.Handled = true;
                return;
            }
        }
        #endregion

        /// <summary>
        /// Both repeat buttons arm the flag that the matching button-up handlers check and clear.
        /// </summary>
        private void RepeatButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.MouseLeftDown = true;
        }

        private void RepeatButton_PreviewMouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            this.MouseLeftDown = true;
        }
    }
}
