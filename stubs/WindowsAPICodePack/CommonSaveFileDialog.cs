using System.Windows;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Shell;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class CommonSaveFileDialog : CommonFileDialog
    {
        public string DefaultExtension { get; set; }

        public CommonFileDialogFilterCollection Filters { get; } = new CommonFileDialogFilterCollection();

        /// <summary>
        /// The chosen file; its ParsingName is the full path.
        /// </summary>
        public ShellObject FileAsShellObject
        {
            get { return new ShellObject(FileName); }
        }

        protected override string Show(Window ownerWindow)
        {
            // DefaultExt is appended when the typed name has no extension.
            var FileDialog = new SaveFileDialog
            {
                Title = Title,
                DefaultExt = DefaultExtension,
                Filter = Filters.ToFilterString()
            };
            return FileDialog.ShowDialog(ownerWindow) == true ? FileDialog.FileName : null;
        }
    }
}
