using System.Windows.Media;

namespace LorroRix.Model
{
    /// <summary>
    /// A board window's look on this machine (table TBoardLocSet); not synced.
    /// </summary>
    public class ModelBoardSetting
    {
        public string board_id { get; set; }
        /// <summary>
        /// 0 embedded in the desktop, 1 normal, 2 topmost (ETypeLayer).
        /// </summary>
        public int WinMode { get; set; }
        /// <summary>
        /// The background's opacity, 1 opaque to 0 clear.
        /// </summary>
        public double Opacity { get; set; }
        public Color BkgColor { get; set; }
        public int FontSize { get; set; }
        public int FontInterval { get; set; }
        public string Font { get; set; }
        public Color FontColor { get; set; }
        public bool Sorption { get; set; }
        public bool Hide { get; set; }
    }
}
