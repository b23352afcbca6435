using System;

namespace VisualPanel
{
    public class ItemContextMenuArgs:EventArgs
    {
        public string strName { get; set; }
        public VisualPanelData obVisualPanelData { get; set; }
    }
}
