using System.Windows;
using Microsoft.Win32;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class CommonOpenFileDialog : CommonFileDialog
    {
        /// <summary>
        /// True picks a folder instead of a file; FileName is then the folder.
        /// </summary>
        public bool IsFolderPicker { get; set; }

        protected override string Show(Window ownerWindow)
        {
            if (IsFolderPicker)
            {
                var FolderDialog = new OpenFolderDialog { Title = Title };
                return FolderDialog.ShowDialog(ownerWindow) == true ? FolderDialog.FolderName : null;
            }

            var FileDialog = new OpenFileDialog { Title = Title };
            return FileDialog.ShowDialog(ownerWindow) == true ? FileDialog.FileName : null;
        }
    }
}
