/*
 * Shows the groups attached to one case as a WPF user control and lets the user add groups or
 * delete the selected ones. The constructor stores the shared CasesLogic and case data, then
 * builds the whole visual tree in code, styles it and works out group item sizes. Selection
 * changes in the grid view switch between the New button and an action menu built by
 * DisplayVisualPanel. Adding, deleting and refreshing call the server on background threads and
 * bring results back through the Dispatcher. Progress, status text, list refreshes and back
 * navigation reach the host through this control's events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Threading;
using DialogueUILib;
using LanreRen;
using Dialogue.Library;
using GalveLio.Logic;
using DialogueLibrary.Assets;
using DialogueUILib.Assets;
using Cases.Library.Logic;
using Cases.Library.ParsingClass;
using Cases.Library;
using DialogueVisualPanel;
namespace Cases
{
    /// <summary>
    /// Interaction logic for CaseGroupsListUC.xaml
    /// </summary>
    public partial class CaseGroupsListUC : UserControl
    {
        #region Ref Veriables

        /// <summary>
        /// Shared case logic that holds the bound group collection, the eligible group list and the
        /// case list. It is set in the constructor before the UI is built, because
        /// DesignGroupListUI reads it straight away.
        /// </summary>
        public CasesLogic obCasesLogic = null;
        /// <summary>
        /// The case whose groups are shown. It is passed to every server call, and it is removed
        /// from obCasesLogic.lstCases when a delete returns -2.
        /// </summary>
        CaseVisualPanelData obRefCaseData = null;
        #endregion

        #region UI Variables

        public ScrollViewer GroupListScroll;
        public WrapPanel AddGroupImageStack;
        public Grid MainGrid;
        public Grid AddGroupImageGrid;
        public Grid AddNewGroupGrid;
        public DockPanel MainDockPanel;

        /// <summary>
        /// Column sizes and unit codes for MainGrid, passed to obCommonFun.AddRowCol with 1 as the
        /// third argument. After that call, DesignGroupListUI sets column 2 to Auto.
        /// </summary>
        double[] dbArrMainGridCol = new double[] { 20, 10, 0 };
        double[] dbArrMainGridColUnit = new double[] { 0, 3, 0 };
        /// <summary>
        /// Ten row entries for MainGrid, passed with 0 as the third argument. AddGroupImageStack1
        /// is placed at row 5, so this array must keep at least six entries.
        /// </summary>
        double[] dbArrMainGridRow = new double[] { 0, 0, 0, 0, 24, 24, 0, 0, 0,0 };
        double[] dbArrMainGridRowUnit= new double[] { 0, 0, 0, 0, 1, 1, 0, 0, 0,0 };
        double[] dbArrAddGroupImageGridCol = new double[] { 24, 10 };
        double[] dbArrAddGroupImageGridColUnit = new double[] { 1, 3 };

        /// <summary>
        /// A single size that AddNewGroupGrid uses for both its one column and its one row.
        /// </summary>
        double[] dbArrAddNewGroupGrid = new double[] { 10 };
        double[] dbArrAddNewGroupGridUnit = new double[] { 3};


        /// <summary>
        /// NewBtnBd holds the New button. NewBtnGrid stacks that border with the transparent
        /// NewBtnUpperGrid, which takes the clicks and hover effects.
        /// </summary>
        Border NewBtnBd = null;
        Grid NewBtnGrid = null;
        Grid NewBtnUpperGrid = null;
        TextBlock TitleTxt = null;


        public Button AddGroupBtn = null;
        public StackPanel AddGroupImageStack1 = null;
        public Add_CaseGroup obAdd_CaseGroup = null;

        /// <summary>
        /// Grid view of the groups. Its lstSelectedGroup is the selection that the action menu and
        /// the delete path act on.
        /// </summary>
        public CaseGroupsGridView obGroupsGridView = null;
        public ActionMenu obActionMenu = null;
        #endregion

        #region Local Veriables
        DialogueCommonFunction obCommonFun = null;
        ClsQueueLogic objClsQueueLogic = null;

        /// <summary>
        /// Width and height of each group item, set by GetGroupHeightWidth. AddGroupInDisplayList
        /// copies the width onto each group.
        /// </summary>
        double dbGroupItemWidth = 0;
        double dbGroupItemHeight = 0;

        #endregion

        #region Event

        public event EventHandler evtView = null;
        public event EventHandler evtDisplayGroupList = null;
        /// <summary>
        /// Raised with a boxed Boolean as sender: true shows progress and false hides it.
        /// </summary>
        public event EventHandler evtProgress = null;
        public event EventHandler evtStateDownloaded = null;
        /// <summary>
        /// The sender is either a status message string or the sender forwarded from the add-group
        /// panel.
        /// </summary>
        public event EventHandler evtUpdateStatus = null;
        /// <summary>
        /// Raised with null arguments after a delete reports -2, once the case has been taken out
        /// of lstCases.
        /// </summary>
        public event EventHandler evtBack = null;
        #endregion


        #region Method
        #region public Method

        /// <summary>
        /// Method resets filters and removes added groups
        /// </summary>
        /// <param name="lstGroupList">Updated group list</param>
        /// <param name="strCaseId">case id</param>
        public  void ResetFilters(ObservableCollection<CaseMemberData> lstGroupList, string strCaseId)
        {
            try
            {
                // If the caller passes the same collection instance, clearing it first would empty
                // the source before copying, so the copy is skipped. A null list just leaves
                // lstGroups empty.
                if (!ReferenceEquals(lstGroupList, obCasesLogic.lstGroups))
                {
                    // Refilling in place keeps the instance that Groupslstbx.ItemsSource was bound
                    // to in DesignGroupListUI.
                    obCasesLogic.lstGroups.Clear();
                    if (lstGroupList != null)
                    {
                        foreach (CaseMemberData obGroup in lstGroupList)
                            obCasesLogic.lstGroups.Add(obGroup);
                    }
                }
                if (obGroupsGridView != null)
                    obGroupsGridView.UnselectAllGroups();
                // Runs after clearing the selection, so the New button comes back and the add
                // panel closes.
                ResetUI();
            }
            catch (Exception ex)
            {
                // Every handler in this control writes the stack trace to the console and swallows
                // the exception, so callers never see a failure.
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Method hides UI
        /// </summary>
        public void ResetUI()
        {
            try
            {               
                // A count of zero yields an empty action list. That hides the action menu, shows
                // the New button area and clears CasesLogic.blSelection.
                DisplayVisualPanel(0);
                HideAddJoinGroup();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion public Method

        #region private Method

        /// <summary>
        /// Method design UI
        /// </summary>
        private void DesignGroupListUI()
        {
            try
            {
                // The layout built here is a DockPanel with MainGrid (New button and action menu)
                // on top and the groups grid view below. AddNewGroupGrid, holding the add panel,
                // is layered over it in BaseGrid.
                MainDockPanel = new DockPanel();               

                GroupListScroll = new ScrollViewer();
                GroupListScroll.Margin = new Thickness(0, 10, 0, 0);
                GroupListScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                GroupListScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;


               

                // AddGroupImageStack holds the New button. AddGroupImageStack1 stacks it above the
                // action menu in column 1, row 5 of MainGrid.
                AddGroupImageStack = new WrapPanel();                
                AddGroupImageStack.Orientation = Orientation.Horizontal;
                AddGroupImageStack1 = new StackPanel();
                Grid.SetColumn(AddGroupImageStack1, 1);
                Grid.SetRow(AddGroupImageStack1, 5);
                AddGroupImageStack1.Orientation = Orientation.Vertical;

                MainGrid = new Grid();
                obCommonFun.AddRowCol(dbArrMainGridCol, dbArrMainGridColUnit, 1, MainGrid, 0);
                obCommonFun.AddRowCol(dbArrMainGridRow, dbArrMainGridRowUnit, 0, MainGrid, 0);
                // Overrides whatever size AddRowCol gave the third column, so that column sizes to
                // its content.
                MainGrid.ColumnDefinitions[2].Width = GridLength.Auto;

                AddGroupImageGrid = new Grid();
                obCommonFun.AddRowCol(dbArrAddGroupImageGridCol, dbArrAddGroupImageGridColUnit, 1, AddGroupImageGrid, 0);

                AddNewGroupGrid = new Grid();
                obCommonFun.AddRowCol(dbArrAddNewGroupGrid, dbArrAddNewGroupGridUnit, 1, AddNewGroupGrid, 0);
                // The same one-entry array builds both the column (third argument 1) and the row
                // (third argument 0).
                obCommonFun.AddRowCol(dbArrAddNewGroupGrid, dbArrAddNewGroupGridUnit, 0, AddNewGroupGrid, 0);
                AddNewGroupGrid.Visibility = Visibility.Collapsed;

                NewBtnGrid = new Grid();
                NewBtnGrid.Width = 100;
                NewBtnGrid.Height = 32;
                NewBtnGrid.Margin = new Thickness(0, 0, 0, 0);
                // The New button is shown only while there are eligible groups left to add. The
                // delete and submit paths repeat this test after the server call.
                if (obCasesLogic.lstEligbleGroups.Count > 0)
                    NewBtnGrid.Visibility = Visibility.Visible;
                else
                    NewBtnGrid.Visibility = Visibility.Collapsed;


                StautusFilterUC obCustomButton = new StautusFilterUC();
                obCustomButton.SetStatus("New", "adds.png");


                NewBtnBd = new Border();
                AddGroupBtn = new Button();
                AddGroupBtn.Content = obCustomButton;
                AddGroupBtn.HorizontalAlignment = HorizontalAlignment.Center;
                AddGroupBtn.VerticalAlignment = VerticalAlignment.Center;                
                AddGroupBtn.Click += AddGroupBtn_Click;
                AddGroupBtn.Margin = new Thickness(0, 0, 0, 0);
                AddGroupBtn.Cursor = Cursors.Hand;

                // Added after NewBtnBd, this transparent grid sits on top of the button and
                // receives the mouse. A left press goes to the same click handler, and hovering
                // dims the border.
                NewBtnUpperGrid = new Grid();
                NewBtnUpperGrid.Background = StyleLibrary.Instance().scbTransprent;
                NewBtnUpperGrid.Cursor = Cursors.Hand;
                // AddGroupBtn_Click takes RoutedEventArgs, so it can handle both Button.Click and
                // the MouseButtonEventArgs of this mouse event.
                NewBtnUpperGrid.MouseLeftButtonDown += AddGroupBtn_Click;
                NewBtnUpperGrid.MouseEnter += NewBtnUpperGrid_MouseEnter;
                NewBtnUpperGrid.MouseLeave += NewBtnUpperGrid_MouseLeave; 

                obAdd_CaseGroup = new Add_CaseGroup(obCasesLogic);
                obAdd_CaseGroup.evtBack += ObAdd_Group_evtBack;
                obAdd_CaseGroup.evtSubmit += ObEditGroup_evtSubmit;
                // Gives the inner edit panel the same CasesLogic, so it sees the same eligible
                // groups.
                obAdd_CaseGroup.obEditCaseGroup.objCasesLogic = obCasesLogic;
                obAdd_CaseGroup.evtUpdateStatus += ObAdd_Group_evtUpdateStatus;
                obAdd_CaseGroup.Margin = new Thickness(5);
                obAdd_CaseGroup.Visibility = Visibility.Collapsed;

                obActionMenu = new ActionMenu();
                obActionMenu.evtSelected += ObActionVisualPanl_evtSelected;
                obActionMenu.Visibility = Visibility.Collapsed;
                obActionMenu.Margin = new Thickness(0, 10, 0, 0);

                obGroupsGridView = new CaseGroupsGridView(obCasesLogic);
                obGroupsGridView.evtChangePage += new EventHandler(ObGroupsGridView_evtChangePage);
                obGroupsGridView.evtSelection += new EventHandler(ObGroupDt_evtSelection);
                obGroupsGridView.evtView += new EventHandler(ObGroupsGridView_evtView);
                // Binds the list box directly to the shared collection, so ResetFilters and server
                // downloads that change lstGroups show up without rebinding.
                obGroupsGridView.Groupslstbx.ItemsSource = obCasesLogic.lstGroups;


                NewBtnBd.Child = AddGroupBtn;
                NewBtnGrid.Children.Add(NewBtnBd);
                NewBtnGrid.Children.Add(NewBtnUpperGrid);
                AddGroupImageStack.Children.Add(NewBtnGrid);

                AddGroupImageStack1.Children.Add(AddGroupImageStack);
                AddGroupImageStack1.Children.Add(obActionMenu);
                MainGrid.Children.Add(AddGroupImageStack1);

                DockPanel.SetDock(MainGrid, Dock.Top);
                DockPanel.SetDock(obGroupsGridView, Dock.Top);


                MainDockPanel.Children.Add(MainGrid);
                MainDockPanel.Children.Add(obGroupsGridView);
                AddNewGroupGrid.Children.Add(obAdd_CaseGroup);
                BaseGrid.Children.Add(MainDockPanel);
                // Added last, AddNewGroupGrid draws above MainDockPanel when it is made visible.
                BaseGrid.Children.Add(AddNewGroupGrid);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Forwards status messages from the add-group panel to this control's host unchanged.
        /// </summary>
        private void ObAdd_Group_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                if (evtUpdateStatus != null)
                    evtUpdateStatus(sender,e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// Forwards a status update with its original sender and arguments, in the same way as the
        /// add-panel handler.
        /// </summary>
        private void ObInvite_Group_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                if (evtUpdateStatus != null)
                    evtUpdateStatus(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Restores the New button border to full opacity when the pointer leaves the overlay.
        /// </summary>
        private void NewBtnUpperGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                NewBtnBd.Opacity = 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// Dims the New button border to half opacity while the pointer is over the overlay grid.
        /// </summary>
        private void NewBtnUpperGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                NewBtnBd.Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// Expects an Image as sender. Any other sender makes the cast null, and the resulting
        /// exception is caught and logged.
        /// </summary>
        private void Img_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                (sender as Image).Opacity = 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);

            }
        }

        private void Img_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                (sender as Image).Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);

            }
        }

        /// <summary>
        /// Signals progress by passing the Boolean itself as the event sender, with no event
        /// arguments. It is called from both the UI thread and worker threads.
        /// </summary>
        private void ChangeProgressVisiblity(Boolean blVisiblity)
        {
            try
            {
                if (evtProgress != null)
                    evtProgress(blVisiblity, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);

            }
        }

        /// <summary>
        /// The sender is cast to CaseMemberData, so callers must pass the group as sender. The
        /// progress indicator is switched on here and switched off in the worker's finally block.
        /// </summary>
        private void ObGroupsGridView_evtView(object sender, EventArgs e)
        {
            try
            {
                CaseMemberData obGroupData = (CaseMemberData)sender;

                ChangeProgressVisiblity(true);
                Thread t = new Thread(new ThreadStart(delegate()
                {
                    try
                    {
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        ChangeProgressVisiblity(false);
                    }
                }));
                t.IsBackground = true;
                t.Start();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObGroupsGridView_evtChangePage(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Uses BeginInvoke so the back event can come from any thread; the hide is queued on the
        /// UI thread rather than run inline.
        /// </summary>
        private void ObAdd_Group_evtBack(object sender, EventArgs e)
        {
            try
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate()
                {
                    HideAddJoinGroup();
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Chooses the largest number of columns (4, then 3, then 2, then 1) that still leaves each
        /// item above a minimum width. The available space is taken as 65% of the main window.
        /// Example: a window 800 wide gives 520; 520/4-50=80 is under 251, 520/3-50≈123 is under
        /// 201, and 520/2-50=210 passes 176, so the width is 210 and the height 294.
        /// </summary>
        private void GetGroupHeightWidth()
        {
            try
            {

                double dbWidth = Application.Current.MainWindow.ActualWidth * 0.65;
                dbGroupItemWidth = (dbWidth / 4) - 50;
                if (dbGroupItemWidth < 251)
                {
                    dbGroupItemWidth = (dbWidth / 3) - 50;
                    if (dbGroupItemWidth < 201)
                    {
                        dbGroupItemWidth = (dbWidth / 2) - 50;
                        if (dbGroupItemWidth < 176)
                        {
                            dbGroupItemWidth = dbWidth - 50;
                        }
                    }

                }

                // Item height is always 1.4 times the chosen width.
                dbGroupItemHeight = dbGroupItemWidth * 1.4;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);

            }
        }

        /// <summary>
        /// Builds the action menu for the current selection. intCount is the number of selected
        /// groups, and zero means no selection. When intCount is above zero, Back is always added,
        /// so any selection shows the menu.
        /// </summary>
        private void DisplayVisualPanel(int intCount, CaseMemberData obGroup = null)
        {
            try
            {
                List<DialogueVisualPanelData> lstActionData = new List<DialogueVisualPanelData>();
                if (intCount > 0)
                {
                    lstActionData.Add(new DialogueVisualPanelData
                    {
                        strId = "Back",
                        strName = "Back",
                        strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "prev.png",
                        strMessageCounter = ""
                    });
                    Boolean blIsLive = true;
                    Boolean blIsInactive = false;
                    // Delete is offered only if every selected group has queuestatus "live" and
                    // none has datastatus "Inactive". One group that is not live or is inactive
                    // removes the option for the whole selection.
                    foreach (CaseMemberData obgroup in obGroupsGridView.lstSelectedGroup)
                    {
                        if (obgroup.queuestatus != "live")
                            blIsLive = false;
                        if (obgroup.datastatus == "Inactive")
                            blIsInactive = true;

                    }
                    if (!blIsInactive)
                    {
                        if (blIsLive)
                        {
                            lstActionData.Add(new DialogueVisualPanelData
                            {
                                strId = "Delete",
                                strName = "Delete",
                                strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "deleteoption.png",
                                strMessageCounter = ""
                            });
                        }
                    }
                    
                }
                // An empty list happens only when intCount is zero. The menu is still passed the
                // empty list so that it clears its old entries.
                if (lstActionData.Count > 0)
                {
                    // CasesLogic.blSelection is a static flag, so it is shared by every instance
                    // of this control.
                    CasesLogic.blSelection = true;
                    AddGroupImageStack.Visibility = Visibility.Collapsed;
                    obActionMenu.Visibility = Visibility.Visible;
                    obActionMenu.DisplayActionMenu(lstActionData);
                }
                else
                {
                    CasesLogic.blSelection = false;
                    AddGroupImageStack.Visibility = Visibility.Visible;
                    obActionMenu.Visibility = Visibility.Collapsed;
                    obActionMenu.DisplayActionMenu(lstActionData);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The sender is the DialogueVisualPanelData entry the user picked, and its strId chooses
        /// the action. DisplayVisualPanel here builds only Back and Delete entries.
        /// </summary>
        private void ObActionVisualPanl_evtSelected(object sender, EventArgs e)
        {
            try
            {
                DialogueVisualPanelData obActionVisualPanl = (DialogueVisualPanelData)sender;
                switch (obActionVisualPanl.strId)
                {
                    case "Back":
                        obGroupsGridView.UnselectAllGroups();
                        break;
                    case "Delete":

                        // Nothing is sent to the server unless the user answers Yes.
                        MessageBoxResult objMessageBoxResult = MessageBox.Show("Confirm delete?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (objMessageBoxResult == MessageBoxResult.Yes)
                        {
                            ChangeProgressVisiblity(true);
                            Thread t = new Thread(new ThreadStart(delegate()
                            {
                                try
                                {
                                    // Joins the selected ids with commas. For ids 7 and 9 the loop
                                    // builds "7,9,", and the trailing comma is trimmed to "7,9".
                                    // With no selection the string stays empty and the server call
                                    // is skipped.
                                    string strGroup = "";
                                    foreach (CaseMemberData ob in obGroupsGridView.lstSelectedGroup)
                                    {
                                        strGroup += ob.id + ",";
                                    }
                                    if (strGroup.Length > 0)
                                    {
                                        strGroup = strGroup.Remove(strGroup.Length - 1, 1);
                                        // The result code picks the branch below: a positive value
                                        // is the number of groups not deleted, -1 reports an
                                        // error, -2 leads back out of the case, and 0 gives no
                                        // message.
                                        int intStatus = obCasesLogic.DeleteCaseMemberFromServer("", strGroup, obRefCaseData, this.Dispatcher);
                                        // The selection is cleared on the UI thread before the
                                        // outcome is reported. The New button is shown again if
                                        // the delete made groups eligible.
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate()
                                        {
                                            try
                                            {
                                                foreach (CaseMemberData ob in obGroupsGridView.lstSelectedGroup)
                                                {
                                                    ob.blSelect = false;
                                                }
                                                obGroupsGridView.lstSelectedGroup.Clear();
                                                if (obCasesLogic.lstEligbleGroups.Count > 0)
                                                    NewBtnGrid.Visibility = Visibility.Visible;
                                                else
                                                    NewBtnGrid.Visibility = Visibility.Collapsed;
                                            }
                                            catch (Exception ex)
                                            {
                                                Console.WriteLine(ex.StackTrace);
                                            }
                                        }));
                                        if (intStatus > 0)
                                        {
                                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate()
                                            {
                                                try
                                                {
                                                    // Picks the singular text for one failure, so 1
                                                    // gives "1 Group is not deleted." and 3 gives "3
                                                    // Groups are not deleted".
                                                    String strMessage = intStatus == 1 ? " Group is not deleted." : " Groups are not deleted";
                                                    if (evtUpdateStatus != null)
                                                        evtUpdateStatus(intStatus.ToString() + strMessage, null);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Console.WriteLine(ex.StackTrace);

                                                }
                                            }));
                                        }
                                        else if (intStatus == -1)
                                        {

                                            if (evtUpdateStatus != null)
                                                evtUpdateStatus("Error in delete Group", null);
                                        }
                                        else if (intStatus == -2)
                                        {
                                           
                                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate()
                                            {
                                                try
                                                {
                                                    // On -2 the case is removed from the shared case
                                                    // list, and the host is told to navigate back.
                                                    obCasesLogic.lstCases.Remove(obRefCaseData);
                                                    if (evtBack != null)
                                                        evtBack(null, null);
                                                }
                                                catch (Exception ex)
                                                {

                                                    Console.WriteLine(ex.StackTrace);
                                                }
                                            }));
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                                finally
                                {

                                    ChangeProgressVisiblity(false);
                                }
                            }));
                            t.IsBackground = true;
                            t.Start();

                        }
                        break;
                    case "View":
                        // Both View and Edit need at least one selected group, since they read
                        // index 0. Edit passes non-null EventArgs to set itself apart from View.
                        ObGroupsGridView_evtView(obGroupsGridView.lstSelectedGroup[0], null);
                        obGroupsGridView.UnselectAllGroups();
                        break;
                    case "Edit":
                        ObGroupsGridView_evtView(obGroupsGridView.lstSelectedGroup[0], new EventArgs());
                        obGroupsGridView.UnselectAllGroups();
                        break;


                }
                // Runs as soon as the switch finishes, even while a delete thread is still
                // working, so the menu returns to its no-selection state right away.
                DisplayVisualPanel(0);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// A static lock, so server group fetches are serialised across all instances of this
        /// control.
        /// </summary>
        static object objLockGroupList = new object();
        /// <summary>
        /// The sender is the CaseMemberData built by the add panel, carrying the person and group
        /// to add. The server call runs on a worker thread, and the UI is updated through
        /// Dispatcher.Invoke, which blocks the worker until the UI work is done.
        /// </summary>
        private void ObEditGroup_evtSubmit(object sender, EventArgs e)
        {
            try
            {
                if (evtProgress != null)
                    evtProgress(true, null);
                Thread t = new Thread(new ThreadStart(delegate()
                {
                    try
                    {
                        CaseMemberData objCaseMemberData = (CaseMemberData)sender;
                        obCasesLogic.NewGroupMembers(objCaseMemberData.person, objCaseMemberData.group, obRefCaseData, this.Dispatcher);
                        this.Dispatcher.Invoke(new Action(delegate
                        {
                            try
                            {
                                // Adding a group can use up the eligible list, so the New button's
                                // visibility is checked again here.
                                if (obCasesLogic.lstEligbleGroups.Count > 0)
                                    NewBtnGrid.Visibility = Visibility.Visible;
                                else
                                    NewBtnGrid.Visibility = Visibility.Collapsed;
                                AddNewGroupGrid.Visibility = Visibility.Collapsed;
                                obAdd_CaseGroup.obEditCaseGroup.BaseGrid.Visibility = Visibility.Collapsed;
                                obAdd_CaseGroup.obEditCaseGroup.ResetGroup();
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
                    finally
                    {
                        // Switches progress off on the UI thread whether the add succeeded or
                        // threw.
                        this.Dispatcher.Invoke(new Action(delegate
                      {
                          try
                          {
                              if (evtProgress != null)
                                  evtProgress(false, null);
                          }
                          catch (Exception ex)
                          {
                              Console.WriteLine(ex.StackTrace);

                          }
                      }));
                    }
                }));

                t.IsBackground = true;
                t.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// When intRemove is 0, paging restarts at page 1. blTypeCal is not used for the fetch and
        /// is handed back as the sender of evtDisplayGroupList.
        /// </summary>
        public void DisplayGroupOfServer(int intRemove, Boolean blTypeCal)
        {
            try
            {
                if (intRemove == 0)
                    obCasesLogic.intPageNumber = 1;
                ChangeProgressVisiblity(true);

                Thread t = new Thread(new ThreadStart(delegate()
                {
                    // The lock is taken before the try block and released last in its finally, so
                    // a failed fetch still frees it for the next caller.
                    System.Threading.Monitor.Enter(objLockGroupList);
                    try
                    {

                        int intStatus = obCommonFun.GetInternetValue();
                        // When GetInternetValue returns 0, the server fetch is skipped, but
                        // progress is still cleared and evtDisplayGroupList is still raised.
                        if (intStatus != 0)
                            obCasesLogic.CaseFromServer(obRefCaseData, this.Dispatcher);

                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        ChangeProgressVisiblity(false);
                        if (evtDisplayGroupList != null)
                        {
                            evtDisplayGroupList(blTypeCal, null);
                        }
                        System.Threading.Monitor.Exit(objLockGroupList);
                    }
                }));
                t.IsBackground = true;
                t.Start();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }
       

        /// <summary>
        /// Sets the width of a group item from dbGroupItemWidth, so GetGroupHeightWidth must have
        /// run first. It also applies the white background and gray border from the style library.
        /// </summary>
        private void AddGroupInDisplayList(CaseMemberData obGroupData, Boolean blAddQueue = false, Boolean blAddOperation = true)
        {
            try
            {
                obGroupData.dbConversationMemberItemWidth = dbGroupItemWidth;
                obGroupData.scbBackground = StyleLibrary.Instance().scbBGColorWhite;
                obGroupData.scbBorder =  StyleLibrary.Instance().scbBdrColorGray;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }



        private void ObGroupDt_evtView(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The edit mode is signalled by the event arguments: null means view, and a non-null
        /// EventArgs means edit.
        /// </summary>
        private void ViewGroup(CaseMemberData obGroup, Boolean blEdit = false)
        {
            try
            {
                if (evtView != null)
                {
                    evtView(obGroup, (blEdit) ? new EventArgs() : null);
                }

            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.StackTrace);
            }
        }



        /// <summary>
        /// Passes the number of selected groups, so DisplayVisualPanel can decide between showing
        /// the action menu and the New button.
        /// </summary>
        private void ObGroupDt_evtSelection(object sender, EventArgs e)
        {
            try
            {
                if (obGroupsGridView.lstSelectedGroup.Count > 0)
                {
                    int b = obGroupsGridView.lstSelectedGroup.Count;
                    DisplayVisualPanel(b, (CaseMemberData)sender);
                }
                else
                {
                    DisplayVisualPanel(0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }



        #endregion private Method

        #region Event Method
        /// <summary>
        /// Works as a toggle: if the add panel is open, or the sender is null, it closes. Otherwise
        /// it opens only when eligible groups exist, and if there are none it sends a status
        /// message instead.
        /// </summary>
        private void AddGroupBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AddNewGroupGrid.Visibility == Visibility.Visible || sender == null)
                {
                    HideAddJoinGroup();
                }
                else
                {
                    if (obCasesLogic.lstEligbleGroups.Count > 0)
                    {
                        AddNewGroupGrid.Visibility = Visibility.Visible;
                        obAdd_CaseGroup.Visibility = Visibility.Visible;
                        obAdd_CaseGroup.obEditCaseGroup.NoGroupTb.Visibility = Visibility.Collapsed;
                        obAdd_CaseGroup.obEditCaseGroup.BaseGrid.Visibility = Visibility.Visible;
                        // Resets the edit panel each time it opens, so no earlier entry carries
                        // over.
                        obAdd_CaseGroup.obEditCaseGroup.ResetGroup();
                    }
                    else
                    {
                        if (evtUpdateStatus != null)
                            evtUpdateStatus("No Group to add in case or try after refresh community", null);
                    }

                }


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Collapses the overlay grid, the add panel and its inner BaseGrid, and resets the inner
        /// panel. The next open then starts from a clean state.
        /// </summary>
        private void HideAddJoinGroup()
        {
            try
            {
                AddNewGroupGrid.Visibility = Visibility.Collapsed;
                obAdd_CaseGroup.Visibility = Visibility.Collapsed;
                obAdd_CaseGroup.obEditCaseGroup.BaseGrid.Visibility = Visibility.Collapsed;
                obAdd_CaseGroup.obEditCaseGroup.ResetGroup();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        #endregion Event Method



        #region Update Language and UI style
        /// <summary>
        /// Requires AddGroupBtn, so it must run after DesignGroupListUI.
        /// </summary>
        private void UpdateAllText()
        {
            try
            {
                AddGroupBtn.ToolTip = "Add New Group";

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Styles the New button and its border from the StyleLibrary singleton. Like
        /// UpdateAllText, it needs the controls that DesignGroupListUI creates.
        /// </summary>
        private void UpdateStyleGroupList()
        {
            try
            {

                StyleLibrary objStyle = StyleLibrary.Instance();


                AddGroupBtn.Background = objStyle.ButtonLGB;
                AddGroupBtn.BorderBrush = objStyle.scbBdrColorGray;
                AddGroupBtn.BorderThickness = new Thickness(0);

                AddGroupBtn.FontFamily = StyleLibrary.Instance().ffApp;
                AddGroupBtn.FontWeight = StyleLibrary.Instance().fwNormal;
                AddGroupBtn.FontSize = StyleLibrary.Instance().dbContentFontSize;
                AddGroupBtn.Foreground = objStyle.scbTextColor;

                NewBtnBd.BorderBrush = objStyle.scbBdrColorGray;
                NewBtnBd.BorderThickness = objStyle.BdThickness0_5;
                NewBtnBd.Background = objStyle.ButtonLGB;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        #endregion Update Language and UI style


        #endregion Method
        /// <summary>
        /// Contructor for intialising UI and adding components
        /// </summary>
        public CaseGroupsListUC(ClsQueueLogic obQueueLogic, CasesLogic obCasesLogic , CaseVisualPanelData obRefCaseData)
        {

            // InitializeComponent must come first because DesignGroupListUI adds its panels to the
            // XAML BaseGrid. The fields are assigned before the Loaded handler is called, because
            // building the UI reads them.
            InitializeComponent();
            obCommonFun = DialogueCommonFunction.GetInstance();
            objClsQueueLogic = obQueueLogic;
            this.obCasesLogic = obCasesLogic;
            this.obRefCaseData = obRefCaseData;
            // The Loaded handler is called directly, so the UI is built during construction rather
            // than when the control is loaded.
            GroupsListUC_Loaded(null, null);

        }
        private void ObGroupsLogic_evtGroupGroupsDownloaded1(object sender, EventArgs e)
        {
            try
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate()
                {
                    try
                    {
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



        #region Event Method

        private void GroupsListUC_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The order matters: the controls are created, then given text and style, and then
                // the item size is computed from the main window's current width.
                DesignGroupListUI();

                UpdateAllText();


                UpdateStyleGroupList();
                GetGroupHeightWidth();



            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                // Detaching the handler makes sure the build runs only once. Removing a handler
                // that was never attached has no effect.
                this.Loaded -= GroupsListUC_Loaded;
            }

        }

        /// <summary>
        /// Opens the add panel in the same way as AddGroupBtn_Click, but without checking for
        /// eligible groups, and switches progress off. It is queued on the UI thread with
        /// BeginInvoke.
        /// </summary>
        private void ObGroupsLogic_evtGroupGroupsDownloaded(object sender, EventArgs e)
        {
            try
            {


                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate()
                {
                    try
                    {
                        AddNewGroupGrid.Visibility = Visibility.Visible;
                        obAdd_CaseGroup.Visibility = Visibility.Visible;
                        obAdd_CaseGroup.obEditCaseGroup.NoGroupTb.Visibility = Visibility.Collapsed;
                        obAdd_CaseGroup.obEditCaseGroup.BaseGrid.Visibility = Visibility.Visible;
                        obAdd_CaseGroup.obEditCaseGroup.ResetGroup();
                        if (evtProgress != null)
                            evtProgress(false, null);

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

        /// <summary>
        /// The sender must be a Boolean. Dispatcher.Invoke runs the progress change on the UI
        /// thread and waits for it to finish.
        /// </summary>
        private void ObGroupsLogic_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate()
                 {
                     ChangeProgressVisiblity((Boolean)sender);
                     
                 }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        #endregion Event Method


    }
}
