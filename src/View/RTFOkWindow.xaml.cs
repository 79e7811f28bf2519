/*
 * Modal message window with a rich-text box. The static ShowDialog builds one centred on an owner
 * window and returns its dialog result. The constructor picks a font resource by culture and sets
 * an RTFOkWindowViewModel holding the message and scale as the DataContext. It then fills the RTB
 * control from a fixed RTF file, if that file exists. Title-bar commands call SystemCommands on
 * the window.
 */
using Microsoft.Win32;
using FenneFen.ViewModel;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using FenneFen.Model.DanteControl;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Windows.Media.Animation;
using System.Threading;
using FenneFen.Model;
using System.Windows.Interop;


namespace FenneFen.View
{
    /// <summary>
    /// RTFOkWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class RTFOkWindow : Window
    {

        private readonly RTFOkWindowViewModel ViewModel;

        #region ウインドウを表示する
        /// <summary>
        /// ウインドウを表示する
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="WScale"></param>
        public RTFOkWindow(string Message ,double WScale)
        {
            InitializeComponent();
            // Only the exact culture name zh-CN selects Dfhei5; any other culture uses SstUI.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                FontFamily = (FontFamily)FindResource("Dfhei5");
            }
            else
            {
                FontFamily = (FontFamily)FindResource("SstUI");
            }
            ViewModel = new RTFOkWindowViewModel(Message, WScale);

            DataContext = ViewModel;

            // The name is a relative path, so it resolves against the process's current directory,
            // not necessarily the executable's folder. If the file is missing, the box keeps its
            // XAML content and no error is raised.
            string FileName;
            FileName = "Sony_EULA for Professinal_JP_v 2021.rtf";
            if (File.Exists(FileName))
            {
                // The range spans the whole document, so Load replaces whatever the document held
                // before.
                TextRange TR = new TextRange(RTB.Document.ContentStart, RTB.Document.ContentEnd);
                // Opened for reading only, so a read-only file or folder still loads.
                FileStream Fs = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                TR.Load(Fs, System.Windows.DataFormats.Rtf);
                Fs.Close();
            }

        }
        #endregion

        #region タイトルバー
        /// <summary>最小化コマンド実行</summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }

        /// <summary>元のサイズに戻すコマンド実行</summary>
        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(this);
        }

        /// <summary>最大化コマンド実行</summary>
        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(this);
        }

        /// <summary>閉じるコマンド実行</summary>
        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.CloseWindow(this);

        }
        #endregion



        /// <summary>
        /// メッセージボックスウインドウ表示
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public static bool? ShowDialog(string Message, double WScale,  Window WindowObj)
        {
            // Creates, owns and shows the window in one call, so callers never deal with the
            // instance.
            RTFOkWindow MessageBox = new RTFOkWindow(Message, WScale)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            // CenterOwner has an owner to centre on only because Owner is set here, before
            // ShowDialog.
            MessageBox.Owner = WindowObj;

            // Blocks until the window closes and returns its DialogResult. If the window closes
            // without DialogResult being set, WPF returns false.
            return MessageBox.ShowDialog();
        }
    }
}
