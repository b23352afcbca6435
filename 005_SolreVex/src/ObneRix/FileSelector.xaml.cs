/*
 * Shows the local computer as a tree and a cloud folder listing bound to
 * objClsFilesLogic.lstClsFileData, and moves items between them: selected or dragged local paths
 * are queued for upload on a background thread, while cloud items can be opened, renamed, cut and
 * pasted, deleted, approved, archived or dropped onto a local folder to download. Bulk cloud
 * actions start with the first selected or cut item, and each completion event from
 * objClsFilesLogic removes the finished item and starts the next. Handlers go through the
 * Dispatcher before touching bound lists. lstDirId, whose last entry is the open folder, drives
 * the breadcrumb, Back button and paste target.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.Generic;
using SolreVex.ObneRix.Data;
using SolreVex.Library;
using TelleTra;
using BramevelDocsStyleLibrary = DialogueUILib.StyleLibrary;
using SolreVex.ObneRix.Library;
using GalveLio.Data;
using SolreVex.ObneRix.Library.Logic;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Web.Script.Serialization;
using Microsoft.Win32;
using System.Diagnostics;

namespace SolreVex.ObneRix
{
    /// <summary>
    /// Interaction logic for FileSelector.xaml
    /// </summary>
    public partial class FileSelector : UserControl
    {


        /// <summary>
        /// Raised with a boxed true before AddFileFolderToList starts scanning and with false once
        /// it has queued everything. It is also forwarded, on the UI thread, whenever
        /// objClsFilesLogic reports progress.
        /// </summary>
        public event EventHandler evtProgress;
        /// <summary>
        /// Forwarded from objClsFilesLogic only when its download event carries null EventArgs.
        /// Non-null arguments are consumed here instead, to start the next entry of
        /// downloadCloudFiles.
        /// </summary>
        public event EventHandler evtDownloadedFile;

        /// <summary>
        /// Relayed straight from objClsFilesLogic without going through the Dispatcher, so
        /// subscribers receive it on whatever thread the logic raised it on.
        /// </summary>
        public event EventHandler evtGotFileData;
        /// <summary>
        /// Raised by the EditDescription menu entry, with the first selected cloud item as sender
        /// and null arguments.
        /// </summary>
        public event EventHandler evtEditDes;

        #region Variables 
        /// <summary>
        /// Holds the cloud list bound to MainFolderFileTree plus the selection, cut and download
        /// lists and lstDirId, all of which the handlers here read and change.
        /// </summary>
        public ClsFilesLogic objClsFilesLogic;
        /// <summary>
        /// Created on the first SetLayoutProperties call and used as DataContext of
        /// MainFolderFileTree, so its fields set list or grid arrangement for the whole view.
        /// </summary>
        VisualPanel.BindVisualPanelProperty objClsLayoutProperty;
        CommonFunction objCommonFun;
        #endregion

        /// <summary>
        /// Enable state for download menu index 2, computed for the path in strLastContextpath and
        /// reused while that path stays selected.
        /// </summary>
        bool blLastEnable;
        public FileSelector(string strQUploadFolder, string strDownloadFolder)
        {
            try
            {
                InitializeComponent();

                // The control's Dispatcher is handed over with the two folder paths; the handlers
                // below go through this same Dispatcher before changing bound data.
                objClsFilesLogic = ClsFilesLogic.GetInstance(this.Dispatcher, strQUploadFolder, strDownloadFolder);

                objCommonFun = CommonFunction.GetInstance();

                // Every logic event is subscribed before the first GetFiles call below, so the
                // completion of that initial listing already reaches
                // ObjClsFilesLogic_evtGotFilesData, which builds the breadcrumb and the Back
                // button.
                objClsFilesLogic.evtGotFilesData += new EventHandler(ObjClsFilesLogic_evtGotFilesData);

                objClsFilesLogic.evtGotFileData += new EventHandler(ObjClsFilesLogic_evtGotFileData);

                objClsFilesLogic.evtProgress += new EventHandler(ObjClsFilesLogic_evtProgress);

                objClsFilesLogic.evtDownloadedFile += new EventHandler(ObjClsFilesLogic_evtDownloadedFile);

                objClsFilesLogic.evtDeleteFileData += new EventHandler(ObjClsFilesLogic_evtDeleteFileData);

                objClsFilesLogic.evtApproveFileData += new EventHandler(ObjClsFilesLogic_evtApproveFileData);

                objClsFilesLogic.evtArchiveFileData += new EventHandler(ObjClsFilesLogic_evtArchiveFileData);

                objClsFilesLogic.evtMoveFileFolderData += new EventHandler(ObjClsFilesLogic_evtMoveFileFolderData);

                // Binding directly to the logic's list makes every Insert or Remove done in the
                // handlers show at once, which is why those changes are made on the UI thread.
                MainFolderFileTree.ItemsSource = objClsFilesLogic.lstClsFileData;

                // Must come before the DataContext assignment: SetLayoutProperties creates
                // objClsLayoutProperty on its first call, and without it the DataContext would be
                // null. The control starts in list mode.
                SetLayoutProperties(true);

                MainFolderFileTree.DataContext = objClsLayoutProperty;

                // Opens the cloud root with id "root" and display name "Root", using the same 0
                // and 1000 arguments that every GetFiles call in this control passes.
                objClsFilesLogic.GetFiles("root", "Root", 0, 1000);

                // Fills the local tree with Desktop, Download and one node per logical drive.
                LoadFileSysytem();
				
            // Restores the download folder saved earlier by the SetDownload menu entry, which
            // writes this same file; when the file is absent strDownloadPath stays empty.
            if (File.Exists(CytazaStaticData.strAppDataPath + CommonStaticData.strDownlaodFolderPath))
                strDownloadPath = File.ReadAllText(CytazaStaticData.strAppDataPath + CommonStaticData.strDownlaodFolderPath);
            }
            catch (Exception)
            {
                // Construction failures propagate to whoever creates the control.
                throw;
            }
        }

        #region PreDiRPath And Layout Property
        private void SetLayoutProperties(bool blList)
        {
            // The mode is stored on the logic object as well, then pushed into every current item
            // through SetLayoutPropertyInItem. List mode sets blIsItemHost false and orientation
            // 0, grid mode true and 1; both keep vertical scroll 1 and horizontal scroll 0. Items
            // listed later receive the mode when ObjClsFilesLogic_evtGotFilesData calls this
            // method again. Exceptions are swallowed.
            try
            {
                objClsFilesLogic.blList = blList;

                if (objClsLayoutProperty == null)
                    objClsLayoutProperty = new VisualPanel.BindVisualPanelProperty();

                if (blList)
                {
                    objClsLayoutProperty.blIsItemHost = false;
                    objClsLayoutProperty.intWrapPanelOrientation = 0;
                    objClsLayoutProperty.intVerticalScrollVisiblity = 1;
                    objClsLayoutProperty.intHorizontalScrollVisiblity = 0;
                }
                else
                {
                    objClsLayoutProperty.blIsItemHost = true;
                    objClsLayoutProperty.intWrapPanelOrientation = 1;

                    objClsLayoutProperty.intVerticalScrollVisiblity = 1;
                    objClsLayoutProperty.intHorizontalScrollVisiblity = 0;
                }

                foreach (var item in objClsFilesLogic.lstClsFileData)
                {
                    objClsFilesLogic.SetLayoutPropertyInItem(blList, item);
                }
            }
            catch (Exception) { }
        }

        #endregion

        #region ObjClsFilesLogic Events

        private void ObjClsFilesLogic_evtMoveFileFolderData(object sender, EventArgs e)
        {
            // Completion callback for one moved cut item. The finished item (sender) leaves
            // cutCloudFiles and the next one is moved into the same strPasteDirId, so pasting
            // three items runs three MoveFileFolder calls, each started by the previous
            // completion. When the list is empty, strPasteDirId is cleared and the open folder
            // (last lstDirId entry) is listed again to show the result. Null and non-null e take
            // identical steps.
            try
            {
            if (sender != null)
            {
                // Dispatcher.Invoke blocks the raising thread until the UI-thread work is done, so
                // cutCloudFiles changes and the refresh happen on the UI thread.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    try
                    {
                        
                         ClsFileData objClsFileData = (ClsFileData)sender;
                    if (e != null)
                    {
                       
                        this.objClsFilesLogic.cutCloudFiles.Remove(objClsFileData);

                        if (objClsFilesLogic.cutCloudFiles.Count > 0)
                        {
                            objClsFilesLogic.MoveFileFolder(objClsFilesLogic.cutCloudFiles[0], objClsFilesLogic.strPasteDirId);
                        }
                        else
                        {
                            objClsFilesLogic.strPasteDirId = "";
                            if (objClsFilesLogic.lstDirId.Count > 0)
                            {
                            ClsPreDirData feb = objClsFilesLogic.lstDirId[objClsFilesLogic.lstDirId.Count - 1];
                               objClsFilesLogic.GetFiles(feb.strId,feb.strName, 0, 1000);
                           }
                        }
                    }
                    else
                    {

                        this.objClsFilesLogic.cutCloudFiles.Remove(objClsFileData);
                        if (this.objClsFilesLogic.cutCloudFiles.Count > 0)
                        {
                            objClsFilesLogic.MoveFileFolder(objClsFilesLogic.cutCloudFiles[0], objClsFilesLogic.strPasteDirId);
                        }
                        else
                        {
                            objClsFilesLogic.strPasteDirId = "";
                            if (objClsFilesLogic.lstDirId.Count > 0)
                            {
                                    ClsPreDirData hgh = objClsFilesLogic.lstDirId[objClsFilesLogic.lstDirId.Count - 1];
                                    objClsFilesLogic.GetFiles(hgh.strId,hgh.strName, 0, 1000);
                            }
                        }
                    }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));

            }
            
            }
            catch (Exception)
            {
              
            }
        }

        private void ObjClsFilesLogic_evtArchiveFileData(object sender, EventArgs e)
        {
            // Completion callback for one item in the chain started by ArchiveItemFromList. With
            // non-null e the status becomes "Completed", directorystatus for folders and
            // filestatus otherwise; with null e the status is left as it was. In both cases the
            // item is deselected and the next selectedCloudFiles entry is archived. The chain
            // relies on DeselectCloudFiles taking the item out of that list, otherwise the same
            // entry would be sent again.
            try
            {
                if (sender != null)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        try
                        {
                            ClsFileData objClsFileData = (ClsFileData)sender;
                            if (e != null)
                            {
                                if (objClsFileData.icontype == "Folder") objClsFileData.directorystatus = "Completed"; else objClsFileData.filestatus = "Completed";
                                objClsFilesLogic.DeselectCloudFiles(objClsFileData);
                                if (objClsFilesLogic.selectedCloudFiles.Count > 0)
                                {
                                    objClsFilesLogic.ArchiveFile(objClsFilesLogic.selectedCloudFiles[0]);
                                }
                            }
                            else
                            {
                                objClsFilesLogic.DeselectCloudFiles(objClsFileData);
                                if (objClsFilesLogic.selectedCloudFiles.Count > 0)
                                {
                                    objClsFilesLogic.ArchiveFile(objClsFilesLogic.selectedCloudFiles[0]);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }));

                }
            }
            catch (Exception)
            {

            }
        }

        private void ObjClsFilesLogic_evtApproveFileData(object sender, EventArgs e)
        {
            // Same chain as archiving: non-null e marks a folder "Active" or a file "Approved",
            // then the item is deselected and ApproveFileFolder runs on the next selected item.
            // Example: approving A, B and C sends A; A's event deselects it and sends B; B's event
            // sends C; C's event finds the selection empty and stops.
            try
            {
                if (sender != null)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        try
                        {
                            ClsFileData objClsFileData = (ClsFileData)sender;
                            if (e != null)
                            {
                                if (objClsFileData.icontype == "Folder") objClsFileData.directorystatus = "Active"; else objClsFileData.filestatus = "Approved";
                                objClsFilesLogic.DeselectCloudFiles(objClsFileData);
                                if (objClsFilesLogic.selectedCloudFiles.Count > 0)
                                {
                                    objClsFilesLogic.ApproveFileFolder(objClsFilesLogic.selectedCloudFiles[0]);
                                }
                            }
                            else
                            {
                                objClsFilesLogic.DeselectCloudFiles(objClsFileData);
                                if (objClsFilesLogic.selectedCloudFiles.Count > 0)
                                {
                                    objClsFilesLogic.ApproveFileFolder(objClsFilesLogic.selectedCloudFiles[0]);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }));

                }
            }
            catch (Exception)
            {

            }
        }

        private void ObjClsFilesLogic_evtDeleteFileData(object sender, EventArgs e)
        {
            // Completion callback for DeleteFileFolder. The item is deselected, then removed from
            // the bound list when e is non-null or its queuestatus is anything but "live"; a live
            // item with null e stays visible. The next selected item is then deleted, so the
            // single confirmation in RemoveItemFromList covers the whole selection.
            try
            {
                if (sender != null)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        try
                        {
                            ClsFileData objClsFileData = (ClsFileData)sender;
                            objClsFilesLogic.DeselectCloudFiles(objClsFileData);
                            if (e != null || objClsFileData.queuestatus != "live")
                                objClsFilesLogic.lstClsFileData.Remove(objClsFileData);
                            if (objClsFilesLogic.selectedCloudFiles.Count > 0)
                            {
                                objClsFilesLogic.DeleteFileFolder(objClsFilesLogic.selectedCloudFiles[0]);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }));

                }
            }
            catch (Exception)
            {

            }
        }

        private void ObjClsFilesLogic_evtGotFileData(object sender, EventArgs e)
        {
            if (evtGotFileData != null)
                evtGotFileData(sender, e);
        }

        string getDownloadFolderPath()
        {
            // Reads the named value under the current user's Explorer Shell Folders key and
            // returns it as text. The empty-string default applies only when the key exists but
            // the value does not.
            return Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders",
               "{374DE290-123F-4565-9164-39C4925E467B}", string.Empty).ToString();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        private void ObjClsFilesLogic_evtDownloadedFile(object sender, EventArgs e)
        {
            // With null e the event is a finished download meant for outside listeners and is
            // forwarded. With non-null e the finished item leaves downloadCloudFiles and the next
            // entry is downloaded into its own downloadDirectory, which StackPanel_Drop sets for
            // drag-to-folder downloads; a null directory becomes an empty string. Queued downloads
            // pass false as second argument, while opening a file for viewing passes true.
            try
            {
                if (e == null){
                    if(evtDownloadedFile != null)
                    evtDownloadedFile(sender, e);
                        }
                else
                {

                    objClsFilesLogic.downloadCloudFiles.Remove((ClsFileData)sender);
                    if (objClsFilesLogic.downloadCloudFiles.Count > 0)
                    {
                        objClsFilesLogic.DownloadDoc(objClsFilesLogic.downloadCloudFiles[0],false, objClsFilesLogic.downloadCloudFiles[0].downloadDirectory != null ? objClsFilesLogic.downloadCloudFiles[0].downloadDirectory : "");
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void ObjClsFilesLogic_evtAddedFileInList(object sender, EventArgs e)
        {
            // Puts an item given as sender at the top of the bound list, on the UI thread; senders
            // that are not ClsFileData are ignored.
            try
            {
                if (sender != null)
                {
                    if (sender is ClsFileData)
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            try
                            {
                                objClsFilesLogic.lstClsFileData.Insert(0, (ClsFileData)sender);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));
                    }
                }
            }
            catch (Exception)
            {

            }

        }

        private void ObjClsFilesLogic_evtProgress(object sender, EventArgs e)
        {
            // Forwarded on the UI thread, so subscribers may update controls directly.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    if (evtProgress != null)
                        evtProgress(sender, e);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }));
        }

        private void ObjClsFilesLogic_evtGotFilesData(object sender, EventArgs e)
        {
            // Runs after each folder listing. It rebuilds the breadcrumb in FolderPathStack from
            // lstDirId, shows Back only when a parent entry exists, tags AddFileBtn with the open
            // folder's entry, and reapplies the layout mode read from GridListBtn.Tag so newly
            // listed items receive it. Example: the path Root > A has two entries, so Back is
            // visible and AddFileBtn.Tag is A's entry.
            try
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    try
                    {
                        CreatePath(FolderPathStack);

                        if (objClsFilesLogic.lstDirId.Count > 1)
                        {
                            BackBtn.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            BackBtn.Visibility = Visibility.Collapsed;
                        }

                        AddFileBtn.Tag = objClsFilesLogic.lstDirId[objClsFilesLogic.lstDirId.Count - 1];

                        SetLayoutProperties(GridListBtn.Tag.ToString() == "List");
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #region File Folder System

        /// <summary>
        /// Load File Folder System
        /// </summary>
        void LoadFileSysytem()
        {
            // Adds the top-level nodes: Desktop and Download with their real paths kept in the
            // tag, then one node per logical drive whose header is the drive root itself, such as
            // C:\. Every one of them is expandable and loads its children only when opened; a null
            // from AddTreeViewItem is skipped.
            try
            {
                string strDesktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                string strDownloadFolder = getDownloadFolderPath();

                TreeViewItem item = AddTreeViewItem("Desktop", strDesktop, "Desktop");
                if (item != null)
                {
                    this.foldersItem.Items.Add(item);
                }

                TreeViewItem item1 = AddTreeViewItem("Download", strDownloadFolder, "Download");
                if (item1 != null)
                {
                    this.foldersItem.Items.Add(item1);
                }

                foreach (string drives in Directory.GetLogicalDrives())
                {
                    TreeViewItem itemDrives = AddTreeViewItem(drives, drives, "Drive");
                    if (itemDrives != null)
                    {
                        this.foldersItem.Items.Add(itemDrives);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Placeholder child (null) put under an unopened node so WPF shows its expander;
        /// folder_Expanded recognises it as a sign that the children are not loaded yet.
        /// </summary>
        object dummyNode = null;
        /// <summary>
        /// Shared non-null EventArgs passed with the progress notifications that
        /// AddFileFolderToList raises.
        /// </summary>
        EventArgs tempArgs = new EventArgs();

        /// <summary>
        /// Add Prent Item
        /// </summary>
        /// <param name="strHeader"></param>
        /// <param name="strName"></param>
        /// <param name="strType"></param>
        private TreeViewItem AddTreeViewItem(string strHeader, string strName, string strType, bool blExpand = true)
        {
            // The node's Tag is a TagData holding the full path and a kind ("Desktop", "Download",
            // "Drive", "Folder" or "File"); the header is display text only. With blExpand the
            // node gets the placeholder child and the expand and collapse handlers; files pass
            // false, so they get no expander. Any failure returns null, which every caller checks.
            TreeViewItem item = null;
            try
            {


                item = new TreeViewItem();
                TagData objTagData = new TagData() { strName = strName, strType = strType };

                item.Header = strHeader;
                item.Tag = objTagData;
                item.FontWeight = FontWeights.Normal;
                item.ContextMenuOpening += Item_ContextMenuOpening;

                if (blExpand)
                {
                    item.Items.Add(dummyNode);
                    item.Expanded += new RoutedEventHandler(folder_Expanded);
                    item.Collapsed += Item_Collapsed;
                }
                item.Margin = new Thickness(1);
            }
            catch (Exception)
            {
                item = null;
            }
            return item;
        }

        private void Item_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Sets icon, enabled state and, for index 2, visibility of the four local menu entries
            // from the current local selection; the indices must follow the item order of
            // foldersItem's ContextMenu. Add needs any selection, View and Properties exactly one
            // node, and index 2 exactly one node while the right-clicked node is not a "File".
            try
            {
                bool blEnabled = false;
                if (sender is TreeViewItem)
                {
                    if (this.selectedComputerFiles.Count == 1)
                    {
                        string strPath = "";
                        foreach (KeyValuePair<TreeViewItem, string> item in this.selectedComputerFiles)
                        {
                            strPath = item.Value;
                        }

                        // ContextMenuOpening bubbles, so this handler also runs for each ancestor
                        // node, with that ancestor as sender. Caching by selected path keeps the
                        // value computed by the innermost node, which runs first, instead of
                        // letting ancestors, which are never files, overwrite it.
                        if (strPath != strLastContextpath)
                        {
               
                         strLastContextpath = strPath;
                            blEnabled = ((TagData)((TreeViewItem)sender).Tag).strType != "File";

                            blLastEnable = blEnabled;
                        }
                        else
                        {
                            blEnabled = blLastEnable;
                        }
                    }


                }
                MenuItem mi = (MenuItem)foldersItem.ContextMenu.Items[0];
                if (selectedComputerFiles.Count == 0)
                {
                    SetImageToMenu("disableadd.png", mi,false);
                }
                else
                {
                    SetImageToMenu("add.png", mi, true);
                }

                mi = (MenuItem)foldersItem.ContextMenu.Items[1];
                if (selectedComputerFiles.Count == 1)
                {
                    SetImageToMenu("view.png", mi, true);
                }
                else
                {
                    SetImageToMenu("disableview.png", mi, false);
                }


                mi = (MenuItem)foldersItem.ContextMenu.Items[2];
                if (selectedComputerFiles.Count == 1)
                {
             
                    if (blEnabled)
                    {
                        SetImageToMenu("download.png", mi, true,true);
                    }
                    else
                    {
                        SetImageToMenu("disabledownload.png", mi, false, false);

                    }
                }
                else
                {

                    // Clearing the cache when the selection is not a single node makes the next
                    // single-node menu compute its value from its own node.
                    strLastContextpath = "";
                    blLastEnable = false;
                    SetImageToMenu("disabledownload.png", mi, false, false);

                }

                mi = (MenuItem)foldersItem.ContextMenu.Items[3];
                if (selectedComputerFiles.Count == 1)
                {
                    SetImageToMenu("properties.png", mi, true);
                }
                else
                {
                    SetImageToMenu("disableproperties.png", mi, false);
                }
            
            }
            catch (Exception ) {}
        }

            /// <summary>
            /// Collapsed Event
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void Item_Collapsed(object sender, RoutedEventArgs e)
            {
                // Collapsed bubbles, so ancestors also receive it with themselves as sender. The
                // node actually collapsed arrives first, with OldItem unset or different; its
                // children are dropped and the placeholder restored so they reload next time, and
                // OldItem becomes its parent. Each ancestor then matches OldItem, keeps its
                // children and moves OldItem one level up; a top-level node's parent is the
                // TreeView, so the chain ends with null. Example: collapsing C:\Docs clears Docs
                // only, while C:\ keeps its loaded children.
                try
                {
                    TreeViewItem item = (TreeViewItem)sender;

                    if (OldItem == null || item != OldItem)
                    {
                        OldItem = item.Parent is TreeViewItem ? item.Parent as TreeViewItem : null;

                        item.Items.Clear();
                        item.Items.Add(dummyNode);
                    }
                    else
                    {
                        OldItem = item.Parent is TreeViewItem ? item.Parent as TreeViewItem : null;
                    }
                }
                catch (Exception)
                {
                }
            }

            TreeViewItem OldItem = null;

            /// <summary>
            /// Expanded  Event
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void folder_Expanded(object sender, RoutedEventArgs e)
            {

                // Clearing OldItem stops a leftover value from making the next collapse skip its
                // clearing. Children load only while the sole child is the placeholder, so the
                // bubbled Expanded event reaching already loaded ancestors changes nothing.
                OldItem = null;
                TreeViewItem item = (TreeViewItem)sender;
                if (item.Items.Count == 1 && item.Items[0] == dummyNode)
                {
                    // The placeholder is removed before listing; if the directory cannot be read
                    // the exception is swallowed and the node stays empty until it is collapsed
                    // and expanded again.
                    item.Items.Clear();
                    try
                    {
                        TagData objTagData = (TagData)item.Tag;

                        foreach (string directory in Directory.GetDirectories(objTagData.strName))
                        {
                            // Folders are added first, then files, each headed by the text after
                            // its last backslash: C:\Docs\Reports is shown as Reports while its
                            // tag keeps the full path.
                            TreeViewItem subitem = AddTreeViewItem(directory.Substring(directory.LastIndexOf("\\") + 1), directory, "Folder");

                            if (subitem != null)
                                item.Items.Add(subitem);
                        }

                        foreach (string file in Directory.GetFiles(objTagData.strName))
                        {
                            TreeViewItem subitem = AddTreeViewItem(file.Substring(file.LastIndexOf("\\") + 1), file, "File", false);
                            if (subitem != null)
                                item.Items.Add(subitem);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            /// <summary>
            /// Custom multi-selection of local nodes mapped to their full paths; uploads, dragging,
            /// the menus and SetDownload read this dictionary, not TreeView.SelectedItem.
            /// </summary>
            Dictionary<TreeViewItem, string> selectedComputerFiles = new Dictionary<TreeViewItem, string>();

            void ResetAllSelctedComFiles()
            {
                try
                {
                    // Keys are copied to a list first because DeselectComFiles removes entries,
                    // and removing from a Dictionary while enumerating it throws
                    // InvalidOperationException.
                    List<TreeViewItem> lstSelectedComputerFiles = new List<TreeViewItem>();
                    foreach (TreeViewItem obItem in selectedComputerFiles.Keys)
                    {
                        lstSelectedComputerFiles.Add(obItem);
                    }
                    foreach (TreeViewItem item in lstSelectedComputerFiles)
                    {
                        DeselectComFiles(item);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }

            /// <summary>
            /// To Deselect Item in Computer
            /// </summary>
            /// <param name="treeViewItem"></param>
            private void DeselectComFiles(TreeViewItem treeViewItem)
            {
                // Restores white background and black text, undoing the highlight of
                // ChangeSelectedStateComFiles; removing a node that is not selected leaves the
                // dictionary as it was.
                try
                {
                    treeViewItem.Background = Brushes.White;
                    treeViewItem.Foreground = Brushes.Black;
                    selectedComputerFiles.Remove(treeViewItem);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Deselect");
                }
            }

            /// <summary>
            ///  To Add Item in Computer
            /// </summary>
            /// <param name="treeViewItem"></param>
            private void ChangeSelectedStateComFiles(TreeViewItem treeViewItem, string strPath)
            {
                // Toggles a node: an unselected one is shown white on black and stored with its
                // path, an already selected one is deselected. Errors are shown in a message box.
                try
                {
                    if (!selectedComputerFiles.ContainsKey(treeViewItem))
                    {
                        treeViewItem.Background = Brushes.Black;
                        treeViewItem.Foreground = Brushes.White;
                        selectedComputerFiles.Add(treeViewItem, strPath);
                    }
                    else
                    {
                        DeselectComFiles(treeViewItem);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "ChangeSelectedState");

                }
            }

            private void foldersItem_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
            {

                // The TreeView's own selection is cleared at once, so clicking the same node again
                // raises this event again and toggles it. That clearing raises the event a second
                // time with no selected item, which the null check ends. Without Left Ctrl the
                // earlier local selection is dropped first, so plain clicks pick one node and Ctrl
                // clicks add or remove nodes.
                try
                {
                    TreeView tv = (TreeView)sender;
                    TreeViewItem tvSelectedItem = (TreeViewItem)tv.SelectedItem;
                    if (tvSelectedItem == null)
                        return;

                    tvSelectedItem.IsSelected = false;
                    tvSelectedItem.Focus();
                    if (!CtrlPressed)
                    {
                        ResetAllSelctedComFiles();
                    }

                    TagData objTagData = tvSelectedItem.Tag as TagData;

                    ChangeSelectedStateComFiles(tvSelectedItem, objTagData.strName);
                }
                catch (Exception) { }
            }

            #endregion

            #region Item Drag And Drop

            #region Track File Folder lst for drop
            /// <summary>
            /// Only the left Ctrl key counts for multi-selection, in both the local and the cloud
            /// pane.
            /// </summary>
            bool CtrlPressed
            {
                get { return (Keyboard.IsKeyDown(Key.LeftCtrl)); }
            }

            /// <summary>
            /// Local folder that the cloud Download menu entry saves into; loaded in the
            /// constructor and replaced by SetDownload.
            /// </summary>
            string strDownloadPath = "";
            /// <summary>
            /// Selected path for which blLastEnable was last computed; empty means nothing is
            /// cached.
            /// </summary>
            string strLastContextpath = "";
            private void SubmitBtn_Click(object sender, RoutedEventArgs e)
            {
                // Queues every selected local item for upload into the cloud folder with id
                // "root", whichever cloud folder is open.
                try
                {
                    AddFileFolderToList(selectedComputerFiles, "root");
                   
                }
                catch (Exception ex){ MessageBox.Show(ex.Message, "SubmitBtn_Click"); }
            }

            private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                // A double-click uploads into "root" only when exactly one local node is selected
                // and it is a file; a selected folder or a multi-selection does nothing here.
                try
                {
                    if (e.ClickCount == 2)
                    {
                        if (selectedComputerFiles.Count == 1)
                        {
                            foreach (TreeViewItem item in selectedComputerFiles.Keys)
                            {
                                if (((TagData)item.Tag).strType == "File")
                                {
                                    AddFileFolderToList(selectedComputerFiles, "root");
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex) { MessageBox.Show(ex.Message, "StackPanel_MouseLeftButtonDown"); }
            }

            private void foldersItem_MouseMove(object sender, MouseEventArgs e)
            {
                // Holding the left button starts a move drag whose data is the selection
                // dictionary itself; FileFolderlst_DragEnter and FileFolderlst_DragOver accept
                // only that type.
                try
                {
                    if (this.selectedComputerFiles.Count > 0)
                    {
                        if (e.LeftButton == MouseButtonState.Pressed)
                        {
                            DragDrop.DoDragDrop(foldersItem, this.selectedComputerFiles, DragDropEffects.Move);
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }


            private void FileFolderlst_Drop(object sender, DragEventArgs e)
            {
                // Picks the cloud folder to upload into from the drop target. A row tagged with a
                // folder ClsFileData gives that folder's id; a Button, TextBlock or breadcrumb
                // PathControl tagged with a ClsPreDirData gives its strId; anything else,
                // including a row holding a file, keeps "root". The dropped dictionary is then
                // queued as the Add menu entry would queue it.
                try
                {
                    Dictionary<TreeViewItem, string> DropItems = ((Dictionary<TreeViewItem, string>)e.Data.GetData(typeof(Dictionary<TreeViewItem, string>)));
                    if (DropItems != null)
                    {
                        if (DropItems.Count > 0)
                        {
                            string strDirId = "root";
                            if (sender is StackPanel)
                            {
                                object obTag = (sender as StackPanel).Tag;
                                if (obTag != null && obTag is ClsFileData)
                                {
                                    ClsFileData objClsFileData = (ClsFileData)obTag;
                                    if (objClsFileData.icontype == "Folder")
                                    {

                                        strDirId = objClsFileData.id;
                                    }
                                }
                            }
                            else if (sender is Button || sender is TextBlock)
                            {

                                object obTag = sender is Button ? (sender as Button).Tag : (sender as TextBlock).Tag;
                                if (obTag != null && obTag is ClsPreDirData)
                                {
                                    strDirId = ((ClsPreDirData)obTag).strId;
                                }
                            }
                            else if (sender is PathControl)
                            {
                                object obTag = ((PathControl)sender).Tag;
                                if (obTag != null && obTag is ClsPreDirData)
                                {
                                    ClsPreDirData objClsPreDirData = (ClsPreDirData)obTag;
                                    strDirId = objClsPreDirData.strId;
                                }
                            }
                            AddFileFolderToList(DropItems, strDirId);
                        }
                    }

                }
                catch (Exception)
                {


                }
            }

            private void FileFolderlst_DragEnter(object sender, DragEventArgs e)
            {
                try
                {
                    // The dictionary travels under its type's full name as format, so when that
                    // format is missing the drag did not start from the local tree and the drop is
                    // refused.
                    string[] formats = e.Data.GetFormats();
                    int index = Array.FindIndex(formats, formatName => formatName == typeof(Dictionary<TreeViewItem, string>).FullName);
                    if (index == -1)
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
                catch (Exception)
                {


                }
            }

            private void FileFolderlst_DragOver(object sender, DragEventArgs e)
            {
                try
                {

                    // isAdminUser is set to true just above, so the same format check runs on
                    // every drag-over.
                    Boolean isAdminUser = true;
                    if (isAdminUser)
                    {
                        string[] formats = e.Data.GetFormats();
                        int index = Array.FindIndex(formats, formatName => formatName == typeof(Dictionary<TreeViewItem, string>).FullName);
                        if (index == -1)
                        {
                            e.Effects = DragDropEffects.None;
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            #endregion

            #region Add File Folder in List
            /// <summary>
            /// Announces the start with evtProgress(true) on the caller's thread, then scans and
            /// queues the given local paths on a background thread so the UI keeps responding.
            /// Marking the thread as background means it does not keep the process alive on exit.
            /// </summary>
            private void AddFileFolderToList(Dictionary<TreeViewItem, string> DropItems, string strDirId = "root", bool blReset = true)
            {
                try
                {
                    if (evtProgress != null)
                    {
                        evtProgress(true, tempArgs);
                    }

                    Thread downlaodThread = new Thread(() =>
                    {
                        try
                        {
                            // The shared staging lists are emptied before scanning;
                            // GetFilesAndAddToQueue1 fills them for each path, with strDirId as
                            // target folder. A "sizelimitexeed" result is reported for that path
                            // and the loop goes on with the next one.
                            objClsFilesLogic.lstFileQueue.Clear();
                            objClsFilesLogic.lstFolderQueue.Clear();

                            foreach (var item in DropItems)
                            {
                                string strResult = objClsFilesLogic.GetFilesAndAddToQueue1(true, item.Value, strDirId);
                                if (strResult == "sizelimitexeed")
                                {
                                    MessageBox.Show("Size of " + item.Value + " is more than maximum limit.", "ObneRix");
                                }

                            }
                        }
                        catch (Exception)
                        {

                        }
                        finally
                        {

                            // Runs even when scanning failed, so whatever was staged still reaches
                            // objClsQueueLogic: every folder entry before any file entry. The
                            // staging lists are then cleared and StartQueue called; the selection
                            // reset and evtProgress(false) follow on the UI thread, pairing with
                            // the true raised at the start.
                            foreach (ClsHeaderQueue objClsHeaderQueue in objClsFilesLogic.lstFolderQueue)
                            {
                                objClsFilesLogic.objClsQueueLogic.handleObject(objClsHeaderQueue);
                            }

                            foreach (ClsHeaderQueue objClsHeaderQueue in objClsFilesLogic.lstFileQueue)
                            {
                                objClsFilesLogic.objClsQueueLogic.handleObject(objClsHeaderQueue);
                            }

                            objClsFilesLogic.lstFileQueue.Clear();
                            objClsFilesLogic.lstFolderQueue.Clear();

                            objClsFilesLogic.objClsQueueLogic.StartQueue();

                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                            {
                                try
                                {
                                    if (blReset)
                                    {
                                        ResetAllSelctedComFiles();
                                    }
                                    if (evtProgress != null)
                                    {
                                        evtProgress(false, tempArgs);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }));
                        }
                    });
                    downlaodThread.IsBackground = true;
                    downlaodThread.Start();
                }
                catch (Exception)
                {


                }
            }

            #endregion;

            #region Add File Folder in Computer Selector
            void MenuItem_Click(object sender, RoutedEventArgs e)
            {
                // Dispatches local menu commands by the MenuItem's Name. View and Properties act
                // only on a single selected node; Add queues the whole selection into "root" and
                // resets it. SetDownload keeps the single selected path as strDownloadPath and
                // writes it to the file the constructor reads, so the choice is still there next
                // time the control is created.
                try
                {
                    MenuItem nu = (MenuItem)sender;
                    string strName = nu.Name.ToString();

                    switch (strName)
                    {
                        case "View":
                            if (this.selectedComputerFiles.Count == 1)
                            {
                                foreach (var item in this.selectedComputerFiles)
                                {
                                    string strPath = item.Value;
                                    OpenFileFolder(strPath);
                                }
                            }
                            break;
                        case "Properties":
                            if (this.selectedComputerFiles.Count == 1)
                            {
                                foreach (var item in this.selectedComputerFiles)
                                {
                                    string strPath = item.Value;
                                    ShowProperty objShowProperty = new ShowProperty();
                                    objShowProperty.ShowFileProperties(strPath);
                                }
                            }
                            break;
                        case "Add":
                            AddFileFolderToList(this.selectedComputerFiles);
                            break;
                        case "SetDownload":

                            if (this.selectedComputerFiles.Count == 1)
                            {
                                foreach (var item in this.selectedComputerFiles)
                                {
                                    strDownloadPath = item.Value;
                                    File.WriteAllText(CytazaStaticData.strAppDataPath + CommonStaticData.strDownlaodFolderPath, strDownloadPath);
                                }
                            }
                            break;
                    }
                }
                catch (Exception)
                {

                    throw;
                }
            }


            #endregion

            #endregion

            #region ContextMenu

            #region Event Handlers
            private void MenuItem_Click1(object sender, RoutedEventArgs e)
            {
                // Cloud menu commands keyed by MenuItem Name, with the clicked row's ClsFileData
                // in the MenuItem's Tag; some cases use that row, others the selection list.
                // Exceptions, such as a missing Tag or an empty selection for EditDescription, are
                // swallowed.
                try
                {
                    MenuItem nu = (MenuItem)sender;

                    string strName = nu.Name.ToString();
                    ClsFileData objClsFileData = (ClsFileData)nu.Tag;

                    switch (strName)
                    {
                        case "View":
                            // View opens a file through DownloadDoc with true as second argument,
                            // unlike queued downloads, and enters a folder only when its
                            // directorystatus or filestatus is "Active".
                            if (objClsFileData.icontype == "File")
                                objClsFilesLogic.DownloadDoc(objClsFileData, true,"");
                            else
                            {
                                if (objClsFileData.directorystatus == "Active" || objClsFileData.filestatus == "Active")
                                {
                                    objClsFilesLogic.GetFiles(objClsFileData.id, objClsFileData.name, 0, 1000);
                                }
                                else
                                {
                                    MessageBox.Show("Selected item is not active.", "ObneRix", MessageBoxButton.OK);

                                }

                            }
                            break;
                        case "Rename":
                            // Rename only switches the row's edit flags; the new name is committed
                            // later by AddDirectoryInQ or MainFolderFileTree_MouseLeftButtonDown,
                            // which look for isEdit.
                            objClsFileData.isEdit = true;
                            objClsFileData.isNew = false;
                            break;
                        case "EditDescription":

                            if (evtEditDes != null)
                                evtEditDes(objClsFilesLogic.selectedCloudFiles[0], null);

                            break;
                        case "Download":
                            if (objClsFilesLogic.selectedCloudFiles.Count > 0)
                            {
                                // Download clears pending queues and then downloads the selection
                                // into strDownloadPath, the folder chosen through SetDownload,
                                // which is empty when none was saved.
                                objClsFilesLogic.RemoveAllQueue();
                                    if (objClsFilesLogic.selectedCloudFiles.Count > 0)
                                    {
                                        objClsFilesLogic.DownloadQueue(false, strDownloadPath);
                                    }
                            }

                            break;
                        case "Cut":
                            if (objClsFilesLogic.selectedCloudFiles.Count > 0)
                            {
                                objClsFilesLogic.RemoveAllQueue();
                                // Cut copies the current selection into cutCloudFiles, replacing
                                // any earlier cut, and shows the paste button; nothing moves until
                                // a paste.
                                objClsFilesLogic.cutCloudFiles.Clear();
                                objClsFilesLogic.cutCloudFiles.AddRange(objClsFilesLogic.selectedCloudFiles);
                                PasteItemBtn.Visibility = Visibility.Visible;
                            }
                            break;
                        case "Paste":
                            if (objClsFilesLogic.selectedCloudFiles.Count == 1 && objClsFilesLogic.cutCloudFiles.Count > 0)
                            {
                                PasteItemBtn.Visibility = Visibility.Collapsed;

                                // Paste needs exactly one selected item: pasting onto a file
                                // targets the open folder (last lstDirId entry), onto a folder
                                // targets that folder. Only the first cut item is moved here;
                                // ObjClsFilesLogic_evtMoveFileFolderData moves the rest one at a
                                // time.
                                if (objClsFilesLogic.selectedCloudFiles[0].icontype == "File")
                                {
                                    objClsFilesLogic.strPasteDirId = objClsFilesLogic.lstDirId[objClsFilesLogic.lstDirId.Count - 1].strId;
                                }
                                else
                                {
                                    objClsFilesLogic.strPasteDirId = objClsFilesLogic.selectedCloudFiles[0].id;
                                }

                                objClsFilesLogic.MoveFileFolder(objClsFilesLogic.cutCloudFiles[0], objClsFilesLogic.strPasteDirId);
                            }
                            break;
                        case "Delete":
                            if (objClsFilesLogic.selectedCloudFiles.Count > 0)
                            {
                                // Delete, Archive and Approve each confirm once and act on the
                                // first selected item; their completion handlers go on through the
                                // rest of the selection. Archive also clears queues first.
                                RemoveItemFromList(objClsFilesLogic.selectedCloudFiles[0]);
                            }
                            break;
                        case "Archive":
                            if (objClsFilesLogic.selectedCloudFiles.Count > 0)
                            {
                                objClsFilesLogic.RemoveAllQueue();
                                if (objClsFilesLogic.selectedCloudFiles.Count > 0)
                                {
                                    ArchiveItemFromList(objClsFilesLogic.selectedCloudFiles[0]);
                                }
                            }
                            break;
                        case "Approve":
                            if (objClsFilesLogic.selectedCloudFiles.Count > 0)
                            {
                                ApproveItemFromList(objClsFilesLogic.selectedCloudFiles[0]);
                            }
                            break;
                        case "Properties":
                            if (objClsFilesLogic.selectedCloudFiles.Count == 1)
                            {
                                // Properties asks for details of the clicked row, passing whether
                                // it is a file.
                                objClsFilesLogic.GetFileDirectoryProperties(objClsFileData.id, objClsFileData.icontype == "File");
                            }
                            break;
                    }
                }
                catch (Exception)
                {

                }
            }
            #endregion

            #region Remove added file or folder
            private void RemoveItemFromList(ClsFileData objClsFileData)
            {
                try
                {
                    // Asks with the text stored under "confirmdeletealert"; only Yes starts
                    // deletion of the given item, from which the completion handler continues
                    // through the remaining selection.
                    MessageBoxResult result = MessageBox.Show(CytazaStaticData.dicAllTexts["confirmdeletealert"], "ObneRix", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {

                        objClsFilesLogic.DeleteFileFolder(objClsFileData);

                    }
                }
                catch (Exception)
                {
                }
            }
            #endregion

            #region Approve Item
            private void ApproveItemFromList(ClsFileData objClsFileData)
            {
                try
                {
                    // Only Yes starts approval; ObjClsFilesLogic_evtApproveFileData carries the
                    // chain through the rest of the selection.
                    MessageBoxResult result = MessageBox.Show("Confirm Approve?", "ObneRix", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        objClsFilesLogic.ApproveFileFolder(objClsFileData);
                    }
                }
                catch (Exception)
                {
                }
            }
            #endregion

            #region Archive Item 
            private void ArchiveItemFromList(ClsFileData objClsFileData)
            {
                try
                {
                    // Only Yes starts archiving; ObjClsFilesLogic_evtArchiveFileData carries the
                    // chain through the rest of the selection.
                    MessageBoxResult result = MessageBox.Show("Confirm Archive?", "ObneRix", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        objClsFilesLogic.ArchiveFile(objClsFileData);
                    }
                }
                catch (Exception)
                {
                }
            }
            #endregion

            #region Open File 
            void OpenFileFolder(string strPath)
            {
                // Hands the local path to Process.Start so the system opens it with whatever is
                // associated with it; a failure to start is ignored.
                try
                {
                    Process proc = new Process();
                    proc.StartInfo.FileName = strPath;
                    proc.Start();
                }
                catch (Exception)
                {

                }
            }
            #endregion
            #endregion

            #region File Folder Selection Handler
            private void MainFolderFileTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
            {
                // Cloud selection follows the same rule as the local pane: a plain click resets
                // the selection, Left Ctrl adds to it, and the item is passed to
                // ChangeSelectedStateCloudFiles with true. No selected item ends the handler.
                TreeView tv = (TreeView)sender;
                ClsFileData objClsFileData = (ClsFileData)tv.SelectedItem;
                if (objClsFileData == null)
                    return;

                if (!CtrlPressed)
                {
                    objClsFilesLogic.ResetAllSelctedCloudFiles();
                }

                objClsFilesLogic.ChangeSelectedStateCloudFiles(objClsFileData, true);
            }

            #region Right Click 
            private void StackPanel_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
            {
                // Right-click selects the row before its context menu opens, so
                // MainFolderFileTree_ContextMenuOpening finds it in selectedCloudFiles; it passes
                // false where left-click selection passes true.
                try
                {
                    StackPanel stackPanel = (StackPanel)sender;
                    ClsFileData objClsFileData = (ClsFileData)stackPanel.Tag;

                    if (!CtrlPressed)
                    {
                        objClsFilesLogic.ResetAllSelctedCloudFiles();
                    }
                    objClsFilesLogic.ChangeSelectedStateCloudFiles(objClsFileData, false);
                    Console.WriteLine(1);
                }
                catch (Exception) { }
            }
            #endregion

            #region Drag
            private void MainFolderFileTree_MouseMove(object sender, MouseEventArgs e)
            {
                // Starts a move drag of the selectedCloudFiles list itself while the left button
                // is held over a selection; a row in edit mode starts none. StackPanel_DragOver
                // and StackPanel_Drop look for this List<ClsFileData> type.
                try
                {
                    if (objClsFilesLogic.selectedCloudFiles.Count > 0)
                    {
                        if (e.LeftButton == MouseButtonState.Pressed)
                        {
                            Boolean blShow = true;
                            if (sender is StackPanel)
                            {
                                StackPanel stackPanel = sender as StackPanel;
                                ClsFileData objClsFileData = (ClsFileData)stackPanel.Tag;
                                if (objClsFileData.isEdit)
                                {
                                    blShow = false;
                                }
                            }
                            if (blShow)
                                DragDrop.DoDragDrop(MainFolderFileTree, this.objClsFilesLogic.selectedCloudFiles, DragDropEffects.Move);
                        }
                    }
                }
                catch (Exception)
                {


                }
            }
            #endregion

            #region Left Click
            private void StackPanel_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
            {
                // On double-click with exactly one selected item, a "live" file opens through
                // DownloadDoc with true, a "live" folder is entered if its directorystatus is
                // "Active", and an item that is not live is ignored; the selection is cleared
                // afterwards in all three cases. A single click selects as the tree handler does,
                // resetting unless Left Ctrl is held.
                try
                {
                    StackPanel stackPanel = (StackPanel)sender;
                    ClsFileData objClsFileData = (ClsFileData)stackPanel.Tag;
                    if (e.ClickCount == 2)
                    {
                        if (objClsFilesLogic.selectedCloudFiles.Count == 1)
                        {
                            if (objClsFileData.queuestatus == "live")
                            {
                                if (objClsFileData.icontype == "File")
                                    objClsFilesLogic.DownloadDoc(objClsFileData, true,"");
                                else
                                {
                                    if (objClsFileData.directorystatus == "Active")
                                    {
                                        objClsFilesLogic.GetFiles(objClsFileData.id, objClsFileData.name, 0, 1000);
                                    }
                                    else
                                    {
                                        MessageBox.Show("Selected item is not active.", "ObneRix", MessageBoxButton.OK);

                                    }

                                }
                            }
                            objClsFilesLogic.ResetAllSelctedCloudFiles();
                        }
                    }
                    else if (e.ClickCount == 1)
                    {
                        if (!CtrlPressed)
                        {
                            objClsFilesLogic.ResetAllSelctedCloudFiles();
                        }
                        objClsFilesLogic.ChangeSelectedStateCloudFiles(objClsFileData, true);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "StackPanel_MouseLeftButtonDown_1");
                }
            }
            #endregion

        #region Key handler
            private void UserControl_KeyDown(object sender, KeyEventArgs e)
            {
                // The Delete key acts like the Delete menu entry: one confirmation, then the
                // deletion chain through the selection.
                try
                {
                    if (e.Key == Key.Delete)
                    {
                        if (objClsFilesLogic.selectedCloudFiles.Count > 0)
                        {
                            RemoveItemFromList(objClsFilesLogic.selectedCloudFiles[0]);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            #endregion

            #endregion

            #region Context Menu

            #region Computer Branch

            private void foldersItem_ContextMenuOpening(object sender, ContextMenuEventArgs e)
            {
                try
                {
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }

            #endregion

            #region File List
            private void MainFolderFileTree_ContextMenuOpening(object sender, ContextMenuEventArgs e)
            {
                // Recomputes the ten cloud menu entries by index, which must match the order of
                // items in the row's ContextMenu. blValidateLullAccess is true when the first
                // selected item is not "live"; only that first item is checked.
                try
                {
                    Console.WriteLine(2);
                    MenuItem mi = (MenuItem)((StackPanel)sender).ContextMenu.Items[0];

                    bool blValidateLullAccess = false;
                    if ((objClsFilesLogic.selectedCloudFiles.Count > 0) && (objClsFilesLogic.selectedCloudFiles[0].queuestatus != "live"))
                    {
                        blValidateLullAccess = true;

                    }
                    // Index 0 is shown only for exactly one live item whose filetype is not
                    // "Other". Example: a single live item of filetype "Other" hides it, and so
                    // does any selection of two items.
                    if (!(!blValidateLullAccess && objClsFilesLogic.selectedCloudFiles.Count == 1) || (objClsFilesLogic.selectedCloudFiles.Count == 1 && objClsFilesLogic.selectedCloudFiles[0].filetype == "Other"))
                    {   
                       
                        SetImageToMenu("disableview.png", mi, false, false);
                    }
                    else
                    {
                        SetImageToMenu("view.png", mi, true, true);
                    }


                    mi = (MenuItem)((StackPanel)sender).ContextMenu.Items[1];
                    if (objClsFilesLogic.selectedCloudFiles.Count == 0)
                    {

                 SetImageToMenu("disabledownload.png", mi, false,false);
                    }
                    else
                    {
                        // Download is shown only if no selected item is a folder; with a folder
                        // present it is hidden, though still flagged enabled.
                        bool blEmpable = true;
                        foreach (ClsFileData item in objClsFilesLogic.selectedCloudFiles)
                        {
                            if (item.icontype == "Folder")
                            {
                                blEmpable = false;
                                break;
                            }
                        }

                        if (blEmpable)
                            SetImageToMenu("download.png", mi,true,true);
                        else
                            SetImageToMenu("disabledownload.png", mi,true,false);
    }


                    mi = (MenuItem)((StackPanel)sender).ContextMenu.Items[2];
                    // Indices 2, 3 and 9 need exactly one live item; index 5 also needs something
                    // in cutCloudFiles.
                    if (!blValidateLullAccess && objClsFilesLogic.selectedCloudFiles.Count == 1)
                    {
                        SetImageToMenu("edit1.png", mi , true,true);
                    }
                    else
                    {
                        SetImageToMenu("disableedit.png", mi , false,false);
                        

                    }

                    mi = (MenuItem)((StackPanel)sender).ContextMenu.Items[3];
                    if (!blValidateLullAccess && objClsFilesLogic.selectedCloudFiles.Count == 1)
                    {
                     
                        SetImageToMenu("edit1.png", mi, true,true);
                    }
                    else
                    {
                        SetImageToMenu("disableedit.png", mi, false,false);


                    }

                    mi = (MenuItem)((StackPanel)sender).ContextMenu.Items[4];
                    if (objClsFilesLogic.selectedCloudFiles.Count == 0)
                    {
                        SetImageToMenu("disablecut.png", mi, false,false);
                    }
                    else
                    {
                        SetImageToMenu("cut.png", mi, true,true);
                    }

                    mi = (MenuItem)((StackPanel)sender).ContextMenu.Items[5];
                    if ((!blValidateLullAccess && objClsFilesLogic.selectedCloudFiles.Count == 1) && objClsFilesLogic.cutCloudFiles.Count > 0)
                    {
                        SetImageToMenu("paste.png", mi, true,true);
                    }
                    else
                    {
                        SetImageToMenu("disablepaste.png", mi, false, false);

                    }

                    mi = (MenuItem)((StackPanel)sender).ContextMenu.Items[6];
                    if (objClsFilesLogic.selectedCloudFiles.Count == 0)
                    {
                        SetImageToMenu("disableerase.png", mi, false, false);
                    }
                    else
                    {
                        SetImageToMenu("erase.png", mi, true,true);
                    }

                    mi = (MenuItem)((StackPanel)sender).ContextMenu.Items[7];
                    // Indices 7 and 8 are hidden with no selection or with a single non-live item;
                    // a multi-selection shows them even when its first item is not live.
                    if ((objClsFilesLogic.selectedCloudFiles.Count == 0) || (blValidateLullAccess && objClsFilesLogic.selectedCloudFiles.Count == 1))
                    {
                        SetImageToMenu("disableapprove.png", mi, false, false);
                    }
                    else
                    {
                        SetImageToMenu("approve.png", mi, true,true);

                    }

                    mi = (MenuItem)((StackPanel)sender).ContextMenu.Items[8];
                    if ((objClsFilesLogic.selectedCloudFiles.Count == 0) || (blValidateLullAccess && objClsFilesLogic.selectedCloudFiles.Count == 1))
                    {
                        SetImageToMenu("disablearchive.png", mi, false, false);
                    }
                    else
                    {
                        SetImageToMenu("archive1.png", mi, true,true);
                    }

                    mi = (MenuItem)((StackPanel)sender).ContextMenu.Items[9];
                    if (!blValidateLullAccess && objClsFilesLogic.selectedCloudFiles.Count == 1)
                    {
                        SetImageToMenu("properties.png", mi, true,true);
                    }
                    else
                    {
                        SetImageToMenu("disableproperties.png", mi, false,false);

                    }
                }
                catch (Exception) { }
            }

            #endregion

            #region Handler Methods

            #region Set Image To Menu  
            void SetImageToMenu(string strImageName, MenuItem obMenuItem, bool isSelected)
            {
                // Sets the enabled state and swaps the icon for the named image from the SolreVex
                // assembly's Images folder. The entry's Icon must already be an Image; otherwise
                // the cast fails after IsEnabled was set and the error is swallowed.
                try
                {
                    obMenuItem.IsEnabled = isSelected;
                    Uri uriSour = new Uri("pack://application:,,,/SolreVex;component/Images/" + strImageName);
                    BitmapImage bm = new BitmapImage(uriSour);
                    ((Image)(obMenuItem.Icon)).Source = bm;

                }
                catch (Exception)
                {

                }
            }

            void SetImageToMenu(string strImageName, MenuItem obMenuItem, bool isSelected,bool blVisiblity )
            {
                // Also shows or collapses the entry, so unavailable entries can disappear instead
                // of only greying out.
                try
                {
                    obMenuItem.IsEnabled = isSelected;

                    if (blVisiblity)
                    {
                        obMenuItem.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        obMenuItem.Visibility = Visibility.Collapsed;
                    }

                    Uri uriSour = new Uri("pack://application:,,,/SolreVex;component/Images/" + strImageName);
                    BitmapImage bm = new BitmapImage(uriSour);
                    ((Image)(obMenuItem.Icon)).Source = bm;

                }
                catch (Exception) {}
            }
            #endregion

            #endregion

            #endregion

            #region Item Drag and Drop

            #region Download Selected Files In Selected Folder

            private void StackPanel_Drop(object sender, DragEventArgs e)
            {
                // Dropping cloud items onto a local node downloads them into that folder, or into
                // the folder holding it when the node is a file: for C:\Docs\a.txt the target is
                // C:\Docs. The target is stored on each selected item as downloadDirectory, used
                // by ObjClsFilesLogic_evtDownloadedFile for the following downloads, then
                // DownloadQueue runs. The items come from selectedCloudFiles, the same list
                // MainFolderFileTree_MouseMove put in the drag data.
                try
                {
                    StackPanel stackPanel = (StackPanel)sender;
                    if (stackPanel.Tag != null)
                    {
                        if (stackPanel.Tag is TagData)
                        {
                            TagData objTagData = (TagData)stackPanel.Tag;
                            List<ClsFileData> lstDropItems = ((List<ClsFileData>)e.Data.GetData(typeof(List<ClsFileData>)));
                            string strPath = "";
                            if (objTagData.strType != "File")
                            {
                                strPath = objTagData.strName;
                            }

                            else
                            {
                                FileInfo test = new FileInfo(objTagData.strName);
                                strPath = test.DirectoryName;
                            }
                            foreach (ClsFileData item in this.objClsFilesLogic.selectedCloudFiles)
                            {
                                item.downloadDirectory = strPath;
                            }
                            objClsFilesLogic.DownloadQueue(false, strPath);
                        }
                    }

                }
                catch (Exception)
                {
                }
            }

            private void StackPanel_DragOver(object sender, DragEventArgs e)
            {
                try
                {
                    // Only drags carrying List<ClsFileData>, the cloud selection, may drop here.
                    string[] formats = e.Data.GetFormats();
                    int index = Array.FindIndex(formats, formatName => formatName == typeof(List<ClsFileData>).FullName);
                    if (index == -1)
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
                catch (Exception)
                {


                }
            }
            #endregion

            #endregion

            #region Toolbar

            #region Add New Directory

            private void AddDirectoryBtn_Click(object sender, RoutedEventArgs e)

            {
                // This button and AddDirectoryBtn_MouseLeftButtonDown both go through
                // AddNewDirectoryUI.
                try
                {
                    objClsFilesLogic.AddNewDirectoryUI();
                }
                catch (Exception)
                {
                }
            }
            #endregion

            #region To Insert New Directory                 All Kind Of Events 

            private void BackBtn_Click(object sender, RoutedEventArgs e)
            {
                // Goes to the entry before the open one in lstDirId: with Root > A > B it lists A.
                // With fewer than two entries the index is out of range and the exception is
                // swallowed; ObjClsFilesLogic_evtGotFilesData hides the button in that case.
                try
                {
                    ClsPreDirData objClsPreDirData = objClsFilesLogic.lstDirId[objClsFilesLogic.lstDirId.Count - 2];
                    objClsFilesLogic.GetFiles(objClsPreDirData.strId, objClsPreDirData.strName, 0, 1000);

                }
                catch (Exception)
                    { }
            
            }

            private void editNameTxt_KeyDown(object sender, KeyEventArgs e)
            {
                // Enter commits the typed name; leaving the box does the same through
                // editNameTxt_LostFocus.
                try
                {
                    if (e.Key == Key.Return)
                    {
                        AddDirectoryInQ(sender);
                    }
                }
                catch (Exception)
                {
                }
            }

            private void AddDirectoryInQ(object sender)
            {
                // The TextBox's Tag holds the row being named. Whitespace is trimmed, so "  Docs "
                // is sent as "Docs", and a blank name shows a prompt instead of being queued.
                try
                {

                    TextBox objTextBox = (TextBox)sender;

                    if (objTextBox.Text.Trim().Length > 0)
                    {

                        ClsFileData objFileData = (ClsFileData)objTextBox.Tag;


                        objClsFilesLogic.AddNewDirectoryToQueue(objFileData, objTextBox.Text.Trim());
                    }
                    else
                    {
                        MessageBox.Show("Enter directory name.", "ObneRix");
                    }
                }
                catch (Exception)
                {
                }
            }

            private void MainFolderFileTree_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                // Clicking the list commits the first row still in edit mode with the name it
                // currently holds; one row is handled per click.
                try
                {
                    foreach (ClsFileData item in objClsFilesLogic.lstClsFileData)
                    {
                        if (item.isEdit)
                        {
                            objClsFilesLogic.AddNewDirectoryToQueue(item, item.name);
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }



            private void editNameTxt_LostFocus(object sender, RoutedEventArgs e)
            {
                try
                {
                    AddDirectoryInQ(sender);
                }
                catch (Exception)
                {
                }
            }

        private void PasteItemBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void FolderName_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A breadcrumb click lists the folder whose ClsPreDirData CreatePath put in the
            // control's Tag.
            try
            {
                ClsPreDirData objClsPreDirData = (ClsPreDirData)((PathControl)sender).Tag;
                objClsFilesLogic.GetFiles(objClsPreDirData.strId, objClsPreDirData.strName, 0, 1000);

            }
            catch (Exception)
              { }
        }

        private void AddDirectoryBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                objClsFilesLogic.AddNewDirectoryUI();
            }
            catch (Exception)
            {
            }
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pastes into the open folder, the last lstDirId entry, by moving the first cut item;
            // the move handler continues with the others. An empty cutCloudFiles throws at the
            // index and is swallowed.
            try
            {
                PasteItemBtn.Visibility = Visibility.Collapsed;

                objClsFilesLogic.strPasteDirId = objClsFilesLogic.lstDirId[objClsFilesLogic.lstDirId.Count - 1].strId;

                objClsFilesLogic.MoveFileFolder(objClsFilesLogic.cutCloudFiles[0], objClsFilesLogic.strPasteDirId);

            }
            catch (Exception ) { }
        }

        #endregion




        private void FolderName_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
            }
            catch (Exception)
            {
              
            }
        }


        #region Grid/List Btn

        void GridListBtn_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            // GridListBtn.Tag holds the current mode, while the tooltip and icon name the mode a
            // click switches to. Example: in "List" a click sets Tag to "Grid", applies grid
            // layout and shows the list icon. ObjClsFilesLogic_evtGotFilesData reads the same Tag
            // to reapply the layout after each listing.
            try
            {
                Image image = (Image)sender;
                if (GridListBtn.Tag.ToString() == "List")
                {
                    GridListBtn.Tag = "Grid";
                    GridListBtn.ToolTip = "List";
                    SetLayoutProperties(false);
                    objCommonFun.ChangeImage("list.png", image);
                }
                else
                {
                    GridListBtn.Tag = "List";
                    GridListBtn.ToolTip = "Grid";
                    SetLayoutProperties(true);
                    objCommonFun.ChangeImage("grid.png", image);
                }
            }
            catch (Exception) { ;}
        }

        #endregion

        #region Create Path 

        public void CreatePath(StackPanel stack)
        {
            // Rebuilds the breadcrumb from lstDirId in order, one PathControl per folder on the
            // path, each tagged with its entry so a click navigates there and a drop uploads into
            // it. Fonts and colours come from the shared style library, and the last control, the
            // open folder, is made bold. Old controls are discarded, so handlers never pile up on
            // reused ones.
            try
            {
                stack.Children.Clear();
                BramevelDocsStyleLibrary obj = BramevelDocsStyleLibrary.Instance();

                foreach (var item in objClsFilesLogic.lstDirId)
                {
                    PathControl objPathControl = new PathControl();
                    objPathControl.Margin = new Thickness(0, 0, 10, 0);
                    objPathControl.Tag = item;
                    objPathControl.AllowDrop = true;

                    objPathControl.Drop += FileFolderlst_Drop;
                    objPathControl.DragOver += FileFolderlst_DragOver;
                    objPathControl.Cursor = Cursors.Hand;


                    objPathControl.Nametxt.Text = item.strName;
                    objPathControl.Nametxt.FontFamily = obj.ffApp;
                    objPathControl.Nametxt.FontSize = obj.dbHeadingFontSize;
                    objPathControl.Nametxt.FontWeight = obj.fwNormal;
                    objPathControl.Nametxt.Foreground = obj.scbTextColor;
                    objPathControl.MouseLeftButtonDown += FolderName_MouseLeftButtonDown;
                    objPathControl.MouseEnter += FolderName_MouseEnter;


                    stack.Children.Add(objPathControl);
                }

                if (stack.Children.Count > 0)
                {
                    ((PathControl)(stack.Children[stack.Children.Count - 1])).Nametxt.FontWeight = obj.fwBold;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #endregion
    }
}
