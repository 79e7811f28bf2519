/*
 * A numeric spinner: two button handlers step Value by StepValue inside MinValue..MaxValue, and a
 * text box takes typed numbers and shows them with one decimal. Typing is filtered keystroke by
 * keystroke in PreviewTextInput, paste is blocked, and a number is committed on LostFocus or
 * Enter. MouseChange tells listeners an edit ended: on Space or Enter key-up over a button, on a
 * left release after a press on a button, and after most text commits. Multi is cleared by any
 * accepted change; while set, unparsable text shows Properties.Resources.Multi.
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
    /// FUpDown.xaml の相互作用ロジック
    /// </summary>
    public partial class FUpDown : UserControl
    {

        #region DependencyProperties
        /// <summary>
        /// Only LostFocus reads it, and every accepted step or typed value clears it.
        /// </summary>
        public static readonly DependencyProperty MultiProperty =
            DependencyProperty.Register(nameof(Multi), typeof(bool), typeof(FUpDown), new PropertyMetadata(false));
        public bool Multi
        {
            get { return (bool)GetValue(MultiProperty); }
            set { SetValue(MultiProperty, value); }
        }

        /// <summary>
        /// No coercion is registered, so a Value set from outside MinValue..MaxValue stays until a
        /// step or typed value replaces it.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(double), typeof(FUpDown), new PropertyMetadata(0.0));
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register(nameof(MinValue), typeof(double), typeof(FUpDown), new PropertyMetadata(0.0));
        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }

        }
        /// <summary>
        /// Both bounds default to 0.0. With a positive StepValue and no bounds set, neither arrow
        /// changes Value and only text worth 0 can be typed.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register(nameof(MaxValue), typeof(double), typeof(FUpDown), new PropertyMetadata(0.0));
        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        public static readonly DependencyProperty StepValueProperty =
            DependencyProperty.Register(nameof(StepValue), typeof(double), typeof(FUpDown), new PropertyMetadata(0.0));
        public double StepValue
        {
            get { return (double)GetValue(StepValueProperty); }
            set { SetValue(StepValueProperty, value); }
        }

        /// <summary>
        /// Set on a left press over either button and cleared on every release, so MouseChange
        /// fires only for a release that follows such a press.
        /// </summary>
        public static readonly DependencyProperty UpDownMouseLeftDownProperty =
            DependencyProperty.Register(nameof(UpDownMouseLeftDown), typeof(bool), typeof(FUpDown), new PropertyMetadata(false));
        public bool UpDownMouseLeftDown
        {
            get { return (bool)GetValue(UpDownMouseLeftDownProperty); }
            set { SetValue(UpDownMouseLeftDownProperty, value); }
        }



        /// <summary>
        /// Last value accepted through the text box. Invalid or out-of-range text falls back to
        /// the current Value instead, which also follows the arrows.
        /// </summary>
        private double PrevVal = 0;

        #endregion

        #region Constructor
        public FUpDown()
        {
            InitializeComponent();

        }
        #endregion
        #region Event
        /// <summary>
        /// Listeners receive the original key, mouse or routed event args, so they must not assume
        /// one EventArgs type.
        /// </summary>
        public delegate void MouseChangeHandler(object Sender, EventArgs e);

        /// <summary>
        /// マウスで操作中
        /// </summary>
        public event MouseChangeHandler MouseChange;
        #endregion

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            // A step is taken only if it fits whole: Value 9.5, StepValue 1 and MaxValue 10 give
            // 10.5, so nothing changes rather than clamping to 10. No MouseChange is raised here;
            // that happens on release.
            if (Value + StepValue <= MaxValue)
            {
                Value += StepValue;
                // Rounds to one decimal, midpoints away from zero, so steps don't build up binary
                // error: 0.1 + 0.2 is 0.30000000000000004 and is stored as 0.3.
                Value = Math.Round(Value, 1, MidpointRounding.AwayFromZero);
                Multi = false;
            }
        }

        /// <summary>
        /// Space or Enter released here raises MouseChange; other keys do nothing.
        /// </summary>
        private void RepeatButton_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                MouseChange?.Invoke(this, e);
            }
            else if(e.Key == Key.Enter)
            {
                MouseChange?.Invoke(this, e);
            }
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of the up step: Value 0.5, StepValue 1 and MinValue 0 give -0.5, so Value
            // stays.
            if (MinValue <= Value - StepValue)
            {
                Value -= StepValue;
                Value = Math.Round(Value, 1, MidpointRounding.AwayFromZero);
                Multi = false;
            }
        }
        

        /// <summary>
        /// Same as RepeatButton_PreviewKeyUp, for the other button.
        /// </summary>
        private void RepeatButton_PreviewKeyUp_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                MouseChange?.Invoke(this, e);
            }
            else if (e.Key == Key.Enter)
            {
                MouseChange?.Invoke(this, e);
            }
        }

        private void UpButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release without a matching press raises nothing, and the flag is cleared either
            // way so each release needs its own press.
            if ((MouseChange != null) && UpDownMouseLeftDown)
            {
                MouseChange(this, e);
            }

            UpDownMouseLeftDown = false;
        }

        private void DownButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if ((MouseChange != null) && UpDownMouseLeftDown)
            {
                MouseChange(this, e);
            }

            UpDownMouseLeftDown = false;
        }

        /// <summary>
        /// Commits typed text. A value equal to the current one only reformats the text and does
        /// not raise MouseChange. An in-range value is accepted; an out-of-range value or
        /// unparsable text reverts to the current Value.
        /// </summary>
        private void TextBlockValue_LostFocus(object sender, RoutedEventArgs e)
        {
            // Also called from PreviewKeyDown on Enter with that event's sender, which must be the
            // TextBox for anything to happen.
            var thisControl = sender as TextBox;
            if (thisControl == null) { return; }

            double Value_Buf;


            // Same styles as the keystroke filter, so exponents and trailing signs parse here too;
            // Constant.CultureInformation decides the separators.
            bool ret = double.TryParse(thisControl.Text
            , NumberStyles.AllowLeadingWhite
            | NumberStyles.AllowTrailingWhite
            | NumberStyles.AllowLeadingSign
            | NumberStyles.AllowTrailingSign
            | NumberStyles.AllowDecimalPoint
            | NumberStyles.AllowThousands
            | NumberStyles.AllowExponent,
            Constant.CultureInformation,
            out Value_Buf);

            if (ret)
            {

                if (Value_Buf == Value)
                {
                    // A negative value that rounds to zero would show "-0.0"; the next check shows
                    // "0.0" instead.
                    thisControl.Text = Value.ToString("F1",Constant.CultureInformation);
                    if (thisControl.Text.Equals("-0.0"))
                    {
                        thisControl.Text = "0.0";
                    }
                    return;
                }
                else
                {
                    if ((MinValue <= Value_Buf) &&
                        (Value_Buf <= MaxValue))
                    {
                        Multi = false;
                        Value = Value_Buf;
                        PrevVal = Value;
                        thisControl.Text = Value.ToString("F1", Constant.CultureInformation);
                        if (thisControl.Text.Equals("-0.0"))
                        {
                            thisControl.Text = "0.0";
                        }
                    }
                    else
                    {
                        // Out of range: the text shows the current Value, and MouseChange still
                        // fires below even though Value did not change.
                        Multi = false;
                        thisControl.Text = Value.ToString("F1", Constant.CultureInformation);
                        if (thisControl.Text.Equals("-0.0"))
                        {
                            thisControl.Text = "0.0";
                        }
                    }

                }

            }
            else
            {
                // Unparsable text: while Multi is set, the resource text is shown and nothing is
                // raised; otherwise the number is restored and MouseChange fires.
                if (Multi)
                {
                    thisControl.Text = Properties.Resources.Multi;
                    return;
                }
                else
                {
                    thisControl.Text = Value.ToString("F1",Constant.CultureInformation);
                }
            }


            MouseChange?.Invoke(this, e);
        }

        private void TextBlockValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            //文字列が変わっただけ
            //数値変えないのでする事がない
        }

        private void TextBlockValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Deletions don't pass through this handler, so the box can be emptied; LostFocus then
            // restores the number.
            var thisControl = sender as TextBox;
            if (thisControl == null) { return; }

            //入力されたら
            //数値以外はHandledをtrueにする

            //Note
            //Minusがある場合は
            //現在値からカーソル参照位置に置きかえた置換文字列を作る
            string buf = thisControl.Text.Remove(thisControl.SelectionStart,
                thisControl.SelectionLength).Insert(thisControl.SelectionStart,
                e.Text);

            double RetVal;
            // Parses the would-be text, not the typed character. With "12" and the caret at the
            // end, typing "3" tests "123"; with "5.0" all selected, typing "7" tests "7".
            bool ret = double.TryParse(buf
            , NumberStyles.AllowLeadingWhite
            | NumberStyles.AllowTrailingWhite
            | NumberStyles.AllowLeadingSign
            | NumberStyles.AllowTrailingSign
            | NumberStyles.AllowDecimalPoint
            | NumberStyles.AllowThousands
            | NumberStyles.AllowExponent,
            Constant.CultureInformation,
            out RetVal);

            // When negatives are not allowed, every intermediate text must parse, be non-negative
            // and not exceed MaxValue; MinValue is checked when the entry is committed, since a
            // first digit such as "1" of "15" may still be below it.
            if (MinValue >= 0)
            {
                //負の数がない場合でも桁数制限は違反しないようにする

                if (ret == false)
                {
                    // A lone "." or "-" fails to parse, so it is refused in this branch.
                    e.Handled = true;
                    return;
                }
                else
                {
                    // At most one decimal digit: "1.2" splits into two parts and passes, while
                    // "1.23" has a two-digit second part and "1.2.3" has three parts, so both are
                    // refused.
                    if ((0 <= RetVal) && (RetVal <= MaxValue))
                    {
                        string[] Dec = buf.Split('.');
                        if (2 < Dec.Length)
                        {
                            e.Handled = true;
                            return;
                        }
                        else if ((2 == Dec.Length) && (2 <= Dec[1].Length))
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
            else
            {
                // "-" alone would fail to parse, so it is let through to start a negative number.
                if (buf == "-")
                {
                    //負の符号確認用の特別処理
                    return;
                }
                else
                {
                    //数値ではない
                    if (ret == false)
                    {
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        // The full range applies per keystroke here: with MinValue -10, typing
                        // "-1" and then "5" gives "-15", which is refused.
                        if ((MinValue <= RetVal) && (RetVal <= MaxValue))
                        {
                            string[] Dec = buf.Split('.');
                            if (2 < Dec.Length)
                            {
                                e.Handled = true;
                                return;
                            }
                            else if ((2 == Dec.Length) && (2 <= Dec[1].Length))
                            {
                                e.Handled = true;
                                return;
                            }
                        }
                        else
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                }
            }
        }

        private void TextBlockValue_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Keeps pasted text from skipping the keystroke filter.
            if (e.Command == ApplicationCommands.Paste)
            {
                //select, copy, cutは実施するが
                //コピーは使用しない
                e.Handled = true;
            }
        }



        private void TextBlockValue_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void TextBlockValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Swallows the comma key, so thousands separators can't be typed although the parse
            // styles accept them.
            if (e.Key == Key.OemComma)
            {
                e.Handled = true;
                return;
            }
            else if (e.Key == Key.Space)
            {
                //PG誤操作を抑制
                e.Handled = true;
                return;
            }
            else if (e.Key == Key.Enter)
            {
                // Enter commits at once by running the LostFocus logic without moving focus;
                // MouseChange then gets these key args.
                TextBlockValue_LostFocus(sender, e);
                e.Handled = true;
                return;
            }
        }

        private void RepeatButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Arms the release handlers; both buttons share this flag.
            UpDownMouseLeftDown = true;
        }

        private void RepeatButton_PreviewMouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            UpDownMouseLeftDown = true;
        }
    }
}
