/*
 * Holds shared static fields: two integer settings that start at zero and a table of four 32-bit
 * colour values.
 */
using System.Runtime;
using System.Windows;


namespace EZRAID
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static int skin_color = 0;
        public static int backgroung = 0;

        public static uint[] iColor = { 0xFF00A5FF, 0xFFFF6400, 0xFF7DFF00, 0xFFFF0000 };
    }
}
