/*
 * A WPF control that builds one conversation member record and hands it to its host through
 * events. The host must assign objConversationMembersLogic first, because the reset, edit, popup
 * and community handlers all read its type, member and community lists. ResetConversationMember
 * prepares the form for adding, and UpdateData switches it to editing; the submit handler then
 * raises evtSubmit or evtEdit depending on which of the two ran. Picking a community loads that
 * community's members on a background thread, with busy state reported through evtProgress. Most
 * methods catch exceptions and only print the stack trace to the console.
 */
using DialogueLibrary.Logic;
using DialogueVisualPanel;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
namespace DialogueLibrary.ConversationMembers
{
    /// <summary>
    /// Interaction logic for EditConversationMembers.xaml
    /// </summary>
    public partial class EditConversationMembers: UserControl
    {
        /// <summary>
        /// Supplies lstTypesVD, lstMembersVD, lstComData, lstComMembers and the conversation type.
        /// If it is still null, each method that reads it throws, logs the trace and stops part
        /// way.
        /// </summary>
        public ConversationMembersLogic objConversationMembersLogic;
        /// <summary>
        /// Chooses which event submit raises. Only UpdateData sets it to true, and nothing in this
        /// control sets it back to false.
        /// </summary>
        public bool isEdit = false;

        /// <summary>
        /// Raised with the new ConversationMemberData as sender and null args. evtEdit below uses
        /// the same payload.
        /// </summary>
        public event System.EventHandler evtSubmit;
        public event System.EventHandler evtEdit;
        public event System.EventHandler evtBack;
        /// <summary>
        /// The sender is a boxed bool: true when a community lookup starts and false when it ends.
        /// The false call comes from the worker thread.
        /// </summary>
        public event System.EventHandler evtProgress;
        /// <summary>
        /// The sender is the message string to show the user.
        /// </summary>
        public event System.EventHandler evtUpdateStatus;

        public EditConversationMembers()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the named controls it styles exist only once
            // the XAML is loaded.
            UpdateStyleEditConversationMember();
        }
        /// <summary>
        /// Labels get the gray brush and value fields the text brush. Pickers get a light gray
        /// border, and their drop-down panels get the main border brush.
        /// </summary>
        private void UpdateStyleEditConversationMember()
        {
            try
            {
                DialogueUILib.StyleLibrary objStyleLibrary = DialogueUILib.StyleLibrary.Instance();

                TypeTb.FontFamily = objStyleLibrary.ffApp;
                TypeTb.FontSize = objStyleLibrary.dbContentFontSize;
                TypeTb.FontWeight = objStyleLibrary.fwNormal;
                TypeTb.Foreground = objStyleLibrary.scbGrayColor;

                TypeCmBx.FontFamily = objStyleLibrary.ffApp;
                TypeCmBx.FontWeight = objStyleLibrary.fwNormal;
                TypeCmBx.FontSize = objStyleLibrary.dbContentFontSize;
                TypeCmBx.Foreground = objStyleLibrary.scbTextColor;

                CommunityTb.FontFamily = objStyleLibrary.ffApp;
                CommunityTb.FontSize = objStyleLibrary.dbContentFontSize;
                CommunityTb.FontWeight = objStyleLibrary.fwBold;
                CommunityTb.Foreground = objStyleLibrary.scbGrayColor;

                CommunityNameTb.FontFamily = objStyleLibrary.ffApp;
                CommunityNameTb.FontWeight = objStyleLibrary.fwNormal;
                CommunityNameTb.FontSize = objStyleLibrary.dbContentFontSize;
                CommunityNameTb.Foreground = objStyleLibrary.scbTextColor;
                CommunityBd.BorderBrush = objStyleLibrary.scbLightGrayColor;
                CommunityBd.BorderThickness = objStyleLibrary.BdThickness1;
                CommunityBd.Background = objStyleLibrary.scbWhiteColor;

                SelectionCommunityBd.BorderBrush = objStyleLibrary.scbAppMainBodr;
                SelectionCommunityBd.BorderThickness = objStyleLibrary.BdThickness1;
                SelectionCommunityBd.Background = objStyleLibrary.scbWhiteColor;

                MemberTb.FontFamily = objStyleLibrary.ffApp;
                MemberTb.FontSize = objStyleLibrary.dbContentFontSize;
                MemberTb.FontWeight = objStyleLibrary.fwBold;
                MemberTb.Foreground = objStyleLibrary.scbGrayColor;

                MemberNameTb.FontFamily = objStyleLibrary.ffApp;
                MemberNameTb.FontWeight = objStyleLibrary.fwNormal;
                MemberNameTb.FontSize = objStyleLibrary.dbContentFontSize;
                MemberNameTb.Foreground = objStyleLibrary.scbTextColor;
                MemberBd.BorderBrush = objStyleLibrary.scbLightGrayColor;
                MemberBd.BorderThickness = objStyleLibrary.BdThickness1;
                MemberBd.Background = objStyleLibrary.scbWhiteColor;

                SelectionMemberBd.BorderBrush = objStyleLibrary.scbAppMainBodr;
                SelectionMemberBd.BorderThickness = objStyleLibrary.BdThickness1;
                SelectionMemberBd.Background = objStyleLibrary.scbWhiteColor;

                EmailMobileTb.FontFamily = objStyleLibrary.ffApp;
                EmailMobileTb.FontSize = objStyleLibrary.dbContentFontSize;
                EmailMobileTb.FontWeight = objStyleLibrary.fwNormal;
                EmailMobileTb.Foreground = objStyleLibrary.scbGrayColor;

                EmailMobileTxt.FontFamily = objStyleLibrary.ffApp;
                EmailMobileTxt.FontSize = objStyleLibrary.dbContentFontSize;
                EmailMobileTxt.FontWeight = objStyleLibrary.fwNormal;
                EmailMobileTxt.Foreground = objStyleLibrary.scbTextColor;

                NoMemberTb.FontFamily = objStyleLibrary.ffApp;
                NoMemberTb.FontSize = objStyleLibrary.dbContentFontSize;
                NoMemberTb.FontWeight = objStyleLibrary.fwSemiBold;
                NoMemberTb.Foreground = objStyleLibrary.scbTextColor;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Puts the form into edit mode for an existing member. The member picker is hidden so the
        /// member cannot be changed, and its name and person id are shown and stored in
        /// MemberNameTb. Submit reads them back from there, as long as the email/mobile field is
        /// collapsed.
        /// </summary>
        public void UpdateData(ConversationMemberData obConversationMember)
        {
            try
            {
                isEdit = true;
                MemberStack.Visibility = Visibility.Collapsed;
                MemberNameTb.Text = obConversationMember.name;
                MemberNameTb.Tag = obConversationMember.person;
                // For Get Types Selected Item 
                DialogueVisualPanelData obVDType = objConversationMembersLogic.lstTypesVD.Find(x => x.strId == obConversationMember.type);
                if (obVDType != null)
                {
                    // If no type has a matching strId, the combobox keeps whatever selection it
                    // already had.
                    TypeCmBx.lstwithimg.SelectedItem = obVDType;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Clears the form for a new member. The "none" tag and "None" text are the empty markers
        /// that submit checks for.
        /// </summary>
        public void ResetConversationMember()
        {
            try
            {
                ResetEmailMobile();
                // Non-meeting conversations choose from a member list directly. Meetings first
                // show a community picker plus a free email/mobile field, and the member picker
                // appears only after a community with members has loaded.
                if (objConversationMembersLogic.obConversationVPDt.strType != "meeting")
                {
                    MemberStack.Visibility = Visibility.Visible;
                    CommunityStack.Visibility = Visibility.Collapsed;
                }
                else
                {
                    MemberStack.Visibility = Visibility.Collapsed;
                    CommunityStack.Visibility = Visibility.Visible;
                    EmailMobileStack.Visibility = Visibility.Visible;
                }
                MembersVP.ClearAllData();
                MemberNameTb.Tag = "none";
                MemberNameTb.Text = "None";
                CommunityNameTb.Tag = "meetings";
                CommunityNameTb.Text = "All";
                TypeCmBx.SetDataToCombobox(objConversationMembersLogic.lstTypesVD);
                TypeCmBx.SelectZeroToCombobox();

                // The type row appears only when there is a real choice. With zero types,
                // getSelectedItem returns null at submit and the type becomes "none".
                if (objConversationMembersLogic.lstTypesVD.Count > 1)
                {
                    TypeStack.Visibility = Visibility.Visible;
                }
                else
                {
                    TypeStack.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the member from whichever input is visible. If the email/mobile field is
        /// collapsed, it uses the picker's tag and text; for example, tag "7,9" and text "Ann,Bob"
        /// give person "7,9" and name "Ann,Bob". Otherwise, the field's text with trailing spaces
        /// removed becomes the person and the name stays empty.
        /// </summary>
        public void SubmitImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DialogueVisualPanelData obVDTypeSelected = TypeCmBx.getSelectedItem();
                var strType = (obVDTypeSelected != null) ? obVDTypeSelected.strId : "none";
                string strPerson = "none";
                string strName = "";
                if (EmailMobileStack.Visibility == Visibility.Collapsed)
                {
                    if (MemberNameTb.Tag.ToString() != "none")
                    {
                        strPerson = MemberNameTb.Tag.ToString();
                        strName = MemberNameTb.Text;
                    }
                }
                else
                {
                    strPerson = EmailMobileTxt.Text.TrimEnd();
                }
                // The "none" check rejects the unchanged picker marker. The length check rejects
                // an empty email/mobile entry.
                if (strPerson != null && strPerson.Length > 0 && strPerson != "none")
                {
                    // The created text uses a day with no leading zero, a short month name, a
                    // two-digit year and 24-hour time.
                    var strCreatetime = DateTime.Now.ToString("d-MMM-yy HH:mm");
                    // Millisecond-resolution digits are used as both id and verify. FFF drops
                    // trailing zeros, so the length varies, and two submits in the same
                    // millisecond get the same id.
                    var strQueryTime = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                    ConversationMemberData obConversationMmember = new ConversationMemberData
                    {
                        id = strQueryTime,
                        type = strType,
                        name = strName,
                        person = strPerson,
                        created = strCreatetime,
                        verify = strQueryTime,
                        datastatus = "Draft",
                        queuestatus = "queue"
                    };
                    // The edit path also gets a freshly generated id rather than the id of the
                    // member passed to UpdateData.
                    if (!isEdit)
                    {
                        if(evtSubmit != null) evtSubmit(obConversationMmember, null);
                    }
                    else
                    {
                        evtEdit?.Invoke(obConversationMmember, null);
                    }
                }
                else
                {
                    // Shown when nothing was picked or typed; no member event is raised.
                    evtUpdateStatus?.Invoke("Select member to add in conversation.", null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Selecting a type does nothing immediately; the selection is read only at submit.
        /// </summary>
        private void TypeCmBx_evtSelectedItem(object sender, EventArgs e)
        {
        }

        private void TypeBd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void TypeNameTb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Toggles the member drop-down. The community drop-down is closed first, so at most one of
        /// the two is open.
        /// </summary>
        private void MemberBd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SelectionCommunityBd.Visibility = Visibility.Collapsed;
                if (SelectionMemberBd.Visibility == Visibility.Collapsed)
                {
                    // With no members, a "no member" message is shown in place of an empty
                    // drop-down.
                    if (objConversationMembersLogic.lstMembersVD.Count > 0)
                    {
                        DisplayGroupList(objConversationMembersLogic.lstMembersVD);
                        SelectionMemberBd.Visibility = Visibility.Visible;
                        NoMemberTb.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        NoMemberTb.Visibility = Visibility.Visible; 
                        SelectionMemberBd.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // Closing the drop-down also hides the message, so a second click on the
                    // picker clears either state.
                    SelectionMemberBd.Visibility = Visibility.Collapsed;
                    NoMemberTb.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills MembersVP only while its list box is empty. Later opens keep the existing items
        /// and their selections, so call MembersVP.ClearAllData to force a reload.
        /// </summary>
        public void DisplayGroupList(List<DialogueVisualPanelData> lstData)
        {
            try
            {
                DialogueUILib.StyleLibrary obStyleLibrary = DialogueUILib.StyleLibrary.Instance();
                if (MembersVP.VisualPanellstbx.Items.Count == 0)
                {
                    // Apart from the list, this call differs from the community one only in its
                    // first boolean and in the second of the four booleans after the numeric
                    // sizes.
                    MembersVP.DisplayVisualPanel(true,
                        lstData,
                        obStyleLibrary.scbTransprent,
                        obStyleLibrary.scbAppBGColor,
                        obStyleLibrary.scbAppMainBodr,
                        obStyleLibrary.BdThickness1,
                        obStyleLibrary.BdThickness1,
                        obStyleLibrary.ffApp,
                        obStyleLibrary.dbMenuFontSize,
                        obStyleLibrary.dbCounterFontSize,
                        obStyleLibrary.dbContentFontSize,
                        80,
                        48,
                        30,
                        36,
                        5,
                        256,
                        false,
                        true,
                        true,
                        false,
                        DialogueLibCommonStaticData.GetText("searchtitle", "Search"),//strplaceholderTb
                        "",//strDeletesTb
                        false
                        );
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Fills CommunityVP only on first use; after that, the list passed in is ignored as long
        /// as the panel still has items.
        /// </summary>
        public void DisplayCommunityList(List<DialogueVisualPanelData> lstData)
        {
            try
            {
                DialogueUILib.StyleLibrary obStyleLibrary = DialogueUILib.StyleLibrary.Instance();
                if (CommunityVP.VisualPanellstbx.Items.Count == 0)
                {
                    CommunityVP.DisplayVisualPanel(false,
                        lstData,
                        obStyleLibrary.scbTransprent,
                        obStyleLibrary.scbAppBGColor,
                        obStyleLibrary.scbAppMainBodr,
                        obStyleLibrary.BdThickness1,
                        obStyleLibrary.BdThickness1,
                        obStyleLibrary.ffApp,
                        obStyleLibrary.dbMenuFontSize,
                        obStyleLibrary.dbCounterFontSize,
                        obStyleLibrary.dbContentFontSize,
                        80,
                        48,
                        30,
                        36,
                        5,
                        256,
                        false,
                        false,
                        true,
                        false,
                        DialogueLibCommonStaticData.GetText("searchtitle", "Search"),//strplaceholderTb
                        "",//strDeletesTb
                        false
                        );
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Commits the drop-down selection into MemberNameTb. Each id and name is added with a
        /// leading comma, and that first comma is removed at the end. For example, ids 7 and 9 give
        /// ",7,9", which becomes "7,9".
        /// </summary>
        private void SubmitImg_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string strName = "";
                string strId = "";
                foreach (var obj in MembersVP.VisualPanellstbx.SelectedItems)
                {
                    // Expects each selected item to be a Grid whose first child is a
                    // DialogueVisualPanelItem tagged with its data. Anything else throws, which
                    // leaves the tag unchanged and the drop-down open.
                    Grid selectedGrid = obj as Grid;
                    DialogueVisualPanelItem objDBVPItem = selectedGrid.Children[0] as DialogueVisualPanelItem;
                    DialogueVisualPanelData objVPData = objDBVPItem.Tag as DialogueVisualPanelData;
                    strId = strId + "," + objVPData.strId;
                    strName = strName + "," + objVPData.strName;
                }

                // An empty selection leaves strName as "", so the "none" marker is restored and
                // submit will refuse to proceed.
                if (strName.Length > 0)
                {
                    strName = strName.Remove(0, 1);
                    strId = strId.Remove(0, 1);
                    MemberNameTb.Tag = strId;
                    MemberNameTb.Text = strName;
                }
                else
                {
                    MemberNameTb.Tag = "none";
                    MemberNameTb.Text = "None";
                }
                SelectionMemberBd.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Toggles the community drop-down and closes the member one, in the same way as
        /// MemberBd_MouseLeftButtonDown.
        /// </summary>
        private void CommunityBd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SelectionMemberBd.Visibility = Visibility.Collapsed;
                if (SelectionCommunityBd.Visibility == Visibility.Collapsed)
                {
                    DisplayCommunityList(objConversationMembersLogic.lstComData);
                    SelectionCommunityBd.Visibility = Visibility.Visible;
                }
                else
                {
                    SelectionCommunityBd.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Submit chooses its input by this field's visibility, so collapsing it switches submit
        /// back to the member picker's tag.
        /// </summary>
        private void ResetEmailMobile()
        {
            try
            {
                EmailMobileStack.Visibility = Visibility.Collapsed;
                EmailMobileTxt.Text = String.Empty;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The sender here is the chosen DialogueVisualPanelData itself. Any earlier member
        /// selection and email entry are discarded before the new community is applied.
        /// </summary>
        private void CommunityVP_evtSelected(object sender, EventArgs e)
        {
            try
            {
                DialogueVisualPanelData obCommunity = sender as DialogueVisualPanelData;
                CommunityNameTb.Text = obCommunity.strName;
                CommunityNameTb.Tag = obCommunity.strId;
                ResetEmailMobile();
                MembersVP.ClearAllData();
                if (objConversationMembersLogic.lstComMembers != null)
                    objConversationMembersLogic.lstComMembers.Clear();
                else
                    objConversationMembersLogic.lstComMembers = new List<DialogueVisualPanelData>();

                // The id "0" skips the member lookup and opens the free email/mobile field
                // instead.
                if (obCommunity.strId != "0")
                {
                    evtProgress?.Invoke(true, null);
                    // The lookup runs off the UI thread. Dispatcher.Invoke waits for the
                    // visibility update, so the member row is set before evtProgress(false) fires
                    // in finally. That event is raised on this worker thread, so its handler must
                    // marshal any UI work itself.
                    Thread objthreadCom = new Thread(() =>
                    {
                        try
                        {
                            if (objConversationMembersLogic.lstComMembers != null)
                            {
                                objConversationMembersLogic.lstComMembers.Clear();
                            }
                            else
                            {
                                objConversationMembersLogic.lstComMembers = new List<DialogueVisualPanelData>();
                            }
                            objConversationMembersLogic.GetMembersInMainThread(obCommunity.strId);
                            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                            {
                                try
                                {
                                    // The member row is shown only if the lookup added at least
                                    // one entry to lstComMembers.
                                    if (objConversationMembersLogic.lstComMembers.Count > 0)
                                    {
                                        MemberStack.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        MemberStack.Visibility = Visibility.Collapsed;
                                    }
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
                            evtProgress?.Invoke(false, null);
                        }
                    });
                    // A background thread does not keep the process alive if the window closes
                    // mid-lookup.
                    objthreadCom.IsBackground = true;
                    objthreadCom.Start();
                }
                else
                {
                    MembersVP.ClearAllData();
                    MemberNameTb.Tag = "none";
                    MemberNameTb.Text = "None";
                    MemberStack.Visibility = Visibility.Collapsed;
                    EmailMobileStack.Visibility = Visibility.Visible;
                }
                // Runs immediately, so the drop-down closes before the background lookup has
                // finished.
                SelectionCommunityBd.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Discards the drop-down selection and restores the "none" marker. Afterwards, submit only
        /// succeeds if the email/mobile field is visible and filled.
        /// </summary>
        private void CancelImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SelectionMemberBd.Visibility = Visibility.Collapsed;
                MembersVP.VisualPanellstbx.UnselectAll();
                MemberNameTb.Text = "None";
                MemberNameTb.Tag = "none";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Reuses the cancel behaviour; it passes nulls, which CancelImg_MouseLeftButtonDown never
        /// reads.
        /// </summary>
        public void backImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CancelImg_MouseLeftButtonDown(null, null);
        }

    }
}
