/*
 * Lists the files of one directory for the picker. GetChildFiles reads every file in the directory
 * and skips hidden and system ones. It keeps the files whose extension matches the filter,
 * ignoring case, or every file when the filter is "*.*". Each kept file is wrapped as an
 * sdFILEINFO with the OTHERS icon. Both listing methods trace any exception's message and return
 * an empty list instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;

namespace picker
{
    public class FileSystemExplorerService
    {
        public static IList<sdFILEINFO> GetChildFiles(string directory, string typeFilter)
        {
            try
            {
                var files = Directory.GetFiles(directory).Select(x => new FileInfo(x)).ToList();
                
                IList<sdFILEINFO> items = new List<sdFILEINFO>();
                foreach (var file in files)
                {
                    var isHidden = (file.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
                    var isSystem = (file.Attributes & FileAttributes.System) == FileAttributes.System;
                    if (!isHidden && !isSystem)
                    {
                        // The filter is compared with FileInfo.Extension, which includes the dot,
                        // so it must look like ".txt" rather than "*.txt"; "*.*" is the only
                        // pattern treated as a wildcard.
                        if (typeFilter == "*.*" || (file.Extension.ToLower() == typeFilter.ToLower()))
                        {
                            sdFILEINFO sdFl = new sdFILEINFO(file.Name, file.FullName, IconType.OTHERS);
                            items.Add(sdFl);
                        }
                    }
                }
                return items;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
            // Reached only after an exception, such as a missing or inaccessible directory, so
            // callers always get a list, never null.
            return new List<sdFILEINFO>();
            
        }

        public static IList<DirectoryInfo> GetChildDirectories(string directory)
        {
            try
            {
                return Directory.GetDirectories(directory).Select(x => new DirectoryInfo(x)).ToList();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
           // An empty list here means the directory could not be read, not only that it has no
           // subdirectories.
           return new List<DirectoryInfo>();
            
        }

        public static IList<DriveInfo> GetRootDirectories()
        {
            // Includes every drive type, unlike the dialog's own tree, which keeps only fixed
            // drives.
            return DriveInfo.GetDrives().ToList();
        }
    }
}
