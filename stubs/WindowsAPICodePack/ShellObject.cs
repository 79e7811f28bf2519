namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellObject
    {
        /// <summary>
        /// The full path of a file system item.
        /// </summary>
        public string ParsingName { get; }

        internal ShellObject(string parsingName)
        {
            ParsingName = parsingName;
        }
    }
}
