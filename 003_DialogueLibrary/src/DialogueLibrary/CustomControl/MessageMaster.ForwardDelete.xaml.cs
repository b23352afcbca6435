/*
 * These are the per-message action handlers of MessageMaster: forwarding, delete confirmation,
 * "send file" and "use text" drafts, archive-file saving, and placing the main message editor.
 * onForwardTap fills the forward panel. In live mode it builds person and group lists that leave
 * out the message's own person and group; in archive mode it shows a community list and finds the
 * downloaded attachment. onSendForward then reads the chosen recipients and queues the message
 * through SendMessageQueue. onDeleteTap opens the confirmation, and onYesDeleteTap deletes through
 * DeleteMsg and then acts on the message's intMsgStatus. Writes to the message list run inside
 * EnterMonitorMessageList/ExitMonitorMessageList pairs, and HideDeleteForward is always followed
 * by resetting intLastDelForTag to -1.
 */
using BinaryFormating = TelleTra.Logic.BinaryFormating;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO;
using System.Web.Script.Serialization;
using System.Threading;
using System.Text.RegularExpressions;
using System.Media;
using System.Drawing;
using System.Diagnostics;
using System.Web;
using DialogueLibrary.Logic;
using Microsoft.Win32;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.Message.Logic;
using DialogueLibrary.CustomControl.Message;

namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// Interaction logic for MessageMaster.xaml
    /// </summary>
    public partial class MessageMaster : UserControl, DialogueLibrary.Message.Logic.DownloadFileLogic.DownloadFileLogicInterface, DialogueLibrary.CustomControl.Message.Logic.MessageLogic.MessageLogicInterface, MessageMaster.NotesInterface
    {
        /// <summary>
        /// Takes the message from the grid's Tag, closes the delete/forward panel, marks the
        /// message with action "replysend" and opens a draft editor in "SendFile" mode with the
        /// code 2. Exceptions are only written to the console, so a grid without a
        /// NewMessageDetails1 tag does nothing visible.
        /// </summary>
        private void SendFileMouseLeftButtonDown(Grid ActionGrid)
        {
            try
            {
                NewMessageDetails1 obMsgDt = (NewMessageDetails1)ActionGrid.Tag;

                // Here HideDeleteForward gets false. The delete, cancel and forward-send paths
                // below pass true.
                HideDeleteForward(false);
                // Every HideDeleteForward call in this file is followed by this reset to -1. Keep
                // the pair together when adding new close paths.
                obMessageLogic.intLastDelForTag = -1;
                obMsgDt.actionname = "replysend";
                MakeDraftUseTextSendFileMsgEdit(ActionGrid, obMsgDt, "SendFile", DialogueLibCommonStaticData.GetText("sendfiletitle"), 2);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Twin of SendFileMouseLeftButtonDown. It differs only in the action name "replyuse", the
        /// "UseText" mode, the title key and the code 1 passed to MakeDraftUseTextSendFileMsgEdit.
        /// </summary>
        private void UseTextMouseLeftButtonDown(Grid ActionGrid)
        {
            try
            {
                NewMessageDetails1 obMsgDt = (NewMessageDetails1)ActionGrid.Tag;
                HideDeleteForward(false);
                obMessageLogic.intLastDelForTag = -1;
                obMsgDt.actionname = "replyuse";
                MakeDraftUseTextSendFileMsgEdit(ActionGrid, obMsgDt, "UseText", DialogueLibCommonStaticData.GetText("usetexttitle"), 1);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends the message tagged on the clicked image to the recipients chosen in the forward
        /// panel. It joins the selected names and ids into comma-separated strings, then queues the
        /// message only when GetInternetValue returns 1 and a session status object exists. With
        /// any other internet value the handler ends without a message.
        /// </summary>
        private void onSendForward(object sender, MouseButtonEventArgs e)
        {
            try
            {
                WebServiceAPI obAPI1 = new WebServiceAPI();

                bool sendEveryone = obSubMenu.SendEveryoneCb.IsChecked.Value;

                int itn1 = obCommonFun.GetInternetValue();
                int s = 0, g = 0;
                string strPerson = "";
                string strPersonId = "", strGroup = "", strGroupId = "", strAction = "resend";
                string strCommunityTemplate = "none";

                // A person selection takes priority: the group panel is read only when no person
                // is selected, so a forward goes to persons or to groups, never to both from the
                // panels.
                if (obSubMenu.obPersonVisualPanel.VisualPanellstbx.SelectedItems.Count > 0)
                {
                    string id = "", name = "";

                    // The loop walks SelectedItems from last to first, so the joined strings come
                    // out in reverse order. For example, selected items A then B give ",B,A",
                    // which becomes "B,A" after the leading comma is removed.
                    for (int i = obSubMenu.obPersonVisualPanel.GetList().SelectedItems.Count - 1; i >= 0; i--)
                    {

                        Grid temp = obSubMenu.obPersonVisualPanel.GetList().SelectedItems[i] as Grid;

                        // Each selected entry must be a Grid whose first child is a
                        // DialogueVisualPanelItem carrying DialogueVisualPanelData in its Tag. Any
                        // other layout throws and is caught by the outer handler.
                        DialogueVisualPanel.DialogueVisualPanelData obpanelData = ((DialogueVisualPanel.DialogueVisualPanelData)(((DialogueVisualPanel.DialogueVisualPanelItem)temp.Children[0]).Tag));

                        id = id + "," + obpanelData.strId;
                        name = name + "," + obpanelData.strName;

                    }
                    // Every pass prepends a comma, so this is true whenever at least one item was
                    // selected, even if its name is empty. Remove(0, 1) then strips that leading
                    // comma.
                    if (name.Length > 0)
                    {
                        name = name.Remove(0, 1);
                        id = id.Remove(0, 1);

                        strPerson = name;
                        strPersonId = id;
                        // s and g are passed to SendMessageQueue as flags for which recipient kind
                        // was filled in; at most one of them becomes 1.
                        s = 1;
                    }
                }
                else if (obSubMenu.obGroupVisualPanel.VisualPanellstbx.SelectedItems.Count > 0)
                {
                    string id = "", name = "";
                    for (int i = obSubMenu.obGroupVisualPanel.GetList().SelectedItems.Count - 1; i >= 0; i--)
                    {
                        Grid temp = obSubMenu.obGroupVisualPanel.GetList().SelectedItems[i] as Grid;

                        DialogueVisualPanel.DialogueVisualPanelData obpanelData = ((DialogueVisualPanel.DialogueVisualPanelData)(((DialogueVisualPanel.DialogueVisualPanelItem)temp.Children[0]).Tag));

                        id = id + "," + obpanelData.strId;
                        name = name + "," + obpanelData.strName;

                    }
                    if (name.Length > 0)
                    {
                        name = name.Remove(0, 1);
                        id = id.Remove(0, 1);

                        strGroup = name;
                        strGroupId = id;
                        g = 1;

                    }

                }

                if (itn1 == 1 && DialogueLibCommonStaticData.obSessionStatus != null)
                {
                    // The selection test and the everyone checkbox are combined with a
                    // non-short-circuit OR; either one is enough to send. With neither, the user
                    // gets the "messageformpersonalert" text.
                    if ((s > 0 || g > 0) | sendEveryone)
                    {
                        NewMessageDetails1 obMsgDts = (NewMessageDetails1)((System.Windows.Controls.Image)sender).Tag;
                        // The code sent is the message id for messages whose io is "in", or for
                        // others with blUpdateMsgCode set. In every other case it is
                        // strSentMsgCode.
                        string strSentMsgCode = obMsgDts.io == "in" ? obMsgDts.id : obMsgDts.blUpdateMsgCode ? obMsgDts.id : obMsgDts.strSentMsgCode;

                        // In live mode the community comes from the message's own co value, and
                        // the message is queued as a "resend" with its original text, file and
                        // date fields. The returned status is not used in this branch, and the
                        // panel is not closed here.
                        if (obMessageType == MessagesType.live)
                        {
                            string strComCode = obMsgDts.co;
                            CommunitiesDetails obComDetails = obMessageLogic.lstComDetails.Find(k => k.strId == strComCode);

                            if (obComDetails != null)
                            {
                                int status = obMessageLogic.obMessageSend.SendMessageQueue(obMsgDts.tx, strComCode, strSentMsgCode, obSubMenu.strFilePath,
                                                            obMsgDts.dt, obMsgDts.fs, obMsgDts.strOrignalFileName,
                                                            obMsgDts.ul, "", strPerson, strGroup, strPersonId, strGroupId, "", strAction, "", strCommunityTemplate,
                                                            "", obMsgDts.st, "", itn1, obComDetails, s, g, false, false, false, false, false, false, false,
                                                            obSubMenu.SendEveryoneCb,
                                                            null, null,
                                                            obSubMenu.SendEveryoneGrid, obSubMenu.SendPersonGrid, obSubMenu.SendGroupGrid,
                                                            evtForwardSend, evtMultipleForwrad, null, null, null, obMessageLogic.lstComDetails, null);
                            }
                            else
                            {
                                evtUpdateStatus?.Invoke("Community is not availble.", null);
                            }
                        }
                        else
                        {

                            // In archive mode the community is the one picked in the forward panel
                            // (the Tag of SendComTxt). The message is queued as "new" with no
                            // message code, and it uses the file path and name that onForwardTap
                            // prepared for the attachment.
                            String strComCode = obSubMenu.SendComTxt.Tag.ToString();

                            CommunitiesDetails obComDetails = obMessageLogic.lstComDetails.Find(k => k.strId == strComCode);

                            if (obComDetails != null)
                            {
                                int status = obMessageLogic.obMessageSend.SendMessageQueue(obMsgDts.tx, null, null, obSubMenu.strFilePath, "", "",
                                                                                            obSubMenu.strFileName, obMsgDts.ul, "", strPerson, strGroup, strPersonId, strGroupId,
                                                                                            "", "new", "", "none", "", obMsgDts.st, "", itn1, obComDetails, s, g, false, false,
                                                                                            false, false, false, false, false, obSubMenu.SendEveryoneCb, null, null,
                                                                                            obSubMenu.SendEveryoneGrid, obSubMenu.SendPersonGrid, obSubMenu.SendGroupGrid,
                                                                                            evtArchQueueAdd, evtArchQueueMultipleAdd, null, null, null, obMessageLogic.lstComDetails, null);
                                // Only a status of 1 from SendMessageQueue closes the forward
                                // panel; on any other value it stays open.
                                if (status == 1)
                                {
                                    HideDeleteForward(true);
                                    obMessageLogic.intLastDelForTag = -1;
                                }

                            }
                            else
                            {
                                // When the picked community is not in lstComDetails, a status text
                                // is raised and the panel is closed without sending.
                                evtUpdateStatus?.Invoke("Community is not availble.", null);
                                HideDeleteForward(true);
                                obMessageLogic.intLastDelForTag = -1;
                            }


                        }



                    }
                    else
                    {
                        MessageBox.Show(DialogueLibCommonStaticData.GetText("messageformpersonalert"), DialogueLibCommonStaticData.GetText("logodetail"));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Cancel button of the delete confirmation: closes the panel and deletes nothing.
        /// </summary>
        private void onNoDeleteTap(object sender, MouseButtonEventArgs e)
        {
            try
            {
                HideDeleteForward(true);
                obMessageLogic.intLastDelForTag = -1;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Confirms deletion of the message held in the clicked TextBlock's Tag. The panel is
        /// closed before any deletion work starts, so it also closes when the Tag is null.
        /// </summary>
        private void onYesDeleteTap(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBlock txtYesDelete = (TextBlock)sender;
                NewMessageDetails1 obMsg = (NewMessageDetails1)(txtYesDelete.Tag);


                HideDeleteForward(true);
                obMessageLogic.intLastDelForTag = -1;

                if (obMsg != null)
                {
                    string element_fileLoc = obMsg.fl;
                    int element_intMsgStatus = obMsg.intMsgStatus;



                    // In live mode the follow-up depends on intMsgStatus. For -1, the upload is
                    // stopped and the file rewritten. For 2, DeleteMessage is called with the code
                    // from DeleteMsg. For 1, the message is removed from the send queue and the
                    // file rewritten. Any other status, for example 0, only gets the local removal
                    // done by DeleteMsg.
                    if (obMessageType == MessagesType.live)
                    {
                        if (element_intMsgStatus == -1)
                        {
                            // The upload object attached to the message, if any, gets
                            // intStopUpload set to 0 before the message is removed.
                            if (obMsg.obWSA != null)
                                obMsg.obWSA.intStopUpload = 0;

                            string wsocode1 = DeleteMsg(obMsg);

                            // Enter and Exit are paired through finally, so the monitor is
                            // released even when WriteMessageFile throws. DeleteMsg has already
                            // entered and left the same monitor and written the file once in live
                            // mode; this is a second write under a fresh lock.
                            obMessageLogic.EnterMonitorMessageList("Enter Write 1 onYesDeleteTap");
                            try
                            {
                                obMessageLogic.WriteMessageFile();
                            }
                            finally
                            {
                                obMessageLogic.ExitMonitorMessageList("Exit Write 1 onYesDeleteTap");
                            }

                        }
                        else
                        {
                            string wsocode = DeleteMsg(obMsg);
                            // wsocode is the code DeleteMsg returned. It is "" if DeleteMsg failed
                            // before computing it.
                            if (element_intMsgStatus == 2)
                                obMessageLogic.DeleteMessage(wsocode, obMsg.co, obMsg);
                            else if (element_intMsgStatus == 1)
                            {
                                obMessageLogic.obMessageSend.RemoveMessageFromQueue(false, obMsg);

                                obMessageLogic.EnterMonitorMessageList("Enter Write 2 onYesDeleteTap");
                                try
                                {
                                    obMessageLogic.WriteMessageFile();
                                }
                                finally
                                {
                                    obMessageLogic.ExitMonitorMessageList("Exit Write 2 onYesDeleteTap");
                                }
                            }
                        }
                    }
                    else
                    {
                        DeleteMsg(obMsg);
                    }

                    // Refreshes the displayed message count after whichever deletion path ran.
                    obMessageLogic.DisplayNumMessage(0, Dispatcher);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Rewrites the archive file of the selected date. The old file is deleted first. If
        /// messages remain, those without a visible header are serialized back to the same path. If
        /// none remain, the date is removed from the pipe-separated index ArchiveFileDetails.txt,
        /// and that index is deleted when it becomes empty. Errors show a box only when
        /// blDisplayException is set.
        /// </summary>
        private void SaveArchiveMessage()
        {
            try
            {
                if (File.Exists(obMsgComSubPart.obArchiveDateChange.strSelectedFile))
                {
                    File.Delete(obMsgComSubPart.obArchiveDateChange.strSelectedFile);
                }

                if (obMessageLogic.lstMsgDetails.Count > 0)
                {
                    List<NewMessageDetails1> lstToArchive = new List<NewMessageDetails1>();
                    foreach (NewMessageDetails1 obMsg in obMessageLogic.lstMsgDetails)
                    {
                        // Entries with blHeaderVisiblity set are left out of the saved archive;
                        // only the other entries are serialized.
                        if (!obMsg.blHeaderVisiblity)
                        {
                            lstToArchive.Add(obMsg);
                        }
                    }
                    BinaryFormating obBinary = new BinaryFormating();
                    obBinary.BinaryFormatingSerializing(lstToArchive, obMsgComSubPart.obArchiveDateChange.strSelectedFile);
                }
                else
                {
                    if (File.Exists(DialogueLibCommonStaticData.strPathUserArchiveFolder + "ArchiveFileDetails.txt"))
                    {
                        string strContent = File.ReadAllText(DialogueLibCommonStaticData.strPathUserArchiveFolder + "ArchiveFileDetails.txt");
                        // Example: index content "d1|d2|d3" with selected date "d2" becomes the
                        // list d1, d3 and is written back as "d1|d3". List.Remove drops only the
                        // first matching entry, and the index is rewritten only if a match was
                        // found.
                        string[] strAllFiles = strContent.Split(new char[] { '|' });
                        List<string> lstAllFiles = strAllFiles.ToList();
                        bool blRemove = lstAllFiles.Remove(obMsgComSubPart.obArchiveDateChange.strSelectedDate);
                        if (blRemove)
                        {
                            if (lstAllFiles.Count > 0)
                            {
                                string strArchfiles = lstAllFiles[0];
                                // Rebuilds the index by joining the remaining entries with "|".
                                // The result is the same as string.Join("|", lstAllFiles).
                                for (int intItem = 1; intItem < lstAllFiles.Count; intItem++)
                                {
                                    strArchfiles = strArchfiles + "|" + lstAllFiles[intItem];
                                }
                                File.WriteAllText(DialogueLibCommonStaticData.strPathUserArchiveFolder + "ArchiveFileDetails.txt", strArchfiles);
                            }
                            else
                            {
                                File.Delete(DialogueLibCommonStaticData.strPathUserArchiveFolder + "ArchiveFileDetails.txt");
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "DeleteArchiveMessage");
            }
        }


        /// <summary>
        /// Removes one message and returns the code identifying it. The whole body runs inside the
        /// message-list monitor. It decrements the main, draft and attachment counters, removes the
        /// message from lstMsgDetails on the UI thread, and then persists the change. Any exception
        /// is swallowed, in which case the returned code may be "".
        /// </summary>
        string DeleteMsg(NewMessageDetails1 obMsg)
        {
            string wsocode = "";
            try
            {
                obMessageLogic.EnterMonitorMessageList("Enter DeleteMsg");
                try
                {

                    // This rule differs from the one in onSendForward: an outgoing message with
                    // intMsgStatus 1 also yields its id. For example, status 1 with
                    // blUpdateMsgCode false gives id here, where onSendForward would use
                    // strSentMsgCode.
                    wsocode = obMsg.io == "in" ? obMsg.id : obMsg.blUpdateMsgCode || obMsg.intMsgStatus == 1 ? obMsg.id : obMsg.strSentMsgCode;

                    // The main, draft and attachment counters are decremented only while they are
                    // at least 1, so they do not go below zero.
                    if (obMessageLogic.intMainMessageCount >= 1)
                        obMessageLogic.intMainMessageCount--;

                    // A status of 0 counts as a draft, and an fl value of "Yes" counts as an
                    // attachment, for these counters.
                    if (obMsg.intMsgStatus == 0)
                    {
                        if (obMessageLogic.intMessageDraftCount >= 1)
                            obMessageLogic.intMessageDraftCount--;
                    }
                    if (obMsg.fl == "Yes")
                    {
                        if (obMessageLogic.intMessageAttachmentCount - 1 >= 0)
                            obMessageLogic.intMessageAttachmentCount--;
                    }

                    // Dispatcher.Invoke waits until the UI thread has removed the item, so the
                    // count update and file write below see the list without this message.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            obMessageLogic.lstMsgDetails.Remove(obMsg);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }

                    }));

                    // Live mode updates the conversation and message counts, writes the message
                    // file, lowers intMsgCount and removes the message from the archive. Archive
                    // mode instead calls ArchiveFilter(true) and writes no message file.
                    if (obMessageType == MessagesType.live)
                    {
                        UpdateConversationandMessageCount();

                        obMessageLogic.WriteMessageFile();
                        obMessageLogic.intMsgCount--;
                        obMessageLogic.DeleteMessageFromArcive(obMsg);
                    }
                    else
                    {
                        ArchiveFilter(true);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
                finally
                {
                    obMessageLogic.ExitMonitorMessageList("Exit DeleteMsg");
                }
            }
            catch (Exception) { }

            // wsocode stays "" when an exception occurs before it is assigned. Callers such as
            // onYesDeleteTap then receive that empty code.
            return wsocode;
        }



        /// <summary>
        /// Opens the forward panel for a message. It first closes the delete panel and the note
        /// list, and does nothing more when the forward panel is already visible. In live mode it
        /// fills the person and group recipient lists; in archive mode it shows the community
        /// picker and looks for the downloaded attachment.
        /// </summary>
        private void onForwardTap(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (obSubMenu.DeleteMsgGrid.Visibility == Visibility.Visible)
                {
                    obSubMenu.DeleteMsgGrid.Visibility = Visibility.Collapsed;
                }
                obSubMenu.DisplayNoteList(false);

                if (obSubMenu.ForwardPanelGrid.Visibility == System.Windows.Visibility.Collapsed)
                {
                    int itn = obCommonFun.GetInternetValue();

                    bool blSelectedCom = true;

                    {
                        // The sender is cast directly to NewMessageDetails1, so this handler is
                        // expected to be called with the message object as its sender.
                        NewMessageDetails1 obMsgDt = (NewMessageDetails1)sender;
                        if (obMsgDt != null)
                        {
                            if (obMessageType == MessagesType.live)
                            {
                                CommunitiesDetails obComDetails = null;

                                // The person to leave out of the recipient list is au when io is
                                // "in", otherwise ps. The group to leave out is gr only when ty is
                                // "Group", otherwise "none".
                                string strPerson = obMsgDt.io == "in" ? obMsgDt.au : obMsgDt.ps;
                                string strGroup = obMsgDt.ty == "Group" ? obMsgDt.gr : "none";

                                // With a specific community selected (id other than "0"), the
                                // lists are built here from lstMemberDt and lstGroupDt. With the
                                // "0" entry selected, the community is looked up from the
                                // message's co value and the lists are left to UpdateMemberlist.
                                if (obMessageLogic.obSelectedCommunity.strId != "0")
                                {
                                    obComDetails = obMessageLogic.obSelectedCommunity;

                                    bool blHasMembers = obMessageLogic.lstMemberDt != null && obMessageLogic.lstMemberDt.Count > 0;
                                    bool blHasGroups = obMessageLogic.lstGroupDt != null && obMessageLogic.lstGroupDt.Count > 0;

                                    if (blHasMembers | blHasGroups)
                                    {
                                        bool blPersonFormat = obCommonFun.FindKeyInString(obComDetails.strNewMsgFormatting, "person");
                                        bool blGroupFormat = obCommonFun.FindKeyInString(obComDetails.strNewMsgFormatting, "group");
                                        bool blEveryoneFormat = obCommonFun.FindKeyInString(obComDetails.strNewMsgFormatting, "everyone");

                                        // Members are copied only when the community's format
                                        // contains "person". The message's own person is skipped.
                                        // Example: members x and y, strPerson x, gives a list with
                                        // only y and a visible person grid. If nothing is left
                                        // after filtering, the grid is collapsed.
                                        if (blHasMembers & blPersonFormat)
                                        {
                                            obSubMenu.lstPerson.Clear();
                                            for (int intItem = 0; intItem < obMessageLogic.lstMemberDt.Count; intItem++)
                                            {
                                                DialogueVisualPanel.DialogueVisualPanelData obMemberData = obMessageLogic.lstMemberDt[intItem];
                                                if (obMemberData.strId != strPerson)
                                                {
                                                    obSubMenu.lstPerson.Add(obMemberData);
                                                }
                                            }
                                            if (obSubMenu.lstPerson.Count > 0)
                                            {
                                                obSubMenu.ResetSendPerson();
                                                obSubMenu.SendPersonGrid.Visibility = Visibility.Visible;
                                            }
                                            else
                                            {
                                                blHasMembers = false;
                                                obSubMenu.SendPersonGrid.Visibility = Visibility.Collapsed;
                                            }
                                        }
                                        else
                                        {
                                            blHasMembers = false;
                                            obSubMenu.SendPersonGrid.Visibility = Visibility.Collapsed;
                                        }

                                        // Same filtering for groups, gated by the "group" format
                                        // key and skipping the message's own group.
                                        if (blHasGroups & blGroupFormat)
                                        {
                                            obSubMenu.lstGroup.Clear();
                                            for (int intItem = 0; intItem < obMessageLogic.lstGroupDt.Count; intItem++)
                                            {
                                                DialogueVisualPanel.DialogueVisualPanelData obGroupData = obMessageLogic.lstGroupDt[intItem];
                                                if (obGroupData.strId != strGroup)
                                                {
                                                    obSubMenu.lstGroup.Add(obGroupData);
                                                }
                                            }
                                            if (obSubMenu.lstGroup.Count > 0)
                                            {
                                                obSubMenu.ResetSendGroup();
                                                obSubMenu.SendGroupGrid.Visibility = Visibility.Visible;
                                            }
                                            else
                                            {
                                                blHasGroups = false;
                                                obSubMenu.SendGroupGrid.Visibility = Visibility.Collapsed;
                                            }
                                        }
                                        else
                                        {
                                            blHasGroups = false;
                                            obSubMenu.SendGroupGrid.Visibility = Visibility.Collapsed;
                                        }

                                        // When either list was built here, obComDetails is cleared
                                        // so UpdateMemberlist below does not run. The everyone
                                        // option is shown only when the format contains
                                        // "everyone". If neither list was usable, obComDetails
                                        // keeps the selected community and UpdateMemberlist fills
                                        // the grids instead.
                                        if (blHasMembers | blHasGroups)
                                        {
                                            obComDetails = null;
                                            if (blEveryoneFormat)
                                                obSubMenu.SendEveryoneGrid.Visibility = Visibility.Visible;
                                            else
                                                obSubMenu.SendEveryoneGrid.Visibility = Visibility.Collapsed;
                                        }
                                        else
                                            obSubMenu.SendEveryoneGrid.Visibility = Visibility.Collapsed;
                                    }
                                }
                                else
                                    obComDetails = obMessageLogic.lstComDetails.Find(k => k.strId == obMsgDt.co);


                                // Runs only when a community is still set: either the one found
                                // for the "0" entry, or a selected community without usable local
                                // lists. It reads the "newbase" entry of dicBaseURLs and the
                                // current session status.
                                if (obComDetails != null)
                                    obCommonFun.UpdateMemberlist(obMessageLogic, "", true, null, false, null, null, obMessageLogic.isShowTopicContext, itn, DialogueLibCommonStaticData.dicBaseURLs["newbase"],
                                                                DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, obComDetails.strId, obSubMenu.SendPersonGrid,
                                                                "Forward", obSubMenu.SendGroupGrid, obSubMenu.SendEveryoneGrid, obSubMenu.lstPerson, obSubMenu.lstGroup,
                                                                obMessageLogic.GetListofAvailablity(), DialogueLibCommonStaticData.lstMemberProfileDownload, obComDetails.strNewMsgFormatting, Dispatcher,
                                                                false, strPerson, strGroup, obSubMenu.ForwardPanelGrid, obSubMenu.NoSenderWarningTxt);

                                // The panel opens, and intMemberForward is set to 1, only when a
                                // person or group grid is visible. A format with only "everyone"
                                // does not open it on its own.
                                if (obSubMenu.SendPersonGrid.Visibility == Visibility.Visible || obSubMenu.SendGroupGrid.Visibility == Visibility.Visible)
                                {
                                    obSubMenu.ForwardPanelGrid.Visibility = Visibility.Visible;
                                    obMessageLogic.intMemberForward = 1;
                                }
                            }
                            else
                            {
                                // In archive mode the community picker is shown only when at least
                                // one community is known. The recipient grids stay collapsed until
                                // a community is chosen.
                                if (obMessageLogic.lstComDetails.Count > 0)
                                {
                                    obSubMenu.SendComGrid.Visibility = Visibility.Visible;
                                    obSubMenu.SendPersonGrid.Visibility = Visibility.Collapsed;
                                    obSubMenu.SendGroupGrid.Visibility = Visibility.Collapsed;
                                    obSubMenu.SendEveryoneGrid.Visibility = Visibility.Collapsed;

                                    UpdateComList(obSubMenu.lstCom, obMessageLogic.lstComDetails);

                                    obSubMenu.ResetSendCom();

                                    obSubMenu.ForwardPanelGrid.Visibility = Visibility.Visible;
                                }
                                obSubMenu.AttachWarnGrid.Visibility = Visibility.Collapsed;
                                // The attachment is expected under the archive downloads folder,
                                // in a subfolder derived from dt. Its file name is the message id
                                // plus the last extension of fn. Example: fn "report.v2.pdf" with
                                // id "77" gives "77.pdf", and fn "README" gives "77". If the file
                                // is found, its path and original name are stored for
                                // onSendForward; otherwise the warning grid is shown with
                                // CancelImg hidden.
                                if (obMsgDt.fl == "Yes")
                                {
                                    // The path is cleared first so a path from an earlier message
                                    // is not reused when the lookup fails.
                                    obSubMenu.strFilePath = "";
                                    string strFolder = obCommonFun.GetFileName(obMsgDt.dt);

                                    string strFileFolder = DialogueLibCommonStaticData.strPathUserArchiveDownloadsFolder + strFolder + "\\";

                                    if (Directory.Exists(strFileFolder))
                                    {
                                        string strFileName = obMsgDt.fn;
                                        string[] strFile = strFileName.Split(new char[] { '.' });
                                        if (strFile.Length > 1)
                                        {
                                            strFileName = obMsgDt.id + "." + strFile[strFile.Length - 1];
                                        }
                                        else
                                            strFileName = obMsgDt.id;


                                        if (File.Exists(strFileFolder + strFileName))
                                        {
                                            obSubMenu.strFilePath = strFileFolder + strFileName;
                                            obSubMenu.strFileName = obMsgDt.strOrignalFileName;
                                            obSubMenu.AttachWarnGrid.Visibility = Visibility.Collapsed;




                                        }
                                        else
                                        {
                                            obSubMenu.AttachWarnGrid.Visibility = Visibility.Visible;
                                            obSubMenu.CancelImg.Visibility = Visibility.Collapsed;
                                        }
                                    }
                                    else
                                    {
                                        obSubMenu.AttachWarnGrid.Visibility = Visibility.Visible;
                                        obSubMenu.CancelImg.Visibility = Visibility.Collapsed;
                                    }
                                }
                                else
                                {
                                    obSubMenu.AttachWarnGrid.Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                        else
                        {
                            obSubMenu.ForwardPanelGrid.Visibility = Visibility.Collapsed;
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "onForwardTap");
            }
        }

        /// <summary>
        /// Rebuilds the community picker list. The first entry is always an "all" item with id "0",
        /// followed by the communities from index 1 onward, so lstCom[0] itself is not copied.
        /// Example: three communities give "all" plus entries 1 and 2. An empty lstCom gives only
        /// "all". isVisible is true only for communities whose type is "people".
        /// </summary>
        public void UpdateComList(List<DialogueVisualPanel.DialogueVisualPanelData> lstComData, List<CommunitiesDetails> lstCom)
        {
            try
            {
                lstComData.Clear();
                lstComData.Add(new DialogueVisualPanel.DialogueVisualPanelData()
                {
                    strImagePath = DialogueLibCommonStaticData.strImagePath + "all.png",
                    strName = DialogueLibCommonStaticData.GetText("sendcommunitytitle"),
                    strId = "0"
                });

                DialogueVisualPanel.DialogueVisualPanelData obData2;

                for (int intItem = 1; intItem < lstCom.Count; intItem++)
                {
                    obData2 = new DialogueVisualPanel.DialogueVisualPanelData()
                    {
                        strName = lstCom[intItem].strName,
                        strId = lstCom[intItem].strId,
                        strImagePath = DialogueLibCommonStaticData.strImagePath + lstCom[intItem].strCat + ".png",
                        isVisible = lstCom[intItem].strComType == "people"
                    };
                    lstComData.Add(obData2);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateComList");
            }
        }

        /// <summary>
        /// Toggles the delete confirmation panel, closing the forward panel and note list first so
        /// only one panel is open at a time.
        /// </summary>
        private void onDeleteTap(object sender, MouseButtonEventArgs e)
        {
            try
            {
                obSubMenu.DisplayNoteList(false);

                if (obSubMenu.ForwardPanelGrid.Visibility == System.Windows.Visibility.Visible)
                    obSubMenu.ForwardPanelGrid.Visibility = Visibility.Collapsed;

                if (obSubMenu.DeleteMsgGrid.Visibility == Visibility.Collapsed)
                    obSubMenu.DeleteMsgGrid.Visibility = Visibility.Visible;
                else
                    obSubMenu.DeleteMsgGrid.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "onDeleteTap");
            }
        }

        /// <summary>
        /// Passes the open request through to evtOpenLinkDown when it has subscribers.
        /// </summary>
        private void onOpenDownFile(object sender, ClsBrowserControl e)
        {
            try
            {
                if (evtOpenLinkDown != null)
                {
                    evtOpenLinkDown(sender, e);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "onOpenDownFile");
            }
        }

        /// <summary>
        /// Closes the reply panel and the delete/forward panel, resets both remembered tags to -1
        /// and clears obRpyMsg. A ThreadAbortException is caught separately so it shows no message
        /// box.
        /// </summary>
        public void RemoveAllMessage()
        {
            try
            {
                HideReply(true, false);
                obMessageLogic.intLastReplytag = -1;

                HideDeleteForward(true);
                obMessageLogic.intLastDelForTag = -1;
                obRpyMsg = null;
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "RemoveAllMessage");
            }
        }

        /// <summary>
        /// When blVisiblity is true, it replaces the main editor with a new MessageEdit wired to
        /// this control's handlers and places it in MessageEditorGrid. When false, it acts only if
        /// the current editor is the main one ("MainMessageSend"): it refreshes its community code,
        /// and if the grid has children, swaps in dummyGrid, resets the editor's attachments and
        /// drops it.
        /// </summary>
        public void MsgCommunictionMsgSendVisblity(bool blVisiblity, string strMsgFormat, int intInternet)
        {
            try
            {
                if (blVisiblity)
                {
                    if (obMessageLogic.MsgSend != null)
                    {
                        // The outgoing editor's attachments are reset before a new editor replaces
                        // it.
                        obMessageLogic.MsgSend.ResetAttachMent();
                    }

                    obMessageLogic.MsgSend = new MessageEdit(this, needRecipient, CurrentWindow);

                    obMessageLogic.MsgSend.evtUpdateStatus += ObMessageSend_evtUpdateStatus;
                    obMessageLogic.MsgSend.HideMessageSendControl(strMsgFormat, false);
                    // The hide branch checks this name, so only an editor created here is removed
                    // there.
                    obMessageLogic.MsgSend.strParentName = "MainMessageSend";
                    obMessageLogic.MsgSend.evtSendMsg += onClickSend;
                    obMessageLogic.MsgSend.evtMultipleSendMsg += MsgSend_evtMultipleSendMsg;
                    obMessageLogic.MsgSend.strAction = "new";
                    obMessageLogic.MsgSend.strMessageId = "";
                    // The editor gets a fixed community only when editing in the all-conversations
                    // view is enabled, the "0" community is selected and a topic filter community
                    // is set (not "none"). Otherwise strComCode is null.
                    obMessageLogic.MsgSend.strComCode = (obMessageLogic.isMsgEditInAll4Conversation && obMessageLogic.obSelectedCommunity.strId == "0" && obMessageLogic.strTopicFilterCommunityId != "none") ? obMessageLogic.strTopicFilterCommunityId : null;
                    obMessageLogic.MsgSend.strSetValue = obMessageLogic.strSetValue;
                    obMessageLogic.MsgSend.evtMultipleFileAttached += MsgSend_evtMultipleFileAttached;
                    obMessageLogic.MsgSend.evtUpdateMicStatus += MsgSend_evtUpdateMicStatus;
                    obMessageLogic.MsgSend.evtCheckForSenderVisiblity += MsgSend_evtCheckForSenderVisiblity;
                    obMessageLogic.MsgSend.MsgComNameTxt.Visibility = Visibility.Collapsed;
                    obMessageLogic.MsgSend.evtHideVisualPanel += EvtHideVisualPanel;
                    obMessageLogic.MsgSend.evtImageEdit += MsgSend_evtImageEdit;
                    obMessageLogic.MsgSend.evtDisplayDetails += MsgSend_evtDisplayDetails;
                    obMessageLogic.MsgSend.evtSendMsglectCommunty += MsgSend_evtSendMsglectCommunty;

                    // Clearing before adding keeps exactly one editor in the grid.
                    obMsgComSubPart.MessageEditorGrid.Children.Clear();
                    obMsgComSubPart.MessageEditorGrid.Children.Add(obMessageLogic.MsgSend);


                    obMessageLogic.MsgSend.Visibility = Visibility.Visible;
                }
                else
                {

                    if (obMessageLogic.MsgSend != null && obMessageLogic.MsgSend.strParentName == "MainMessageSend")
                    {




                        obMessageLogic.MsgSend.strComCode = (obMessageLogic.isMsgEditInAll4Conversation && obMessageLogic.obSelectedCommunity.strId == "0" && obMessageLogic.strTopicFilterCommunityId != "none") ? obMessageLogic.strTopicFilterCommunityId : null;

                        // With an empty grid nothing is swapped, and MsgSend stays assigned.
                        if (obMsgComSubPart.MessageEditorGrid.Children.Count > 0)
                        {
                            obMsgComSubPart.MessageEditorGrid.Children.Clear();
                            // dummyGrid takes the editor's place in the grid.
                            obMsgComSubPart.MessageEditorGrid.Children.Add(dummyGrid);
                            if (obMessageLogic.MsgSend != null)
                            {
                                obMessageLogic.MsgSend.ResetAttachMent();
                            }
                            obMessageLogic.MsgSend = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "MsgCommunictionMsgSendVisblity");
            }

        }

        private void MsgSend_evtUpdateMicStatus(object sender, EventArgs e)
        {
            try
            {
                // Relays the editor's microphone status event to this control's own subscribers.
                evtUpdateMicStatus?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MsgSend_evtMultipleFileAttached(object sender, EventArgs e)
        {
            try
            {
                // Relays the editor's multiple-file-attached event to this control's subscribers.
                evtMultipleFileAttached?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The sender is the queued message; it is handed to AfterAddToQueue.
        /// </summary>
        public void MsgSend_evtMultipleSendMsg(object sender, EventArgs e)
        {
            try
            {
                NewMessageDetails1 obMsgDts = ((NewMessageDetails1)sender);
                AfterAddToQueue(obMsgDts);

            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MsgSend_evtSendMsglectCommunty(object sender, EventArgs e)
        {
            try
            {
                // The sender must be a dictionary with an "id" key. Any other sender makes records
                // null, and the exception goes to the console.
                Dictionary<string, string> records = sender as Dictionary<string, string>;
                // Selects that community in the left panel, with "app" as the second argument.
                obMsgLeftPanel.CommunitylstV.SelectItem(records["id"], "app");

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        public void ResetFilters()
        {
            try
            {
                // Selecting id "0" returns the community list to the "all" entry that
                // UpdateComList places first.
                if (obMsgLeftPanel != null && obMsgLeftPanel.CommunitylstV != null)
                    obMsgLeftPanel.CommunitylstV.SelectItem("0", "app");

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MsgSend_evtCheckForSenderVisiblity(object sender, EventArgs e)
        {
            try
            {
                // Called when the editor asks for a sender-visibility check; it calls
                // MainMsgSendVisiblity with three false and two true arguments.
                MainMsgSendVisiblity(false, false, false, true, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void MsgSend_evtImageEdit(object sender, EventArgs e)
        {
            try
            {
                // Passes image-edit requests from the editor through to evtImageEdit subscribers.
                if (evtImageEdit != null)
                    evtImageEdit(sender, e);
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "MsgSend_evtImageEdit");
            }
        }

        private void MsgComNameTxt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (evtComPopUp != null)
                {
                    // Sends the editor's community name text to evtComPopUp. This needs MsgSend to
                    // exist; otherwise the exception is handled below.
                    evtComPopUp(obMessageLogic.MsgSend.MsgComNameTxt.Text, null);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "MsgComNameTxt_MouseLeftButtonDown");
            }
        }


    }



}
