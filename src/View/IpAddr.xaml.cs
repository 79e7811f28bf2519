/*
 * Provides an address input made of four text parts exposed as Part1 to Part4, plus an IsReadOnly
 * flag. Typing is filtered per keystroke: the text a part would hold after the keystroke is built
 * and passed to NumCheck. NumCheck accepts only a decimal number from 0 to 255 without a leading
 * zero. Space and Enter are swallowed and pasting is blocked, so typed characters are the only
 * keyboard path into a part.
 */
using FenneFen.Model;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenneFen.View
{
    /// <summary>
    /// IpAddr.xaml 的互動邏輯
    /// </summary>
    public partial class IpAddr : UserControl
    {

        #region DependencyProperty
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(IpAddr), new PropertyMetadata(false));
        public bool IsReadOnly
        {
            get { return (bool)base.GetValue(IsReadOnlyProperty); }
            set { base.SetValue(IsReadOnlyProperty, value); }
        }
        /// <summary>
        /// Each part defaults to an empty string, not null.
        /// </summary>
        public static readonly DependencyProperty Part1Property = DependencyProperty.Register("Part1", typeof(string), typeof(IpAddr), new PropertyMetadata(""));
        public string Part1
        {
            get { return (string)base.GetValue(Part1Property); }
            set { base.SetValue(Part1Property, value); }
        }

        public static readonly DependencyProperty Part2Property = DependencyProperty.Register("Part2", typeof(string), typeof(IpAddr), new PropertyMetadata(""));
        public string Part2
        {
            get { return (string)base.GetValue(Part2Property); }
            set { base.SetValue(Part2Property, value); }
        }

        public static readonly DependencyProperty Part3Property = DependencyProperty.Register("Part3", typeof(string), typeof(IpAddr), new PropertyMetadata(""));
        public string Part3
        {
            get { return (string)base.GetValue(Part3Property); }
            set { base.SetValue(Part3Property, value); }
        }

        public static readonly DependencyProperty Part4Property = DependencyProperty.Register("Part4", typeof(string), typeof(IpAddr), new PropertyMetadata(""));
        public string Part4
        {
            get { return (string)base.GetValue(Part4Property); }
            set { base.SetValue(Part4Property, value); }
        }
        #endregion

        public IpAddr()
        {
            InitializeComponent();
        }

        #region 函数
        //检查输入的字符是否为数字
        private static bool NumCheck(string str)
        {
            // The pattern is anchored only at the start, so it just requires a first character of
            // 1 to 9; int.TryParse then rejects trailing non-digits, for example "12a" matches but
            // fails to parse.
            bool result = Regex.IsMatch(str, "^[1-9][0-9]*");
            if (result)
            {
                result = int.TryParse(str, out int i);
                if (result)
                {
                    // Range check on the parsed number: "255" passes, while "256" parses but fails
                    // here.
                    if (0 <= i && i <= 255)
                        result = true;
                    else
                        result = false;
                }
            }
            else
            {
                // A lone "0" is the only text starting with zero that passes; "00", "012" and the
                // empty string all fail.
                if (str == "0")
                    result = true;
            }
            return result;
        }
        #endregion
        #region 事件
        private void Part_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking Space and Enter as handled stops them before the TextBox and any outer key
            // handling see them.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                return;
            }
        }
        private void Part_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
                return;
            // Builds the would-be text by removing the selection and inserting the typed text at
            // the caret; for example, "25" with the caret at the end plus a typed "6" gives "256",
            // which is refused.
            string check_str = tb.Text.Remove(tb.SelectionStart, tb.SelectionLength).Insert(tb.SelectionStart,e.Text);
            if (NumCheck(check_str))
                e.Handled = false;    //不会阻止内部处理
            else
                e.Handled = true;    //会阻止内部处理
        }
        //禁用粘贴功能
        private void PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Only Paste is blocked; other commands such as copy and cut pass through.
            if (e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
                return;
            }
        }

        private void Part1_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void Part1_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        #endregion
    }
}
