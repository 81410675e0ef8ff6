/*
 * Implements a WPF dialog that browses fixed drives in a tree and lists the matching files of the
 * selected folder. The constructor binds the window to itself and reads colour, language and
 * background values from a registry key under HKEY_LOCAL_MACHINE. It then starts WMI watchers that
 * re-read each value when it changes, and Window_Closed stops them. On load, the pipe-separated
 * FileFilter fills the type combo, the drives are added, and the tree is opened down to
 * DefaultPath. Folders load their children the first time they are expanded. Selecting one
 * rebuilds its path from the item headers and fills CurrentItems through
 * FileSystemExplorerService.GetChildFiles.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace picker
{
    public partial class filePicker : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Fallback language code for when the registry key is absent; the constructor sets it from
        /// GetDefaultLangId before the first registry read.
        /// </summary>
        private string DefLangId = "eng";
        /// <summary>
        /// Receives the same full path as TreePath from GetTreePath; it is emptied before each
        /// rebuild because GetTreePath only prepends.
        /// </summary>
        private string treCurrentPath = "";
        /// <summary>
        /// Path of the selected folder rebuilt from tree headers, for example "C:\Data\Docs";
        /// CreateList lists it again whenever the file type changes.
        /// </summary>
        private string TreePath = "";
        /// <summary>
        /// Extension passed to GetChildFiles, such as ".exe", or "*.*" to list every file; it is
        /// set in Window_Loaded and in the combo handler.
        /// </summary>
        private string extFilter = "";
        /// <summary>
        /// Numeric copy of Color, updated only when the registry value differs from the current
        /// Color.
        /// </summary>
        private int skin_color;
        /// <summary>
        /// Set by a press on the close image; the release closes the dialog only after such a
        /// press.
        /// </summary>
        private bool bClosePressed;
        private LogFile logfile = new LogFile();
        private List<string> FileFileterItems = new List<string>();
        /// <summary>
        /// Keeps every started watcher so Window_Closed can stop and dispose them.
        /// </summary>
        private List<ManagementEventWatcher> mEwatchers = new List<ManagementEventWatcher>();

        private string select_folder;    

        private string _color = "0";
        /// <summary>
        /// String form of the registry "Color" value; it raises PropertyChanged only on a real
        /// change, so repeated registry events do not refresh bindings.
        /// </summary>
        public string Color 
        { 
            get 
            { 
                return _color; 
            } 
            set 
            { 
                if (_color != value) 
                { 
                    _color = value; 
                    OnPropertyChanged("Color"); 
                } 
            } 
        }

        private string _bgcolor = "0";
        /// <summary>
        /// String form of the registry value "Bg", which defaults to "1" when the value is missing.
        /// </summary>
        public string bgColor
        {
            get
            {
                return _bgcolor;
            }
            set
            {
                if (_bgcolor != value)
                {
                    _bgcolor = value;
                    OnPropertyChanged("bgColor");
                }
            }
        }

        private string _lang = "eng";
        /// <summary>
        /// Language code read from the registry, or DefLangId when the key is missing.
        /// </summary>
        public string Lang
        {
            get
            {
                return _lang;
            }
            set
            {
                if (_lang != value)
                {
                    _lang = value;
                    OnPropertyChanged("Lang");
                }
            }
        }

        /// <summary>
        /// Set to TreePath on each tree selection.
        /// </summary>
        public string SelectFolder 
        { 
            get 
            { 
                return select_folder; 
            } 
            set 
            { 
                if (select_folder != value) 
                { 
                    select_folder = value; 
                    OnPropertyChanged("SelectFolder"); 
                } 
            } 
        }

        private string _selectedFiles = "";
        /// <summary>
        /// Set by ListView_SelectionChanged to the name, not the full path, of a selected file.
        /// </summary>
        public string SelectedFiles 
        {
            get
            {
                return _selectedFiles;
            }
            set
            {
                if (_selectedFiles != value)
                {
                    _selectedFiles = value; 
                    OnPropertyChanged("SelectedFiles");
                }
            }
        }

        private string defaultPath = "";
        /// <summary>
        /// Folder to open on load, so it must be set before the window loads. The setter strips one
        /// trailing backslash, so "C:\Data\" becomes "C:\Data" and "C:\" becomes "C:". It raises no
        /// PropertyChanged.
        /// </summary>
        public string DefaultPath
        {
            get 
            { 
                return defaultPath; 
            } 
            set 
            {
                if (defaultPath != value) 
                {
                    string strCheck = value;
                    int nBschr = strCheck.LastIndexOf('\\');
                    if (nBschr != -1) 
                    {
                        if (nBschr == (strCheck.Length - 1)) 
                        {
                            strCheck = strCheck.Remove(nBschr);
                        }
                    }
                    defaultPath = strCheck; 
                } 
            } 
        }

        private string fileFilter = "*.*";
        /// <summary>
        /// Pipe-separated patterns such as "*.exe|*.dll"; they are parsed only in Window_Loaded,
        /// and this setter raises no notification.
        /// </summary>
        public string FileFilter
        { 
            get 
            {
                return fileFilter; 
            } 
            set 
            { 
                if (fileFilter != value) 
                { 
                    fileFilter = value; 
                } 
            } 
        }

        private IList<string> _fileFilterItems = new List<string>();
        /// <summary>
        /// Entries of the file type combo; the getter replaces a null list with an empty one, so
        /// bindings never see null.
        /// </summary>
        public IList<string> FileFilterItems 
        { 
            get 
            { 
                if (_fileFilterItems == null)
                    _fileFilterItems = new List<string>();
                return _fileFilterItems;
            } 
            set 
            { 
                _fileFilterItems = value; 
                OnPropertyChanged("FileFilterItems"); 
            } 
        }

        private IList<sdFILEINFO> _currentItems;
        /// <summary>
        /// Replaced as a whole list rather than edited, because a plain List raises no collection
        /// change and only this property notification refreshes the view.
        /// </summary>
        public IList<sdFILEINFO> CurrentItems 
        { 
            get 
            { 
                if (_currentItems == null)
                    _currentItems = new List<sdFILEINFO>();
                return _currentItems;
            } 
            set 
            { 
                _currentItems = value; 
                OnPropertyChanged("CurrentItems"); 
            } 
        }

        private SelectionMode _selectionMode = SelectionMode.Extended;
        /// <summary>
        /// Selection mode of the file list, Extended by default, so several files can be picked.
        /// </summary>
        public SelectionMode SeletMode
        {    
            get
            {
                return _selectionMode;
            }    
            set
            {
                if (_selectionMode != value)
                {
                    _selectionMode = value;
                    OnPropertyChanged("SeletMode");
                }
            }
        }      

        /// <summary>
        /// Maps the three-letter ISO language of CurrentCulture to the codes this dialog uses. Most
        /// codes pass through unchanged, but "jpn" gives "jap", "fas" gives "per" and "deu" gives
        /// "ger", and any unlisted language gives "eng". For Chinese, the LCID of CurrentUICulture
        /// chooses between "chs" and "cht".
        /// </summary>
        public string GetDefaultLangId() 
        {
            CultureInfo cCulinfo = CultureInfo.CurrentCulture;
            int lcid = CultureInfo.CurrentUICulture.LCID;
            
            string currentlanguage = cCulinfo.ThreeLetterISOLanguageName;
            switch (currentlanguage)
            {
                case "zho":
                    {
                        // 2052 and any unlisted LCID give "chs"; 1028, 3076, 4100 and 5124 give
                        // "cht".
                        switch (lcid)
                        {
                            case 2052:
                                {
                                    return "chs";
                                }
                            case 1028:
                            case 3076:
                            case 4100:
                            case 5124:
                                {
                                    return "cht";
                                }
                            default:            //Simplified Chinese
                                {
                                    return "chs";
                                }
                        }
                    }
                case "rus":
                    {
                        return "rus";
                    }
                case "jpn":
                    {
                        return "jap";
                    }
                case "kor":
                    {
                        return "kor";
                    }
                case "spa":
                    {
                        return "spa";
                    }
                case "fra":
                    {
                        return "fra";
                    }
                case "swe":
                    {
                        return "swe";
                    }
                case "por":
                    {
                        return "por";
                    }
                case "vie":
                    {
                        return "vie";
                    }
                case "tur":
                    {
                        return "tur";
                    }
                case "pol":
                    {
                        return "pol";
                    }
                case "tha":
                    {
                        return "tha";
                    }
                case "fas":
                    {
                        return "per";
                    }
                case "ara":
                    {
                        return "ara";
                    }
                case "deu":
                    {
                        return "ger";
                    }
                case "ind":
                    {
                        return "ind";
                    }
                case "ita":
                    {
                        return "ita";
                    }
                default:
                    {
                        return "eng";
                    }
            }           
        }       

        /// <summary>
        /// DataContext is the window itself, so XAML bindings read Color, Lang, CurrentItems and
        /// the other properties directly.
        /// </summary>
        public filePicker()
        {
            InitializeComponent();
            this.DataContext = this;
            // Must run before RegGetValue("Lang"), because a missing registry key makes Lang fall
            // back to DefLangId.
            DefLangId = GetDefaultLangId();

            RegGetValue("Color");
            RegGetValue("Lang");
            RegGetValue("bgColor");
            mntColorChange();
            mntLangChange();
            mntBgColorChange();
            // One handler on the tree catches the bubbled Selected event of any item;
            // OriginalSource is the item that was selected.
            treeV1.AddHandler(TreeViewItem.SelectedEvent, 
                               new RoutedEventHandler(TreV1SelectEventHander));
        }

        /// <summary>
        /// Splits fileFilter at each '|' into the combo entries and derives extFilter from the
        /// first entry by dropping its leading '*'. For example, "*.exe|*.dll" has its first pipe
        /// at index 5, which yields "*.exe" and extFilter ".exe". The loop then moves nBeginIndex
        /// to 6, finds no further pipe and appends "*.dll". A filter without a pipe becomes a
        /// single entry.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            int nBeginIndex = 0;
            int nPipeIndex = 0;
            List<string> strListFileType = new List<string>();
            nPipeIndex = fileFilter.IndexOf('|');
            if (nBeginIndex == 0 && nPipeIndex == -1)
            {
                strListFileType.Add(fileFilter);
                extFilter = fileFilter.Substring(1);
            }
            else
            {
                while (nPipeIndex != -1) 
                {
                    string subStr = fileFilter.Substring(nBeginIndex, nPipeIndex-nBeginIndex);
                    strListFileType.Add(subStr);
                    if (extFilter == "")
                        extFilter = subStr.Substring(1);
                    
                    nBeginIndex = nPipeIndex + 1;
                    nPipeIndex = fileFilter.IndexOf('|', nBeginIndex);
                }
                strListFileType.Add(fileFilter.Substring(nBeginIndex));
            }

            FileFilterItems = strListFileType;
          
            cmbx_FilesType.SelectedIndex = 0;
            this.LoadDirectories();
            this.tri_Desktop.IsExpanded = true;
          
            // The first two characters, such as "C:", are matched against each drive item's tag
            // text, which for a DriveInfo is its name, such as "C:\".
            if ((defaultPath != "") && Directory.Exists(defaultPath))
            {
                string strDrv = defaultPath.Substring(0, 2);
                for (int i = 0; i < tri_Desktop.Items.Count; i++)
                {
                    string subDrv = "";
                    TreeViewItem subitem = tri_Desktop.Items[i] as TreeViewItem;
                    if (subitem != null)
                    {
                        subDrv = subitem.Tag.ToString();
                        if (subDrv.Contains(strDrv)) 
                        {
                            // Setting IsExpanded raises Expanded, and item_Expanded fills the
                            // children synchronously, so OpnTreePath can search them straight
                            // away.
                            subitem.IsExpanded = true;
                            // Starts at index 3 to skip the "C:\" prefix already matched by the
                            // drive item.
                            OpnTreePath(subitem, defaultPath, 3);
                            break;
                        }
                    }
                }
            }
        }  

        /// <summary>
        /// Returns the full paths of the selected list entries in SelectedItems order; with no
        /// selection the list is empty.
        /// </summary>
        public List<string> GetSelectedItems()
        {
            List<string> strList = new List<string>();
           foreach (var item in lstv_fileView.SelectedItems)
           {
               strList.Add(((sdFILEINFO)item).FullName);
           }
           return strList; 
        }

        /// <summary>
        /// Reads one named value from the application's registry key and assigns it to the matching
        /// property. When the key is missing, it falls back to "0" for Color, DefLangId for Lang
        /// and "1" for bgColor. It is also called from the WMI watcher handlers, which run off the
        /// UI thread. Any exception, such as a value whose type does not match the cast, is only
        /// logged.
        /// </summary>
        private void RegGetValue(string vName)
        {
            RegistryKey rkHine = Registry.LocalMachine;
            string strKeyName = "Software\\Gigabyte\\AppCenter";
            int nCor = 0;
            int nBgcor = 0;
            try
            {
                // OpenSubKey with one argument opens the key read-only; it returns null when the
                // key does not exist, which selects the fallback branch.
                rkHine = rkHine.OpenSubKey(strKeyName);
                if (rkHine != null)
                {
                    switch (vName) 
                    {
                        case "Color":
                            {
                                // A DWORD value comes back as a boxed int, so this unboxing cast
                                // works only for that registry type.
                                nCor = (int)(rkHine.GetValue("Color", 0));
                                if (Color != nCor.ToString())
                                {
                                    skin_color = nCor;
                                    Color = nCor.ToString();
                                }
                            }
                            break;
                        case "Lang":
                            {
                                Lang = (string)(rkHine.GetValue("Lang", "eng"));  
                            }
                            break;
                        case "bgColor":
                            {
                                // The registry value is named "Bg", not "bgColor".
                                nBgcor = (int)(rkHine.GetValue("Bg", 1));
                                if (bgColor != nBgcor.ToString())
                                    bgColor = nBgcor.ToString();
                            }
                            break;
                        default:
                               break;
                    }
                }
                else
                {
                    switch (vName)
                    {
                        case "Color":
                            {
                                Color = "0";
                            }
                            break;
                        case "Lang":
                            {
                                Lang = DefLangId;
                            }
                            break;
                        case "bgColor":
                            {
                                bgColor = "1";
                            }
                            break;
                        default:
                            break;
                    }
                }
            } 
            catch (Exception ex)
            {
                logfile.wrLog("[ex254]: Read Color or Lang fail, " + ex.Message, true);                
            }
            finally
            {
                if (rkHine != null)
                    rkHine.Close();
            }
        }

        /// <summary>
        /// Starts a watcher whose events call ColorChangedHandleEvent. If WMI cannot be reached,
        /// the error is logged and the dialog works without live colour updates.
        /// </summary>
        private void mntColorChange()
        {
            try
            {
                // RegistryValueChangeEvent is in the root\default namespace, not the default
                // root\cimv2, so the watcher is given that scope.
                // The query is a verbatim string, so each "\\" reaches WQL as two characters,
                // which WQL string escaping reads as one backslash.
                WqlEventQuery query = new WqlEventQuery("SELECT * FROM RegistryValueChangeEvent "
                                                         + "WHERE Hive = 'HKEY_LOCAL_MACHINE'" + @"AND KeyPath = 'SOFTWARE\\GIGABYTE\\AppCenter' "
                                                         + "AND ValueName='Color'");
                ManagementEventWatcher mEwatcher = new ManagementEventWatcher(new ManagementScope(@"root\default"), query);
                mEwatcher.EventArrived += new EventArrivedEventHandler(ColorChangedHandleEvent);

                mEwatcher.Start();
                // Added only after Start succeeds, so Window_Closed stops only watchers that are
                // running.
                mEwatchers.Add(mEwatcher);
                
            }
            catch (Exception ex)
            {
                logfile.wrLog("[ex113]: " + ex.Message, true); 
            }
        }

        /// <summary>
        /// Same watcher as mntColorChange, but for the "Lang" value, and it re-reads Lang.
        /// </summary>
        private void mntLangChange()
        {
            try
            {
                WqlEventQuery query = new WqlEventQuery("SELECT * FROM RegistryValueChangeEvent "
                                                         + "WHERE Hive = 'HKEY_LOCAL_MACHINE'" + @"AND KeyPath = 'SOFTWARE\\GIGABYTE\\AppCenter' "
                                                         + "AND ValueName='Lang'");
                ManagementEventWatcher mEwatcher = new ManagementEventWatcher(new ManagementScope(@"root\default"), query);
                mEwatcher.EventArrived += new EventArrivedEventHandler(LangChangedHandleEvent);

                mEwatcher.Start();
                mEwatchers.Add(mEwatcher);
                
            }
            catch (Exception ex)
            {
                logfile.wrLog("[ex141]: " + ex.Message, true);
            }
        }

        /// <summary>
        /// Watches the value "Bg", which RegGetValue("bgColor") reads.
        /// </summary>
        private void mntBgColorChange()
        {
            try
            {
                WqlEventQuery query = new WqlEventQuery("SELECT * FROM RegistryValueChangeEvent "
                                                         + "WHERE Hive = 'HKEY_LOCAL_MACHINE'" + @"AND KeyPath = 'SOFTWARE\\GIGABYTE\\AppCenter' "
                                                         + "AND ValueName='Bg'");
                ManagementEventWatcher mEwatcher = new ManagementEventWatcher(new ManagementScope(@"root\default"), query);
                mEwatcher.EventArrived += new EventArrivedEventHandler(bgColorChangedHandleEvent);

                mEwatcher.Start();
                mEwatchers.Add(mEwatcher);

            }
            catch (Exception ex)
            {
                logfile.wrLog("[ex176]: " + ex.Message, true);
            }
        }

        /// <summary>
        /// Stops the registry watchers started in the constructor, so their threads and handlers
        /// do not keep the closed dialog alive.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            foreach (ManagementEventWatcher mEwatcher in mEwatchers)
            {
                mEwatcher.Stop();
                mEwatcher.Dispose();
            }
            mEwatchers.Clear();
        }

        private void LoadDirectories()  //Load disk drives for TreeView
        {
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives) 
            {
                // Only fixed drives are listed; removable, network and optical drives are left
                // out.
                if (drive.DriveType == DriveType.Fixed)
                {
                    tri_Desktop.Items.Add(GetItem(drive));
                }
            }
        }

        /// <summary>
        /// A placeholder child makes the expander arrow appear before any folders are read;
        /// item_Expanded swaps it for the real subfolders.
        /// </summary>
        private void AddDummy(TreeViewItem item)
        {
            item.Items.Add(new DummyTreeViewItem());
        }
        private TreeViewItem GetItem(DriveInfo drive)
        {
            TreeViewItem item = new TreeViewItem
            {
                Header = drive.Name,
                DataContext = drive,
                Tag = drive
            };
            AddDummy(item);
            item.Expanded += new RoutedEventHandler(item_Expanded);
            return item;
        }
        /// <summary>
        /// True while an item's children have not been loaded yet.
        /// </summary>
        private bool HasDummy(TreeViewItem item)
        {
                if (item.HasItems)
                    return (from tvi in item.Items.OfType<TreeViewItem>()
                            where tvi is DummyTreeViewItem
                            select tvi).Any();

              return false;
        }
        private void RemoveDummy(TreeViewItem item)
        {
       
                var dummies = from tvi in item.Items.OfType<TreeViewItem>()
                                  where tvi is DummyTreeViewItem
                                  select tvi;

                // Copied to a list first, because removing from Items while the query enumerates
                // them would throw.
                var dummiesToRemove = dummies.ToList();
                foreach (TreeViewItem dummy in dummiesToRemove)
                {
                    item.Items.Remove(dummy);
                }
     
        
        }
        /// <summary>
        /// The header is the bare folder name; GetTreePath and OpnTreePath both depend on the
        /// header matching the name on disk.
        /// </summary>
        private TreeViewItem GetItem(DirectoryInfo directory)
        {
            TreeViewItem item = new TreeViewItem
            {
                Header = directory.Name,
                DataContext = directory,
                Tag = directory
            };
            AddDummy(item);
            item.Expanded += new RoutedEventHandler(item_Expanded);
            return item;
        }
        /// <summary>
        /// File items get no placeholder or Expanded handler, so they are leaves.
        /// </summary>
        private TreeViewItem GetItem(FileInfo file)
        {
            TreeViewItem item = new TreeViewItem
            {
                Header = file.Name,
                DataContext = file,
                Tag = file
            };
            return item;
        }

        /// <summary>
        /// Rebuilds a folder path by walking up through the headers and prepending at each level.
        /// For example, with "Docs" under "Data" under "C:\", the parent "Data" has no ":\", so the
        /// path becomes "\Docs". The method then recurses on "Data", whose parent "C:\" does
        /// contain ":\". That step prepends "Data" and then "C:\", giving "C:\Data\Docs".
        /// </summary>
        private void GetTreePath(TreeViewItem vItem, ref string TrePath, ref string FullPath)
        {
            string strPh = "";
            string strPrt = "";
            TreeViewItem parentItem = vItem.Parent as TreeViewItem;
           
            if (parentItem == null)
                return;
            strPrt = parentItem.Header.ToString();
            if (strPrt.Contains(":\\"))
            {
                // Keeps only the drive prefix, assuming drive headers have the form "C:\".
                strPrt = strPrt.Substring(0, 3);
                TrePath = TrePath.Insert(0, vItem.Header.ToString());
                TrePath = TrePath.Insert(0, strPrt);
                FullPath = TrePath;
                return;
            }
            else
            {
                strPh = vItem.Header.ToString();
                TrePath = TrePath.Insert(0, strPh);

                // A drive header already ends in a backslash, so no separator is added before it,
                // and the walk stops there.
                if (!strPh.Contains(":\\"))
                    TrePath = TrePath.Insert(0, "\\");

                FullPath = TrePath;

                if (!strPh.Contains(":\\")) 
                    GetTreePath(parentItem, ref TrePath, ref FullPath);
            
            }
            
        }

        /// <summary>
        /// Runs on a WMI thread whenever the watched value changes; the same is true of the two
        /// handlers below.
        /// </summary>
        private void ColorChangedHandleEvent(object sender, EventArrivedEventArgs e)
        {
            RegGetValue("Color");

        }

        private void LangChangedHandleEvent(object sender, EventArrivedEventArgs e)
        {
            RegGetValue("Lang");

        }

        private void bgColorChangedHandleEvent(object sender, EventArrivedEventArgs e)
        {
            RegGetValue("bgColor");

        }

        #region Implement INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion Implement INotifyPropertyChanged

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the borderless window be dragged by any left press that is not marked handled
            // first.
            DragMove();
        }

        /// <summary>
        /// Switches on the image name so one handler could serve several images; only img_Close
        /// swaps its image on hover.
        /// </summary>
        private void img_Close_MouseEnter(object sender, MouseEventArgs e)
        {
            Image imgBt = sender as Image;
            if (imgBt == null)
                return;
            this.Cursor = Cursors.Hand;
            switch (imgBt.Name)
            {
                case "img_Close":
                    {
                        imgBt.Source = new BitmapImage(new Uri("pack://application:,,,/picker;component/Images/close_on.png", UriKind.Absolute));
                    }
                    break;
                default:
                    break;
            }
        }

        private void img_Close_MouseLeave(object sender, MouseEventArgs e)
        {
            Image imgBt = sender as Image;
            if (imgBt == null)
                return;
            
            this.Cursor = Cursors.Arrow;
            switch (imgBt.Name)
            {
                case "img_Close":
                    {
                        imgBt.Source = new BitmapImage(new Uri("pack://application:,,,/picker;component/Images/close_nor.png", UriKind.Absolute));
                    } break;
                default:
                    break;
            }
        }

        private void img_Close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image imgBt = sender as Image;
            if (imgBt == null)
                return;
            switch (imgBt.Name)
            {
                case "img_Close":
                    {
                        imgBt.Source = new BitmapImage(new Uri("pack://application:,,,/picker;component/Images/close_dwn.png", UriKind.Absolute));
                        bClosePressed = true;
                    }
                    break;
                default:
                    break;
            }
            // Marks the press handled so it does not bubble up to Window_MouseLeftButtonDown and
            // start a drag.
            e.Handled = true;
        }

        private void img_Close_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image imgBt = sender as Image;
            if (imgBt == null)
                return;

            switch (imgBt.Name)
            {
                case "img_Close":
                    if (bClosePressed)
                        this.DialogResult = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Empties both path strings, because GetTreePath only prepends to them. Then it rebuilds
        /// the path for the selected item and lists its files. An item whose parent is not a
        /// TreeViewItem leaves TreePath empty, and CreateList then clears the file list.
        /// </summary>
        private void TreV1SelectEventHander(object sender, RoutedEventArgs e)
        {        
            TreeViewItem trvItem = e.OriginalSource as TreeViewItem;
            DependencyObject pnItem = trvItem.Parent;
            if (treCurrentPath.Length != 0)
                treCurrentPath = treCurrentPath.Remove(0);
            if (TreePath.Length != 0)
                TreePath = TreePath.Remove(0);

            if(pnItem is TreeViewItem)
                this.GetTreePath(trvItem, ref TreePath, ref treCurrentPath);
            if (TreePath != null)
                SelectFolder = TreePath;
            
            CreateList(TreePath);            
        }

       #region TreeViewItem and Listview changes
        /// <summary>
        /// Loads a folder's subfolders only on its first expansion, while the placeholder is still
        /// present; later expansions reuse the loaded children and do not reflect changes on disk.
        /// </summary>
        private void item_Expanded(object sender, RoutedEventArgs e)
        { 
            TreeViewItem item = (TreeViewItem)sender;
            if (HasDummy(item))
            {
                Cursor = Cursors.Wait;
                RemoveDummy(item);
                this.ExploreDirectories(item);
                Cursor = Cursors.Arrow;

                item.BringIntoView();
            }
        }

        /// <summary>
        /// Finds the directory behind an item from its Tag, which may be a drive, a directory or a
        /// file's parent. It then adds every subfolder that is neither hidden nor system, matching
        /// the rule GetChildFiles applies to files. Errors such as denied access are shown in a
        /// message box, and any items already added remain.
        /// </summary>
        private void ExploreDirectories(TreeViewItem item)
        {
            DirectoryInfo dir = null;
            if (item.Tag is DriveInfo)
                dir = ((DriveInfo)item.Tag).RootDirectory;
            else if (item.Tag is DirectoryInfo)
                dir = (DirectoryInfo)item.Tag;
            else if (item.Tag is FileInfo)
                dir = ((FileInfo)item.Tag).Directory;

            if (object.ReferenceEquals(dir, null)) return;

            try
            {
                foreach (DirectoryInfo subDir in dir.GetDirectories())
                {
                    var isHidden = (subDir.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
                    var isSystem = (subDir.Attributes & FileAttributes.System) == FileAttributes.System;
                    if (!isHidden && !isSystem)
                        item.Items.Add(GetItem(subDir));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("[ex29]: " + ex.Message, "Exception",
                                 MessageBoxButton.OK,
                                 MessageBoxImage.Hand);
            }
        }

        private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView treeView = (TreeView)sender;
            TreeViewItem selectedItem = (TreeViewItem)treeView.SelectedItem;
          
        }

        private void CreateList(string tPath) //Create file list of listview
        {
        
            // An empty path clears the list, but only when it already shows items, which avoids a
            // needless notification.
            if ((tPath == null) || (tPath == ""))
            {
                if (lstv_fileView.Items.Count > 0)
                    CurrentItems = new List<sdFILEINFO>();
                return;
            }

            // GetChildFiles returns an empty list on failure, so an unreadable folder just shows
            // no files.
            CurrentItems = FileSystemExplorerService.GetChildFiles(tPath, extFilter);

        }
        #endregion

        /// <summary>
        /// Walks the tree one path segment at a time, starting at index nStart. For "C:\Data\Docs"
        /// with nStart 3, the next backslash is at 7, which gives "Data". The method expands the
        /// matching child, which loads its subfolders, and recurses from index 8. The last segment
        /// "Docs" is expanded and selected, and the Selected event then lists its files. Header
        /// matching is exact and case-sensitive, and the walk stops silently when no child matches.
        /// </summary>
        private void OpnTreePath(TreeViewItem treVItn, string path, int nStart)
        {
            int nBschr = 0;
            int nIx = 0;
            string strSub = "";
            string strTreVI = "";

            if (nStart >= path.Length)
                return;

            nBschr = path.IndexOf('\\', nStart);

            if (nBschr != -1)
            {
                strSub = path.Substring(nStart, nBschr - nStart);
                nIx = 0;
                for (; nIx < treVItn.Items.Count; nIx++)
                {
                    TreeViewItem subItm = treVItn.Items[nIx] as TreeViewItem;
                    strTreVI = subItm.Header.ToString();
                    if (strTreVI == strSub)
                    {
                        subItm.IsExpanded = true;
                        this.OpnTreePath(subItm, path, (nBschr + 1));
                        break;
                    }
                }
            }
            else
            {
                strSub = path.Substring(nStart);
                nIx = 0;
                for (; nIx < treVItn.Items.Count; nIx++)
                {
                    TreeViewItem subItm = treVItn.Items[nIx] as TreeViewItem;
                    strTreVI = subItm.Header.ToString();
                    if (strTreVI == strSub)
                    {
                        subItm.IsExpanded = true;
                        subItm.IsSelected = true;
                        break;
                    }
                }
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true closes the dialog as accepted.
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Turns the chosen pattern into the form GetChildFiles expects and lists the current
        /// folder again. "*.*" is kept whole, because GetChildFiles treats it as "match every
        /// file".
        /// </summary>
        private void cmbx_FilesType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        { 
            string strlTyFlt;
            ComboBox cmbox = sender as ComboBox;
            if (cmbox == null)
                return;
            
            strlTyFlt = cmbox.SelectedItem as string;
            if (strlTyFlt != "*.*")
                extFilter = strlTyFlt.Substring(1); //i.e.: "*.exe" gives ".exe"
            else
                extFilter = "*.*";

            CreateList(TreePath);
        }

        /// <summary>
        /// After the loop, SelectedFiles holds the name of the last item in SelectedItems; an empty
        /// selection leaves it unchanged.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            foreach (var item in (sender as ListView).SelectedItems)
            {
                SelectedFiles = ((sdFILEINFO)item).Name;
            }
        }
    }
}
