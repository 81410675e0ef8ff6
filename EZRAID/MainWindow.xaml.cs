using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Management;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace EZRAID
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private ObservableCollection<HDD> hdds = new ObservableCollection<HDD>();

        public MainWindow()
        {
            InitializeComponent();
            Adapter.Initialize();
            lst_HDD.ItemsSource = hdds;
            Task.Run(() => LoadDisks());
        }

        /// <summary>
        /// Reads the physical disks through WMI off the interface thread. Each row is handed to the
        /// interface thread, which alone touches the list. A failed query is only traced and leaves
        /// the list empty.
        /// </summary>
        private void LoadDisks()
        {
            try
            {
                uint argb = App.iColor[App.skin_color];
                SolidColorBrush brush = new SolidColorBrush(Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb));
                // Frozen so the interface thread may use a brush made on this thread.
                brush.Freeze();

                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");
                foreach (ManagementObject disk in searcher.Get())
                {
                    HDD hdd = new HDD
                    {
                        SHDD_Img = "pack://application:,,,/EZRAID;component/Images/hdd.png",
                        SHDD_Model = Convert.ToString(disk["Model"]),
                        SHDD_Size = (Convert.ToUInt64(disk["Size"]) / 1000000000) + " GB",
                        SHDD_Type = Convert.ToString(disk["InterfaceType"]),
                        SHDD_Enable = brush,
                        tip = Convert.ToString(disk["DeviceID"])
                    };
                    Adapter.BeginInvoke(state => hdds.Add((HDD)state), hdd);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }
    }
}
