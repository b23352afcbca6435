/*
 * Carries the name of a chosen menu item and the VisualPanelData it applies to.
 */
using System;
using VisualPanel;

namespace VisualList.Library
{
    public class VLContextSelectionArgs:EventArgs
    {
        public string strMenuItemName { get; set; }
        public VisualPanelData obSelectedVisualPanelData { get; set; }
    }
}
