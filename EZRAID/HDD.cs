/*
 * Plain data holder for one drive entry: four string properties, a Brush property and a tip
 * string, all publicly settable.
 */
using System.Windows.Media;

namespace EZRAID
{
    public class HDD
    {
        public string SHDD_Img { get; set; }
        public string SHDD_Size { get; set; }
        public string SHDD_Model { get; set; }
        public string SHDD_Type { get; set; }
        public Brush SHDD_Enable { get; set; }

        public string tip { get; set; }
    }
}
