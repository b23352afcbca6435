/*
 * Builds and drives a WPF list of community membership requests. The constructor creates a
 * RequestsLogic for the given community, builds the status filter, the search box and a
 * RequestsGridView in code, binds the grid to the logic's lstRequests and fetches page 1. Filter,
 * search and paging events all end in DisplayRequestOfServer, which runs the server fetch on a
 * background thread under a static lock and then writes the count into the title on the UI thread.
 * Progress, view, status and notification events from the grid view and the logic are raised again
 * outward through this control's own events.
 */
using DialogueVisualPanel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using TelleTra;
using DialogueUILib;

namespace Dialogue.CustomControl.Requests1
{
    public partial class RequestsListUC : UserControl
    {
        /// <summary>
        /// Holds the list state (search text, status filter, page number, lstRequests) that every
        /// fetch reads. It is created once in the constructor and moved to another community only
        /// through ResetFilters.
        /// </summary>
        public RequestsLogic obRequestsLogic = null;
        /// <summary>
        /// Search debounce timer, created in DesignRequestListUI, so it stays null until that
        /// method has run.
        /// </summary>
        DispatcherTimer SearchTextChangeTimer = null;

        /// <summary>
        /// Feature flags, all true by default. In this control isDisplayDefaultList decides whether
        /// the first build fetches page 1, and isViewDetailsNeed decides how a view request from
        /// the grid is handled.
        /// </summary>
        bool isNewNeed = true, isInviteNeed = true, isFilterNeed = true, isCategoryFilterNeed = true, isSearchNeed = true, isChangeCollectionType = true, isDisplayDefaultList = true, isViewDetailsNeed = true;
        Border StatusCBoxBd, SearchBd;
        public DialogueUILib.Assets.ImageCombobox StatusFilterImgCmBx = null;
        double[] dbArrAddRequestImageGridCol = { 0, 10 };
        double[] dbArrAddRequestImageGridColUnit = { 1, 3 };
        double[] dbArrAddNewRequestGrid = { 10 };
        double[] dbArrAddNewRequestGridUnit = { 3 };

        public StackPanel SearchStack = null;
        public Image SearchImg = null;
        public VisualPanel.PlaceHolderTextBox SearchTxt = null;
        public event EventHandler evtView;
        /// <summary>
        /// Raised after each fetch ends, successful or not, with the blTypeCal flag of
        /// DisplayRequestOfServer boxed as sender and null args.
        /// </summary>
        public event EventHandler evtDisplayRequestList = null;
        /// <summary>
        /// Raised with a boxed bool as sender: true shows the progress indicator and false hides
        /// it. It can be raised from a worker thread.
        /// </summary>
        public event EventHandler evtProgress = null;
        public event EventHandler evtStateDownloaded = null;
        /// <summary>
        /// Raised with a boxed 0 as sender when a progress update from the grid view finds the
        /// request list empty.
        /// </summary>
        public event EventHandler evtBack = null;
        public event EventHandler evtUpdateStatus = null;
        public event EventHandler<Dictionary<string, string>> evtSendNotification = null;

        /// <summary>
        /// Only stores the flags. isDisplayDefaultList is read only by RequestsListUC_Loaded, and
        /// the constructor has already run that before any caller can reach this method.
        /// </summary>
        public void UpdateParameters(bool isNewNeed = true, bool isInviteNeed = true, bool isFilterNeed = true, bool isCategoryFilterNeed = true, bool isSearchNeed = true, bool isChangeCollectionType = true, bool isDisplayDefaultList = true, bool isViewDetailsNeed = true)
        {
            try
            {
                this.isNewNeed = isNewNeed;
                this.isInviteNeed = isInviteNeed;
                this.isFilterNeed = isFilterNeed;
                this.isSearchNeed = isSearchNeed;
                this.isChangeCollectionType = isChangeCollectionType;
                this.isDisplayDefaultList = isDisplayDefaultList;
                this.isViewDetailsNeed = isViewDetailsNeed;
                this.isCategoryFilterNeed = isCategoryFilterNeed;
            }
            catch(Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Title block supplied by the host; after each fetch its text is rewritten with the
        /// request count.
        /// </summary>
        public TextBlock TitleTxt = null;
        public RequestsGridView obRequestsGridView = null;
        Dialogue.Library.DialogueCommonFunction obCommonFun;
        GalveLio.Logic.ClsQueueLogic objClsQueueLogic;
        /// <summary>
        /// The logic's events are wired before the UI is built. RequestsListUC_Loaded is then
        /// called directly, so the whole UI exists and the first fetch has started when
        /// construction ends, using the field defaults.
        /// </summary>
        public RequestsListUC(Dialogue.CustomControl.Communities.CommunityData obCommunityData, TextBlock TitleTxt)
        {
            InitializeComponent();

            this.TitleTxt = TitleTxt;
            obCommonFun = Dialogue.Library.DialogueCommonFunction.GetInstance();
            this.obRequestsLogic = new RequestsLogic(obCommunityData);
            this.obRequestsLogic.evtShowProgress += ObRequestsLogic_evtShowProgress;
            this.obRequestsLogic.evtBack += ObRequestsLogic_evtBack;

            this.obRequestsLogic.evtSendNotification += ObRequestsLogic_evtSendNotification;
            RequestsListUC_Loaded(null, null);
            
        }

        /// <summary>
        /// Forwards the notification dictionary that RequestsLogic builds after an approve, keeping
        /// the logic as sender.
        /// </summary>
        private void ObRequestsLogic_evtSendNotification(object sender, Dictionary<string, string> e)
        {
            try
            {
                evtSendNotification?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Points the control at another community and restores the values RequestsLogic starts
        /// with: empty search and "live" status. No fetch starts here; a reload needs a separate
        /// DisplayRequestOfServer call.
        /// </summary>
        public void ResetFilters(Dialogue.CustomControl.Communities.CommunityData obCommunityData)
        {
            try
            {
                obRequestsLogic.strSearchText = "";
                // strStatusFilter is set before the combobox reset. If the reset raises
                // evtSelectedItem, the handler finds the filter unchanged and starts no fetch.
                obRequestsLogic.strStatusFilter = "live";
                if (StatusFilterImgCmBx != null)
                {
                    // Index zero is the "live" entry from CreateStatusFilterList, so the visible
                    // selection matches strStatusFilter.
                    StatusFilterImgCmBx.SelectZeroToCombobox();
                }
                obRequestsLogic.obCommunityData = obCommunityData;
                if (obRequestsGridView != null) obRequestsGridView.UnselectAllRequests();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void ObRequestsLogic_evtBack(object sender, EventArgs e)
        {
        }

        private void ObRequestsLogic_evtStateDownloaded(object sender, EventArgs e)
        {
            try
            {
                if (Dialogue.Library.DialogueCommonStaticData.strCurrentPage != "Requests")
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
        /// Build order matters. DesignRequestListUI creates obRequestsGridView and the two borders
        /// that the next steps dereference, and GetRequestHeightWidth sets dbRequestItemWidth
        /// before the fetch stamps it onto every item.
        /// </summary>
        private void RequestsListUC_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DesignRequestListUI();
                // RequestsLogic clears and refills this same ObservableCollection rather than
                // replacing it, so the binding follows every fetch.
                obRequestsGridView.Requestslstbx.ItemsSource = obRequestsLogic.lstRequests;
                UpdateAllText();
                UpdateStyleRequestList();
                GetRequestHeightWidth();
                // Without a default fetch, the progress indicator is told to hide here, since no
                // fetch will turn it off.
                if (isDisplayDefaultList) DisplayRequestOfServer(0,true); else
                {
                    ChangeProgressVisiblity(false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Creates the grid view and the filter bar in code. The grid view goes into BaseGrid at
        /// column 1, row 3, and the status border and the search border are added to FilterStack in
        /// that order.
        /// </summary>
        private void DesignRequestListUI()
        {
            try
            {
                obRequestsGridView = new RequestsGridView(obRequestsLogic);
                obRequestsGridView.evtChangePage += ObRequestsGridView_evtChangePage;
                obRequestsGridView.evtSelection += ObRequestDt_evtSelection;
                obRequestsGridView.evtView += ObRequestsGridView_evtView;
                obRequestsGridView.evtProgress += ObRequestsGridView_evtProgress;
                obRequestsGridView.evtUpdateCount += ObRequestsGridView_evtUpdateCount;
                obRequestsGridView.evtUpdateStatus += ObRequestsGridView_evtUpdateStatus;

                Grid.SetColumn(obRequestsGridView, 1);
                Grid.SetRow(obRequestsGridView, 3);

                StatusCBoxBd = new Border();
                StatusCBoxBd.Padding = new Thickness(1);
                StatusCBoxBd.Width = 150;
                StatusCBoxBd.Height = 32;
                StatusCBoxBd.Margin = new Thickness(0, 10, 0, 0);

                StatusFilterImgCmBx = new DialogueUILib.Assets.ImageCombobox();
                StatusFilterImgCmBx.evtSelectedItem += StatusFilterImgCmBx_evtSelectedItem; ;
                // Fills the combobox from CreateStatusFilterList; each item's strId becomes the
                // status value sent to the server.
                StatusFilterImgCmBx.SetDataToCombobox(obRequestsLogic.CreateStatusFilterList());

                SearchBd = new Border();
                SearchBd.Padding = new Thickness(1);
                SearchBd.Width = 250;
                SearchBd.Height = 32;
                SearchBd.Margin = new Thickness(0, 10, 0, 0);

                SearchStack = new StackPanel();
                SearchStack.Orientation = Orientation.Horizontal;
                SearchStack.Margin = new Thickness(0, 0, 0, 0);

                SearchTxt = new VisualPanel.PlaceHolderTextBox();
                SearchTxt.isBoldText = false;SearchTxt.isBlackText = true;
                SearchTxt.Padding = new Thickness(3, 0, 3, 0);
                SearchTxt.VerticalContentAlignment = VerticalAlignment.Center;
                SearchTxt.PlaceHolderText = "Search";
                SearchTxt.Width = 250;
                SearchTxt.BorderThickness = new Thickness(0);
                SearchTxt.Background = Brushes.Transparent;
                SearchTxt.TextChanged += SearchTxt_TextChanged;
                SearchImg = new Image();
                obCommonFun.ChangeImage("search.png", SearchImg);
                SearchImg.Width = 24; SearchImg.Height = 24;
                RenderOptions.SetBitmapScalingMode(SearchImg, BitmapScalingMode.HighQuality);
                SearchImg.Cursor = Cursors.Hand;
                SearchImg.MouseLeftButtonDown += SearchImg_MouseLeftButtonDown;
                SearchImg.Margin = new Thickness(10, 0, 10, 0);
                SearchImg.MouseEnter += Img_MouseEnter;
                SearchImg.MouseLeave += Img_MouseLeave;

                // Each keystroke restarts this 500 ms timer, so a search fetch starts only after
                // typing pauses for half a second.
                SearchTextChangeTimer = new DispatcherTimer();
                SearchTextChangeTimer.Interval = TimeSpan.FromMilliseconds(500);
                SearchTextChangeTimer.Tick += SearchTextChangeTimer_Tick;

                // The search icon sits to the right of the text box in the horizontal stack.
                SearchStack.Children.Add(SearchTxt);
                SearchStack.Children.Add(SearchImg);

                StatusCBoxBd.Child = StatusFilterImgCmBx;
                SearchBd.Child = SearchStack;

                FilterStack.Children.Add(StatusCBoxBd);
                FilterStack.Children.Add(SearchBd);
                BaseGrid.Children.Add(obRequestsGridView);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObRequestsGridView_evtUpdateStatus(object sender, EventArgs e)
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

        private void ObRequestsGridView_evtUpdateCount(object sender, EventArgs e)
        {
            try
            {
                // Queued with BeginInvoke so the title TextBlock is written on the UI thread,
                // whichever thread raised the event. The count is read when the queued call runs,
                // not when the event fired.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    try
                    {
                        obRequestsLogic.UpdateRequestCount(TitleTxt, obRequestsLogic.lstRequests.Count);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Img_MouseLeave(object sender,MouseEventArgs e)
        {
            try
            {
                Image obSelectImg = sender as Image;
                obSelectImg.Opacity = 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Hover feedback for any Image wired to it, here the search icon: half opacity on enter,
        /// back to 1 on leave.
        /// </summary>
        private void Img_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Image obSelectImg = sender as Image;
                obSelectImg.Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void SearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Stop followed by Start resets the interval. With keystrokes 200 ms apart, the
                // tick fires once, 500 ms after the last key.
                SearchTextChangeTimer.Stop();
                SearchTextChangeTimer.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void SearchTextChangeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopped first so that one pause in typing gives one tick instead of a tick every
                // 500 ms.
                SearchTextChangeTimer.Stop();
                // The box can report its placeholder as Text, so a match with PlaceHolderText
                // counts as an empty search.
                string strSearchText = SearchTxt.Text != SearchTxt.PlaceHolderText ? SearchTxt.Text : "";
                // Skips the fetch when the effective text is unchanged, for example when a letter
                // is typed and deleted within the debounce window.
                if (strSearchText != obRequestsLogic.strSearchText)
                {
                    obRequestsLogic.strSearchText =strSearchText;

                    // The test holds for every length, so any changed text, including a box
                    // cleared to empty, reloads from page 1 with blTypeCal false.
                    if (obRequestsLogic.strSearchText.Length==0 ||!(obRequestsLogic.strSearchText.Length<1)) DisplayRequestOfServer(0, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {           
                
            }
        }

        private void SearchImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A click searches at once, without the debounce or the unchanged-text check, so
                // it fetches page 1 again even for the same text.
                obRequestsLogic.strSearchText = SearchTxt.Text != SearchTxt.PlaceHolderText ? SearchTxt.Text : "";
                DisplayRequestOfServer(0, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void StatusFilterImgCmBx_evtSelectedItem(object sender, EventArgs e)
        {
            try
            {
                // The combobox passes the chosen DialogueVisualPanelData as sender; its strId (for
                // example "draft") becomes the status filter.
                DialogueVisualPanelData obData = (DialogueVisualPanelData)sender;
                // Reloading only on a real change avoids a fetch when the current filter is picked
                // again.
                if (obRequestsLogic.strStatusFilter != obData.strId)
                {
                    obRequestsLogic.strStatusFilter = obData.strId;
                    DisplayRequestOfServer(0, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObRequestsGridView_evtProgress(object sender, EventArgs e)
        {
            try
            {
                // The grid view sends a boxed bool as sender, which is passed on as show or hide.
                ChangeProgressVisiblity((bool)sender);
                // An empty list after a progress change is reported outward through evtBack.
                if (obRequestsLogic.lstRequests.Count == 0)
                {
                    evtBack?.Invoke(0, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// This is the single path for progress changes. It runs on the caller's thread, which
        /// inside DisplayRequestOfServer and the view thread is a worker thread, so evtProgress
        /// handlers that touch UI elements have to marshal the call themselves.
        /// </summary>
        private void ChangeProgressVisiblity(bool blVisiblity)
        {
            try
            {
                if (evtProgress != null) evtProgress(blVisiblity, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObRequestsGridView_evtView(object sender, EventArgs e)
        {
            try
            {
                // The sender is the RequestData the grid view asked to show.
                RequestData obRequest = (RequestData)sender;
                // When isViewDetailsNeed is set, the worker only clears obSelectedRequestData and
                // hides progress. evtView is raised only when the flag is false.
                if (isViewDetailsNeed)
                {
                    ChangeProgressVisiblity(true);
                    System.Threading.Thread obThread = new System.Threading.Thread(new System.Threading.ThreadStart(delegate
                    {
                        try
                        {
                            obRequestsLogic.obSelectedRequestData = null;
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
                    obThread.IsBackground = true;
                    obThread.Start();
                }
                else
                {
                    evtView?.Invoke(obRequest, null);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObRequestsGridView_evtChangePage(object sender, EventArgs e)
        {
            try
            {
                DisplayRequestOfServer(1, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObRequestsLogic_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                // Invoke is synchronous: the raising thread waits until the UI thread has handled
                // the bool carried as sender.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(()=> 
                {
                    ChangeProgressVisiblity((bool)sender);
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Size of one request tile, set by GetRequestHeightWidth; only the width is passed on to
        /// the logic.
        /// </summary>
        double dbRequestItemWidth = 0, dbRequestItemHeight = 0;

        /// <summary>
        /// Picks the most columns (4, then 3, 2, 1) whose tile stays wide enough, working from 65%
        /// of the main window width minus 50 px per tile. Example: a 1600 px window gives 1040, and
        /// 1040/4−50 = 210 &lt; 251. The next try, 1040/3−50 ≈ 296.7, is at least 201, so it is
        /// kept, with height ≈ 415.3. An 800 px window gives 520, then 80, then ≈123.3, then 210 ≥
        /// 176, with height 294.
        /// </summary>
        void GetRequestHeightWidth()
        {
            try
            {
                double dbWidth = System.Windows.Application.Current.MainWindow.ActualWidth * 0.65;
                dbRequestItemWidth = dbWidth / 4 - 50;
                if (dbRequestItemWidth < 251)
                {
                    dbRequestItemWidth = dbWidth / 3 - 50;
                    if (dbRequestItemWidth < 201)
                    {
                        dbRequestItemWidth = dbWidth / 2 - 50;
                        if (dbRequestItemWidth < 176)
                        {
                            dbRequestItemWidth = dbWidth  - 50;
                        }
                    }
                }
                // Height keeps a fixed 1.4 ratio to the width.
                dbRequestItemHeight = dbRequestItemWidth * 1.4;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The lock is static, so fetches from every RequestsListUC instance run one at a time.
        /// </summary>
        private static object objLockRequestList = new object();

        /// <summary>
        /// intRemove 0 starts a new list at page 1, which the logic clears first. Any other value
        /// keeps intPageNumber as it is, so that page is appended. blTypeCal is not used by the
        /// fetch; it only comes back as the sender of evtDisplayRequestList.
        /// </summary>
        public void DisplayRequestOfServer(int intRemove, bool blTypeCal)
        {
            try
            {
                if (intRemove == 0) obRequestsLogic.intPageNumber = 1;
                // Progress is shown on the calling thread before the worker starts, and the
                // worker's finally hides it whether or not the fetch succeeded.
                ChangeProgressVisiblity(true);
                System.Threading.Thread obThread = new System.Threading.Thread(new System.Threading.ThreadStart(delegate
                {
                    // Waiting here queues overlapping requests, such as quick filter changes, so
                    // two fetches never clear and fill lstRequests at the same time.
                    System.Threading.Monitor.Enter(objLockRequestList);
                    try
                    {
                        // A value of zero makes the logic skip the server call.
                        int intInternet = obCommonFun.GetInternetValue();
                        obRequestsLogic.GetRequestsListFromServer(CytazaStaticData.strBaseAPIURL, CytazaStaticData.obSessionStatus.strSessionStatus, intInternet, dbRequestItemWidth, this.Dispatcher);

                        // The title count is taken on the UI thread, after the logic's synchronous
                        // dispatcher calls have added the items.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
               
                        { 
                            obRequestsLogic.UpdateRequestCount(TitleTxt, obRequestsLogic.lstRequests.Count);
                        }));                      
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        
                        // The lock is released last, after the completion event, so the next
                        // queued fetch cannot start until listeners have been told that this one
                        // ended.
                        ChangeProgressVisiblity(false);
                        if (evtDisplayRequestList != null)
                        {
                            evtDisplayRequestList(blTypeCal, null);
                        }
                        System.Threading.Monitor.Exit(objLockRequestList);
                    }
                }));
                // Background thread, so a pending fetch does not keep the process alive on exit.
                obThread.IsBackground = true;
                obThread.Start();              

                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        
        #region View
        void ViewRequest(RequestData obRequest, bool blEdit = false)
        {
            try
            {
                if (evtView != null)
                {
                    evtView(obRequest, (blEdit) ? new EventArgs() : null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        void ObRequestDt_evtSelection(object sender, EventArgs e)
        {

        }

        #region resources
        void UpdateAllText()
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

        #region ui design
        /// <summary>
        /// Needs the borders created by DesignRequestListUI. It gives both filter boxes the shared
        /// gray 0.5 border and the button gradient background.
        /// </summary>
        private void UpdateStyleRequestList()
        {
            try
            {
                StyleLibrary obStyleLibrary = StyleLibrary.Instance();

                StatusCBoxBd.BorderBrush = obStyleLibrary.scbBdrColorGray;
                StatusCBoxBd.BorderThickness = obStyleLibrary.BdThickness0_5;
                StatusCBoxBd.Background = obStyleLibrary.ButtonLGB;

                SearchBd.BorderBrush = obStyleLibrary.scbBdrColorGray;
                SearchBd.BorderThickness = obStyleLibrary.BdThickness0_5;
                SearchBd.Background = obStyleLibrary.ButtonLGB;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
    }
}
