/*
 * Maintains the saved message file's side files and the conversation and archive-community lists
 * shown in the panel. Archiving loads the saved message file and removes header rows and messages
 * whose intMsgStatus is 3 or below 2, optionally queuing the below-2 ones in QueueDraft.bin, which
 * UpdateDraftMessage1 later merges back and deletes. Status-2 messages are then batched by the
 * date in dt into per-day .bin files listed in ArchiveFileDetails.txt and merged by id with any
 * existing file. The shared blArchiveRun flag keeps archive calls from overlapping, and lstTopics
 * and lstArchiveCommunities are changed only inside Dispatcher.Invoke callbacks.
 */
using BinaryFormating = TelleTra.Logic.BinaryFormating;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;

using DialogueVisualPanel;

using DialogueLibrary.Logic;
using System.Threading;
using System.Diagnostics;
namespace DialogueLibrary.CustomControl.Message.Logic
{
    public partial class MessageLogic
    {
        /// <summary>
        /// Merges the queued drafts saved by SaveQueDraftMessageBeforeArchive back into the front
        /// of the given collection, then deletes the queue file so the same drafts are not merged a
        /// second time.
        /// </summary>
        private void UpdateDraftMessage1(BinaryFormating obBF, ObservableCollection<NewMessageDetails1> lstNewMsgDetails)
        {
            try
            {
                WebServiceAPI obWebAPI = new WebServiceAPI();
                // A null result leaves QueueDraft.bin on disk, because the delete below is only
                // reached when a list came back.
                List<NewMessageDetails1> lstMsgDtDraft = GetListNewMessageDetails1(obBF, DialogueLibCommonStaticData.strPathMemberIdFolder + "QueueDraft.bin", false);
                if (lstMsgDtDraft != null)
                {
                    string strDate = DateTime.Now.ToString("dd-") + DialogueLibCommonStaticData.strMonth[DateTime.Now.Month - 1] + DateTime.Now.ToString("-yy HH:mm");
                    // Walking from the last item to the first while inserting each at index 0
                    // keeps the file's order: for a file holding [A, B, C], C is inserted, then B
                    // ahead of it, then A, giving A, B, C at the front.
                    for (int i = lstMsgDtDraft.Count - 1; i >= 0; i--)
                    {
                        NewMessageDetails1 obNewMsgdt = lstMsgDtDraft[i];
                        bool blTry = true;
                        // A status of -1 is turned into 1 before the message is put back; other
                        // statuses are kept as stored.
                        if (blTry && obNewMsgdt.intMsgStatus == -1)
                            obNewMsgdt.intMsgStatus = 1;

                        if (blTry)
                        {
                            lstNewMsgDetails.Insert(0, obNewMsgdt);
                        }
                    }
                    // Deletion comes after every item has been inserted; any exception before this
                    // point is logged and leaves the file in place.
                    File.Delete(DialogueLibCommonStaticData.strPathMemberIdFolder + "QueueDraft.bin");
                }
            }
            catch (Exception obEx)
            {
                Console.WriteLine(obEx.StackTrace);
            }
        }

        /// <summary>
        /// Cleans the saved message file and, when the archive setting is on, writes its status-2
        /// messages to per-day archive files; needToSaveDraft decides whether removed unsent
        /// messages are kept in QueueDraft.bin.
        /// </summary>
        public void ArchiveMessage(bool needToSaveDraft)
        {
            // Set only by the call that claims blArchiveRun, so that a call which found an archive
            // already running does not clear the flag in its finally block.
            bool blArchiveOwner = false;
            try
            {
                // A second call made while an archive is running returns at once without doing
                // anything.
                if (!blArchiveRun)
                {
                    blArchiveRun = true;
                    blArchiveOwner = true;
                    // Archiving needs the setting to exist, intArchive to be exactly 1 and the
                    // message file to exist; any other case falls to the else branch.
                    if (DialogueLibCommonStaticData.obSettingDetails != null && DialogueLibCommonStaticData.obSettingDetails.intArchive == 1
                        && File.Exists(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strMessagesFileName))
                    {
                        if (DialogueLibCommonStaticData.obSessionStatus != null)
                        {
                            obCommonFun.UserFolderCreation(DialogueLibCommonStaticData.obSessionStatus.strMemberId, true);
                            BinaryFormating obBinaryFormating = new BinaryFormating();
                            // The cast expects the file to hold an ObservableCollection of
                            // NewMessageDetails1; another type throws and the whole call ends in
                            // the empty catch below.
                            ObservableCollection<NewMessageDetails1> lstLocMsgDetails = (ObservableCollection<NewMessageDetails1>)obBinaryFormating.BinaryFormattingDeserializing(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strMessagesFileName);
                            // Draft cleaning must run first so that headers and status 3 and
                            // below-2 messages are already gone when ArchiveAccDate batches the
                            // rest.
                            SaveQueDraftMessageBeforeArchive(lstLocMsgDetails, needToSaveDraft);
                            ArchiveAccDate(lstLocMsgDetails, obBinaryFormating, DialogueLibCommonStaticData.strPathUserArchiveFolder);
                        }
                    }
                    else
                    {
                        // Reached when archiving is off or the message file is missing; here no
                        // archive files are written and the only file written is the draft queue.
                        if (File.Exists(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strMessagesFileName))
                        {
                            if (DialogueLibCommonStaticData.obSessionStatus != null)
                            {
                                obCommonFun.UserFolderCreation(DialogueLibCommonStaticData.obSessionStatus.strMemberId, true);
                                BinaryFormating obBinaryFormating = new BinaryFormating();
                                ObservableCollection<NewMessageDetails1> lstLocMsgDetails = (ObservableCollection<NewMessageDetails1>)obBinaryFormating.BinaryFormattingDeserializing(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strMessagesFileName);
                                SaveQueDraftMessageBeforeArchive(lstLocMsgDetails, needToSaveDraft);
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                // Runs even after an exception, so a failure inside the archive pass does not
                // leave the flag stuck at true.
                if (blArchiveOwner)
                    blArchiveRun = false;
            }
        }

        /// <summary>
        /// Removes from the live lstMsgDetails collection the sent messages whose date is more than
        /// one day before today, then saves the collection with WriteMessageFile.
        /// </summary>
        public void RemoveOldMessages(Dispatcher dispatcher)
        {
            try
            {
                if (lstMsgDetails != null && lstMsgDetails.Count > 0)
                {
                    DateTime msgTime = DateTime.Now.Date;
                    DateTime sqlDateTime;

                    // The loop reads a snapshot so that removals made on the UI thread do not
                    // shift the indexes being walked.
                    List<NewMessageDetails1> lstSrcMsgDetails = new List<NewMessageDetails1>();
                    lstSrcMsgDetails.AddRange(lstMsgDetails);

                    // The index runs from the last item down to 1; the item at index 0 is not
                    // examined.
                    for (int j = lstSrcMsgDetails.Count - 1; j > 0; j--)
                    {
                        NewMessageDetails1 obMsgDt = lstSrcMsgDetails[j];

                        // Header rows and messages with intMsgStatus below 2 are skipped and never
                        // end the loop.
                        if (!obMsgDt.blHeaderVisiblity && obMsgDt.intMsgStatus >= 2)
                        {
                            string strDt = obCommonFun.GetFileName(obMsgDt.dt);
                            // GetFileName's result is read as yyyyMMdd; a value in any other form
                            // throws, which the outer catch logs, skipping the rest of the loop
                            // and the WriteMessageFile call.
                            string strD = DateTime.ParseExact(strDt, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                            bool isDate = DateTime.TryParse(strD, out sqlDateTime);
                            if (isDate)
                            {
                                // Both sides are midnight dates, so Days counts whole calendar
                                // days: with today on the 10th, a message from the 8th gives 2 and
                                // is removed, one from the 9th gives 1 and ends the loop.
                                if ((msgTime - sqlDateTime).Days > 1)
                                {
                                    // Invoke blocks until the UI thread has removed the item, so
                                    // every removal is done before WriteMessageFile runs.
                                    dispatcher.Invoke(new Action(() =>
                                    {
                                        try
                                        {
                                            lstMsgDetails.Remove(obMsgDt);
                                        }
                                        catch (Exception obEx)
                                        {
                                            Console.WriteLine(obEx.StackTrace);
                                        }
                                    }));
                                }
                                else
                                {
                                    // The first qualifying message that is at most one day old
                                    // stops the walk, so only the run of old messages nearer the
                                    // end than it is removed.
                                    break;
                                }
                            }
                        }
                    }
                    // Reached even when nothing was removed, so the file is rewritten whenever the
                    // collection is non-empty.
                    WriteMessageFile();
                }
            }
            catch (Exception obEx)
            {
                Console.WriteLine(obEx.StackTrace);
            }
        }

        /// <summary>
        /// Splits the cleaned messages into batches by the first space-separated token of dt and
        /// hands each batch to ArchiveOneSetMessages, which writes it to the archive file named for
        /// that date inside strDirectory.
        /// </summary>
        private void ArchiveAccDate(ObservableCollection<NewMessageDetails1> lstLocMsgDetails, BinaryFormating obBF, string strDirectory)
        {
            try
            {
                if (lstLocMsgDetails != null && lstLocMsgDetails.Count > 0)
                {
                    int intMsgCount = lstLocMsgDetails.Count;
                    string strMessageDateTime = lstLocMsgDetails[intMsgCount - 1].dt;
                    string[] strMsgDts = strMessageDateTime.Split(' ');
                    DateTime dtMsgDate;

                    // intJ is the offset from the end of the first message whose date token
                    // parses; if none parses, the index goes below zero and the exception is
                    // logged, so nothing is archived.
                    int intJ = 1;
                    while (!DateTime.TryParse(strMsgDts[0], out dtMsgDate))
                    {
                        intJ++;
                        strMessageDateTime = lstLocMsgDetails[intMsgCount - intJ].dt;
                        strMsgDts = strMessageDateTime.Split(' ');
                    }

                    // The batch's file name comes from the full dt of the message whose date
                    // parsed, and every message added to the batch is tagged with it.
                    string strPerFileName = obCommonFun.GetFileName(strMessageDateTime);
                    List<NewMessageDetails1> lstLocMD = new List<NewMessageDetails1>();

                    string strMessageDate = strMsgDts[0];
                    // The walk starts at the message whose date parsed and moves to the front;
                    // messages after it with unparseable dates are left out.
                    for (int i = intMsgCount - intJ; i >= 0; i--)
                    {
                        if (strMessageDate == lstLocMsgDetails[i].dt.Split(' ')[0])
                        {
                            // Within the current date only status-2 messages are collected; other
                            // statuses of the same date are passed over.
                            if (lstLocMsgDetails[i].intMsgStatus == 2)
                            {
                                lstLocMsgDetails[i].strArchiveFileName = strPerFileName;
                                // Inserting at 0 while walking backward keeps the batch in the
                                // collection's order.
                                lstLocMD.Insert(0, lstLocMsgDetails[i]);
                            }
                        }
                        else
                        {
                            // A different date token closes the batch: ArchiveOneSetMessages
                            // writes it, empties the shared list and, with reset on, starts the
                            // next batch with this message and updates strMessageDate through ref.
                            strPerFileName = ArchiveOneSetMessages(lstLocMD, lstLocMsgDetails[i], obBF, true, strPerFileName, ref strMessageDate, strDirectory);
                            if (strPerFileName.Length == 0) continue;
                        }
                    }

                    // Flushes whatever the last date collected; reset is false, which is why a
                    // null next message is safe here.
                    ArchiveOneSetMessages(lstLocMD, null, obBF, false, strPerFileName, ref strMessageDate, strDirectory);
                }
            }
            catch (Exception obEx)
            {
                Console.WriteLine(obEx.StackTrace);
            }
        }

        /// <summary>
        /// Runs the same guarded cleaning as ArchiveMessage, then walks the cleaned messages from
        /// the end grouping them into a dictionary keyed by co and makes sure an archive folder
        /// exists for each key.
        /// </summary>
        public void ArchiveMessageAccCom(bool needToRefreshDraft)
        {
            bool blArchiveOwner = false;
            try
            {
                if (!blArchiveRun)
                {
                    blArchiveRun = true;
                    blArchiveOwner = true;
                    if (DialogueLibCommonStaticData.obSettingDetails != null && DialogueLibCommonStaticData.obSettingDetails.intArchive == 1
                        && File.Exists(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strMessagesFileName))
                    {
                        if (DialogueLibCommonStaticData.obSessionStatus != null)
                        {
                            obCommonFun.UserFolderCreation(DialogueLibCommonStaticData.obSessionStatus.strMemberId, true);
                            BinaryFormating obBinaryFormating = new BinaryFormating();
                            ObservableCollection<NewMessageDetails1> lstLocMsgDetails = (ObservableCollection<NewMessageDetails1>)obBinaryFormating.BinaryFormattingDeserializing(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strMessagesFileName);
                            SaveQueDraftMessageBeforeArchive(lstLocMsgDetails, needToRefreshDraft);

                            // A null deserialization result makes Count throw; the empty catch
                            // swallows it and finally still releases blArchiveRun.
                            if (lstLocMsgDetails.Count > 0)
                            {

                                int intMessageCount = lstLocMsgDetails.Count;

                                // The grouping starts with the co of the last message, because the
                                // walk runs from the end toward the front.
                                string strCommunity = lstLocMsgDetails[intMessageCount - 1].co;

                                Dictionary<string, List<NewMessageDetails1>> dicComMessages = new Dictionary<string, List<NewMessageDetails1>>();

                                List<NewMessageDetails1> lstComMessgades = new List<NewMessageDetails1>();

                                for (int i = intMessageCount - 1; i >= 0; i--)
                                {
                                    NewMessageDetails1 obMsgDt = lstLocMsgDetails[i];

                                    if (strCommunity == obMsgDt.co)
                                    {
                                        // Inserting at 0 keeps the gathered messages in collection
                                        // order.
                                        lstComMessgades.Insert(0, obMsgDt);
                                    }
                                    else
                                    {
                                        // On a change of co, the list gathered so far is copied
                                        // into the current key's entry, added at the front if the
                                        // key already has one, and the key moves to the new co.
                                        if (lstComMessgades.Count > 0)
                                        {
                                            if (dicComMessages.ContainsKey(strCommunity))
                                            {
                                                List<NewMessageDetails1> lstAlreadyCom = dicComMessages[strCommunity];
                                                lstAlreadyCom.InsertRange(0, lstComMessgades);
                                            }
                                            else
                                            {
                                                List<NewMessageDetails1> lstNewCom = new List<NewMessageDetails1>();
                                                lstNewCom.AddRange(lstComMessgades);
                                                dicComMessages.Add(strCommunity, lstNewCom);
                                            }

                                            strCommunity = obMsgDt.co;
                                        }
                                    }
                                }

                                // After the walk, the gathered list is stored under the last key
                                // in use, the same way as inside the loop.
                                if (lstComMessgades.Count > 0)
                                {
                                    if (dicComMessages.ContainsKey(strCommunity))
                                    {
                                        List<NewMessageDetails1> lstAlreadyCom = dicComMessages[strCommunity];
                                        lstAlreadyCom.InsertRange(0, lstComMessgades);
                                    }
                                    else
                                    {
                                        List<NewMessageDetails1> lstNewCom = new List<NewMessageDetails1>();
                                        lstNewCom.AddRange(lstComMessgades);
                                        dicComMessages.Add(strCommunity, lstNewCom);
                                    }
                                }

                                // Each key becomes a subfolder of the user archive folder;
                                // CreateDirectory is called only when that folder is not there
                                // yet.
                                foreach (var key in dicComMessages.Keys)
                                {
                                    string strCommunityFolder = DialogueLibCommonStaticData.strPathUserArchiveFolder + key + @"\";

                                    if (Directory.Exists(strCommunityFolder))
                                    {
                                        List<NewMessageDetails1> lstCom = dicComMessages[key];
                                    }
                                    else
                                    {
                                        obCommonFun.CreateDirectory(strCommunityFolder);
                                        List<NewMessageDetails1> lstCom = dicComMessages[key];
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        if (File.Exists(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strMessagesFileName))
                        {
                            if (DialogueLibCommonStaticData.obSessionStatus != null)
                            {
                                obCommonFun.UserFolderCreation(DialogueLibCommonStaticData.obSessionStatus.strMemberId, true);
                                BinaryFormating obBinaryFormating = new BinaryFormating();
                                ObservableCollection<NewMessageDetails1> lstLocMsgDetails = (ObservableCollection<NewMessageDetails1>)obBinaryFormating.BinaryFormattingDeserializing(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strMessagesFileName);
                                SaveQueDraftMessageBeforeArchive(lstLocMsgDetails, needToRefreshDraft);
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                if (blArchiveOwner)
                    blArchiveRun = false;
            }
        }

        /// <summary>
        /// Writes one date batch to strDirectory and returns the file name the caller should use
        /// next: the same name when nothing was written or no reset was asked for, the next
        /// message's name after a reset, or an empty string if the next message's date does not
        /// parse.
        /// </summary>
        private string ArchiveOneSetMessages(List<NewMessageDetails1> lstLocMD, NewMessageDetails1 obNextMessageDt, BinaryFormating obBF, bool needToResetAllVariable, string strPerFileName, ref string strMessageDate, string strDirectory)
        {
            string strPreFileName = strPerFileName;
            try
            {
                string strArchivedFileNameDetails = "";
                string[] strArchivedFilesName = null;

                // An empty batch does nothing, and the incoming name is returned unchanged.
                if (lstLocMD.Count > 0)
                {
                    int intIndex = -1;
                    // ArchiveFileDetails.txt holds every archive file name written so far,
                    // separated by '|'; intIndex ends at the position of this batch's name or
                    // stays -1.
                    if (File.Exists(strDirectory + "ArchiveFileDetails.txt"))
                    {
                        strArchivedFileNameDetails = File.ReadAllText(strDirectory + "ArchiveFileDetails.txt");
                        strArchivedFilesName = strArchivedFileNameDetails.Split('|');
                        for (int i = 0; i < strArchivedFilesName.Length; i++)
                        {
                            if (strPreFileName == strArchivedFilesName[i])
                            {
                                intIndex = i;
                                break;
                            }
                        }
                    }

                    // A name not yet listed means no archive file for this date has been recorded,
                    // so the batch is written as a new file and the name is added to the index.
                    if (intIndex == -1)
                    {
                        if (strArchivedFilesName != null)
                        {
                            if (lstLocMD.Count > 0)
                            {
                                // The index file is written before the data file; if serializing
                                // then fails, the name is listed with no .bin, which the branch
                                // that finds no file handles on a later run.
                                strArchivedFileNameDetails = strArchivedFileNameDetails + "|" + strPreFileName;
                                File.WriteAllText(strDirectory + "ArchiveFileDetails.txt", strArchivedFileNameDetails);
                                obBF.BinaryFormatingSerializing(lstLocMD, strDirectory + strPreFileName + ".bin");
                                lstLocMD.Clear();
                            }
                            // Clearing before the reset matters: ResetAllLocVariableArchive adds
                            // the next message to this same list, making it the first item of the
                            // next batch.
                            if (needToResetAllVariable)
                                strPreFileName = ResetAllLocVariableArchive(obNextMessageDt, lstLocMD, ref strMessageDate);
                        }
                        else
                        {
                            if (lstLocMD.Count > 0)
                            {
                                // With no index file yet, the text becomes just this name, with no
                                // leading separator.
                                strArchivedFileNameDetails = strPreFileName;
                                File.WriteAllText(strDirectory + "ArchiveFileDetails.txt", strArchivedFileNameDetails);
                                obBF.BinaryFormatingSerializing(lstLocMD, strDirectory + strPreFileName + ".bin");
                                lstLocMD.Clear();
                            }
                            if (needToResetAllVariable)
                                strPreFileName = ResetAllLocVariableArchive(obNextMessageDt, lstLocMD, ref strMessageDate);
                        }
                    }
                    else
                    {
                        // The name is listed, so an existing .bin for the date is merged with the
                        // batch rather than overwritten.
                        if (File.Exists(strDirectory + strPreFileName + ".bin"))
                        {
                            object obArchiveMDs = obBF.BinaryFormattingDeserializing(strDirectory + strPreFileName + ".bin");
                            // Only a List of NewMessageDetails1 is merged; null or any other type
                            // is treated as unreadable.
                            if (obArchiveMDs != null && obArchiveMDs is List<NewMessageDetails1>)
                            {
                                RemoveDuplicateArchivedMessages(obBF, (List<NewMessageDetails1>)obArchiveMDs, lstLocMD, strPreFileName, strDirectory);
                                if (needToResetAllVariable)
                                    strPreFileName = ResetAllLocVariableArchive(obNextMessageDt, lstLocMD, ref strMessageDate);
                            }
                            else
                            {
                                // The unreadable file is deleted and replaced by the batch alone,
                                // losing whatever it held.
                                File.Delete(strDirectory + strPreFileName + ".bin");
                                if (lstLocMD.Count > 0)
                                {
                                    obBF.BinaryFormatingSerializing(lstLocMD, strDirectory + strPreFileName + ".bin");
                                    lstLocMD.Clear();
                                }
                                if (needToResetAllVariable)
                                    strPreFileName = ResetAllLocVariableArchive(obNextMessageDt, lstLocMD, ref strMessageDate);
                            }
                        }
                        else
                        {
                            // Listed in the index but with no data file, the batch is written as
                            // the file's full contents.
                            if (lstLocMD.Count > 0)
                            {
                                obBF.BinaryFormatingSerializing(lstLocMD, strDirectory + strPreFileName + ".bin");
                                lstLocMD.Clear();
                            }
                            if (needToResetAllVariable)
                                strPreFileName = ResetAllLocVariableArchive(obNextMessageDt, lstLocMD, ref strMessageDate);
                        }
                    }
                }
            }
            catch (Exception obEx)
            {
                Console.WriteLine(obEx.StackTrace);
            }
            // Returned even after a logged exception, in which case the caller gets the name it
            // passed in.
            return strPreFileName;
        }

        /// <summary>
        /// Starts a new batch from the message that ended the previous one: it takes that message's
        /// date token, tags the message with its archive file name and adds it to the emptied
        /// batch.
        /// </summary>
        private string ResetAllLocVariableArchive(NewMessageDetails1 obNextMessageDt, List<NewMessageDetails1> lstLocMD, ref string strMessageDate)
        {
            string strPerFileName = "";
            try
            {
                string strMsgDateTime = obNextMessageDt.dt;
                string[] strMsgDts = strMsgDateTime.Split(' ');
                // strMessageDate is updated through ref before the parse check, so the caller
                // compares later messages against the new token even when it fails to parse.
                strMessageDate = strMsgDts[0];
                DateTime dtMsgDate;
                // When the token does not parse, the message is not added and an empty name is
                // returned.
                if (DateTime.TryParse(strMessageDate, out dtMsgDate))
                {
                    strPerFileName = obCommonFun.GetFileName(strMsgDateTime);
                    obNextMessageDt.strArchiveFileName = strPerFileName;
                    lstLocMD.Add(obNextMessageDt);
                }
            }
            catch (Exception obEx)
            {
                Console.WriteLine(obEx.StackTrace);
            }

            return strPerFileName;
        }

        /// <summary>
        /// Merges a new batch into the messages already stored in one archive file, dropping new
        /// messages whose id is already there and saving the file whenever it changes.
        /// </summary>
        private void RemoveDuplicateArchivedMessages(BinaryFormating obBF, List<NewMessageDetails1> lstOldMsgDetails, List<NewMessageDetails1> lstNewMsgDetails, string strFileName, string strDirectory)
        {
            try
            {
                // Both lists are walked from the end; for each stored message, the first new
                // message with the same id is the only one dropped.
                for (int i = lstOldMsgDetails.Count - 1; i >= 0; i--)
                {
                    for (int j = lstNewMsgDetails.Count - 1; j >= 0; j--)
                    {
                        NewMessageDetails1 obOldMsgDetails = lstOldMsgDetails[i];
                        NewMessageDetails1 obNewMsgDetails = lstNewMsgDetails[j];
                        if (obNewMsgDetails.id == obOldMsgDetails.id)
                        {
                            // The stored copy is kept, but when its fl is "Yes" and its
                            // intDownload is 0 while the new copy's is not, the downloaded file is
                            // checked on disk before updating the stored flag.
                            if (obOldMsgDetails.fl == "Yes" && obOldMsgDetails.intDownload == 0 && obNewMsgDetails.intDownload != 0)
                            {
                                string strFilePath = string.Empty;
                                string strPerFileName = obCommonFun.GetFileName(obOldMsgDetails.dt);
                                strFilePath = DialogueLibCommonStaticData.strPathUserArchiveDownloadsFolder + strPerFileName + @"\";
                                string strFileN = obOldMsgDetails.fn;
                                // The expected file is the id plus the last dot-separated part of
                                // fn: an id of A7 with fn report.final.pdf gives A7.pdf, and an fn
                                // with no dot gives plain A7.
                                string[] strFileExt = strFileN.Split(new string[] { "." }, StringSplitOptions.None);
                                if (strFileExt.Length > 1)
                                {
                                    strFileN = obOldMsgDetails.id + @"." + strFileExt[strFileExt.Length - 1];
                                }
                                else
                                    strFileN = obOldMsgDetails.id;

                                if (File.Exists(strFilePath + strFileN))
                                {
                                    try
                                    {
                                        obOldMsgDetails.intDownload = 1;
                                        // The archive file is rewritten at once for each such
                                        // update; a failed write is ignored and the loop goes on.
                                        obBF.BinaryFormatingSerializing(lstOldMsgDetails, strDirectory + strFileName + ".bin");
                                    }
                                    catch (Exception) { }
                                }
                            }
                            // The new copy is removed so that only messages not yet in the file
                            // are left for the insert below.
                            lstNewMsgDetails.RemoveAt(j);
                            break;
                        }
                    }
                }

                if (lstNewMsgDetails.Count > 0)
                {
                    // Remaining new messages go in front of the stored ones and the file is
                    // rewritten; with no new messages left, the file is not written here.
                    lstOldMsgDetails.InsertRange(0, lstNewMsgDetails);
                    obBF.BinaryFormatingSerializing(lstOldMsgDetails, strDirectory + strFileName + ".bin");
                    lstNewMsgDetails.Clear();
                }
            }
            catch (Exception obEx)
            {
                Console.WriteLine(obEx.StackTrace);
            }
        }

        /// <summary>
        /// Removes from the collection in place every header row and every message whose
        /// intMsgStatus is 3 or below 2, keeping the rest in order; below-2 messages are written to
        /// QueueDraft.bin when needToSaveDraft is true.
        /// </summary>
        public void SaveQueDraftMessageBeforeArchive(ObservableCollection<NewMessageDetails1> lstLocMsgDetails, bool needToSaveDraft)
        {
            try
            {
                if (lstLocMsgDetails != null)
                {
                    List<NewMessageDetails1> lstTempMsgDetails = new List<NewMessageDetails1>();
                    // q fixes the pass count at the starting size while j is the read position,
                    // which moves only past kept items because a removal shifts the next item into
                    // slot j: for header, 1, 2, 3, 2 the first two are removed at j 0, the 2 is
                    // kept, the 3 is removed at j 1 and the last 2 is kept, leaving 2, 2.
                    for (int q = lstLocMsgDetails.Count, j = 0, i = 0; i < q; i++)
                    {
                        NewMessageDetails1 obMsgDt = lstLocMsgDetails[j];
                        if (!obMsgDt.blHeaderVisiblity)
                        {
                            if (obMsgDt.intMsgStatus < 2)
                            {
                                // With needToSaveDraft false, unsent messages are still removed
                                // from the collection but are not queued anywhere.
                                if (needToSaveDraft)
                                    lstTempMsgDetails.Add(obMsgDt);
                                lstLocMsgDetails.Remove(obMsgDt);
                            }
                            else if (obMsgDt.intMsgStatus == 3)
                            { 
                                // Status 3 messages are dropped and not queued.
                                lstLocMsgDetails.Remove(obMsgDt);
                            }
                            else
                                j++;
                        }
                        else
                        {
                            lstLocMsgDetails.Remove(obMsgDt);
                        }
                    }

                    // The queue file is written only when something was collected; an existing
                    // QueueDraft.bin is otherwise left as it is.
                    if (lstTempMsgDetails.Count > 0)
                    {
                        BinaryFormating obBinaryFormating = new BinaryFormating();
                        obBinaryFormating.BinaryFormatingSerializing(lstTempMsgDetails, DialogueLibCommonStaticData.strPathMemberIdFolder + "QueueDraft.bin");
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Loads the conversation list from the web service the first time, or re-applies filtering
        /// once it has loaded; it blocks on the network call, so it runs off the UI thread when
        /// started by FilterConversation.
        /// </summary>
        public void GetConversationList(string strComId, Dispatcher dispatcher)
        {
            try
            {
                // isLoadedConversation stays false until a load succeeds, so each call before then
                // repeats the request.
                if (!isLoadedConversation)
                {
                    // The All row uses the id and community id "none", which FilterConversation
                    // matches to keep it visible and selected.
                    DialogueVisualPanelData obAll = new DialogueVisualPanelData
                    {
                        strId = "none",
                        strName = "All",
                        strImagePath = DialogueLibCommonStaticData.strImagePath + "conversation.png",
                        blBold = true,
                        blSelectColor = true,
                        strMessageCounter = "0",
                        strMeta = "",
                        blContextMenu = false,
                        isVisible = true,
                        strCommunityId = "none"
                    };

                    // The list is reset to just the All row before the request, so an earlier list
                    // is not shown while the request is pending.
                    dispatcher.Invoke(DispatcherPriority.Normal,
                            new ThreadStart(() =>
                            {
                                try
                                {
                                    lstTopics.Clear();

                                    if (isAllRequired)
                                        lstTopics.Add(obAll);
                                }
                                catch (Exception obException)
                                { Console.WriteLine(obException.StackTrace); }
                            }));

                    try
                    {
                        WebServiceAPI obWebAPI = new WebServiceAPI();
                        // Without a session no request is made and the empty response skips the
                        // parsing below.
                        string strResponse = DialogueLibCommonStaticData.obSessionStatus != null ? obWebAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "conversations", DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, DialogueLibCommonStaticData.intDefaultTimeOut, new string[] { "ref", strComId }) : "";
                        if (strResponse != string.Empty)
                        {
                            ConversationResponse obConversationResponse = (ConversationResponse)obWebAPI.GetServiceResponse(strResponse, typeof(ConversationResponse));
                            // A status other than 1 leaves the list holding only the All row.
                            if (obConversationResponse.status == 1)
                            {
                                dispatcher.Invoke(DispatcherPriority.Normal,
                                    new ThreadStart(() =>
                                    {
                                        try
                                        {
                                            lstTopics.Clear();

                                            if (isAllRequired)
                                                lstTopics.Add(obAll);

                                            bool blVisible = true;

                                            foreach (var list in obConversationResponse.list)
                                            {
                                                // A row is visible when the selected community
                                                // reference is "0" or equals the conversation's
                                                // community.
                                                blVisible = DialogueLibCommonStaticData.strSelectedComRef == "0" || DialogueLibCommonStaticData.strSelectedComRef == list.community ? true : false;
                                                lstTopics.Add(
                                                    new DialogueVisualPanelData
                                                    {
                                                        strId = list.id,
                                                        strCommunityId = list.community,
                                                        strName = list.name,
                                                        strImagePath = DialogueLibCommonStaticData.strImagePath + "conversation.png",
                                                        blBold = false,
                                                        blSelectColor = false,
                                                        strMessageCounter = "0",
                                                        strMeta = "",
                                                        blContextMenu = true,
                                                        isVisible = blVisible,
                                                        strText = list.author + "| " + list.created + "| " + list.updated,
                                                        strDataStatus = list.datastatus,
                                                        strType = list.type
                                                    });
                                            }
                                        }
                                        catch (Exception obException)
                                        { Console.WriteLine(obException.StackTrace); }
                                    }));
                                // Invoke has finished rebuilding the list by this point, so the
                                // count is final; the load counts as done only if at least one
                                // conversation row was added beyond the All row.
                                if (isAllRequired && lstTopics.Count > 1 || (!isAllRequired && lstTopics.Count > 0))
                                    isLoadedConversation = true;
                            }
                            else
                            {
                                // A "nosession" reply leaves the flag false so that a later call
                                // retries; any other failure reply marks the list loaded and stops
                                // further requests.
                                if (obConversationResponse.messages != "nosession")
                                    isLoadedConversation = true;
                            }
                        }
                    }
                    catch (Exception obEx)
                    { Console.WriteLine(obEx.StackTrace); }
                    finally
                    {
                        // Runs whether the request succeeded, failed or threw, so the call that
                        // follows the request is not skipped.
                        ShowCircularProgress(false, false, true);
                    }
                }
                else
                {
                    // Once loaded, the list is re-filtered in place rather than fetched again.
                    FilterConversation(dispatcher);
                }
            }
            catch (Exception obEx)
            { Console.WriteLine(obEx.StackTrace); }
        }

        /// <summary>
        /// Re-applies community visibility and resets the selection to the All row when
        /// conversations are loaded, or starts a background load when they are not.
        /// </summary>
        public void FilterConversation(Dispatcher dispatcher)
        {
            try
            {
                if (isLoadedConversation)
                {
                    dispatcher.Invoke(DispatcherPriority.Normal,
                         new ThreadStart(() =>
                         {
                             try
                             {
                                 bool blVisible = true;
                                 foreach (var item in lstTopics)
                                 {
                                     // Rows stay visible when no community is chosen ("0"), when
                                     // their community matches, for the "none" All row, or for
                                     // every row when obMessageType is localarchive.
                                     blVisible = ((DialogueLibCommonStaticData.strSelectedComRef == "0" || DialogueLibCommonStaticData.strSelectedComRef == item.strCommunityId || item.strCommunityId == "none") || obMessageType == MessagesType.localarchive);
                                     item.isVisible = blVisible;

                                     // Selection always moves back to the row whose id is "none",
                                     // clearing bold and highlight on every other row.
                                     if (item.strId == "none")
                                     {
                                         item.blBold = true;
                                         item.blSelectColor = true;
                                     }
                                     else
                                     {
                                         item.blBold = false;
                                         item.blSelectColor = false;
                                     }
                                 }
                             }
                             catch (Exception obException)
                             { Console.WriteLine(obException.StackTrace); }
                         }));
                }
                else
                {
                    // The load runs on a background thread so the network call does not block the
                    // caller; IsBackground lets the process exit without waiting for it.
                    Thread askQuestionThread = new Thread(delegate ()
                    {
                        // Passing "none" requests conversations with that ref value;
                        // GetConversationList does not call back here unless the list is already
                        // loaded when it starts.
                        GetConversationList("none", dispatcher);
                    });

                    askQuestionThread.IsBackground = true;
                    askQuestionThread.Start();
                }
            }
            catch (Exception obEx)
            { Console.WriteLine(obEx.StackTrace); }
        }

        /// <summary>
        /// Adds a community row to lstArchiveCommunities unless a row with the same strId is
        /// already present.
        /// </summary>
        void AddArchiveCommunityList(string strCommunityId, string strCommunityName, Dispatcher dispatcher)
        {
            try
            {
                // The collection is created on the calling thread the first time; only the Add
                // below goes through the dispatcher.
                if (lstArchiveCommunities == null)
                {
                    lstArchiveCommunities = new ObservableCollection<DialogueVisualPanelData>();
                }

                bool isComAvailable = false;
                // The duplicate check runs on the calling thread before the dispatched Add.
                foreach (var lstCom in lstArchiveCommunities)
                {
                    if (lstCom.strId == strCommunityId)
                    {
                        isComAvailable = true;
                        break;
                    }
                }
                if (!isComAvailable)
                {
                    DialogueVisualPanelData obComData = new DialogueVisualPanelData
                    {
                        strId = strCommunityId,
                        strName = strCommunityName,
                        strImagePath = DialogueLibCommonStaticData.strImagePath + "all.png",
                        blSelectColor = false,
                        blBold = false
                    };

                    dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new System.Threading.ThreadStart(() => { lstArchiveCommunities.Add(obComData); }));
                }
            }
            catch (Exception obEx)
            { Console.WriteLine(obEx.StackTrace); }
        }

        /// <summary>
        /// Rebuilds lstArchiveCommunities on the UI thread in name order, highlights the row whose
        /// strId matches strSelectedArchiveComId and puts an All row with strId "0" first.
        /// </summary>
        public void SortCommunities(Dispatcher dispatcher)
        {
            try
            {
                dispatcher.Invoke(DispatcherPriority.Normal,
                    new ThreadStart(() =>
                    {
                        // Sorting a copy lets the collection be cleared and refilled without
                        // reading from it during the rebuild.
                        List<DialogueVisualPanelData> lstSortedCom = lstArchiveCommunities.ToList().OrderBy(x => x.strName).ToList();
                        lstArchiveCommunities.Clear();
                        // blBold starts true and is cleared once the selected community is found,
                        // so the All row added afterwards is bold and selected only when no row
                        // matched.
                        bool blBold = true;
                        foreach (var curComList in lstSortedCom)
                        {
                            if (curComList.strId == strSelectedArchiveComId)
                            {
                                curComList.blBold = true;
                                curComList.blSelectColor = true;
                                blBold = false;
                            }
                            else
                            {
                                curComList.blSelectColor = false;
                                curComList.blBold = false;
                            }

                            lstArchiveCommunities.Add(curComList);
                        }

                        // Add 1st Object to All
                        lstArchiveCommunities.Insert(0, new DialogueVisualPanelData { strId = "0", strName = "All", strImagePath = DialogueLibCommonStaticData.strImagePath + "all.png", blBold = blBold, blSelectColor = blBold });
                    }));
            }
            catch (Exception obEx)
            { Console.WriteLine(obEx.StackTrace); }
        }
    }
}
