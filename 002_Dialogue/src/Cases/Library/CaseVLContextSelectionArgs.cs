/*
 * Event data pairing a menu item name with a selected CaseVisualPanelData.
 */
namespace Cases.Library
{
    using System;

    using Dialogue.Library;

    public class CaseVLContextSelectionArgs : EventArgs
    {
        public string strMenuItemName { get; set; }

        public CaseVisualPanelData obSelectedVisualPanelData { get; set; }
    }
}
