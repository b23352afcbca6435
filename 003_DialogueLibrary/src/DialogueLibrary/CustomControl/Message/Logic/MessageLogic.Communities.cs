/*
 * Keeps the message view's topic list and community lists in step with incoming messages, a web
 * service and a binary cache file in the member folder. Topics are added to lstTopics under
 * obLockAddTopic and re-sorted by name on the dispatcher thread; a "none" row, when present, is
 * put back at index 0. GetCommunitiesData first fills lstComDetails and lstComPopUpData from
 * CommunitiesDetails.bin. When GetInternetValue returns 1 and a session is given, it then asks the
 * "communities" endpoint, rebuilds both lists through ResetComList, collects invitations and
 * rewrites the cache file. If that does not finish, it reloads the file instead. Archive
 * communities for a date go into a separate list, lstArchiveCommunities.
 */
using TelleTra.Model;
using BinaryFormating = TelleTra.Logic.BinaryFormating;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using DialogueLibrary.Logic;
using DialogueVisualPanel;
using DialogueUILib;

namespace DialogueLibrary.CustomControl.Message.Logic
{
    public partial class MessageLogic
    {
        /// <summary>
        /// Adds a topic built from an incoming message to lstTopics unless a topic with the same id
        /// (cv) is already there. It acts only once conversations are loaded or in local archive
        /// mode. It also acts only for messages of the selected community, when "0" is selected, or
        /// in archive mode. The check and the add both run under obLockAddTopic, and the list is
        /// changed inside a synchronous dispatcher call. Two calls of these overloads therefore
        /// cannot both see an id as missing and add it twice.
        /// </summary>
        public void AddNewTopicInList(NewMessageDetails1 obFilterMsg, Dispatcher dispatcher)
        {
            // Taken before the try, so the finally only releases a lock that was actually
            // acquired.
            Monitor.Enter(obLockAddTopic);
            try
            {
                {
                    // Outside archive mode nothing is added until isLoadedConversation is set, so
                    // this method ignores messages that arrive before the first conversation load.
                    if (isLoadedConversation || obMessageType == MessagesType.localarchive)
                    {
                        // Example: with the selected reference "12", a message whose co is "12"
                        // passes. One whose co is "7" is skipped, unless the selected reference is
                        // "0" or the view is in local archive mode.
                        if (obFilterMsg.co == DialogueLibCommonStaticData.strSelectedComRef || DialogueLibCommonStaticData.strSelectedComRef == "0" || obMessageType == MessagesType.localarchive)
                        {
                            // ToList takes a snapshot as a List<T> so FindIndex can be used; -1
                            // means the id is new. A duplicate id makes the whole method do
                            // nothing.
                            int intIndex = lstTopics.ToList().FindIndex(k => k.strId == obFilterMsg.cv);
                            if (intIndex == -1)
                            {
                                // The row with id "none" is looked up only when isAllRequired is
                                // set. It is taken out before sorting and inserted again at index
                                // 0 afterwards, so it never takes part in the name order.
                                DialogueVisualPanelData obData = isAllRequired ? lstTopics.ToList().Find(k => k.strId == "none") : null;

                                // Only archive mode creates a missing "none" row, and it starts
                                // bold and selected with strName "All". In live mode a missing row
                                // is not created, and the next check then skips the add entirely.
                                if (obMessageType == MessagesType.localarchive && obData == null && isAllRequired)
                                {
                                    obData = new DialogueVisualPanelData()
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
                                            strCommunityId = "none",
                                            strText = ""
                                        };
                                }

                                // Proceeds when there is a "none" row to keep at the top, or when
                                // no such row is wanted. With isAllRequired true and no "none" row
                                // outside archive mode, the new topic is not added at all.
                                if (obData != null || isAllRequired == false)
                                {
                                    // Invoke blocks until the UI thread has run the lambda. The
                                    // list is therefore fully rebuilt before evtAppTopicRefresh
                                    // fires below and before the lock is released.
                                    dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                        {
                                            try
                                            {
                                                // Removing a reference that is not in the list, such
                                                // as a freshly created row, leaves the list
                                                // unchanged.
                                                if (obData != null)
                                                    lstTopics.Remove(obData);

                                                // The visibility rule is evaluated again on the UI
                                                // thread with the static selected reference as it
                                                // stands at that moment.
                                                bool isVisible = DialogueLibCommonStaticData.strSelectedComRef == "0" ||
                                                                 DialogueLibCommonStaticData.strSelectedComRef ==
                                                                 obFilterMsg.co ||
                                                                 obMessageType == MessagesType.localarchive;

                                                // cv becomes the topic id, vn the display name and
                                                // co the community id. The context menu is offered
                                                // only for live messages, and then only when
                                                // isShowTopicContext is set; every other mode gets
                                                // false.
                                                DialogueVisualPanelData obDVD = new DialogueVisualPanelData()
                                                    {
                                                        strId = obFilterMsg.cv,
                                                        strName = obFilterMsg.vn,
                                                        strCommunityId = obFilterMsg.co,
                                                        strImagePath =
                                                            DialogueLibCommonStaticData.strImagePath + "conversation.png",
                                                        blBold = false,
                                                        blSelectColor = false,
                                                        strMessageCounter = "0",
                                                        strMeta = "",
                                                        blContextMenu = obMessageType == MessagesType.live
                                                                            ? isShowTopicContext
                                                                            : false,
                                                        isVisible = isVisible,
                                                        strText = obFilterMsg.an + "| " + obFilterMsg.dt + "| " + obFilterMsg.dt,
                                                        strDataStatus = "active"
                                                    };

                                                lstTopics.Add(obDVD);

                                                // Sorting copies the rows into a name-ordered list,
                                                // clears the collection and adds them back, so the
                                                // existing collection instance is reordered rather
                                                // than replaced. OrderBy is stable, so rows with
                                                // equal names keep their previous order.
                                                List<DialogueVisualPanelData> lstTemp =
                                                    lstTopics.ToList().OrderBy(x => x.strName).ToList();
                                                lstTopics.Clear();
                                                bool isFound = false;
                                                foreach (DialogueVisualPanelData obDDPD in lstTemp)
                                                {
                                                    // In archive mode, the row whose id equals
                                                    // strTopicFilter is highlighted as it is re-added.
                                                    // Other rows keep whatever bold and select flags
                                                    // they already had.
                                                    if (obMessageType == MessagesType.localarchive)
                                                    {
                                                        if (obDDPD.strId == strTopicFilter)
                                                        {
                                                            isFound = true;
                                                            obDDPD.blSelectColor = true;
                                                            obDDPD.blBold = true;
                                                        }
                                                        else
                                                        {
                                                            // Any non-matching row clears the "none" row's
                                                            // highlight. The block after the loop sets its final
                                                            // state from isFound in any case.
                                                            if (obData != null)
                                                            {
                                                                obData.blBold = false;
                                                                obData.blSelectColor = false;
                                                            }
                                                        }
                                                    }
                                                    lstTopics.Add(obDDPD);
                                                }

                                                // Example: a filter of "none", or an id not in the
                                                // list, leaves isFound false, so the "none" row ends
                                                // bold and selected. A filter that matches a topic
                                                // clears that highlight instead. In live mode the
                                                // row keeps its flags and is simply put back first.
                                                if (obData != null)
                                                {
                                                    if (obMessageType == MessagesType.localarchive)
                                                    {
                                                        if (isFound == false)
                                                        {
                                                            obData.blBold = true;
                                                            obData.blSelectColor = true;
                                                        }
                                                        else
                                                        {
                                                            obData.blBold = false;
                                                            obData.blSelectColor = false;
                                                        }
                                                    }

                                                    lstTopics.Insert(0, obData);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Console.WriteLine(ex.StackTrace);
                                            }
                                        }));

                                    // Raised on the calling thread after the synchronous rebuild,
                                    // while obLockAddTopic is still held.
                                    if (evtAppTopicRefresh != null)
                                        evtAppTopicRefresh(null, null);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the console; the finally still releases the lock.
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockAddTopic);
            }
        }
        /// <summary>
        /// Same flow as the message overload, but it takes a ready-made row. The caller's own
        /// object is added to the list and its isVisible is overwritten. Unlike the message
        /// overload, it applies no community filter before adding; the community only decides
        /// whether the new row is visible.
        /// </summary>
        public void AddNewTopicInList(DialogueVisualPanelData obNewDVD, Dispatcher dispatcher)
        {
            Monitor.Enter(obLockAddTopic);
            try
            {
                {
                    // The same loaded-or-archive gate as the message overload.
                    if (isLoadedConversation || obMessageType == MessagesType.localarchive)
                    {
                        // A row whose strId is already present is not added again, and nothing
                        // else changes.
                        int intIndex = lstTopics.ToList().FindIndex(k => k.strId == obNewDVD.strId);
                        if (intIndex == -1)
                        {
                            // Looks up the "none" row only when isAllRequired is set, exactly as
                            // in the message overload.
                            DialogueVisualPanelData obData = isAllRequired ? lstTopics.ToList().Find(k => k.strId == "none") : null;

                            if (obMessageType == MessagesType.localarchive && obData == null && isAllRequired)
                            {
                                obData = new DialogueVisualPanelData()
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
                                        strCommunityId = "none",
                                        strText = ""
                                    };
                            }

                            // Live mode with isAllRequired set but no "none" row skips the add
                            // here as well.
                            if (obData != null || isAllRequired == false)
                            {
                                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                    {
                                        try
                                        {
                                            if (obData != null)
                                                lstTopics.Remove(obData);

                                            // Example: selected reference "5", row community "9",
                                            // live mode gives false, so the row is added but
                                            // hidden. With the selected reference "0", every new
                                            // row is visible.
                                            bool isVisible = DialogueLibCommonStaticData.strSelectedComRef == "0" || DialogueLibCommonStaticData.strSelectedComRef == obNewDVD.strCommunityId || obMessageType == MessagesType.localarchive;

                                            obNewDVD.isVisible = isVisible;
                                            lstTopics.Add(obNewDVD);

                                            // Same in-place stable sort by strName and the same
                                            // archive highlighting against strTopicFilter as the
                                            // message overload.
                                            List<DialogueVisualPanelData> lstTemp = lstTopics.ToList().OrderBy(x => x.strName).ToList();
                                            lstTopics.Clear();
                                            bool isFound = false;
                                            foreach (DialogueVisualPanelData obDDPD in lstTemp)
                                            {
                                                if (obMessageType == MessagesType.localarchive)
                                                {
                                                    if (obDDPD.strId == strTopicFilter)
                                                    {
                                                        isFound = true;
                                                        obDDPD.blSelectColor = true;
                                                        obDDPD.blBold = true;
                                                    }
                                                    else
                                                    {
                                                        if (obData != null)
                                                        {
                                                            obData.blBold = false;
                                                            obData.blSelectColor = false;
                                                        }
                                                    }
                                                }
                                                lstTopics.Add(obDDPD);
                                            }

                                            // The "none" row goes back to index 0 after the sorted
                                            // rows have been re-added. In archive mode its
                                            // highlight depends on whether a topic matched the
                                            // filter.
                                            if (obData != null)
                                            {
                                                if (obMessageType == MessagesType.localarchive)
                                                {
                                                    if (isFound == false)
                                                    {
                                                        obData.blBold = true;
                                                        obData.blSelectColor = true;
                                                    }
                                                    else
                                                    {
                                                        obData.blBold = false;
                                                        obData.blSelectColor = false;
                                                    }
                                                }

                                                lstTopics.Insert(0, obData);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    }));

                                // Fired after the synchronous UI update has finished and before
                                // the lock is released.
                                if (evtAppTopicRefresh != null)
                                    evtAppTopicRefresh(null, null);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockAddTopic);
            }
        }

        /// <summary>
        /// Loads the community list, preferring the server and falling back to the cache file. It
        /// returns true when server data was stored or when the fallback found the cache file.
        /// isLoadedCommunity and isCallingCommunities make it return false at once when the list is
        /// already loaded or another call is running. When intCheckComCount is not -1, it is stored
        /// as intCheckCommunities. CanAskApptoSelectCommunity allows evtAskAppToSelectCommunity to
        /// be raised once at the end.
        /// </summary>
        public bool GetCommunitiesData(SessionStatus obSS, Dispatcher dispatcher, int intCheckComCount, bool CanAskApptoSelectCommunity)
        {
            bool blStatus = false;

            try
            {
                if (isLoadedCommunity == false && isCallingCommunities == false)
                {
                    // Set before obLock is taken and cleared in the finally, so a call arriving
                    // meanwhile returns false instead of waiting on the lock.
                    isCallingCommunities = true;

                    Monitor.Enter(obLock);
                    try
                    {
                        try
                        {

                            // Only the value 1 lets the server be asked below. Any other value
                            // goes straight to the file fallback.
                            int intStatusInternet = obCommonFun.GetInternetValue();

                            // Remembers the current community unless it is "0", so it can be
                            // restored after the lists are rebuilt. An empty value stands for "0"
                            // being selected.
                            string strLastComCode = string.Empty;
                            if (DialogueLibCommonStaticData.strSelectedComRef != "0")
                            {
                                strLastComCode = DialogueLibCommonStaticData.strSelectedComRef;
                            }


                            
                            // The cache is loaded first so the lists have content even if the
                            // request is slow or fails. A successful server answer rebuilds them
                            // again from scratch.
                            bool LoadedFromFile = LoadCommunitiesFromFile(dispatcher, true, strLastComCode, CanAskApptoSelectCommunity);
                            bool CanAsking = false;
                            if (LoadedFromFile && lstComDetails.Count > 0)
                            {
                                if (CanAskApptoSelectCommunity)
                                {
                                    CanAsking = true;
                                }
                            }


                            // A null session skips the request, just as no connection does.
                            if (intStatusInternet == 1 && obSS != null)
                            {
                                WebServiceAPI obRest = new WebServiceAPI();
                                // Posts to the "communities" resource with the session string and
                                // the default timeout. An empty response counts as no answer and
                                // leads to the file fallback.
                                string strResponse = obRest.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "communities", obSS.strSessionStatus,
                                                                    DialogueLibCommonStaticData.intDefaultTimeOut, new string[0]);
                                if (strResponse != string.Empty)
                                {
                                    RecComData obRecComData = null;
                                    obRecComData = obRest.GetServiceResponse(strResponse, typeof(RecComData)) as RecComData;
                                    // Only a status equal to WebResponse.SUCCESS replaces the
                                    // lists. ResetComList clears what the file load put there and
                                    // seeds the All entry first, so the server rows follow it.
                                    if (obRecComData != null && obRecComData.status == (int)DialogueLibCommonStaticData.WebResponse.SUCCESS)
                                    {
                                        ResetComList(dispatcher);

                                        // Each server item is added both to lstComPopUpData, as a
                                        // display row, and to lstComDetails, as the detail record
                                        // later written to disk. Example: a categoryname of
                                        // "Sports" is lowered to "sports", and the icon becomes
                                        // strImagePath + "sports.png".
                                        int intCount = obRecComData.list.Count;
                                        for (int intI = 0; intI < intCount; intI++)
                                        {
                                            string strCode = obRecComData.list[intI].id;
                                            string strName = obRecComData.list[intI].name;
                                            string strDesc = obRecComData.list[intI].description;
                                            string strCat = obRecComData.list[intI].categoryname.ToLower();
                                            string strCatFull = obRecComData.list[intI].category;
                                            string strCreated = obRecComData.list[intI].created;
                                            string strLogo = obRecComData.list[intI].logo;
                                            string strMembers = obRecComData.list[intI].members;
                                            string strType = obRecComData.list[intI].type;
                                            string strMemberType = obRecComData.list[intI].membertype;
                                            string strTypeMessages = obRecComData.list[intI].messagesettings;
                                            string strTypeList = obRecComData.list[intI].listsettings;

                                            // Only the row whose id equals the selected reference
                                            // starts bold and highlighted.
                                            var blBold = DialogueLibCommonStaticData.strSelectedComRef == strCode;
                                            // With a dispatcher the row is added on the UI thread;
                                            // without one it is added on the calling thread. The
                                            // dispatcher branch also sets isVisible, which is true
                                            // only for type "people", while the other branch
                                            // leaves isVisible at its default.
                                            if (dispatcher != null)
                                            {
                                                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                                    {
                                                        try
                                                        {
                                                            // The context menu is allowed for every id except an
                                                            // empty one, "0" and "none".
                                                            lstComPopUpData.Add(new DialogueVisualPanelData()
                                                                {
                                                                    strImagePath =
                                                                       DialogueLibCommonStaticData.strImagePath +
                                                                       strCat +
                                                                       ".png",
                                                                    strMessageCounter = "0",
                                                                    strName = strName,
                                                                    strId = strCode,
                                                                    strMeta = "",
                                                                    blBold = blBold,
                                                                    blSelectColor = blBold,
                                                                    strType = strType,
                                                                    isVisible = strType == "people",
                                                                    blContextMenu = !string.IsNullOrEmpty(strCode) && strCode != "0" && strCode != "none"
                                                                });
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Console.WriteLine(ex.StackTrace);
                                                        }
                                                    }));
                                            }
                                            else
                                                lstComPopUpData.Add(new DialogueVisualPanelData()
                                                    {
                                                        strImagePath =
                                                            DialogueLibCommonStaticData.strImagePath + strCat + ".png",
                                                        strMessageCounter = "0",
                                                        strName = strName,
                                                        strId = strCode,
                                                        strMeta = "",
                                                        blBold = blBold,
                                                        blSelectColor = blBold,
                                                        blContextMenu = !string.IsNullOrEmpty(strCode) && strCode != "0" && strCode != "none",
                                                        strType = strType
                                                    });

                                            // The detail record keeps every field of the item,
                                            // including description, creation, logo, members,
                                            // member type and the list and message settings. These
                                            // records are what the cache file stores.
                                            lstComDetails.Add(new CommunitiesDetails(strCode, strName, strCat, strDesc, strCreated, strLogo, strMembers, strMemberType, strTypeList, strTypeMessages, strCatFull, strType));
                                        }

                                        // Invitations are handled on the UI thread. The counter is
                                        // zeroed, each invitation is styled and appended to
                                        // lstInvitations, and the final count is published to
                                        // intInvitationCount and ShowInvitation.
                                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                            {
                                                // obLockCommNot guards intTotalInvitations, which
                                                // ChangeInvitationCountBy1 also changes. It is held
                                                // only around each counter change, not across the
                                                // whole loop.
                                                Monitor.Enter(obLockCommNot);

                                                intTotalInvitations = 0;

                                                Monitor.Exit(obLockCommNot);
                                                foreach (DialogueInvitationData obInvitationData in obRecComData.invitations)
                                                {
                                                    // obLockInvitationsArr guards lstInvitations and is
                                                    // released in the finally even if styling an item
                                                    // throws. In that case the counter is still
                                                    // incremented below.
                                                    Monitor.Enter(obLockInvitationsArr);
                                                    try
                                                    {
                                                        {
                                                            // Every invitation gets a width of 300, a white
                                                            // background and a gray border from StyleLibrary
                                                            // before it is appended.
                                                            obInvitationData.dbInvitationItemWidth = 300;
                                                            obInvitationData.scbBackground =
                                                                StyleLibrary.Instance().scbBGColorWhite;
                                                            obInvitationData.scbBorder =
                                                                StyleLibrary.Instance().scbBdrColorGray;
                                                            lstInvitations.Add(obInvitationData);
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Console.WriteLine(ex.StackTrace);
                                                    }
                                                    finally
                                                    {
                                                        Monitor.Exit(obLockInvitationsArr);
                                                    }


                                                    Monitor.Enter(obLockCommNot);

                                                    intTotalInvitations += 1;

                                                    Monitor.Exit(obLockCommNot);
                                                }
                                                // Example: three invitations in the reply give
                                                // intTotalInvitations 3, which is copied to the
                                                // shared count and passed to ShowInvitation.
                                                DialogueLibCommonStaticData.intInvitationCount = intTotalInvitations;
                                                ShowInvitation(intTotalInvitations);
                                            }));

                                        // The old cache file is deleted. lstComDetails, now
                                        // holding the All record first and then the server items,
                                        // is serialized in its place for later loads from file.
                                        if (File.Exists(DialogueLibCommonStaticData.strPathMemberIdFolder + "CommunitiesDetails.bin")) File.Delete(DialogueLibCommonStaticData.strPathMemberIdFolder + "CommunitiesDetails.bin");
                                        BinaryFormating obBF = new BinaryFormating();
                                        obBF.BinaryFormatingSerializing(lstComDetails, DialogueLibCommonStaticData.strPathMemberIdFolder + "CommunitiesDetails.bin");
                                        blStatus = true;

                                        // evtProgressBar receives false after a successful server
                                        // load. The file path sends true when it finds no
                                        // communities.
                                        if (evtProgressBar != null)
                                            evtProgressBar(false, null);

                                        // Example: with intCheckComCount -1 and rows for All plus
                                        // four communities, lstComPopUpData.Count is 5 and
                                        // intCheckCommunities becomes 4. An empty list gives 0.
                                        // The rows were added through synchronous Invoke calls, so
                                        // the count is already current.
                                        if (intCheckComCount != -1)
                                            DialogueLibCommonStaticData.intCheckCommunities = intCheckComCount;
                                        else
                                        {

                                            DialogueLibCommonStaticData.intCheckCommunities = lstComPopUpData.Count > 0 ? lstComPopUpData.Count - 1 : 0;
                                        }
                                        // Marks the list as loaded so later calls return at once.
                                        // A "nosession" reply, a null parse result or an empty
                                        // response leaves the flag false, so a later call can try
                                        // again.
                                        isLoadedCommunity = true;
                                        if (CanAskApptoSelectCommunity)
                                        {
                                            CanAsking = true;
                                        }
                                    }
                                    else
                                    {
                                        // A failed status with any message other than "nosession"
                                        // still counts as loaded. The count then comes from
                                        // whatever the file load put into lstComPopUpData.
                                        if (obRecComData != null && obRecComData.messages != "nosession")
                                        {
                                            if (intCheckComCount != -1)
                                                DialogueLibCommonStaticData.intCheckCommunities = intCheckComCount;
                                            else
                                            {
                                                DialogueLibCommonStaticData.intCheckCommunities = lstComPopUpData.Count > 0 ? lstComPopUpData.Count - 1 : 0;
                                            }
                                            isLoadedCommunity = true;
                                        }
                                    }
                                }
                            }

                            // Runs whenever the server path did not complete: no connection, no
                            // session, an empty response or an unsuccessful status. Passing false
                            // skips the loader's own community-grid step, which is applied again
                            // just below.
                            if (blStatus == false)
                            {

                                // The result of this reload becomes the method's return value, so
                                // a missing cache file makes it false.
                                blStatus = LoadCommunitiesFromFile(dispatcher, false, strLastComCode, CanAskApptoSelectCommunity);
                                if (blStatus && lstComDetails.Count > 0)
                                {
                                    if (CanAskApptoSelectCommunity)
                                    {
                                        CanAsking = true;
                                    }
                                }
                            }

                            // CanAsking is true only if the caller allowed asking and a load
                            // succeeded. The server path sets it even when the list is empty,
                            // while the file paths require at least one record.
                            if (CanAsking)
                            {
                                if (evtAskAppToSelectCommunity != null)
                                    evtAskAppToSelectCommunity(null, null);
                            }

                            // Restores the remembered community if it still exists in the new
                            // list. If it has vanished, the selection falls back through
                            // ResetCommunityToAll, which also raises evtSelectCommunity with "0".
                            if (strLastComCode != string.Empty && lstComDetails != null && lstComDetails.Count > 0)
                            {
                                CommunitiesDetails obCommunitiesDetails = lstComDetails.Find(k => k.strId == strLastComCode);
                                if (obCommunitiesDetails != null)
                                {
                                    obSelectedCommunity = obCommunitiesDetails;
                                    DialogueLibCommonStaticData.strSelectedComRef = obSelectedCommunity.strId;
                                }
                                else
                                {
                                    ResetCommunityToAll();
                                }
                            }

                            // When "0" is selected and there is more than one record, the
                            // community grid of the "MainMessageSend" control is shown, but only
                            // if the topic filter is "none". BeginInvoke queues this without
                            // waiting, and the conditions are checked again when it runs.
                            if (strLastComCode == string.Empty && DialogueLibCommonStaticData.strSelectedComRef == "0" && lstComDetails != null && lstComDetails.Count > 1)
                            {
                                dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                {
                                    try
                                    {
                                        if (MsgSend != null && MsgSend.strParentName == "MainMessageSend" && DialogueLibCommonStaticData.strSelectedComRef == "0" && strTopicFilter == "none")
                                            MsgSend.CommunityGrd.Visibility = Visibility.Visible;
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.StackTrace);
                                    }
                                }));
                            }

                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                    finally
                    {
                        // The lock is released and the busy flag cleared even after an error, so
                        // later calls are not shut out.
                        Monitor.Exit(obLock);
                        isCallingCommunities = false;

                        // Even if theres a crash or error, hide absolutely the progress
                       var handler = evtShowProgress;
                       if (handler != null)
                           handler(null, new VisibleArgs(false, true));
                    }
                }
            }
            catch (Exception)
            {
            }

            // False when the call was skipped, or when the server path did not complete and the
            // cache file was missing or failed to load.
            return blStatus;
        }
        /// <summary>
        /// Rebuilds lstComDetails and lstComPopUpData from CommunitiesDetails.bin in the member
        /// folder. It returns true whenever the file exists, even if it deserializes to null or to
        /// an empty list. A missing file resets the lists to just the All entry and returns false.
        /// If deserializing throws, the catch leaves the result false. VisibleCommunities and
        /// strLastComCode decide whether the community grid may be shown.
        /// </summary>
        private bool LoadCommunitiesFromFile(Dispatcher dispatcher, bool VisibleCommunities, string strLastComCode, bool CanAskApptoSelectCommunity)
        {
            bool blStatus = false;

            try
            {
                if (File.Exists(DialogueLibCommonStaticData.strPathMemberIdFolder + "CommunitiesDetails.bin"))
                {
                    // The list is emptied first; the deserialized list below then replaces this
                    // instance altogether.
                    if (lstComDetails != null)
                        lstComDetails.Clear();
                    else lstComDetails = new List<CommunitiesDetails>();
                    if (dispatcher != null)
                    {
                        // Popup rows are cleared on the UI thread, and evtResetSelection is raised
                        // after they are gone and before new ones are added.
                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                            {
                                try
                                {
                                    lstComPopUpData.Clear();
                                    if (evtResetSelection != null)
                                    {
                                        evtResetSelection(null, null);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }));
                    }
                    else
                    {
                        lstComPopUpData.Clear();
                        if (evtResetSelection != null) evtResetSelection(null, null);
                    }

                    // The file holds the List<CommunitiesDetails> written by GetCommunitiesData.
                    // The cast throws if it holds anything else, which the outer catch turns into
                    // a false result.
                    lstComDetails = (List<CommunitiesDetails>)new BinaryFormating().BinaryFormattingDeserializing(DialogueLibCommonStaticData.strPathMemberIdFolder + "CommunitiesDetails.bin");
                    if (lstComDetails != null)
                    {
                        // Each cached record becomes a display row. Invoke runs the lambda to
                        // completion before returning, so reading lstComDetails[intI] inside it
                        // uses the current index.
                        for (int intI = 0; intI < lstComDetails.Count; intI++)
                        {
                            var blBold = DialogueLibCommonStaticData.strSelectedComRef == lstComDetails[intI].strId;
                            bool blContextMenu = !string.IsNullOrEmpty(lstComDetails[intI].strId) && lstComDetails[intI].strId != "0" &&
                                                 lstComDetails[intI].strId != "none";

                            if (dispatcher != null)
                            {
                                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                    {
                                        try
                                        {
                                            // Unlike server rows, cached rows are also visible
                                            // when their id is "0" or "none", not only when their
                                            // type is "people".
                                            lstComPopUpData.Add(new DialogueVisualPanelData()
                                                {
                                                    strImagePath = DialogueLibCommonStaticData.strImagePath +
                                                                   lstComDetails[intI].strCat + ".png",
                                                    strMessageCounter = "0",
                                                    strName = lstComDetails[intI].strName,
                                                    strId = lstComDetails[intI].strId,
                                                    strMeta = "",
                                                    strType = lstComDetails[intI].strComType,
                                                    blBold = blBold,
                                                    blSelectColor = blBold,
                                                    blContextMenu =blContextMenu,
                                                    isVisible =
                                                        lstComDetails[intI].strComType == "people" ||
                                                        lstComDetails[intI].strId == "0" ||
                                                        lstComDetails[intI].strId == "none",
                                                });
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    }));
                            }
                            else
                                lstComPopUpData.Add(new DialogueVisualPanelData()
                                    {
                                        strImagePath = DialogueLibCommonStaticData.strImagePath +
                                                       lstComDetails[intI].strCat + ".png",
                                        strMessageCounter = "0",
                                        strName = lstComDetails[intI].strName,
                                        strId = lstComDetails[intI].strId,
                                        strMeta = "",
                                        strType = lstComDetails[intI].strComType,
                                        blBold = blBold,
                                        blSelectColor = blBold,
                                        blContextMenu = blContextMenu,
                                        isVisible =
                                            lstComDetails[intI].strComType == "people" ||
                                            lstComDetails[intI].strId == "0" ||
                                            lstComDetails[intI].strId == "none",
                                    });
                        }

                        // An empty cache falls back to just the All entry and signals
                        // evtProgressBar with true. A null result below does the same.
                        if (lstComDetails.Count == 0)
                        {
                            ResetComList(dispatcher);

                            if (evtProgressBar != null)
                                evtProgressBar(true, null);
                        }
                        else
                        {
                            // True only for the first load in GetCommunitiesData; the fallback
                            // reload passes false.
                            if (VisibleCommunities)
                            {

                                // Example: an empty strLastComCode, a selected reference of "0"
                                // and two or more records queue the grid to be shown. The same
                                // topic filter and parent name checks as in GetCommunitiesData
                                // apply when it runs.
                                if (strLastComCode == string.Empty && DialogueLibCommonStaticData.strSelectedComRef == "0" && lstComDetails != null && lstComDetails.Count > 1)
                                {
                                    dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                    {
                                        try
                                        {
                                            if (MsgSend != null && MsgSend.strParentName == "MainMessageSend" &&
                                                DialogueLibCommonStaticData.strSelectedComRef == "0" &&
                                                strTopicFilter == "none")
                                                MsgSend.CommunityGrd.Visibility = Visibility.Visible;
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    }));
                                }
                            }

                        }
                    }
                    else
                    {
                        ResetComList(dispatcher);
                        if (evtProgressBar != null)
                            evtProgressBar(true, null);
                    }

                    // Reached whenever the file exists, however many records it held.
                    blStatus = true;
                }
                else
                {
                    // Without a cache file the lists hold only the All entry, and evtProgressBar
                    // receives true.
                    ResetComList(dispatcher);
                    if (evtProgressBar != null)
                        evtProgressBar(true, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return blStatus;
        }

        /// <summary>
        /// Adjusts the invitation counter by intChangeCount, which may be negative or larger than
        /// 1, and clamps the result at 0. Example: a count of 2 and a change of -3 gives -1, which
        /// is clamped to 0. The new value is then published to the shared count and to
        /// ShowInvitation outside the lock.
        /// </summary>
        public void ChangeInvitationCountBy1(int intChangeCount)
        {
            Monitor.Enter(obLockCommNot);
            try
            {
                {
                    intTotalInvitations += intChangeCount;
                    if (intTotalInvitations < 0)
                        intTotalInvitations = 0;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockCommNot);
            }
            DialogueLibCommonStaticData.intInvitationCount = intTotalInvitations;
            ShowInvitation(intTotalInvitations);
        }

        /// <summary>
        /// Both the current and the last selected reference become "0", obSelectedCommunity becomes
        /// obAllCommunity, and evtSelectCommunity is raised with "0". GetCommunitiesData calls this
        /// when a remembered community no longer exists.
        /// </summary>
        public void ResetCommunityToAll()
        {
            try
            {
                DialogueLibCommonStaticData.strLastSelectedComRef = "0";
                DialogueLibCommonStaticData.strSelectedComRef = "0";
                obSelectedCommunity = obAllCommunity;
                if (evtSelectCommunity != null)
                    evtSelectCommunity("0", null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #region Archive Community

        /// <summary>
        /// Fills lstArchiveCommunities with the communities returned for strDate. The list is first
        /// reset to a single bold, selected All row with id "0". After the "archivecommunities"
        /// request it is reset again and each returned community is appended. An empty or
        /// unsuccessful reply leaves just the All row. The session comes from
        /// DialogueLibCommonStaticData.obSessionStatus, not from a parameter.
        /// </summary>
        public void GetArchiveCommunitiesData(string strDate, Dispatcher dispatcher)
        {
            try
            {
                WebServiceAPI obRest = new WebServiceAPI();


                // The first reset runs before the request, so the list shows only All while the
                // call is pending.
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        try
                        {
                            lstArchiveCommunities.Clear();

                            lstArchiveCommunities.Add(new DialogueVisualPanelData()
                            {
                                strImagePath =
                                    DialogueLibCommonStaticData.strImagePath + "all.png",
                                strMessageCounter = "0",
                                strName = "All",
                                strId = "0",
                                strMeta = "",
                                blBold = true,
                                blSelectColor = true,
                                blContextMenu = DialogueLibCommonStaticData.blCommunityContextMenu,
                                strType = "",
                            });
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }));

                // The date is sent as a "date" key and value pair, with the same default timeout
                // as the live request.
                string strResponse = obRest.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "archivecommunities", DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                                                     DialogueLibCommonStaticData.intDefaultTimeOut, new string[] { "date", strDate });
                if (strResponse != string.Empty)
                {
                    RecComData obRecComData = null;
                    obRecComData = obRest.GetServiceResponse(strResponse, typeof(RecComData)) as RecComData;

                    if (dispatcher != null)
                    {
                        // The list is reset to a single All row a second time, right before the
                        // archive rows are appended.
                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                            {
                                try
                                {
                                    lstArchiveCommunities.Clear();

                                    lstArchiveCommunities.Add(new DialogueVisualPanelData()
                                    {
                                        strImagePath =
                                            DialogueLibCommonStaticData.strImagePath + "all.png",
                                        strMessageCounter = "0",
                                        strName = "All",
                                        strId = "0",
                                        strMeta = "",
                                        blBold = true,
                                        blSelectColor = true,
                                        blContextMenu = DialogueLibCommonStaticData.blCommunityContextMenu,
                                        strType = "",
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }));
                    }

                    // Rows are added only for a successful status with a non-empty list. Otherwise
                    // the All row from the reset above stays alone.
                    if (obRecComData != null && obRecComData.status == (int)DialogueLibCommonStaticData.WebResponse.SUCCESS && obRecComData.list != null && obRecComData.list.Count > 0)
                    {
                        foreach (var obDetails in obRecComData.list)
                        {
                            string strCode = obDetails.id;
                            string strName = obDetails.name;
                            string strDesc = obDetails.description;
                            // Archive rows use a fixed "none" category, giving the icon
                            // "none.png", and a fixed type of "people". Each row is therefore
                            // visible, starts unselected and has no context menu.
                            string strCat = "none";
                            string strCatFull = obDetails.category;
                            string strCreated = obDetails.created;
                            string strLogo = obDetails.logo;
                            string strMembers = obDetails.members;
                            string strType = "people";
                            string strMemberType = obDetails.membertype;
                            string strTypeMessages = obDetails.messagesettings;
                            string strTypeList = obDetails.listsettings;

                            // The locals are declared inside the loop body, so each lambda
                            // captures this iteration's values. Each synchronous Invoke adds one
                            // row before the next item is read.
                            dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                   {
                                       try
                                       {
                                           lstArchiveCommunities.Add(
                                               new DialogueVisualPanelData()
                                               {
                                                   strImagePath =
                                                       DialogueLibCommonStaticData.strImagePath + strCat + ".png",
                                                   strMessageCounter = "0",
                                                   strName = strName,
                                                   strId = strCode,
                                                   strMeta = "",
                                                   blBold = false,
                                                   blSelectColor = false,
                                                   strType = strType,
                                                   isVisible = strType == "people",
                                                   blContextMenu = false
                                               });
                                       }
                                       catch (Exception ex)
                                       {
                                           Console.WriteLine(ex.StackTrace);
                                       }
                                   }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion Archive Community


        /// <summary>
        /// Empties both community lists, leaving obAllCommunity as the only detail record and an
        /// "All" row with id "0" as the only popup row. That row is bold and selected only when the
        /// selected reference is "0". With a dispatcher it also zeroes intTotalOtherComMsg and
        /// sends a null community notification; without one, these two steps are skipped.
        /// </summary>
        private void ResetComList(Dispatcher dispatcher)
        {
            try
            {
                // The list is created if it is null, so the Add below always has a target.
                if (lstComDetails != null)
                    lstComDetails.Clear();
                else lstComDetails = new List<CommunitiesDetails>();

                if (dispatcher != null)
                {
                    dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            try
                            {
                                intTotalOtherComMsg = 0;
                                UpdateCommunityNotificationToApp(null);
                                lstComPopUpData.Clear();
                                if (evtResetSelection != null)
                                {
                                    evtResetSelection(null, null);
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));
                }
                else
                {
                    lstComPopUpData.Clear();
                    if (evtResetSelection != null) evtResetSelection(null, null);
                }



                // Added first, so after the server loop appends its items, the cache file written
                // by GetCommunitiesData starts with this record.
                lstComDetails.Add(obAllCommunity);
                // Read on the calling thread before the UI call, so the highlight reflects the
                // selection at this moment.
                var blBold = DialogueLibCommonStaticData.strSelectedComRef == "0";
                if (dispatcher != null)
                {
                    dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            try
                            {
                                lstComPopUpData.Add(new DialogueVisualPanelData()
                                    {
                                        strImagePath = DialogueLibCommonStaticData.strImagePath + "all.png",
                                        strMessageCounter = "0",
                                        strName = "All",
                                        strId = "0",
                                        strMeta = "",
                                        blBold = blBold,
                                        blSelectColor = blBold,
                                        blContextMenu = DialogueLibCommonStaticData.blCommunityContextMenu,
                                        strType = "",
                                    });
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));
                }
                else
                    lstComPopUpData.Add(new DialogueVisualPanelData()
                        {
                            strImagePath = DialogueLibCommonStaticData.strImagePath + "all.png",
                            strMessageCounter = "0",
                            strName = "All",
                            strId = "0",
                            strMeta = "",
                            blBold = blBold,
                            blSelectColor = blBold,
                            blContextMenu = DialogueLibCommonStaticData.blCommunityContextMenu,

                        });
            }
            catch (Exception)
            {
            }
        }
    }
}
