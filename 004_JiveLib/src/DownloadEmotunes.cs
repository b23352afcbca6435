/*
 * Builds a fixed catalogue of four sound clips for a visual panel. Each entry pairs an id and
 * display name with an image path and an mp3 path, formed by appending a file name to folder
 * prefixes from JiveLibData. The list is filled on construction and can be rebuilt by calling
 * CreateEmotunesList again.
 */
namespace JiveLib
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using VisualPanel;

    public class DownloadEmotunes
    {
        /// <summary>
        /// Public and mutable; callers read the entries directly, and a rebuild refills this same
        /// list instance.
        /// </summary>
        public List<VisualPanelData> lstEmotunes = new List<VisualPanelData>();
        public DownloadEmotunes()
        {
            CreateEmotunesList();
        }

        /// <summary>
        /// To Create Emotunes List.
        /// </summary>
        public void CreateEmotunesList()
        {
            try
            {
                // Clearing first keeps repeated calls from duplicating the four entries.
                this.lstEmotunes.Clear();
                this.lstEmotunes.Add(new VisualPanelData() { isDisplayPlay = true, strId = "gunshot", strName = "Load Gunshot", strImagePath = JiveLibData.strEmotunesImagePath + "gunshot.png", strText = JiveLibData.strEmotunesPath + "gunshot.mp3" });
                this.lstEmotunes.Add(new VisualPanelData() { isDisplayPlay = true, strId = "gunshot1", strName = "Gunshot ", strImagePath = JiveLibData.strEmotunesImagePath + "gunshot1.png", strText = JiveLibData.strEmotunesPath + "gunshot1.mp3" });
                this.lstEmotunes.Add(new VisualPanelData() { isDisplayPlay = true, strId = "hey", strName = "Hey", strImagePath = JiveLibData.strEmotunesImagePath + "hey.png", strText = JiveLibData.strEmotunesPath + "hey.mp3" });
                this.lstEmotunes.Add(new VisualPanelData() { isDisplayPlay = true, strId = "pikachu", strName = "Pikachu", strImagePath = JiveLibData.strEmotunesImagePath + "pikachu.png", strText = JiveLibData.strEmotunesPath + "pikachu.mp3" });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
