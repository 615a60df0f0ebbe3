/*
 * File-pick event data whose constructors chain: each longer overload calls the shorter one, then
 * sets one more property.
 */
namespace SyreRa.UI.Entities.EventArgs.Platform
{
    public class FilePickerEventArgs : System.EventArgs
    {
        public string FileName { get; set; }

        public string FilePath { get; set; }

        public string FileExtension { get; set; }

        public FilePickerEventArgs()
        {
        }

        /// <summary>
        /// Arguments left out stay null, e.g. new FilePickerEventArgs("a.txt") leaves FilePath and
        /// FileExtension null.
        /// </summary>
        public FilePickerEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public FilePickerEventArgs(string fileName, string filePath) : this(fileName)
        {
            FilePath = filePath;
        }

        public FilePickerEventArgs(string fileName, string filePath, string fileExtension) : this(fileName, filePath)
        {
            FileExtension = fileExtension;
        }
    }
}
