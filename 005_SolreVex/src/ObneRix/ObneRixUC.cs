using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using SolreVex.ObneRix.Data;

namespace SolreVex.ObneRix
{
    /// <summary>
    /// Host of the ObneRix file manager: the FileSelector, with EditDescription and FileProperties1 shown over it
    /// on its events, viewed downloads opened with their program and the selector disabled while it works.
    /// </summary>
    public class ObneRixUC : UserControl
    {
        public FileSelector obFileSelector;
        private Grid OverlayGrid;

        public ObneRixUC(string strQUploadFolder, string strDownloadFolder)
        {
            obFileSelector = new FileSelector(strQUploadFolder, strDownloadFolder);
            obFileSelector.evtEditDes += ObFileSelector_evtEditDes;
            obFileSelector.evtGotFileData += ObFileSelector_evtGotFileData;
            obFileSelector.evtDownloadedFile += ObFileSelector_evtDownloadedFile;
            obFileSelector.evtProgress += ObFileSelector_evtProgress;
            OverlayGrid = new Grid() { Visibility = Visibility.Collapsed, Background = DialogueUILib.StyleLibrary.Instance().scbWhiteTransprentColor };
            Grid BaseGrid = new Grid();
            BaseGrid.Children.Add(obFileSelector);
            BaseGrid.Children.Add(OverlayGrid);
            Content = BaseGrid;
        }

        private void ShowOverlay(UserControl obControl)
        {
            obControl.HorizontalAlignment = HorizontalAlignment.Center;
            obControl.VerticalAlignment = VerticalAlignment.Center;
            OverlayGrid.Children.Clear();
            OverlayGrid.Children.Add(obControl);
            OverlayGrid.Visibility = Visibility.Visible;
        }

        private void CloseOverlay(object sender, EventArgs e)
        {
            OverlayGrid.Children.Clear();
            OverlayGrid.Visibility = Visibility.Collapsed;
        }

        private void ObFileSelector_evtEditDes(object sender, EventArgs e)
        {
            EditDescription obEditDescription = new EditDescription();
            obEditDescription.evtFileDesClose += CloseOverlay;
            obEditDescription.UpdateData(obFileSelector.objClsFilesLogic, (ClsFileData)sender);
            ShowOverlay(obEditDescription);
        }

        private void ObFileSelector_evtGotFileData(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (sender == null)
                {
                    MessageBox.Show("Error in getting the properties.", "ObneRix");
                    return;
                }
                FileProperties1 obFileProperties = new FileProperties1();
                obFileProperties.evtFileProClose += CloseOverlay;
                obFileProperties.UpdateData((ClsFileApiResponse)sender);
                ShowOverlay(obFileProperties);
            }));
        }

        /// <summary>e null: downloaded to view, opened with its program; else saved in the chosen folder.</summary>
        private void ObFileSelector_evtDownloadedFile(object sender, EventArgs e)
        {
            ClsFileData objClsFileData = (ClsFileData)sender;
            if (e == null && File.Exists(objClsFileData.downloadpath))
                Process.Start(objClsFileData.downloadpath);
        }

        private void ObFileSelector_evtProgress(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => obFileSelector.IsEnabled = !((bool)sender && e != null)));
        }
    }
}
