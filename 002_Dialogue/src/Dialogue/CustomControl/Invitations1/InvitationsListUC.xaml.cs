/*
 * Hosts the invitation list. On load it builds an InvitationsGridView bound to the
 * InvitationsLogic collection, sizes the items from the main window width, and styles the heading
 * and empty-list text blocks. DisplayInvitationOfServer refreshes that collection on a background
 * thread and switches which text block is shown. Grid view and logic events are re-raised through
 * this control's own events, so a host listens here instead of on the inner objects. The grid
 * view, the server refresh and the Loaded handler all share one logic instance and its list. The
 * item width is 0 until Loaded runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using DialogueUILib;
using System.Collections.ObjectModel;
using System.Threading;
using Dialogue.Library;
using DialogueLibrary.Logic;
using TelleTra;
using System.Web;
using System.Windows.Controls.Primitives;
using System.Web.Script.Serialization;
using GalveLio.Logic;
using Dialogue.CustomControl.Invitations1.Library.converter;


namespace Dialogue.CustomControl.Invitations1
{
    /// <summary>
    /// Interaction logic for InvitationsListUC.xaml
    /// </summary>
    public partial class InvitationsListUC : UserControl
    {

        #region public variables
        /// <summary>
        /// Created in the constructor and handed to the grid view, so the grid view and this
        /// control work on the same collection and the same selected invitation.
        /// </summary>
        public InvitationsLogic obInvitationsLogic = null;
        public event EventHandler evtView;
        public event EventHandler evtDisplayInvitationList;
        /// <summary>
        /// Feature flags that all default to true and are replaced together by UpdateParameters.
        /// isViewDetailsNeed is checked on each view event, and isDisplayDefaultList is cleared
        /// when the constructor receives a list.
        /// </summary>
        public bool isNewNeed = true;
        public bool isInviteNeed = true;
        public bool isFilterNeed = true;
        public bool isCategoryFilterNeed = true;
        public bool isSearchNeed = true;
        public bool isChangeCollectionType = true;
        public bool isDisplayDefaultList = true;
        public bool isViewDetailsNeed = true;

        public TextBlock TextTxt;
        public TextBlock Errortxt;
        public InvitationsGridView obInvitationsGridView;

        double[] dbArrAddInvitationImageGridCol = new double[2] { 24, 10 };
        double[] dbArrAddInvitationImageGridColUnit = new double[2] { 1, 3 };
        double[] dbArrAddNewInvitationGrid = new double[1] { 10 };
        double[] dbArrAddNewInvitationGridUnit = new double[1] { 3 };
        #endregion

        #region public events

        /// <summary>
        /// Progress events carry the visibility as a boxed bool in sender, with null args.
        /// </summary>
        public event EventHandler evtProgress;
        public event EventHandler evtStateDownloaded;
        public event EventHandler evtBack;
        public event EventHandler evtDelete;
        public event EventHandler evtUpdateStatus;
        public event EventHandler<Dictionary<string, string>> evtSendNotification;
        #endregion

        #region private variables

        private DialogueCommonFunction obCommonFun;
        private ClsQueueLogic objClsQueueLogic;

        /// <summary>
        /// Static, so it serializes server refreshes across every instance of this control, not
        /// only this one.
        /// </summary>
        private static object objLockInvitationList = new object();

        /// <summary>
        /// Set by GetInvitationHeightWidth during Loaded and 0 before that.
        /// DisplayInvitationOfServer stamps this width on each fetched item.
        /// </summary>
        private double dbInvitationItemWidth;
        private double dbInvitationItemHeight;
        #endregion

        #region constructor
        /// <summary>
        /// A non-null list becomes the logic's collection by reference, so later refreshes clear
        /// and refill the caller's own collection in place. A null argument keeps the empty
        /// collection that InvitationsLogic creates.
        /// </summary>
        public InvitationsListUC(ObservableCollection<DialogueInvitationData> lstInvitations)
        {
            InitializeComponent();
            obCommonFun = DialogueCommonFunction.GetInstance();

            obInvitationsLogic = new InvitationsLogic();
            if (lstInvitations != null)
            {
                obInvitationsLogic.lstInvitations = lstInvitations;
                isDisplayDefaultList = false;
            }
            obInvitationsLogic.evtShowProgress += ObInvitationsLogic_evtShowProgress;
            obInvitationsLogic.evtBack += ObInvitationsLogic_evtBack;
            obInvitationsLogic.evtDelete += ObInvitationsLogic_evtDelete;
            obInvitationsLogic.evtSendNotification += ObInvitationsLogic_evtSendNotification;

            // The rest of the setup waits for Loaded, when the XAML grid and the main window size
            // are available.
            this.Loaded += InvitationsListUC_Loaded;
        }

        #endregion

        #region public Methods
        /// <summary>
        /// Replaces all eight flags at once. Any argument left out resets its flag to true instead
        /// of keeping the current value.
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
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }
        #endregion

        #region filter methods
        /// <summary>
        /// Only clears the grid view's selection. It does nothing before Loaded has created the
        /// grid view.
        /// </summary>
        public void ResetFilters()
        {
            try
            {
                if (obInvitationsGridView != null)
                    obInvitationsGridView.UnselectAllInvitations();
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region design Invitations Listview
        //Listview section
        private void DesignInvitationListUI()
        {
            try
            {
               
                // The grid view gets the same logic object, so its list is the one this control
                // refreshes. It is placed at column 1, row 3 of BaseGrid from the XAML.
                obInvitationsGridView = new InvitationsGridView(obInvitationsLogic);
                obInvitationsGridView.evtUpdateStatus += ObInvitationsGridView_evtUpdateStatus;
                obInvitationsGridView.evtSelection += ObInvitationDt_evtSelection;
                obInvitationsGridView.evtView += ObInvitationsGridView_evtView;
                obInvitationsGridView.evtProgress += ObInvitationsGridView_evtProgress;
                Grid.SetColumn(obInvitationsGridView, 1);
                Grid.SetRow(obInvitationsGridView, 3);
                BaseGrid.Children.Add(obInvitationsGridView);
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }
        #endregion

        #region Drafts Gridview events
        private void ObInvitationsGridView_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                if (evtUpdateStatus != null)
                    evtUpdateStatus(sender, e);
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }

        private void ObInvitationsGridView_evtProgress(object sender, EventArgs e)
        {
            try
            {
                // sender must be a bool. Any other type makes the cast throw, and the exception is
                // caught and logged.
                ChangeProgressVisiblity((bool)sender);
                if (obInvitationsLogic.lstInvitations.Count == 0)
                {
                    // The list has emptied, so evtBack is raised with a boxed 0 as sender to tell
                    // the host.
                    evtBack?.Invoke(0, null);
                }
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }

        /// <summary>
        /// Visibility goes out as the sender. This can run on worker threads, and subscribers then
        /// run on the thread that raised it.
        /// </summary>
        private void ChangeProgressVisiblity(bool blVisiblity)
        {
            try
            {
                if (evtProgress != null)
                    evtProgress(blVisiblity, null);
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }

        private void ObInvitationsGridView_evtView(object sender, EventArgs e)
        {
            try
            {
                // The sender must be the invitation item. Any other type throws here, before any
                // flag is checked.
                DialogueInvitationData obCurrentDraft = (DialogueInvitationData)sender;

                if (isViewDetailsNeed)
                {
                    ChangeProgressVisiblity(true);
                    // With details enabled, the worker only clears the logic's selected invitation
                    // and then hides progress. The item itself is not forwarded on this path.
                    Thread obThrdLoadPulse = new Thread(delegate ()
                    {
                        try
                        {
                            #region thread for view details

                            try
                            {
                                obInvitationsLogic.obSelectedInvitationData = null;
                            }
                            catch (Exception ere)
                            {
                                Console.WriteLine(ere.StackTrace);
                            }
                            #endregion
                        }
                        finally
                        {
                            ChangeProgressVisiblity(false);
                        }
                    });
                    obThrdLoadPulse.IsBackground = true;
                    obThrdLoadPulse.Start();
                }
                else
                {
                    // Without details, the item is forwarded with null args, which marks a view
                    // request rather than an edit (see ViewInvitation).
                    if (evtView != null)
                        evtView(obCurrentDraft, null);
                }
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }

        #endregion

        #region public methods

        private void GetInvitationHeightWidth()
        {
            try
            {
                // Items take 65% of the main window width. The code tries 4, then 3, then 2
                // columns, keeping the first whose width after subtracting 50 reaches 251, 201 or
                // 176 respectively. Example: a 1600 wide window gives 1040/4-50 = 210, which is
                // under 251, so 1040/3-50 ≈ 296.7 is kept and the height is 1.4 times that, ≈
                // 415.3.
                double dbMainWIndow = Application.Current.MainWindow.ActualWidth * 0.65;


                dbInvitationItemWidth = (dbMainWIndow) / 4 - 50;
                if (dbInvitationItemWidth < 251)
                {
                    dbInvitationItemWidth = (dbMainWIndow) / 3 - 50;

                    if (dbInvitationItemWidth < 201)
                    {
                        dbInvitationItemWidth = (dbMainWIndow) / 2 - 50;

                        if (dbInvitationItemWidth < 176)
                        {
                            // One column. Example: a 400 wide window gives 260/2-50 = 80, which is
                            // under 176, so the width becomes 260-50 = 210 and the height 294.
                            dbInvitationItemWidth = (dbMainWIndow) - 50;
                        }
                    }
                }
                dbInvitationItemHeight = dbInvitationItemWidth * 1.4;
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }

        /// <summary>
        /// Refreshes the list from the server on a background thread. blTypeCal comes back as the
        /// sender of evtDisplayInvitationList once the refresh ends, whether or not it succeeded.
        /// </summary>
        public void DisplayInvitationOfServer(int intRemove, bool blTypeCal)
        {
            try
            {
                ChangeProgressVisiblity(true);

                Thread obThrdDispInvitaiton = new Thread(delegate ()
                {
                    // Taken on the worker, so overlapping refreshes wait for each other instead of
                    // clearing and filling the shared list at the same time.
                    Monitor.Enter(objLockInvitationList);
                    try
                    {
                        try
                        {
                            int internet = obCommonFun.GetInternetValue();
                            // Blocks this worker during the fetch. The logic moves its list
                            // changes onto this control's dispatcher, and the item width passed is
                            // 0 if Loaded has not run yet.
                            obInvitationsLogic.GetInvitationsListFromServer(CytazaStaticData.strBaseAPIURL, CytazaStaticData.obSessionStatus.strSessionStatus, internet, dbInvitationItemWidth, this.Dispatcher);

                            // The text blocks are UI elements, so the swap runs on the dispatcher:
                            // the heading shows when there are items, the error text when the list
                            // is empty.
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                            {
                                if (obInvitationsLogic.lstInvitations.Count > 0)
                                {
                                    TextTb.Visibility = Visibility.Visible;
                                    ErrorTb.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    TextTb.Visibility = Visibility.Collapsed;
                                    ErrorTb.Visibility = Visibility.Visible;
                                }
                            });
                        }
                        catch (Exception ere)
                        {
                            Console.WriteLine(ere.StackTrace);
                        }
                    }
                    finally
                    {
                        // Runs even if the fetch threw. Progress and evtDisplayInvitationList are
                        // raised on this worker thread, and the lock is released last, so the next
                        // refresh starts only after these notifications.
                        ChangeProgressVisiblity(false);
                        if (evtDisplayInvitationList != null)
                        {
                            evtDisplayInvitationList(blTypeCal, null);
                        }
                        Monitor.Exit(objLockInvitationList);
                    }
                });
                obThrdDispInvitaiton.IsBackground = true;
                obThrdDispInvitaiton.Start();
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }


        #endregion

        #region Local methods

        private void ViewInvitation(DialogueInvitationData obInvitation, bool blEdit = false)
        {
            try
            {
                if (evtView != null)
                {
                    // A non-null EventArgs marks an edit request. Subscribers tell view from edit
                    // by whether e is null.
                    evtView(obInvitation, (blEdit ? new EventArgs() : null));
                }
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }

        #endregion
        //Document selection method
        private void ObInvitationDt_evtSelection(object sender, EventArgs e)
        {
        }

        #region Update Style
        private void UpdateAllText()
        {
            try
            {
                // Fixed heading text. The empty case is shown through ErrorTb instead.
                TextTb.Text = "View and manage invitations to communities." +
                    "\r\n" +
                    "\r\n" +
                    "You have invitations to Communities.";
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }





        //Style section
        private void UpdateStyleInvitationList()
        {
            try
            {
                // Both text blocks take the same app font, content font size, bold weight and text
                // color from the StyleLibrary instance.
                StyleLibrary ob = StyleLibrary.Instance();
                #region InvitationListTextColor

                TextTb.FontFamily = ob.ffApp;
                TextTb.FontSize = ob.dbContentFontSize;
                TextTb.FontWeight = ob.fwBold;
                TextTb.Foreground = ob.scbTextColor;

                #endregion
                #region TextColor

                ErrorTb.FontFamily = ob.ffApp;
                ErrorTb.FontSize = ob.dbContentFontSize;
                ErrorTb.FontWeight = ob.fwBold;
                ErrorTb.Foreground = ob.scbTextColor;

                #endregion
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }
        #endregion

        #region logic events
        private void ObInvitationsLogic_evtSendNotification(object sender, Dictionary<string, string> e)
        {
            try
            {
                // Parameters built by the logic after an accept or decline are passed through
                // unchanged for the host to send.
                evtSendNotification?.Invoke(sender, e);
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }

        private void ObInvitationsLogic_evtDelete(object sender, EventArgs e)
        {
            try
            {
                // The logic raises this after an accepted or declined invitation has been found
                // and removed from the list.
                evtDelete?.Invoke(sender, e);
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }

        private void ObInvitationsLogic_evtBack(object sender, EventArgs e)
        {
        }
        #endregion

        #region Load invitation list
        //detects load event
        private void InvitationsListUC_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Order matters: the grid view must exist before its ItemsSource is set, and the
                // width is computed here so later refreshes stamp a real size.
                DesignInvitationListUI();
                UpdateAllText();
                UpdateStyleInvitationList();

                GetInvitationHeightWidth();

                #region set the Itemsource  this is added to display the gridview

                // Bound to the collection that the logic clears and refills in place, so refreshes
                // appear without rebinding.
                obInvitationsGridView.Invitationslstbx.ItemsSource = obInvitationsLogic.lstInvitations;

                #endregion
                ChangeProgressVisiblity(false);
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
            finally
            {
                // Unhooked in finally, so re-entering the visual tree does not add a second grid
                // view.
                this.Loaded -= InvitationsListUC_Loaded;
            }
        }
        #endregion


        #region local methods

        private void ObInvitationsLogic_evtStateDownloaded(object sender, EventArgs e)
        {
            try
            {
                // While the current page is "Invitations" the event is swallowed. On any other
                // page it is forwarded.
                if (DialogueCommonStaticData.strCurrentPage == "Invitations")
                {
                }
                else
                {
                    if (evtStateDownloaded != null)
                        evtStateDownloaded(sender, e);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
        #region logic event
        //to enble or disable the progress in UC
        private void ObInvitationsLogic_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                // The logic may raise this from worker threads, so the forward is marshalled to
                // the UI thread. sender must be a bool.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                {
                    ChangeProgressVisiblity((bool)sender);
                });
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }

        #endregion


    }
}
