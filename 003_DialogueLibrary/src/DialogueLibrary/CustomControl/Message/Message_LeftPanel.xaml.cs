/*
 * Builds a tabbed side panel of conversation, topic and community lists, plus optional message and
 * team tabs, and passes the lists' selection, context-menu and add events on to its host through
 * its own events. The constructor fills only the list tabs it is asked to show, and selects the
 * first visible one in the order conversations, topics, communities. After that, the host swaps
 * content into the message and team tabs, sets the team badge and selects list items by id.
 * Switching to the topics or community tab can start a background load through the shared message
 * logic object, which is given this control's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using DialogueLibrary.Logic;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueVisualList;
using DialogueVisualPanel;
using DialogueVisualList.Library;
using DialogueUILib;
namespace DialogueLibrary.CustomControl.Message
{
    /// <summary>
    /// Interaction logic for MessageLeftPanel.xaml
    /// </summary>
    public partial class MessageLeftPanel : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// These events are raised only by the forwarding handlers below; each checks for
        /// subscribers first, so raising with no listeners does nothing.
        /// </summary>
        public event EventHandler evtSelectedCommunity;
        public event EventHandler evtSelectedConversation;
        public event EventHandler evtSelectedTopic;
        public event EventHandler evtSelcetedCommunityContextMenu;
        public event EventHandler evtSelectedConversationContextMenu;
        public event EventHandler evtSelectedTopicsContextMenu;
        public event EventHandler evtAddTopic;
        public event EventHandler evtShowMemberImage;
        /// <summary>
        /// Supplies the connection value that gates the background loads on tab switches; when
        /// null, no load is started.
        /// </summary>
        DialogueLibCommonFunction obCommonFun;
        /// <summary>
        /// Holds the loaded-state flags checked before a load, and performs the conversation and
        /// community loads.
        /// </summary>
        MessageLogic obMessageLogic = null;
        /// <summary>
        /// Only the live message type turns on the conversation list's second display flag and
        /// allows background loads to run.
        /// </summary>
        MessagesType obMessageType;

        /// <summary>
        /// The three Boolean flags decide which list tabs are visible. The three strings become the
        /// tab headers, and isAddTopic is passed through to the topic list.
        /// </summary>
        public MessageLeftPanel(ObservableCollection<DialogueVisualPanelData> lstCommunityData, ObservableCollection<DialogueVisualPanelData> lstRecieverSenderFilterName, ObservableCollection<DialogueVisualPanelData> lstTopicsList, Boolean blDisplayCom, Boolean blDisplayConversation, Boolean blDisplayTopics, String strCommunityTabName, String strConversationTabName, String strTopicsTabName, DialogueLibCommonFunction obCommonFun, MessageLogic obMessageLogic, bool isAddTopic, MessagesType obMessageType)
        {
            this.obCommonFun = obCommonFun;
            this.obMessageLogic = obMessageLogic;
            this.obMessageType = obMessageType;

            // The topic list's only context entry; its label is the localized view title that the
            // context-menu handlers compare against.
            List<DialogueContextMenuData> deletelistdata = new List<DialogueContextMenuData>();
            deletelistdata.Add(new DialogueContextMenuData("view", DialogueLibCommonStaticData.GetText("viewtitle", ""), "", false, false));

            // InitializeComponent must run before any named tab, list or text block below is
            // touched, because those fields are null until the XAML is loaded.
            InitializeComponent();
            // Records whether a tab has already been selected, so only the first visible tab in
            // code order gets focus. For example, with conversations hidden and topics and
            // communities shown, TopicsTab is selected and ComTab is not.
            Boolean blSelectionSet = false;

            #region **Conversations Begins**
            if (blDisplayConversation)
            {
                List<DialogueContextMenuData> lstVisualListContextData = new List<DialogueContextMenuData>();
                lstVisualListContextData.Add(new DialogueContextMenuData("chat", "Meeting", "", false, false));
                // The second argument is true only for live messages; the conversation list
                // receives a single "Meeting" context entry.
                ConversationlstV.DisplayVisualList(false, obMessageType == MessagesType.live, lstRecieverSenderFilterName, lstVisualListContextData, DialogueVisualListProvider.strListType.Conversation, true, false, false, false, false, false, false, false, "", false);
                ConversationTab.Visibility = Visibility.Visible;
                if (blSelectionSet == false)
                {
                    ConversationTab.IsSelected = true;
                    blSelectionSet = true;
                }
            }
            else
            {
                ConversationTab.Visibility = Visibility.Collapsed;
            }
            #endregion
            #region **Topics Begins**
            if (blDisplayTopics)
            {
                // The topic list is the only one that gets the view entry, and the only one given
                // isAddTopic.
                TopiclstV.DisplayVisualList(false, false, lstTopicsList, deletelistdata, DialogueVisualListProvider.strListType.Topics, true, true, false, false, isAddTopic, false, false, false,  "", false);
                TopicsTab.Visibility = Visibility.Visible;
                if (blSelectionSet == false)
                {
                    TopicsTab.IsSelected = true;
                    blSelectionSet = true;
                }
            }
            else
            {
                TopicsTab.Visibility = Visibility.Collapsed;
            }
            #endregion
            #region **Communities Begins**
            if (blDisplayCom)
            {
                // The community list gets a single refresh entry.
                List<DialogueContextMenuData> lstVisualListContextData = new List<DialogueContextMenuData>();
                lstVisualListContextData.Add(new DialogueContextMenuData("refresh", "Refresh", "", false, false));
                CommunitylstV.DisplayVisualList(false, false, lstCommunityData, lstVisualListContextData, DialogueVisualListProvider.strListType.Community, true, false, false, false, false, false, false, false, "", false);
                ComTab.Visibility = Visibility.Visible;
                if (blSelectionSet == false)
                {
                    ComTab.IsSelected = true;
                    blSelectionSet = true;
                }
            }
            else
            {
                ComTab.Visibility = Visibility.Collapsed;
            }
            #endregion

            // Headers are set whether or not their tabs are visible, so hidden tabs still carry
            // the supplied names.
            ConversationHeaderTxt.Text = strConversationTabName;
            CommunityHeaderTxt.Text = strCommunityTabName;
            TopicHeaderTxt.Text = strTopicsTabName;

            // Styling is applied once here, after the header texts are in place.
            UpdateStyle();
        }

        /// <summary>
        /// Selects or deselects the community tab; any exception is written to the console and not
        /// rethrown.
        /// </summary>
        public void SelectComTab(Boolean isSelect)
        {
            try
            {
                ComTab.IsSelected = isSelect;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Despite its name, this selects or deselects the conversation tab.
        /// </summary>
        public void SelectContactTab(Boolean isSelect)
        {
            try
            {
                ConversationTab.IsSelected = isSelect;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Replaces the community and conversation headers with localized text, overwriting the
        /// names given to the constructor. The topic header is left as it is.
        /// </summary>
        private void UpdateText()
        {
            try
            {
                CommunityHeaderTxt.Text = DialogueLibCommonStaticData.GetText("communitiespagetitle", "");
                ConversationHeaderTxt.Text = DialogueLibCommonStaticData.GetText("conversationstitle", "");
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box only when the library-wide display-exception
                // flag is set; otherwise they are swallowed.
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "UpdateText");
            }
        }

        /// <summary>
        /// Copies font family and size from the shared style instance onto the header and counter
        /// text of all five tabs. Counters are also made bold and white so they stand out on their
        /// badges.
        /// </summary>
        private void UpdateStyle()
        {
            try
            {
                StyleLibrary obStyle = StyleLibrary.Instance();

                CommunityHeaderTxt.FontFamily = obStyle.ffApp;
                CommunityHeaderTxt.FontSize = obStyle.dbMetaFontSize;
                CommunityNumberTxt.FontFamily = obStyle.ffApp;
                CommunityNumberTxt.FontSize = obStyle.dbCounterFontSize;
                CommunityNumberTxt.FontWeight = obStyle.fwBold;
                CommunityNumberTxt.Foreground = obStyle.scbWhiteColor;

                MessagesHeaderTxt.FontFamily = obStyle.ffApp;
                MessagesHeaderTxt.FontSize = obStyle.dbMetaFontSize;
                MessagesNumberTxt.FontFamily = obStyle.ffApp;
                MessagesNumberTxt.FontSize = obStyle.dbCounterFontSize;
                MessagesNumberTxt.FontWeight = obStyle.fwBold;
                MessagesNumberTxt.Foreground = obStyle.scbWhiteColor;

                TeamHeaderTxt.FontFamily = obStyle.ffApp;
                TeamHeaderTxt.FontSize = obStyle.dbMetaFontSize;
                TeamNumberTxt.FontFamily = obStyle.ffApp;
                TeamNumberTxt.FontSize = obStyle.dbCounterFontSize;
                TeamNumberTxt.FontWeight = obStyle.fwBold;
                TeamNumberTxt.Foreground = obStyle.scbWhiteColor;

                ConversationHeaderTxt.FontFamily = obStyle.ffApp;
                ConversationHeaderTxt.FontSize = obStyle.dbMetaFontSize;
                ConversationNumberTxt.FontFamily = obStyle.ffApp;
                ConversationNumberTxt.FontSize = obStyle.dbCounterFontSize;
                ConversationNumberTxt.FontWeight = obStyle.fwBold;
                ConversationNumberTxt.Foreground = obStyle.scbWhiteColor;

                TopicHeaderTxt.FontFamily = obStyle.ffApp;
                TopicHeaderTxt.FontSize = obStyle.dbMetaFontSize;
                TopicNumberTxt.FontFamily = obStyle.ffApp;
                TopicNumberTxt.FontSize = obStyle.dbCounterFontSize;
                TopicNumberTxt.FontWeight = obStyle.fwBold;
                TopicNumberTxt.Foreground = obStyle.scbWhiteColor;
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "UpdateStyle");
            }
        }

        /// <summary>
        /// A non-null control becomes the only content of the message tab, which is then shown and
        /// selected. Null hides the tab, empties it and falls back to the conversation tab.
        /// </summary>
        public void DisplayMessageList(DialogueStartUpClass obDialogueStartUpClass)
        {
            try
            {
                if (obDialogueStartUpClass != null)
                {
                    MessagesTab.Visibility = Visibility.Visible;
                    // Clearing first keeps the grid to a single child. It also detaches an element
                    // that is already hosted here, so passing the same control again does not fail
                    // because it already has a parent.
                    MessageGrid.Children.Clear();
                    MessageGrid.Children.Add(obDialogueStartUpClass);
                    MessagesTab.IsSelected = true;
                }
                else
                {
                    MessagesTab.Visibility = Visibility.Collapsed;
                    MessageGrid.Children.Clear();
                    ConversationTab.IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// When displayed, returns the emptied team grid for the caller to fill. Returns null when
        /// the tab is hidden, or when an exception occurs.
        /// </summary>
        public Grid DisplayTeamTab(Boolean needToDisplay)
        {
            Grid returnValue = null;
            try
            {
                if (needToDisplay)
                {
                    TeamTab.Visibility = Visibility.Visible;
                    TeamGrid.Children.Clear();
                    returnValue = TeamGrid;
                }
                else
                {
                    // Content is removed before the tab is collapsed, so a later display always
                    // starts from an empty grid.
                    TeamGrid.Children.Clear();
                    TeamTab.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Returns false if reading the selection throws.
        /// </summary>
        public Boolean IsTeamTabSelected()
        {
            Boolean returnValue = false;
            try
            {
                returnValue = TeamTab.IsSelected;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// The text is always written. The badge is shown only for a non-empty value other than
        /// "0": "3" shows it, while "0", "" and null hide it. "00" would still show it, because the
        /// check is a plain string comparison.
        /// </summary>
        public void DisplayTeamNotification(String strNotification)
        {
            try
            {
                TeamNumberTxt.Text = strNotification;
                if (!String.IsNullOrEmpty(strNotification) && strNotification != "0")
                {
                    TeamNumBd.Visibility = Visibility.Visible;
                }
                else
                {
                    TeamNumBd.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The handlers below forward the list controls' events unchanged to this panel's matching
        /// event, keeping the original sender and arguments.
        /// </summary>
        private void ConversationlstV_evtSelctedItem(object sender, EventArgs e)
        {
            if (evtSelectedConversation != null)
            {
                evtSelectedConversation(sender, e);
            }
        }

        private void ConversationlstV_evtShowMainImage(object sender, EventArgs e)
        {
            try
            {
                if (evtShowMemberImage != null)
                {
                    evtShowMemberImage(sender, e);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void TopiclstV_evtSelctedItem(object sender, EventArgs e)
        {
            try
            {
                if (evtSelectedTopic != null)
                {
                    evtSelectedTopic(sender, e);

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void CommunitylstV_evtItemContextMenu(object sender, EventArgs e)
        {
            if (evtSelcetedCommunityContextMenu != null)
            {
                evtSelcetedCommunityContextMenu(sender, e);
            }
        }

        private void ConversationlstV_evtItemContextMenu(object sender, EventArgs e)
        {
            if (evtSelectedConversationContextMenu != null)
            {
                evtSelectedConversationContextMenu(sender, e);
            }
        }

        /// <summary>
        /// This overload takes the list's context-selection arguments and passes on only entries
        /// whose name equals the localized view title. When it raises the event, the selected panel
        /// data becomes the sender and the event arguments are null. Other entries are dropped.
        /// </summary>
        private void ConversationlstV_evtItemContextMenu(object sender, DiaVLContextSelectionArgs e)
        {
            if (e.strMenuItemName == DialogueLibCommonStaticData.GetText("viewtitle", ""))
            {
                if (evtSelectedConversationContextMenu != null)
                {
                    evtSelectedConversationContextMenu(e.obSelectedVisualPanelData, null);
                }
            }
        }

        /// <summary>
        /// Same filtering as the conversation overload: only the view-title entry is forwarded,
        /// with the selected panel data as sender.
        /// </summary>
        private void CommunitylstV_evtItemContextMenu(object sender, DiaVLContextSelectionArgs e)
        {
            if (e.strMenuItemName == DialogueLibCommonStaticData.GetText("viewtitle", ""))
            {
                if (evtSelcetedCommunityContextMenu != null)
                {
                    evtSelcetedCommunityContextMenu(e.obSelectedVisualPanelData, null);

                }
            }
        }

        private void TopiclstV_evtItemContextMenu(object sender, EventArgs e)
        {
            if (evtSelectedTopicsContextMenu != null)
            {
                evtSelectedTopicsContextMenu(sender, e);
            }
        }

        private void CommunitylstV_evtSelctedItem(object sender, EventArgs e)
        {
            if (evtSelectedCommunity != null)
            {
                evtSelectedCommunity(sender, e);
            }
        }
        
        /// <summary>
        /// SelectionChanged is a bubbling routed event, so selections inside the child lists also
        /// arrive here. Checking that the first added item is a TabItem limits the work to real tab
        /// switches.
        /// </summary>
        private void MsgLeftPanelTc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.AddedItems.Count > 0 && e.AddedItems[0] is TabItem &&
                    ((e.AddedItems[0]) as TabItem).Name == "TopicsTab")
                {
                    // A load is started only with a common-function object, a nonzero connection
                    // value, and conversations not yet marked loaded. The topics tab triggers the
                    // conversation list load.
                    if (obCommonFun != null && obCommonFun.GetInternetValue() != 0 && !obMessageLogic.isLoadedConversation)
                    {
                        // The load runs off the UI thread so the tab switch does not block. The
                        // dispatcher is passed so the logic can reach the UI thread with its
                        // results.
                        Thread loadIt = new Thread(delegate()
                        {
                            try
                            {
                                // Non-live message types start the thread but load nothing.
                                if (obMessageType == MessagesType.live)
                                    obMessageLogic.GetConversationList("none", this.Dispatcher);

                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        });
                        // As a background thread it does not keep the process alive at shutdown.
                        loadIt.IsBackground = true;
                        loadIt.Start();

                    }
                }
                else if (e.AddedItems.Count > 0 && e.AddedItems[0] is TabItem &&
                    ((e.AddedItems[0]) as TabItem).Name == "ComTab")
                {
                    // The community load has the same gates as the conversation load, but checks
                    // the community-loaded flag instead.
                    if (obCommonFun != null && obCommonFun.GetInternetValue() != 0 && !obMessageLogic.isLoadedCommunity)
                    {
                        Thread loadIt = new Thread(delegate()
                        {
                            try
                            {
                                // Passes the current session status, a fixed -1 and the logic's
                                // select-community permission straight through to the community
                                // load.
                                if (obMessageType == MessagesType.live)
                                    obMessageLogic.GetCommunitiesData(DialogueLibCommonStaticData.obSessionStatus, this.Dispatcher, -1, obMessageLogic.canAskAppToSelectCom);

                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        });
                        loadIt.IsBackground = true;
                        loadIt.Start();

                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the checks above, not only from thread start-up, end up here and
                // are written to the console.
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Raises evtAddTopic with null sender and arguments, so subscribers receive no information
        /// about the item.
        /// </summary>
        private void TopiclstV_evtAddItem(object sender, EventArgs e)
        {
            try
            {
                if (evtAddTopic != null)
                {
                    evtAddTopic(null, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The three select methods let the host pick a list item by id and name. They return the
        /// list's own result, or false if it throws.
        /// </summary>
        public Boolean SelectTopicFromAPP(String strTopicId, String strName)
        {
            try
            {
                return TopiclstV.SelectItem(strTopicId, strName);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return false;
        }

        public Boolean SelectConversationFromAPP(String strConversationId, String strName)
        {
            try
            {
                return ConversationlstV.SelectItem(strConversationId, strName);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return false;
        }

        public Boolean SelectCommunityFromAPP(String strCommunityId, String strName)
        {
            try
            {
                return CommunitylstV.SelectItem(strCommunityId, strName);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return false;
        }

        private void MemberlstV_evtSelctedItem(object sender, EventArgs e)
        {

        }

        private void GrouplstV_evtSelctedItem(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns the topic list's current data, or null if reading it throws, so callers must
        /// handle null.
        /// </summary>
        public ObservableCollection<DialogueVisualPanelData> GetListOfTopics()
        {
            try
            {
                return TopiclstV.GetListOfData();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return null;
        }
    }
}
