/*
 * Runs the inline message editor that opens under a message in the list, for replying, reopening a
 * draft, reusing a message's text or resending its file. onReplyMessage and
 * MakeDraftUseTextSendFileMsgEdit each build a ReplyMessage container around a new MessageEdit,
 * subscribe its events, and place it in the message's action grid. HideReply takes it down again
 * and resets the message's display flags. The editor is held in two fields, obRpyMsg and
 * obMessageLogic.MsgSend, which are created and cleared together. Any open editor is closed
 * through AllMsgSendHide before a new one is built, and GetPeopleGroup then decides which
 * recipient panels (person, group, everyone) the new editor shows.
 */
#region NameSpaces

using DialogueLibrary.CustomControl.Message;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.Message.Logic;
using DialogueLibrary.Logic;


using DialogueUILib;

using GalveLio;

using Formatting = JiveLib.Formatting;
using System;
using System.IO;
using System.Linq;


using System.Web;
using System.Windows;


using System.Windows.Controls;
using System.Windows.Documents;

using System.Windows.Input;



#endregion NameSpaces

namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// Interaction logic for MessageMaster.xaml
    /// </summary>
    public partial class MessageMaster : UserControl, MessageLogic.MessageLogicInterface, DownloadFileLogic.DownloadFileLogicInterface, MessageMaster.NotesInterface
    {
        #region Connectivity

        /// <summary>
        /// Handles an editor's remove request. Only a NewMessageDetails1 sender is acted on.
        /// Dispatcher.Invoke runs DeleteMsg synchronously on the control's UI thread, and the inner
        /// try catches a failure inside the delegate before Invoke would pass it back to the
        /// caller.
        /// </summary>
        private void MsgSend_evtRemoveMsg(object sender, EventArgs e)
        {
            try
            {
                if (sender != null && sender is NewMessageDetails1)
                {
                    NewMessageDetails1 obMessage = (NewMessageDetails1)sender;

                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        try
                        {
                            DeleteMsg(obMessage);
                        }
                        catch (Exception excp)
                        {
                            Console.WriteLine(excp.StackTrace);
                        }
                    }));
                }
            }
            catch (Exception excp)
            {
                Console.WriteLine(excp.StackTrace);
            }
        }

        #endregion Connectivity

        #region Quote Message

        /// <summary>
        /// Closes whichever editor is open. The main composer (strParentName "MainMessageSend") is
        /// hidden with the first community's formatting, and the method returns "". Any other
        /// editor goes through HideReply, and the ID of the message it was attached to is returned.
        /// The result is also "" when no editor is open or an exception is caught.
        /// </summary>
        public string AllMsgSendHide(bool needToUpdateActionVisiblity, bool needToshowHeader)
        {
            string strMessageID = "";

            try
            {
                if (obMessageLogic.MsgSend != null)
                {
                    if (obMessageLogic.MsgSend.strParentName == "MainMessageSend")
                    {
                        int intInternet = obCommonFun.GetInternetValue();

                        // Reads index 0, so an empty lstComDetails throws here. The catch swallows
                        // it and the returned ID stays "".
                        MsgCommunictionMsgSendVisblity(false, obMessageLogic.lstComDetails[0].strNewMsgFormatting, intInternet);
                    }
                    else
                    {
                        strMessageID = HideReply(needToUpdateActionVisiblity, needToshowHeader);
                    }
                }
            }
            catch (Exception e)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(e.Message, "AllMsgSendVisiblity");
            }

            return strMessageID;
        }



        /// <summary>
        /// Opens the reply editor under the message stored in ActionGrid.Tag, which must hold a
        /// NewMessageDetails1 or the cast throws. If no editor exists, or the open one belongs to
        /// another message, a new editor is built. Otherwise the existing obRpyMsg is moved into
        /// this grid. A null Tag reaches the empty else branch and nothing happens.
        /// </summary>
        private void onReplyMessage(Grid ActionGrid)
        {
            try
            {
                if (ActionGrid != null)
                {
                    NewMessageDetails1 obMsg = (NewMessageDetails1)ActionGrid.Tag;

                    int intInternet = obCommonFun.GetInternetValue();

                    // intLastDelForTag other than -1 means a delete/forward panel is open, so it
                    // is closed first. HideDeleteForward is told whether that panel belonged to a
                    // different message than the one being replied to. The field is reset to -1 so
                    // the next call skips this step.
                    if (!(obMessageLogic.intLastDelForTag == -1))
                    {
                        if (obSubMenu != null && obSubMenu.Tag is NewMessageDetails1)
                        {
                            HideDeleteForward((((obSubMenu.Tag as NewMessageDetails1).id) != obMsg.id));

                            obMessageLogic.intLastDelForTag = -1;
                        }
                    }

                    // True only when an editor is open for a different message ID. Example: editor
                    // open on id "A", user replies on "B" gives true, so the old editor is closed
                    // and a new one is built. Replying on "A" again gives false with obRpyMsg set,
                    // so the reuse branch runs.
                    bool isNewMessage = obRpyMsg != null && obRpyMsg.Tag != null && obRpyMsg.Tag is NewMessageDetails1 && ((obRpyMsg.Tag as NewMessageDetails1).id) != obMsg.id;

                    if (obMsg != null)
                    {
                        if (obRpyMsg == null || isNewMessage)
                        {
                            // isNewMessage is passed on so the previous message's action area is
                            // collapsed only when switching to another message.
                            string strHiddenMessageID = AllMsgSendHide(isNewMessage, false);

                            // Covers the case where AllMsgSendHide took the main-composer path and
                            // left obRpyMsg in place. HideReply does nothing when obRpyMsg is
                            // already null.
                            HideReply(true, false);

                            string strMessageCode = obMsg.cn;



                            string strComCode = obMsg.co;


                            obRpyMsg = new ReplyMessage();

                            obMessageLogic.isReplyActionOpened = true;

                            obRpyMsg.Tag = obMsg;

                            obMessageLogic.MsgSend = new MessageEdit(this, needRecipient, CurrentWindow);

                            obMessageLogic.MsgSend.evtUpdateStatus += ObMessageSend_evtUpdateStatus;

                            obMessageLogic.MsgSend.evtMultipleFileAttached += MsgSend_evtMultipleFileAttached;

                            obMessageLogic.MsgSend.evtUpdateMicStatus += MsgSend_evtUpdateMicStatus;

                            obMessageLogic.MsgSend.SaveImg.Visibility = Visibility.Visible;



                            // Find gives null when the message's community is not loaded. The
                            // editor then falls back to the fixed list of allowed formats.
                            CommunitiesDetails obComDetails = obMessageLogic.lstComDetails.Find(x => x.strId == strComCode);

                            string strMessageFormat = obComDetails == null ? "url,file,photo,video,audio" : obComDetails.strNewMsgFormatting;


                            obMessageLogic.MsgSend.HideMessageSendControl(strMessageFormat, true);

                            // "Reply" routes later closing through HideReply in AllMsgSendHide.
                            // SetUserNameFrorReply also reads it to set the autosave flag, so it
                            // has to be assigned before that call.
                            obMessageLogic.MsgSend.strParentName = "Reply";

                            obMessageLogic.MsgSend.strAction = "reply";

                            obMessageLogic.MsgSend.blReply = true;

                            obMessageLogic.MsgSend.strMessageId = obMsg.id;

                            obMessageLogic.MsgSend.strSetValue = obMsg.st;

                            obMessageLogic.MsgSend.strComCode = strComCode;

                            obMessageLogic.MsgSend.evtImageEdit += MsgSend_evtImageEdit;

                            SetUserNameFrorReply(obMessageLogic.MsgSend.MsgComNameTxt, obMsg);

                            obMessageLogic.MsgSend.evtSendMsg += onClickSend;

                            obMessageLogic.MsgSend.SendPersonGrid.Visibility = Visibility.Collapsed;

                            obRpyMsg.MsgSendGrd.Tag = obMsg;

                            // The editor sits in column 1, row 1 of the container's MsgSendGrd.
                            Grid.SetColumn(obMessageLogic.MsgSend, 1);

                            Grid.SetRow(obMessageLogic.MsgSend, 1);

                            obRpyMsg.MsgSendGrd.Children.Add(obMessageLogic.MsgSend);

                            // Marks the message as having an open reply. HideReply sets
                            // intReplyColor back to 1.
                            obMsg.actionname = "reply";

                            obMsg.intReplyColor = 2;

                            // The action grid is cleared so the reply container is its only child.
                            ActionGrid.Children.Clear();

                            ActionGrid.Children.Add(obRpyMsg);



                            // Records that a reply is open. onHideReply sets it back to -1.
                            obMessageLogic.intLastReplytag = 1;
                        }
                        else
                        {
                            obMsg.intReplyColor = 2;

                            // Reuse path. A WPF element can have only one logical parent, so
                            // obRpyMsg is removed from its old Grid before being added to this
                            // one; that old grid loses all its children.
                            if (obRpyMsg.Parent != null && obRpyMsg.Parent is Grid)
                            {
                                (obRpyMsg.Parent as Grid).Children.Clear();
                            }

                            ActionGrid.Children.Clear();

                            ActionGrid.Children.Add(obRpyMsg);

                            obMessageLogic.intLastReplytag = 1;
                        }
                    }
                    else
                    {

                    }
                }
            }





            catch (Exception e)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(e.Message, "onReplyMessage");
            }
        }



        #endregion Quote Message

        #region Draft Message

        private void onDraftMessage(object sender, MouseButtonEventArgs e)
        {
            try
            {
            }
            catch (Exception j)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(j.Message, "onDraftMessage");
            }
        }

        /// <summary>
        /// Builds the editor in one of three modes chosen by intTypeMsgEdit. 0 reopens a draft
        /// (blDraftSend). 1 copies the message's text and link into a new message (blUseText). Any
        /// other value resends the message's attached file ("usefile"). Nothing is shown unless a
        /// community with a non-empty ID is resolved, but the previous editor is closed either way.
        /// </summary>
        private void MakeDraftUseTextSendFileMsgEdit(Grid ActionGrid, NewMessageDetails1 obMsgDt, string strParentName, string strTitle, int intTypeMsgEdit)
        {
            try
            {
                int intInternet = obCommonFun.GetInternetValue();



                if (!(obMessageLogic.intLastDelForTag == -1))
                {
                    // The argument is true only in draft mode.
                    HideDeleteForward(intTypeMsgEdit == 0);

                    obMessageLogic.intLastDelForTag = -1;
                }

                // Unlike onReplyMessage, there is no reuse check: any open editor is closed and a
                // new one is always built.
                AllMsgSendHide(false, false);


                if (obMsgDt != null)
                {
                    string strMessageCode = obMsgDt.cn;

                    CommunitiesDetails obComDetail = null;

                    string strComCode = "";

                    // Draft mode uses the message's strCommunityCode. The other modes use the
                    // selected community unless its ID is "0", and then look up the message's co.
                    // Example: selected ID "0", co "12" looks up "12". With no match, obComDetail
                    // stays null and nothing is displayed.
                    if (intTypeMsgEdit == 0)
                    {
                        strComCode = obMsgDt.strCommunityCode;

                        obComDetail = obMessageLogic.lstComDetails.Find(x => x.strId == strComCode);
                    }
                    else
                    {
                        if (obMessageLogic.obSelectedCommunity.strId != "0")
                        {
                            obComDetail = obMessageLogic.obSelectedCommunity;
                        }
                        else
                        {
                            obComDetail = obMessageLogic.lstComDetails.Find(x => x.strId == obMsgDt.co);
                        }

                        if (obComDetail != null)
                            strComCode = obComDetail.strId;
                    }

                    if (obComDetail != null && strComCode.Length > 0)
                    {
                        obRpyMsg = new ReplyMessage();

                        obMessageLogic.isReplyActionOpened = true;

                        obRpyMsg.Tag = obMsgDt;

                        obMessageLogic.MsgSend = new MessageEdit(this, needRecipient, CurrentWindow);

                        obMessageLogic.MsgSend.evtUpdateStatus += ObMessageSend_evtUpdateStatus;

                        obMessageLogic.MsgSend.HideMessageSendControl(obComDetail.strNewMsgFormatting, false);

                        obMessageLogic.MsgSend.strParentName = strParentName;

                        obMessageLogic.MsgSend.strComCode = strComCode;

                        obMessageLogic.MsgSend.MsgComNameTxt.Text = strTitle;

                        obMessageLogic.MsgSend.MsgComNameTxt.Cursor = Cursors.Hand;

                        // Clicking the title text closes the editor through onHideReply.
                        obMessageLogic.MsgSend.MsgComNameTxt.MouseLeftButtonDown += onHideReply;

                        obMessageLogic.MsgSend.evtImageEdit += MsgSend_evtImageEdit;

                        obMessageLogic.MsgSend.evtDisplayDetails += MsgSend_evtDisplayDetails;

                        obMessageLogic.MsgSend.evtHideVisualPanel += EvtHideVisualPanel;

                        if (intTypeMsgEdit == 0)
                        {
                            // Draft mode subscribes evtRemoveDraft instead of evtSendMsg. Sending
                            // still ends in onClickSend, because that handler calls it last.
                            obMessageLogic.MsgSend.evtMultipleFileAttached += MsgSend_evtMultipleFileAttached;

                            obMessageLogic.MsgSend.evtUpdateMicStatus += MsgSend_evtUpdateMicStatus;

                            obMessageLogic.MsgSend.SaveImg.Visibility = Visibility.Visible;


                            obMessageLogic.MsgSend.strAction = "new";

                            obMessageLogic.MsgSend.strMessageId = "";

                            obMessageLogic.MsgSend.SubmitImg.Tag = obMsgDt;

                            obMessageLogic.MsgSend.strSetValue = obMessageLogic.strSetValue;

                            // The saved text is rendered into the rich text box, with its
                            // formatting and emoticons, by the shared Formatting instance.
                            Formatting.Instance().TextFormatingAndEmoticonsDisplay(obMsgDt.tx, obMessageLogic.MsgSend.MsgRichTextBox);

                            obMessageLogic.MsgSend.blDraftSend = true;

                            obMessageLogic.MsgSend.LinkTxt.removePlaceHolder();

                            obMessageLogic.MsgSend.LinkTxt.Text = obMsgDt.ul;

                            // A draft with fl "Yes" gets its file re-attached from the upload
                            // folder joined with fn, shown under the original file name.
                            if (obMsgDt.fl == "Yes")
                            {
                                obMessageLogic.MsgSend.AttachFile(DialogueLibCommonStaticData.strPathUpload + obMsgDt.fn, obMsgDt.strOrignalFileName, "File", true);
                            }

                            obMessageLogic.MsgSend.evtRemoveDraft += MsgSend_evtRemoveDraft;

                            obMessageLogic.MsgSend.evtMultipleSendMsg += MsgSend_evtMultipleSendMsg;

                            // Recipients are set up by GetPeopleGroup, except for a Conversation
                            // message whose cv names a loaded topic. In that case all three
                            // recipient panels are hidden and the title becomes e.g. "Title (vn)".
                            // A cv that is empty, "none" or not found falls back to
                            // GetPeopleGroup.
                            if (obMsgDt.ty != "Conversation")
                                GetPeopleGroup(obMsgDt, strComCode, intTypeMsgEdit == 0);
                            else
                            {
                                if (!string.IsNullOrEmpty(obMsgDt.cv) && obMsgDt.cv != "none")
                                {
                                    DialogueVisualPanel.DialogueVisualPanelData tpc = obMessageLogic.lstTopics.ToList().Find(x => x.strId == obMsgDt.cv);

                                    if (tpc != null)
                                    {
                                        obMessageLogic.MsgSend.SendPersonGrid.Visibility = Visibility.Collapsed;

                                        obMessageLogic.MsgSend.SendGroupGrd.Visibility = Visibility.Collapsed;

                                        obMessageLogic.MsgSend.EveryoneGrid.Visibility = Visibility.Collapsed;

                                        obMessageLogic.MsgSend.MsgComNameTxt.Text = strTitle + " (" + obMsgDt.vn + ")";
                                    }
                                    else
                                    {
                                        GetPeopleGroup(obMsgDt, strComCode, intTypeMsgEdit == 0);
                                    }
                                }

                                else
                                {
                                    GetPeopleGroup(obMsgDt, strComCode, intTypeMsgEdit == 0);
                                }
                            }
                        }
                        else if (intTypeMsgEdit == 1)
                        {
                            obMessageLogic.MsgSend.evtMultipleFileAttached += MsgSend_evtMultipleFileAttached;

                            obMessageLogic.MsgSend.evtUpdateMicStatus += MsgSend_evtUpdateMicStatus;

                            obMessageLogic.MsgSend.strAction = "new";

                            obMessageLogic.MsgSend.strMessageId = "";

                            // Takes strSetValue from the message itself, whereas draft mode uses
                            // obMessageLogic.strSetValue.
                            obMessageLogic.MsgSend.strSetValue = obMsgDt.st;

                            Formatting.Instance().TextFormatingAndEmoticonsDisplay(obMsgDt.tx, obMessageLogic.MsgSend.MsgRichTextBox);

                            obMessageLogic.MsgSend.LinkTxt.removePlaceHolder();

                            obMessageLogic.MsgSend.LinkTxt.Text = obMsgDt.ul;

                            obMessageLogic.MsgSend.blUseText = true;

                            obMessageLogic.MsgSend.evtSendMsg += onClickSend;

                            obMessageLogic.MsgSend.evtMultipleSendMsg += MsgSend_evtMultipleSendMsg;


                            GetPeopleGroup(obMsgDt, strComCode, intTypeMsgEdit == 0);
                        }
                        else
                        {
                            obMessageLogic.MsgSend.SaveImg.Visibility = Visibility.Collapsed;

                            obMessageLogic.MsgSend.strAction = "usefile";

                            obMessageLogic.MsgSend.blSendFile = true;

                            // Incoming messages (io "in", any case) use id. Outgoing ones use id
                            // when blUpdateMsgCode is set, else strSentMsgCode. Example: io "OUT",
                            // blUpdateMsgCode false gives strSentMsgCode.
                            obMessageLogic.MsgSend.strMessageId = obMsgDt.io.ToLower() == "in" ? obMsgDt.id : obMsgDt.blUpdateMsgCode ? obMsgDt.id : obMsgDt.strSentMsgCode;

                            obMessageLogic.MsgSend.strSendFileMessageDate = obMsgDt.dt;

                            obMessageLogic.MsgSend.strSendFileFileSize = obMsgDt.fs;

                            obMessageLogic.MsgSend.strSetValue = obMsgDt.st;

                            // The attach menu is hidden and the attachment grid shows the original
                            // file name, so the file being resent cannot be swapped.
                            obMessageLogic.MsgSend.AttachMenuStack.Visibility = Visibility.Collapsed;

                            obMessageLogic.MsgSend.AttachGrid.Visibility = Visibility.Visible;

                            obMessageLogic.MsgSend.AttachTxt.Text = obMsgDt.strOrignalFileName;

                            obMessageLogic.MsgSend.evtSendMsg += onClickSend;

                            obMessageLogic.MsgSend.evtMultipleSendMsg += MsgSend_evtMultipleSendMsg;

                            GetPeopleGroup(obMsgDt, strComCode, intTypeMsgEdit == 0);
                        }


                        // Same placement as the reply path: column 1, row 1 inside the container,
                        // which then replaces the action grid's contents.
                        Grid.SetColumn(obMessageLogic.MsgSend, 1);

                        Grid.SetRow(obMessageLogic.MsgSend, 1);

                        obRpyMsg.MsgSendGrd.Children.Add(obMessageLogic.MsgSend);

                        ActionGrid.Children.Clear();

                        ActionGrid.Children.Add(obRpyMsg);
                    }
                }
            }
            catch (Exception e)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(e.Message, "MakeDraftUseTextSendFileMsgEdit");
            }
        }


        /// <summary>
        /// Sets the editor's recipient panels. With a selected community (ID not "0") and loaded
        /// members or groups, each panel is shown only if its list is non-empty and the community's
        /// formatting string contains "person", "group" or "everyone". If person or group ends up
        /// visible, obComDetails is set to null, which skips the member-list refresh below. A null
        /// obComDetails with isDraft instead restores the draft's own recipients.
        /// </summary>
        private void GetPeopleGroup(NewMessageDetails1 obMsgDt, string strComCode, bool isDraft)
        {
            try
            {
                CommunitiesDetails obComDetails = null;

                if (obMessageLogic.obSelectedCommunity.strId != "0")
                {
                    obComDetails = obMessageLogic.obSelectedCommunity;

                    bool acMembersAvl = obMessageLogic.lstMemberDt != null && obMessageLogic.lstMemberDt.Count > 0;

                    bool acGroupsAvl = obMessageLogic.lstGroupDt != null && obMessageLogic.lstGroupDt.Count > 0;

                    if (acMembersAvl || acGroupsAvl)
                    {
                        bool isPersonAllowed = obCommonFun.FindKeyInString(obComDetails.strNewMsgFormatting, "person");

                        bool isGroupAllowed = obCommonFun.FindKeyInString(obComDetails.strNewMsgFormatting, "group");

                        bool isEveryoneAllowed = obCommonFun.FindKeyInString(obComDetails.strNewMsgFormatting, "everyone");





                        // Example: 3 members, 0 groups, formatting "person,everyone". Person is
                        // shown and group is hidden. Everyone is shown, and obComDetails becomes
                        // null.
                        if (acMembersAvl && isPersonAllowed)
                        {
                            obMessageLogic.MsgSend.SendPersonGrid.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // The flag is cleared so the later either-visible check ignores a list
                            // that exists but is not allowed.
                            acMembersAvl = false;

                            obMessageLogic.MsgSend.SendPersonGrid.Visibility = Visibility.Collapsed;
                        }

                        if (acGroupsAvl && isGroupAllowed)
                        {
                            obMessageLogic.MsgSend.SendGroupGrd.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            acGroupsAvl = false;

                            obMessageLogic.MsgSend.SendGroupGrd.Visibility = Visibility.Collapsed;
                        }


                        if (acMembersAvl || acGroupsAvl)
                        {
                            obComDetails = null;

                            if (isEveryoneAllowed)
                            {
                                obMessageLogic.MsgSend.EveryoneGrid.Visibility = Visibility.Visible;
                            }

                            else
                                obMessageLogic.MsgSend.EveryoneGrid.Visibility = Visibility.Collapsed;
                        }
                        else

                            obMessageLogic.MsgSend.EveryoneGrid.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // With no selected community, the message's co picks the community, and that
                    // leads into the refresh below.
                    obComDetails = obMessageLogic.lstComDetails.Find(x => x.strId == obMsgDt.co);
                }

                if (obComDetails != null)
                {
                    // The member list is refreshed only when strSelectedComRef is "0". Otherwise
                    // all three panels are hidden.
                    if (DialogueLibCommonStaticData.strSelectedComRef == "0")
                    {
                        int intInternet = obCommonFun.GetInternetValue();

                        // The draft message and editor are passed only when isDraft is true, null
                        // otherwise.
                        obCommonFun.UpdateMemberlist(obMessageLogic, "", true, null, false, isDraft ? obMsgDt : null, isDraft ? obMessageLogic.MsgSend : null, obMessageLogic.isShowTopicContext,intInternet, DialogueLibCommonStaticData.dicBaseURLs["newbase"], DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, strComCode, obMessageLogic.MsgSend.SendPersonGrid, obMessageLogic.MsgSend.strParentName, obMessageLogic.MsgSend.SendGroupGrd, obMessageLogic.MsgSend.EveryoneGrid, obMessageLogic.lstMemberDt, obMessageLogic.lstGroupDt, obMessageLogic.GetListofAvailablity(), DialogueLibCommonStaticData.lstMemberProfileDownload, obComDetails.strNewMsgFormatting, Dispatcher, obMessageLogic.needToCalRecientAPIEveryTime);

                        // With no connection (GetInternetValue returns 0), the Everyone panel is
                        // hidden after the update.
                        if (intInternet == 0) obMessageLogic.MsgSend.EveryoneGrid.Visibility = Visibility.Collapsed;
                    }

                    else
                    {
                        obMessageLogic.MsgSend.SendPersonGrid.Visibility = Visibility.Collapsed;

                        obMessageLogic.MsgSend.SendGroupGrd.Visibility = Visibility.Collapsed;

                        obMessageLogic.MsgSend.EveryoneGrid.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (isDraft)
                    {
                        obMessageLogic.MsgSend.UpdateReciepent(obMsgDt);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures here are only written to the console, never shown.
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Called as a draft is sent; sender is the outgoing NewMessageDetails1. With e null, the
        /// original draft is deleted, the new message queued, the editor closed and the send thread
        /// started. With e set, the message file is rewritten and counts refreshed. Both paths
        /// finish with onClickSend.
        /// </summary>
        private void MsgSend_evtRemoveDraft(object sender, EventArgs e)
        {
            try
            {
                NewMessageDetails1 obMsgDet = (NewMessageDetails1)sender;

                if (e == null)
                {
                    // The draft is read from obRpyMsg.Tag before HideReply, because HideReply sets
                    // obRpyMsg to null.
                    NewMessageDetails1 obMessage = (NewMessageDetails1)obRpyMsg.Tag;

                    DeleteMsg(obMessage);

                    AfterAddToQueue(obMsgDet, true);

                    HideReply();

                    obMessageLogic.obMessageSend.onThreadSendMsg(false);


                }
                else
                {
                    // Enter and Exit are paired in try/finally, so the monitor is released even if
                    // writing the file throws.
                    obMessageLogic.EnterMonitorMessageList("Enter write AfterAddToQueue");

                    try
                    {
                        obMessageLogic.WriteMessageFile();
                    }
                    finally
                    {
                        obMessageLogic.ExitMonitorMessageList("Exit write AfterAddToQueue");
                    }




                    HideReply();

                    UpdateConversationandMessageCount();
                }

                onClickSend(sender, null);
            }
            catch (Exception x)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(x.Message, "MsgSend_evtRemoveDraft");
            }
        }


        /// <summary>
        /// Rebuilds the filter names and the main, attachment and draft counts. It zeroes them,
        /// runs VerifyingMessage over every non-header message for the selected community ref, then
        /// shows the counts. The collected names are de-duplicated before being pushed to the
        /// filter list.
        /// </summary>
        private void UpdateConversationandMessageCount()
        {
            try
            {
                string strConversationcode = obMessageLogic.obSelectedCommunity.strName;

                obMessageLogic.strLstFilterUsrName.Clear();

                obMessageLogic.intMainMessageCount = 0;

                obMessageLogic.intMessageAttachmentCount = 0;

                obMessageLogic.intMessageDraftCount = 0;

                foreach (NewMessageDetails1 pt in obMessageLogic.lstMsgDetails)
                {
                    if (!pt.blHeaderVisiblity)

                        obMessageLogic.VerifyingMessage(pt, DialogueLibCommonStaticData.strSelectedComRef, true, Dispatcher);

                }

                obMessageLogic.DisplayNumMessage(0, Dispatcher);

                // Duplicates are judged by ConversationFilterDataEqualityComparer, not by
                // reference.
                var strDist = obMessageLogic.strLstFilterUsrName.Distinct(new ConversationFilterDataEqualityComparer()).ToList();

                obMessageLogic.strLstFilterUsrName = strDist;

                AddFilterName(obMessageLogic.strLstFilterUsrName);
            }
            catch (Exception excp)
            {
                Console.WriteLine(excp.StackTrace);
            }
        }

        /// <summary>
        /// Fills the reply title. Personal messages show the author name an as plain text and clear
        /// both hyperlinks. Other types get a bold first link, which shows "Everyone", vn for
        /// Conversation, or gn otherwise, and a second link for the author. The author link is
        /// shown after " / " only when HasMessageAuthorReplyPermission allows it.
        /// </summary>
        private void SetUserNameFrorReply(TextBlock txt, NewMessageDetails1 obMsg)
        {
            try
            {
                if (obMsg.ty == "Personal")
                {
                    txt.Text = obMsg.ty == "Personal" ? obMsg.an : obMsg.vn;



                    obMessageLogic.MsgSend.replyFirstMember = null;

                    obMessageLogic.MsgSend.replySecondMember = null;
                }
                else
                {
                    string strName = obMsg.ty == "Everyone" ? "Everyone" : obMsg.ty == "Conversation" ? obMsg.vn : obMsg.gn;

                    obMessageLogic.MsgSend.replyFirstMember = new Hyperlink(new Run(strName));

                    // The message is kept on the first link's Tag.
                    obMessageLogic.MsgSend.replyFirstMember.Tag = obMsg;

                    obMessageLogic.MsgSend.replySecondMember = new Hyperlink(new Run(obMsg.an));

                    obMessageLogic.MsgSend.replyFirstMember.Click += ReplyFirstMemberClick;

                    obMessageLogic.MsgSend.replyFirstMember.Foreground = StyleLibrary.Instance().scbTextColor;

                    obMessageLogic.MsgSend.replySecondMember.Click += ReplySecondMemberClick;

                    obMessageLogic.MsgSend.replySecondMember.Foreground = StyleLibrary.Instance().scbTextColor;

                    obMessageLogic.MsgSend.replyFirstMember.FontWeight = FontWeights.Bold;

                    obMessageLogic.MsgSend.replySecondMember.FontWeight = FontWeights.Regular;

                    txt.Inlines.Add(obMessageLogic.MsgSend.replyFirstMember);

                    // The second link is always created and wired but only displayed with this
                    // permission.
                    if (obMessageLogic.HasMessageAuthorReplyPermission(obMsg))
                    {
                        txt.Inlines.Add(" / ");

                        txt.Inlines.Add(obMessageLogic.MsgSend.replySecondMember);

                    }
                }

                // Reply editors get iSAutoSaveSave true when the autosave file is missing from the
                // member folder, and false when it exists.
                if (obMessageLogic.MsgSend.strParentName == "Reply")
                {
                    if (!File.Exists(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strAutoSaveFile)) obMessageLogic.MsgSend.iSAutoSaveSave = true;

                    else obMessageLogic.MsgSend.iSAutoSaveSave = false;
                }
            }
            catch (Exception e)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(e.Message, "SetUserNameFrorReply");
            }
        }

        /// <summary>
        /// Makes the author link bold and the first link regular; ReplyFirstMemberClick does the
        /// reverse, so the bold one marks the current choice.
        /// </summary>
        private void ReplySecondMemberClick(object sender, RoutedEventArgs e)
        {
            try
            {
                obMessageLogic.MsgSend.replySecondMember.FontWeight = FontWeights.Bold;

                obMessageLogic.MsgSend.replyFirstMember.FontWeight = FontWeights.Regular;
            }
            catch (Exception excp)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(excp.Message, "ReplySecondMemberClick");
            }
        }

        private void ReplyFirstMemberClick(object sender, RoutedEventArgs e)
        {
            try
            {
                obMessageLogic.MsgSend.replySecondMember.FontWeight = FontWeights.Regular;

                obMessageLogic.MsgSend.replyFirstMember.FontWeight = FontWeights.Bold;
            }
            catch (Exception excp)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(excp.Message, "ReplyFirstMemberClick");
            }
        }

        #endregion Draft Message

        /// <summary>
        /// Closes the editor, raises evtShowMainMessageSend with null arguments so the main
        /// composer can be shown, and resets intLastReplytag to -1.
        /// </summary>
        private void onHideReply(object sender, MouseButtonEventArgs e)
        {
            try
            {
                HideReply();

                evtShowMainMessageSend?.Invoke(null, null);

                obMessageLogic.intLastReplytag = -1;
            }
            catch (Exception excp)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(excp.Message, "onHideReply");
            }
        }

        /// <summary>
        /// Takes down the inline editor and returns the ID of its message, or "" if none was open.
        /// isReplyActionOpened is cleared even when no editor exists. Messages collected in
        /// lstMessagesWhileOpenReply get isActionOpened reset and the list view is refreshed.
        /// </summary>
        public string HideReply(bool needtoUpdateActinVisiblity = true, bool needToShowHeaderMessageEdit = false)
        {
            string strMessageID = "";

            try
            {
                obMessageLogic.isReplyActionOpened = false;

                if (obRpyMsg != null)
                {
                    NewMessageDetails1 obMsg = (NewMessageDetails1)obRpyMsg.Tag;

                    strMessageID = obMsg.id;

                    obMessageLogic.MsgSend.SubmitImg.Visibility = Visibility.Visible;

                    obRpyMsg.MsgSendGrd.Children.Clear();

                    if (obMessageLogic.MsgSend != null)
                    {
                        // Attachments are reset before the editor reference is dropped.
                        obMessageLogic.MsgSend.ResetAttachMent(false);
                    }

                    // Both fields are cleared together. onReplyMessage treats a null obRpyMsg as
                    // meaning no editor is open.
                    obMessageLogic.MsgSend = null;

                    obRpyMsg = null;

                    if (obMessageLogic.lstMessagesWhileOpenReply != null && obMessageLogic.lstMessagesWhileOpenReply.Count > 0)
                    {
                        foreach (NewMessageDetails1 obTmp in obMessageLogic.lstMessagesWhileOpenReply)
                        {
                            obTmp.isActionOpened = false;
                        }

                        obMessageLogic.lstMessagesWhileOpenReply.Clear();

                        obMessageLogic.RefreshMessageListView();
                    }

                    // Passing false keeps the message's action area visible. onReplyMessage does
                    // this through AllMsgSendHide when the same message is reopened.
                    if (needtoUpdateActinVisiblity) obMsg.blActionVisiblity = false;

                    // Reverses the reply colour 2 set when the editor opened.
                    obMsg.intReplyColor = 1;

                    obMsg.isOnlyMesssage = true;

                    if (needToShowHeaderMessageEdit)
                    {
                        evtShowMainMessageSend?.Invoke(null, null);
                    }
                }
            }
            catch (Exception e)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(e.Message, "HideReply");
            }

            return strMessageID;
        }



        /// <summary>
        /// Underlines a tab label while the pointer is over it; Txt_MouseLeave removes it.
        /// </summary>
        private void Txt_MouseEnter(object sender, MouseEventArgs e)
        {
            TextBlock tBlock = (TextBlock)sender;

            tBlock.TextDecorations = TextDecorations.Underline;
        }

        private void Txt_MouseLeave(object sender, MouseEventArgs e)
        {
            TextBlock tBlock = (TextBlock)sender;

            tBlock.TextDecorations = null;
        }

        /// <summary>
        /// Handles the All/In/Out tabs. The clicked label's Tag, which must be non-null, is
        /// compared with each tab's Tag, and the match becomes bold. That type is stored in
        /// strMsgType and messages are requested again.
        /// </summary>
        private void Txt_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tBlock = (TextBlock)sender;

            string strType = tBlock.Tag.ToString();

            FontWeight selectTxt = FontWeights.Bold;

            FontWeight unSelectTxt = FontWeights.Regular;

            obMsgComSubPart.AllTxt.FontWeight = (obMsgComSubPart.AllTxt.Tag.ToString() == strType) ? selectTxt : unSelectTxt;

            obMsgComSubPart.InTxt.FontWeight = (obMsgComSubPart.InTxt.Tag.ToString() == strType) ? selectTxt : unSelectTxt;

            obMsgComSubPart.OutTxt.FontWeight = (obMsgComSubPart.OutTxt.Tag.ToString() == strType) ? selectTxt : unSelectTxt;

            obMessageLogic.strMsgType = strType;

            obMessageLogic.CallRequestMessageAsync(Dispatcher, obMessageType, false, true, false, false);
        }

        #region Filter Name

        /// <summary>
        /// Overload that refreshes the filter list from the current strLstFilterUsrName.
        /// </summary>
        public void AddFilterName()
        {
            try
            {
                AddFilterName(obMessageLogic.strLstFilterUsrName);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        #endregion Filter Name
    }
}
