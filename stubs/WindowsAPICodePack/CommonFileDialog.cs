// Stand-in for the Microsoft.WindowsAPICodePack package, which the NuGet registry here does not
// serve. It keeps the package's namespaces and names, has only the members the program calls, and
// hands on to WPF's own Microsoft.Win32.OpenFileDialog, SaveFileDialog and OpenFolderDialog.

using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
    }

    public class CommonFileDialogFilter
    {
        internal string DisplayName { get; }
        internal string ExtensionList { get; }

        public CommonFileDialogFilter(string rawDisplayName, string extensionList)
        {
            DisplayName = rawDisplayName;
            ExtensionList = extensionList;
        }
    }

    public class CommonFileDialogFilterCollection : Collection<CommonFileDialogFilter>
    {
        /// <summary>
        /// The filter in the form of WPF's dialogs, e.g. "XML (*.xml)|*.xml".
        /// </summary>
        internal string ToFilterString()
        {
            var Parts = new string[Count];
            for (int i = 0; i < Count; i++)
            {
                Parts[i] = this[i].DisplayName + " (" + this[i].ExtensionList + ")|" + this[i].ExtensionList;
            }
            return string.Join("|", Parts);
        }
    }

    public abstract class CommonFileDialog : IDisposable
    {
        public string Title { get; set; }
        public string FileName { get; protected set; }

        /// <summary>
        /// Shows the dialog modal to the owner; FileName holds the chosen path after Ok.
        /// </summary>
        public CommonFileDialogResult ShowDialog(Window ownerWindow)
        {
            string Chosen = Show(ownerWindow);
            if (Chosen == null)
            {
                return CommonFileDialogResult.Cancel;
            }
            FileName = Chosen;
            return CommonFileDialogResult.Ok;
        }

        /// <summary>
        /// Returns the chosen path, or null when the user cancelled.
        /// </summary>
        protected abstract string Show(Window ownerWindow);

        public void Dispose()
        {
        }
    }
}
