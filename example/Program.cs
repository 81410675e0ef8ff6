using System;
using System.Windows;
using picker;

namespace example
{
    /// <summary>
    /// Opens the picker dialog. The first argument, when given, is the folder it opens at, and the
    /// second the file filter, such as "*.txt|*.*". After OK it prints SelectedFiles, then each
    /// selected file's full path, one a line; after Cancel it prints nothing.
    /// </summary>
    public class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // The dialog's pack://application images need an Application to resolve.
            Application app = new Application();
            filePicker dialog = new filePicker();
            if (args.Length > 0)
                dialog.DefaultPath = args[0];
            if (args.Length > 1)
                dialog.FileFilter = args[1];

            if (dialog.ShowDialog() == true)
            {
                Console.WriteLine(dialog.SelectedFiles);
                foreach (string file in dialog.GetSelectedItems())
                    Console.WriteLine(file);
            }
        }
    }
}
