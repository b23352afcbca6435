/*
 * Builds and runs a list view of community invitations. The constructor creates a
 * CommunityInvitationsLogic for the given community and runs the load routine at once; that
 * routine builds the filter bar (invite button, status combo box, search box), the invite form and
 * the invitation grid in code, styles them and, unless turned off, fetches the first page. Search
 * text, status filter, page number and the invitation list live on the logic object, which is also
 * handed to the invite form and the grid, so all three read and change the same state. Filter
 * changes, searches, page changes and closing the invite form all refetch through
 * DisplayCommunityInvitationOfServer, which runs on a background thread under a lock and sends
 * count updates back through the Dispatcher. Selecting grid rows swaps the filter bar for an
 * action menu offering Back and, when allowed, Delete, which removes the selected invitations one
 * at a time on a worker thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DialogueUILib.Assets;
using Dialogue.Library;
using DialogueUILib;
using VisualPanel;
using System.Threading;
using DialogueLibrary.Assets;
using VisualPanel;
using TelleTra;
using System.Windows.Threading;
using GalveLio.Logic;
using DialogueUILib;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using Dialogue.CustomControl.Communities;
using GalveLio.Data;

namespace Dialogue.CustomControl.CommunityInvitations
{
    /// <summary>
    /// Interaction logic for CommunityInvitationsListUC.xaml
    /// </summary>
    public partial class CommunityInvitationsListUC : UserControl
    {
        #region Objects
        /// <summary>
        /// Holds the search text, status filter, page number, invitation list and selected
        /// community. The same instance is passed to the invite form and the grid view, so a change
        /// made by any of them is seen by the others.
        /// </summary>
        public CommunityInvitationsLogic obCommunityInvitationsLogic = null;
        /// <summary>
        /// Delays searches while the user types. It is created in DesignCommunityInvitationListUI
        /// with a 500 ms interval, so it is null until the UI has been built.
        /// </summary>
        private DispatcherTimer SearchTextChangeTimer = null;
        #endregion

        #region Controls
        private Border StatusCBoxBd;
        private Border SearchBd;
        public ImageCombobox StatusFilterImgCmBx;
        public StackPanel SearchStack;
        public Image SearchImg;
        public PlaceHolderTextBox SearchTxt;
        private Border InviteBtnBd;
        private Grid InviteBtnGrid;
        private Grid InviteBtnUpperGrid;
        public Button InviteMemberBtn;
        /// <summary>
        /// Inline invite form placed in AddNewMemberGrid; it stays hidden until the invite button
        /// opens it.
        /// </summary>
        private Invite_Member obInvite_Member;
        /// <summary>
        /// Title block supplied by the host; every count refresh passes it to
        /// UpdateCommunityInvitationCount together with the current list size.
        /// </summary>
        public TextBlock TitleTxt;
        /// <summary>
        /// Shows the invitations and keeps lstSelectedCommunityInvitation, which drives both the
        /// action menu and the delete loop.
        /// </summary>
        public CommunityInvitationsGridView obCommunityInvitationsGridView;
        #endregion

        #region Events
        /// <summary>
        /// Raised with the invitation as sender when details are requested and isViewDetailsNeed is
        /// false.
        /// </summary>
        public event EventHandler evtView;
        /// <summary>
        /// Raised from the fetch worker thread after each fetch, with blTypeCal boxed as sender:
        /// true for the load from the constructor, false for later refetches.
        /// </summary>
        public event EventHandler evtDisplayCommunityInvitationList;
        /// <summary>
        /// evtProgress carries the visibility as a boxed bool in sender; evtBack is raised with a
        /// boxed 0 as sender when a progress report finds the list empty.
        /// </summary>
        public event EventHandler evtProgress, evtStateDownloaded, evtBack, evtUpdateStatus;
        /// <summary>
        /// Passes on notification payloads from both the invite form and the logic object
        /// unchanged.
        /// </summary>
        public event EventHandler<Dictionary<string, string>> evtSendNotification;
        #endregion

        #region Local Variables
        // Add Data
        private double[] dbArrAddNewMemberGrid = { 10 };
        private double[] dbArrAddNewMemberGridUnit = { 3 };

        //Filter
        private bool isNewNeed = true, isInviteNeed = true, isFilterNeed = true, isCategoryFilterNeed = true, isSearchNeed = true, isChangeCollectionType = true, isDisplayDefaultList = true, isViewDetailsNeed = true;

        // Add Community Invitation
        private double[] dbArrAddCommunityInvitationImageGridCol = { 0, 10 };
        private double[] dbArrAddCommunityInvitationImageGridColUnit = { 1, 3 };
        private double[] dbArrAddNewCommunityInvitationGrid = { 10 };
        private double[] dbArrAddNewCommunityInvitationGridUnit = { 3 };

        // Common Data
        private DialogueCommonFunction obCommonFun;
        private ClsQueueLogic objClsQueueLogic;
        // Size
        private double dbCommunityInvitationItemWidth;
        /// <summary>
        /// Item size set by GetCommunityInvitationHeightWidth; the width is sent with every server
        /// fetch, so it has to be computed before the first fetch.
        /// </summary>
        private double dbCommunityInvitationItemHeight;
        #endregion

        #region Add, Delete, Update, Search, Filter and other common events

        /// <summary>
        /// For Invite Member
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObInvite_Member_evtSendNotification(object sender, Dictionary<string, string> e)
        {
            try
            {
                // Hands the invite form's notification payload to the host without changing it.
                evtSendNotification?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// For Update Community Invitation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObInvite_Member_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                evtUpdateStatus?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// For Add Community Invitation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InviteMemberBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Works as a toggle. It opens the invite form only when the form is hidden and the
                // call came from a real control; a null sender, or a click while the form is
                // showing, closes it. The overlay grid's mouse-down uses this same handler, which
                // works because MouseButtonEventArgs derives from RoutedEventArgs.
                if (AddNewMemberGrid.Visibility != Visibility.Visible && sender != null)
                {
                    AddNewMemberGrid.Visibility = Visibility.Visible;
                    obInvite_Member.Visibility = Visibility.Visible;
                    // Clears the form each time it opens so input from a previous invite does not
                    // reappear.
                    obInvite_Member.ResetJoin();
                }
                else
                {
                    HideAddJoinMember();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void InviteBtnUpperGrid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                InviteBtnBd.Opacity = 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void InviteBtnUpperGrid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // The transparent overlay grid sits above the button, so hover feedback goes to
                // the border beneath it: opacity 0.5 on enter, back to 1 on leave.
                InviteBtnBd.Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// For Add Community Invitation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObJoin_Member_evtBack(object sender, EventArgs e)
        {
            try
            {
                // Hiding is queued with BeginInvoke so this handler works whichever thread raises
                // evtBack. The refetch below starts at once and does not wait for the hide to run.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                 (ThreadStart)delegate ()
                 {
                     HideAddJoinMember();
                 }
                );
                // intRemove 0 resets the page number to 1, so after an invite the list reloads
                // from the first page.
                DisplayCommunityInvitationOfServer(0, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Hide Add Community Invitation
        /// </summary>
        private void HideAddJoinMember()
        {
            try
            {
                AddNewMemberGrid.Visibility = Visibility.Hidden;
                obInvite_Member.Visibility = Visibility.Hidden;
                // Clears the form on close as well, so it holds no leftover input the next time it
                // is shown.
                obInvite_Member.ResetJoin();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Display Visual Panel
        /// </summary>
        private void DisplayVisualPanel(int intCount, CommunityInvitationData obCommunityInvitationData = null)
        {
            try
            {
                List<VisualPanel.VisualPanelData> lstVisualPanelData = new List<VisualPanel.VisualPanelData>();
                if (intCount > 0)
                {
                    // Back is added whenever anything is selected, so for any positive count the
                    // list is non-empty and the menu replaces the filter bar.
                    lstVisualPanelData.Add(new VisualPanel.VisualPanelData { strId = "Back", strName = "Back", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "prev.png", strMessageCounter = "" });
                    // Each selected item can only narrow these flags, so after the loop each one
                    // describes the whole selection. Purple means every item has queuestatus
                    // "live", folder means every datastatus is "Active", draft means every
                    // datastatus is "Draft", and the delete flag means at least one item has
                    // datastatus "Delete".
                    bool blIsPurpleCommunityInvitation = true;
                    bool blIsFolderCommunityInvitation = true;
                    bool blIsDraft = true;
                    bool blIsDeleteCommunityInvitation = false;

                    foreach (CommunityInvitationData obCommunityInvitation in obCommunityInvitationsGridView.lstSelectedCommunityInvitation)
                    {
                        if (obCommunityInvitation.queuestatus != "live")
                        {
                            blIsPurpleCommunityInvitation = false;
                        }
                        if (obCommunityInvitation.datastatus != "Active")
                        {
                            blIsFolderCommunityInvitation = false;
                        }
                        if (obCommunityInvitation.datastatus != "Draft")
                        {
                            blIsDraft = false;
                        }
                        if (obCommunityInvitation.datastatus == "Delete")
                        {
                            blIsDeleteCommunityInvitation = true;
                        }
                    }
                    // Delete is offered only when no selected item is already marked "Delete" and
                    // every item is live. Example: with two items selected and one of them at
                    // queuestatus "draft", blIsPurpleCommunityInvitation becomes false and the
                    // menu holds only Back.
                    if (!blIsDeleteCommunityInvitation)
                    {
                        if (blIsPurpleCommunityInvitation)
                        {
                            if (intCount == 1)
                            {
                            }
                            if (blIsFolderCommunityInvitation)
                            {
                            }
                            else if (blIsDraft)
                            {
                            }
                            lstVisualPanelData.Add(new VisualPanel.VisualPanelData { strId = "Delete", strName = "Delete", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "deleteoption.png", strMessageCounter = "" });
                        }
                    }
                }
                if (lstVisualPanelData.Count > 0)
                {
                    // This static flag on CommunityInvitationsLogic marks that selection mode is
                    // on; it is shared by every instance, not just this control.
                    CommunityInvitationsLogic.blSelection = true;
                    //Filter
                    FilterStack.Visibility = Visibility.Hidden;
                    obActionMenu.Visibility = Visibility.Visible;
                    obActionMenu.TheObject.Visibility = Visibility.Visible;
                    obActionMenu.DisplayActionMenu(lstVisualPanelData, true);
                }
                else
                {
                    CommunityInvitationsLogic.blSelection = false;
                    // Filter
                    FilterStack.Visibility = Visibility.Visible;
                    obActionMenu.Visibility = Visibility.Hidden;
                    obActionMenu.TheObject.Visibility = Visibility.Hidden;
                    // The empty list is still passed to DisplayActionMenu so the menu drops its
                    // previous entries.
                    obActionMenu.DisplayActionMenu(lstVisualPanelData, true);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// For Delete Community Invitation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObActionVisualPanl_evtSelected(object sender, EventArgs e)
        {
            try
            {
                // sender is the chosen menu entry; its strId matches the ids built in
                // DisplayVisualPanel.
                VisualPanel.VisualPanelData obVisualPanelData = (VisualPanel.VisualPanelData)sender;
                switch (obVisualPanelData.strId)
                {
                    case "Back":
                        // Back clears the grid's selection, which leaves
                        // lstSelectedCommunityInvitation empty.
                        obCommunityInvitationsGridView.UnselectAllCommunityInvitations();
                        break;
                    case "Delete":
                        MessageBoxResult DeleteResult = MessageBox.Show("Confirm delete?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (DeleteResult == MessageBoxResult.Yes)
                        {
                            ChangeProgressVisiblity(true);
                            // Deletion runs on a background thread so the server calls do not
                            // block the UI. This thread changes UI state only through
                            // Dispatcher.Invoke, which waits for each UI step to finish before the
                            // loop continues.
                            Thread t = new Thread(delegate ()
                            {
                                try
                                {
                                    // The count starts by treating every item as failed and drops
                                    // by one for each success, so what remains is the number of
                                    // failures. Example: with 3 selected and 2 deleted it ends at
                                    // 1, shown as "1 Invitation is not deleted."
                                    int intFailedItem = obCommunityInvitationsGridView.lstSelectedCommunityInvitation.Count;
                                    // Each pass handles and then removes the head of the list, so
                                    // the loop ends when the selection is empty, whether each
                                    // delete worked or not.
                                    while (obCommunityInvitationsGridView.lstSelectedCommunityInvitation.Count > 0)
                                    {
                                        CommunityInvitationData obCommunityInvitationData = obCommunityInvitationsGridView.lstSelectedCommunityInvitation[0];
                                        bool isCommunityInvitationDeleted =  obCommunityInvitationsLogic.DeleteCommunityInvitationLogic(obCommunityInvitationData, this.Dispatcher);
                                            if (isCommunityInvitationDeleted)
                                        {
                                            intFailedItem--;
                                        }
                                            // unselectthe control
                                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                                        {
                                            if (obCommunityInvitationData != null)
                                                obCommunityInvitationData.blSelect = false;
                                        }
                                        );
                                        // The item is removed only after it has been unselected on
                                        // the UI thread, which keeps the selection list and the
                                        // items' blSelect flags in step.
                                        obCommunityInvitationsGridView.lstSelectedCommunityInvitation.RemoveAt(0);
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                                        {
                                            try
                                            {
                                                obCommunityInvitationsLogic.UpdateCommunityInvitationCount(TitleTxt, obCommunityInvitationsLogic.lstCommunityInvitations.Count);
                                            }
                                            catch (Exception ex)
                                            {
                                                Console.WriteLine(ex.StackTrace);
                                            }
                                        }
                                        );
                                    }
                                    if (intFailedItem > 0)
                                    {
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                                        {
                                            // Chooses singular or plural wording from the failure
                                            // count.
                                            string strMessage = ((intFailedItem == 1) ? " Invitation is not deleted." : " Invitations are not deleted");
                                            MessageBox.Show(intFailedItem + strMessage, DialogueCommonStaticData.strAppName, MessageBoxButton.OK, MessageBoxImage.Information);
                                        }
                                        );
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                                finally
                                {
                                    // Progress is hidden from this worker thread in every outcome,
                                    // so evtProgress subscribers are called off the UI thread
                                    // here.
                                    ChangeProgressVisiblity(false);
                                }
                            });
                            t.IsBackground = true;
                            t.Start();
                        }
                        break;
                }
                // Runs on the UI thread right after the switch. For Delete this resets the menu
                // before the worker finishes, and it also runs when the user cancels the delete.
                DisplayVisualPanel(0, null);
                obCommunityInvitationsLogic.UpdateCommunityInvitationCount(TitleTxt, obCommunityInvitationsLogic.lstCommunityInvitations.Count);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObCommunityInvitationsGridView_evtUpdateCount(object sender, EventArgs e)
        {
            try
            {
                // Queued with BeginInvoke so the grid can raise evtUpdateCount from any thread;
                // the count is read when the queued call runs.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)delegate ()
                {
                    try
                    {
                        obCommunityInvitationsLogic.UpdateCommunityInvitationCount(TitleTxt, obCommunityInvitationsLogic.lstCommunityInvitations.Count);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }
                );
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Shared hover effect for the search icon: dims to 0.5 on enter and returns to 1 on leave;
        /// sender must be an Image.
        /// </summary>
        private void Img_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                ((Image)sender).Opacity = 1;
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
                ((Image)sender).Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #region TextChanged Event
        /// <summary>
        /// Search Community Invitation based on Text enter
        /// </summary>
        private void SearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Stopping and starting the timer restarts its 500 ms interval, so it ticks only
                // after typing pauses. Example: keys pressed at 0, 200 and 400 ms give one tick at
                // about 900 ms.
                SearchTextChangeTimer.Stop();
                SearchTextChangeTimer.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Static, so fetches from every instance of this control run one at a time, not only those
        /// of this instance.
        /// </summary>
        private static Object objLockCommunityInvitationList = new Object();

        /// <summary>
        /// Search Community Invitation based on Text enter, It will execute after time span completed
        /// </summary>
        private void SearchTextChangeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The timer stops itself so each pause in typing produces a single tick.
                SearchTextChangeTimer.Stop();
                // While the placeholder is showing, its text counts as an empty search.
                String strCurTxt = SearchTxt.Text != SearchTxt.PlaceHolderText ? SearchTxt.Text : "";
                // Refetches only when the search text differs from the last one sent, so a pause
                // with no real change sends no request.
                if (strCurTxt != obCommunityInvitationsLogic.strSearchText)
                {
                    obCommunityInvitationsLogic.strSearchText = strCurTxt;
                    if (obCommunityInvitationsLogic.strSearchText.Length == 0 || obCommunityInvitationsLogic.strSearchText.Length >= 1)
                    {
                        DisplayCommunityInvitationOfServer(0, false);

                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Serach Community Invitation based on icon click
        /// </summary>
        private void SearchImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Unlike the timer, clicking the icon always refetches, even when the text has not
                // changed.
                obCommunityInvitationsLogic.strSearchText = SearchTxt.Text != SearchTxt.PlaceHolderText ? SearchTxt.Text : "";
                DisplayCommunityInvitationOfServer(0, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Update Community Invitation Based on Status Change
        /// </summary>
        private void StatusFilterImgCmBx_evtSelectedItem(object sender, EventArgs e)
        {
            try
            {
                // sender is the chosen combo entry; its strId becomes the status filter, and the
                // list refetches from page 1 only when that value actually changes.
                DialogueVisualPanel.DialogueVisualPanelData obData = (DialogueVisualPanel.DialogueVisualPanelData)sender;
                if (obCommunityInvitationsLogic.strStatusFilter != obData.strId)
                {
                    obCommunityInvitationsLogic.strStatusFilter = obData.strId;
                    DisplayCommunityInvitationOfServer(0, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Update Progress In this UserControls
        /// </summary>
        private void ObCommunityInvitationsGridView_evtProgress(object sender, EventArgs e)
        {
            try
            {
                // sender carries the visibility as a bool; any other type makes the cast throw,
                // and the catch logs it.
                ChangeProgressVisiblity((bool)sender);
                if (obCommunityInvitationsLogic.lstCommunityInvitations.Count == 0)
                {
                    // If the list is empty after a progress report, the host receives evtBack with
                    // a boxed 0 as sender.
                    evtBack?.Invoke(0, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Change the Visiblity of Progressbar in CommunityInvitationslistUC and QueuesUC
        /// </summary>
        private void ChangeProgressVisiblity(bool blVisiblity)
        {
            try
            {
                // The event is raised on the caller's thread, and several callers here are worker
                // threads.
                if (evtProgress != null)
                    evtProgress(blVisiblity, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// View Community Invitation In Detail
        /// </summary>
        private void ObCommunityInvitationsGridView_evtView(object sender, EventArgs e)
        {
            try
            {
                CommunityInvitationData obCommunityInvitation = (CommunityInvitationData)sender;
                
                // With isViewDetailsNeed true (the default), the handler only clears the logic's
                // selected invitation on a worker thread, wrapped in a progress show and hide, and
                // raises no event. Only when the flag is false does the host receive evtView with
                // the invitation.
                if (isViewDetailsNeed)
                {
                    ChangeProgressVisiblity(true);
                    Thread t = new Thread(delegate ()
                    {
                        try
                        {
                            obCommunityInvitationsLogic.obSelectedCommunityInvitationData = null;
                        }
                        catch (Exception ex) 
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            ChangeProgressVisiblity(false);
                        }
                    });
                    t.IsBackground = true;
                    t.Start();
                }
                else {
                    evtView?.Invoke(obCommunityInvitation, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        // Page Change
        private void ObCommunityInvitationsGridView_evtChangePage(object sender, EventArgs e)
        {
            try
            {
                // Passing 1 keeps the current intPageNumber instead of resetting it, so the page
                // the grid moved to is the one fetched.
                DisplayCommunityInvitationOfServer(1, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region Display Community Invitation's

        /// <summary>
        /// Community Invitation Width and Height
        /// </summary>
        private void GetCommunityInvitationHeightWidth()
        {
            try
            {
                // The list takes 65% of the main window width. The item width uses the most
                // columns (4, then 3, then 2, then 1) for which the column width minus 50 clears
                // that step's threshold. Example: a 1600 window gives a 1040 list; 1040/4−50 = 210
                // is below 251, 1040/3−50 ≈ 296.7 clears 201, so the width is ≈296.7.
                double dbListWidth = System.Windows.Application.Current.MainWindow.ActualWidth * 0.65;
                dbCommunityInvitationItemWidth = (dbListWidth / 4) - 50;
                if (dbCommunityInvitationItemWidth < 251)
                {
                    dbCommunityInvitationItemWidth = (dbListWidth / 3) - 50;
                    if (dbCommunityInvitationItemWidth < 201)
                    {
                        dbCommunityInvitationItemWidth = (dbListWidth / 2) - 50;
                        if (dbCommunityInvitationItemWidth < 176)
                        {
                            dbCommunityInvitationItemWidth = (dbListWidth) - 50;
                        }
                    }
                }
                // Height keeps a fixed 1.4 ratio to width, so the 296.7 example gives about 415.3.
                dbCommunityInvitationItemHeight = (dbCommunityInvitationItemWidth * 1.4);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Fetches invitations from the server for the current search, status and page. intRemove 0
        /// starts again at page 1; any other value keeps the page number. blTypeCal is only passed
        /// on as the sender of evtDisplayCommunityInvitationList. The method returns at once, and
        /// the work runs on a background thread.
        /// </summary>
        public void DisplayCommunityInvitationOfServer(int intRemove, bool blTypeCal)
        {
            try
            {
                if (intRemove == 0) obCommunityInvitationsLogic.intPageNumber = 1;
                ChangeProgressVisiblity(true);
                Thread t = new Thread(delegate ()
                {
                    // The lock is taken inside the worker, so overlapping requests wait and run
                    // one after another instead of being dropped.
                    Monitor.Enter(objLockCommunityInvitationList);
                    try
                    {
                        // The value from GetInternetValue is passed to the fetch as its minutes
                        // argument.
                        int intMinutes = obCommonFun.GetInternetValue();
                        obCommunityInvitationsLogic.GetCommunityInvitationsListFromServer(CytazaStaticData.strBaseAPIURL, CytazaStaticData.obSessionStatus.strSessionStatus, intMinutes, dbCommunityInvitationItemWidth, this.Dispatcher);
                        // The count refresh is queued on the UI thread because TitleTxt is a UI
                        // element.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                         (ThreadStart)delegate ()
                         {
                             obCommunityInvitationsLogic.UpdateCommunityInvitationCount(TitleTxt, obCommunityInvitationsLogic.lstCommunityInvitations.Count);
                         }
                             );
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        ChangeProgressVisiblity(false);
                        // Completion is reported even when the fetch threw, and it is raised from
                        // this worker thread.
                        if (evtDisplayCommunityInvitationList != null)
                        {
                            evtDisplayCommunityInvitationList(blTypeCal,null);
                        }
                        // The lock is released last, so it is held until the progress and
                        // completion events have run.
                        Monitor.Exit(objLockCommunityInvitationList);
                    }
                });
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region View, Delete and other common function
        /// <summary>
        /// View Community Invitation
        /// </summary>
        private void ViewCommunityInvitation(CommunityInvitationData obCommunityInvitation, bool blEdit = false)
        {
            try
            {
                if (evtView != null)
                {
                    // A non-null EventArgs marks an edit request and null marks a plain view, so
                    // receivers tell the two apart by checking whether the args are null.
                    evtView(obCommunityInvitation, blEdit ? new EventArgs() : null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Selection of Community Invitation
        /// </summary>
        private void ObCommunityInvitationDt_evtSelection(object sender, EventArgs e)
        {
            try
            {
                // Any selection shows the action menu for that count. An empty selection refreshes
                // the title count and brings back the filter bar.
                if (obCommunityInvitationsGridView.lstSelectedCommunityInvitation.Count > 0)
                {
                    int intCount = obCommunityInvitationsGridView.lstSelectedCommunityInvitation.Count;
                    DisplayVisualPanel(intCount, (CommunityInvitationData)sender);
                }
                else
                {
                    obCommunityInvitationsLogic.UpdateCommunityInvitationCount(TitleTxt, obCommunityInvitationsLogic.lstCommunityInvitations.Count);
                    DisplayVisualPanel(0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// For filter the community invitation
        /// </summary>
        public void UpdateParameters(bool isNewNeed = true, bool isInviteNeed = true, bool isFilterNeed = true, bool isCategoryFilterNeed = true, bool isSearchNeed = true, bool isChangeCollectionType = true, bool isDisplayDefaultList = true, bool isViewDetailsNeed = true)
        {
            try
            {
                // isInviteNeed and isDisplayDefaultList are read during load, which runs inside
                // the constructor, so changing them here afterwards does not add or remove the
                // invite button or the first fetch. isViewDetailsNeed is read on every view
                // request.
                this.isNewNeed = isNewNeed;
                this.isInviteNeed = isInviteNeed;
                this.isFilterNeed = isFilterNeed;
                this.isSearchNeed = isSearchNeed;
                this.isChangeCollectionType = isChangeCollectionType;
                this.isDisplayDefaultList = isDisplayDefaultList;
                this.isViewDetailsNeed = isViewDetailsNeed;
                this.isCategoryFilterNeed = isCategoryFilterNeed;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// When Community selected, Custom Filters also reset to origianl state
        /// </summary>
        public void ResetFilters(CommunityData obCommunityData)
        {
            try
            {
                // Puts the filters back to their defaults, an empty search and status "live", as
                // in a new control. The null checks allow this call before the UI exists.
                obCommunityInvitationsLogic.strSearchText = "";
                obCommunityInvitationsLogic.strStatusFilter = "live";
                if (StatusFilterImgCmBx != null)
                {
                    StatusFilterImgCmBx.SelectZeroToCombobox();
                }
                // Only the community on the logic object is replaced, so the grid, the invite form
                // and this control keep sharing one instance.
                obCommunityInvitationsLogic.obCommunityData = obCommunityData;
                if(obCommunityInvitationsGridView != null)
                obCommunityInvitationsGridView.UnselectAllCommunityInvitations();
            }
            catch (Exception)
            {
                // Unlike most handlers here, this method rethrows failures to its caller.
                throw;
            }
        }
        #endregion
        #region Design UI
        /// <summary>
        /// Design full screen UI
        /// </summary>
        private void DesignCommunityInvitationListUI()
        {
            try
            {
                 // Builds every filter-bar control in code. FilterStack, AddNewMemberGrid,
                 // BaseGrid and obActionMenu come from the XAML and must already exist.
                 InviteBtnGrid = new Grid();
                InviteBtnGrid.Width = 100;
                InviteBtnGrid.Height = 32;
                InviteBtnGrid.Margin = new Thickness(0, 10, 0, 0);

                StautusFilterUC obStautusFilterUC = new StautusFilterUC();
                obStautusFilterUC.SetStatus("Invite", "adds.png");

                // New Community Invitation Button
                InviteBtnBd = new Border();
                InviteMemberBtn = new Button();
                InviteMemberBtn.Content = obStautusFilterUC;
                InviteMemberBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                InviteMemberBtn.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                InviteMemberBtn.Click += InviteMemberBtn_Click;
                InviteMemberBtn.Margin = new Thickness(0, 0, 0, 0);
                InviteMemberBtn.Cursor = System.Windows.Input.Cursors.Hand;

                InviteBtnUpperGrid = new Grid();
                InviteBtnUpperGrid.Background = StyleLibrary.Instance().scbTransprent;
                InviteBtnUpperGrid.Cursor = System.Windows.Input.Cursors.Hand;
                // The transparent overlay also opens the invite form on mouse-down, so a click
                // anywhere over the button area behaves the same.
                InviteBtnUpperGrid.MouseLeftButtonDown += InviteMemberBtn_Click;
                InviteBtnUpperGrid.MouseEnter += InviteBtnUpperGrid_MouseEnter;
                InviteBtnUpperGrid.MouseLeave += InviteBtnUpperGrid_MouseLeave;

                // Add New Community Invitation
                obInvite_Member = new Invite_Member(obCommunityInvitationsLogic);
                // Closing the invite form hides it and refetches the list from page 1.
                obInvite_Member.evtBack += ObJoin_Member_evtBack;
                obInvite_Member.Margin = new Thickness(5);
                obInvite_Member.Visibility = Visibility.Hidden;
                obInvite_Member.evtUpdateStatus += ObInvite_Member_evtUpdateStatus;
                obInvite_Member.evtSendNotification += ObInvite_Member_evtSendNotification;

                // Community Invitation List Grid
                obCommunityInvitationsGridView = new CommunityInvitationsGridView(obCommunityInvitationsLogic);
                obCommunityInvitationsGridView.evtChangePage += ObCommunityInvitationsGridView_evtChangePage;
                obCommunityInvitationsGridView.evtSelection += ObCommunityInvitationDt_evtSelection;
                obCommunityInvitationsGridView.evtView += ObCommunityInvitationsGridView_evtView;
                obCommunityInvitationsGridView.evtProgress += ObCommunityInvitationsGridView_evtProgress;
                obCommunityInvitationsGridView.evtUpdateCount += ObCommunityInvitationsGridView_evtUpdateCount;
                // Placed in column 1, row 3 of BaseGrid.
                Grid.SetColumn(obCommunityInvitationsGridView, 1);
                Grid.SetRow(obCommunityInvitationsGridView, 3);
                //Status
                StatusCBoxBd = new Border();
                StatusCBoxBd.Padding = new Thickness(1);
                StatusCBoxBd.Width = 150;
                StatusCBoxBd.Height = 32;
                StatusCBoxBd.Margin = new Thickness(0, 10, 0, 0);
                StatusFilterImgCmBx = new ImageCombobox();
                StatusFilterImgCmBx.evtSelectedItem += StatusFilterImgCmBx_evtSelectedItem;
                // The combo box is filled from the logic's own status list, so its ids match the
                // strStatusFilter values used in fetches.
                StatusFilterImgCmBx.SetDataToCombobox(obCommunityInvitationsLogic.CreateStatusFilterList());
                //Search
                SearchBd = new Border();
                SearchBd.Padding = new Thickness(1);
                SearchBd.Width = 250;
                SearchBd.Height = 32;
                SearchBd.Margin = new Thickness(0, 10, 0, 0);
                SearchStack = new StackPanel();
                SearchStack.Orientation = Orientation.Horizontal;
                SearchStack.Margin = new Thickness(0, 0, 0, 0);
                SearchTxt = new PlaceHolderTextBox();
                SearchTxt.isBoldText = false;
                SearchTxt.isBlackText = true;
                SearchTxt.Padding = new Thickness(3, 0, 3, 0);
                SearchTxt.VerticalContentAlignment = VerticalAlignment.Center;
                SearchTxt.PlaceHolderText = "Search";
                SearchTxt.Width = 250;
                SearchTxt.BorderThickness = new Thickness(0);
                SearchTxt.Background = System.Windows.Media.Brushes.Transparent;
                SearchTxt.TextChanged += SearchTxt_TextChanged;
                SearchImg = new Image();
                obCommonFun.ChangeImage("search.png", SearchImg);
                SearchImg.Width = 24;
                SearchImg.Height = 24;
                RenderOptions.SetBitmapScalingMode(SearchImg, BitmapScalingMode.HighQuality);
                SearchImg.Cursor = System.Windows.Input.Cursors.Hand;
                SearchImg.MouseLeftButtonDown += SearchImg_MouseLeftButtonDown;
                SearchImg.Margin = new Thickness(10, 0, 10, 0);
                SearchImg.MouseEnter += Img_MouseEnter;
                SearchImg.MouseLeave += Img_MouseLeave;
                SearchTextChangeTimer = new DispatcherTimer();
                // Quiet period of 500 ms before a typed search is sent.
                SearchTextChangeTimer.Interval = TimeSpan.FromMilliseconds(500);
                SearchTextChangeTimer.Tick += SearchTextChangeTimer_Tick;

                // Add Invite Member
                // Hook
                SearchStack.Children.Add(SearchTxt);
                SearchStack.Children.Add(SearchImg);

                InviteBtnBd.Child = InviteMemberBtn;
                InviteBtnGrid.Children.Add(InviteBtnBd);
                // The overlay is added after the border, so it sits on top and receives the mouse
                // input.
                InviteBtnGrid.Children.Add(InviteBtnUpperGrid);

                // The invite button is added only when isInviteNeed is set at this point. The
                // filter bar order is invite, status, search.
                if (isInviteNeed)
                    FilterStack.Children.Add(InviteBtnGrid);

                StatusCBoxBd.Child = StatusFilterImgCmBx;

                SearchBd.Child = SearchStack;

                FilterStack.Children.Add(StatusCBoxBd);
                FilterStack.Children.Add(SearchBd);
                AddNewMemberGrid.Children.Add(obInvite_Member);
                BaseGrid.Children.Add(obCommunityInvitationsGridView);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region Constructor
        public CommunityInvitationsListUC(Dialogue.CustomControl.Communities.CommunityData obCommunityData, TextBlock TitleTxt)
        {
            InitializeComponent();
            
            this.TitleTxt = TitleTxt;
            obCommonFun = DialogueCommonFunction.GetInstance();
            // The logic object is created before the UI is built because the invite form, the grid
            // and the status list all need it.
            obCommunityInvitationsLogic = new CommunityInvitationsLogic(obCommunityData);
            obCommunityInvitationsLogic.evtShowProgress += ObCommunityInvitationsLogic_evtShowProgress;
            obCommunityInvitationsLogic.evtBack += ObCommunityInvitationsLogic_evtBack;
            obCommunityInvitationsLogic.evtSendNotification += ObCommunityInvitationsLogic_evtSendNotification;
            
            // Runs the load routine straight from the constructor, so the UI is built and the
            // first fetch starts before the host can attach handlers or call UpdateParameters.
            // Progress and completion events from this first load reach only handlers attached by
            // the time they are raised.
            CommunityInvitationsListUC_Loaded(null, null);
        }

        private void ObCommunityInvitationsLogic_evtSendNotification(object sender, Dictionary<string, string> e)
        {
            try
            {
                evtSendNotification?.Invoke(sender, e);
            }
            catch (Exception)
            {
                // Rethrows so a failure while passing on the notification reaches the logic object
                // that raised it.
                throw;
            }
        }

        private void ObCommunityInvitationsLogic_evtBack(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Load Community InvitationList
        /// </summary>
        private void CommunityInvitationsListUC_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Order matters here. The controls must exist before the list is bound and styled,
                // and the item width must be computed before the fetch that uses it.
                DesignCommunityInvitationListUI();
                // The grid's list box binds directly to the logic's list, so fetches that refill
                // that list also update the display.
                obCommunityInvitationsGridView.CommunityInvitationslstbx.ItemsSource = obCommunityInvitationsLogic.lstCommunityInvitations;
                UpdateAllText();
                UpdateStyleCommunityInvitationList();
                GetCommunityInvitationHeightWidth();
                if(isDisplayDefaultList)
                    DisplayCommunityInvitationOfServer(0, true);
                else { 
                    ChangeProgressVisiblity(false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void ObCommunityInvitationsLogic_evtStateDownloaded(object sender, EventArgs e)
        {
            try
            {
                // Passes on the download notice only when the current page is something other than
                // "CommunityInvitations".
                if (DialogueCommonStaticData.strCurrentPage == "CommunityInvitations")
                {

                }
                else
                {
                    evtStateDownloaded?.Invoke(sender, e);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Change the Visiblity of Progressbar in CommunityInvitationslistUC and QueuesUC
        /// </summary>
        private void ObCommunityInvitationsLogic_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                // Invoke blocks the raising thread until the progress change has run on the UI
                // thread; sender carries the visibility as a bool.
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                 (ThreadStart)delegate ()
                 {
                     ChangeProgressVisiblity((bool)sender);
                 }
                    );
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
        #region Update English or Arabic or Tamil
        private void UpdateAllText()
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
        #region UpdateStyleCommunityInvitationList
        private void UpdateStyleCommunityInvitationList()
        {
            try
            {
                // Styles come from the shared StyleLibrary. The borders and button must already
                // have been created by DesignCommunityInvitationListUI; if not, the null access is
                // caught and logged.
                StyleLibrary obStyleLibrary = StyleLibrary.Instance();
                //Status
                StatusCBoxBd.BorderBrush = obStyleLibrary.scbBdrColorGray;
                StatusCBoxBd.BorderThickness = obStyleLibrary.BdThickness0_5;
                StatusCBoxBd.Background = obStyleLibrary.ButtonLGB;
                //Search
                SearchBd.BorderBrush = obStyleLibrary.scbBdrColorGray;
                SearchBd.BorderThickness = obStyleLibrary.BdThickness0_5;
                SearchBd.Background = obStyleLibrary.ButtonLGB;
                //Add
                InviteMemberBtn.Background = obStyleLibrary.ButtonLGB;
                InviteMemberBtn.BorderBrush = obStyleLibrary.scbBdrColorGray;
                // The button's own border is set to zero thickness so only the surrounding
                // InviteBtnBd border is drawn.
                InviteMemberBtn.BorderThickness = new Thickness(0);
                InviteMemberBtn.FontFamily = obStyleLibrary.ffApp;
                InviteMemberBtn.FontWeight = obStyleLibrary.fwNormal;
                InviteMemberBtn.FontSize = obStyleLibrary.dbContentFontSize;
                InviteMemberBtn.Foreground = obStyleLibrary.scbTextColor;
                InviteBtnBd.BorderBrush = obStyleLibrary.scbBdrColorGray;
                InviteBtnBd.BorderThickness = obStyleLibrary.BdThickness0_5;
                InviteBtnBd.Background = obStyleLibrary.ButtonLGB;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

    }
}
