/*
 * Holds the state of one community's request list and talks to the server for it.
 * GetRequestsListFromServer reads the page chosen by intPageNumber, filtered by strStatusFilter
 * and strSearchText, into lstRequests. AcceptRequestFromServer and DeclineRequestFromServer post
 * approve or decline for one request id and then update the list. The server calls run on whatever
 * thread calls these methods, and every change to lstRequests goes through the Dispatcher passed
 * in, because the list control binds that collection. A successful approve also raises
 * evtSendNotification with a push-notification dictionary.
 */
using DialogueVisualPanel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TelleTra;

namespace Dialogue.CustomControl.Requests1
{
    public class RequestsLogic
    {
        /// <summary>
        /// Community whose id is sent as "ref" with every request; RequestsListUC.ResetFilters
        /// replaces it.
        /// </summary>
        public Dialogue.CustomControl.Communities.CommunityData obCommunityData;
        public static bool blSelection = false;

        Library.DialogueCommonFunction obCommonFun;
        public Library.WebServiceAPI obWebServiceAPI;

        public RequestData obSelectedRequestData;
        public event EventHandler evtShowProgress;
        public event EventHandler evtBack;
        public event EventHandler<Dictionary<string, string>> evtSendNotification;
        /// <summary>
        /// The list view's ItemsSource. It is kept as one instance and only cleared or appended to,
        /// so the binding stays attached.
        /// </summary>
        public ObservableCollection<RequestData> lstRequests = null;
        /// <summary>
        /// Read by every fetch; an empty string means no text filter.
        /// </summary>
        public string strSearchText = "";
        /// <summary>
        /// "live" matches the first entry of CreateStatusFilterList.
        /// </summary>
        public string strStatusFilter = "live";
        /// <summary>The page read (a new list starts at 1).</summary>
        public int intPageNumber = 1;
        /// <summary>
        /// 10 × 1024 × 1024 = 10,485,760 bytes.
        /// </summary>
        public long lgMaxFileSize = 1024 * 1024 * 10;

        public RequestsLogic(Dialogue.CustomControl.Communities.CommunityData obCommunityData)
        {
            this.obCommunityData = obCommunityData;
            obCommonFun = Library.DialogueCommonFunction.GetInstance();
            obWebServiceAPI = new Library.WebServiceAPI();
            lstRequests = new ObservableCollection<RequestData>();
        }

        /// <summary>
        /// For page 1 the list is first cleared synchronously on the dispatcher, so any later page
        /// is appended to what earlier pages loaded. Any exception ends the method quietly, so
        /// callers cannot tell a failed fetch from an empty page.
        /// </summary>
        public void GetRequestsListFromServer(string strBaseUrl, string strSessionId, int intInternet, double dbWidth, Dispatcher dispatcher)
        {
            try
            {
                if (intPageNumber == 1)
                dispatcher.Invoke(DispatcherPriority.Normal, new Action(()=> 
                {
                    if (lstRequests != null)
                    {
                        lstRequests.Clear();
                    }
                    else
                    {
                        lstRequests = new ObservableCollection<RequestData>();
                    }
                }));

                // intInternet 0 skips the server call; for page 1 the list is then left empty.
                if (intInternet!=0)
                {
                    // The arguments go as flat name/value pairs: ref, status, text and page.
                    string strPostResponse = obWebServiceAPI.GetPost(strBaseUrl, "newmemberrequests", strSessionId, new string[] { "ref", obCommunityData.id, "status", strStatusFilter, "text",strSearchText, "page", intPageNumber.ToString() });
                    // An empty response, a null parse result or a status other than 1 adds
                    // nothing.
                    if (strPostResponse != string.Empty)
                    {
                        RequestsParsingData obRequestsParsingData = (RequestsParsingData)obWebServiceAPI.GetServiceResponse(strPostResponse, typeof(RequestsParsingData));
                        if (obRequestsParsingData != null)
                        {
                            if (obRequestsParsingData.status == 1)
                            {
                                // Items are stamped and added on the UI thread in the server's
                                // order. Each one gets queuestatus "live", the tile width from the
                                // list control, and white and gray brushes.
                                dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    foreach (RequestData obData in obRequestsParsingData.list)
                                    {
                                        obData.queuestatus = "live";
                                        obData.dbRequestItemWidth = dbWidth;
                                        obData.scbBackground = DialogueUILib.StyleLibrary.Instance().scbBGColorWhite;
                                        obData.scbBorder = DialogueUILib.StyleLibrary.Instance().scbBdrColorGray;
                                        lstRequests.Add(obData);
                                    }
                                }));
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {

            }
        }
        #region New
        /// <summary>
        /// Delete is the server's decline action. The method returns DeclineRequestFromServer's
        /// result, or false on any exception.
        /// </summary>
        public bool DeleteRequestLogic(RequestData obRefRequest,Dispatcher dispatcher)
        {
            bool blResult = false;
            try
            {
                blResult = DeclineRequestFromServer(obRefRequest.id, dispatcher);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                
            }
            return blResult;
        }
        #endregion
        /// <summary>
        /// Removes the request with this id. The current obSelectedRequestData is reused when its
        /// id matches. Otherwise lstRequests is searched on the calling thread, and the match, or
        /// null, becomes obSelectedRequestData. Removing null when no id matches changes nothing.
        /// </summary>
        private void DeleteFromList(Dispatcher dispatcher, string strSelectedId)
        {
            try
            {
                bool blLoad = false;
                if (obSelectedRequestData != null)
                {
                    if (obSelectedRequestData.id == strSelectedId)
                    {
                        blLoad = true;
                    }
                }
                if (!blLoad)
                {
                    obSelectedRequestData = null;
                    foreach (RequestData obRequest in lstRequests)
                    {
                        if (obRequest.id == strSelectedId)
                        {
                            obSelectedRequestData = obRequest;
                            break;
                        }
                    }
                }
                // Removal runs synchronously on the UI thread because lstRequests is bound.
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => lstRequests.Remove(obSelectedRequestData)));
            }
            catch (Exception)
            {
            }
            finally
            {

            }
        }

        /// <summary>
        /// Sets a TextBlock, so it has to run on the UI thread. Examples: 0 gives "Requests", 1
        /// gives "Request [1]" and 5 gives "Requests [5]".
        /// </summary>
        public void UpdateRequestCount(TextBlock txt, int intCount)
        {
            try
            {          
                txt.Text = intCount == 0 ? "Requests" : intCount > 1 ? "Requests [" + intCount.ToString() + "]" : "Request [" + intCount.ToString() + "]";
            }
            catch (Exception ex )
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #region Accept and Decline Requests

        /// <summary>
        /// Posts approve for the id. On status "1" it raises the notification, then on the UI
        /// thread either sets the item's datastatus from the response (filters "draft" and "live")
        /// or removes the item (any other filter). A response without "status" throws
        /// KeyNotFoundException, which is caught and gives false.
        /// </summary>
        public bool AcceptRequestFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            bool blResult = false;
            string strPostResponse;
            try
            {
                strPostResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "processnewmemberrequest", CytazaStaticData.obSessionStatus.strSessionStatus,new string[] { "ref", obCommunityData.id, "item", strSelectedId,"type","approve" });
                   
                if(strPostResponse!=string.Empty)
                {                   
                    Dictionary<string,string> dicResult = obWebServiceAPI.GetServiceResponse(strPostResponse);
                    if(dicResult["status"]=="1")
                    {
                        SendPushNotification("New Community Member", obCommunityData.id);
                        RequestData obData = null;
                        // This lookup runs on the calling thread and takes the first request with
                        // the matching id.
                        foreach(RequestData obRequest in lstRequests)
                        {
                            if(obRequest.id==strSelectedId)
                            {
                                obData = obRequest;
                                break;
                            }
                        }
                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            if (strStatusFilter == "draft" || strStatusFilter == "live")
                            {
                                obData.datastatus = dicResult["datastatus"];
                            }
                            else
                            {
                                lstRequests.Remove(obData);
                            }
                        }));

                        blResult = true;
                    }
                }             
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blResult;
        }

        /// <summary>
        /// Posts decline for the id. On status "1" the request is removed from the list under every
        /// filter, unlike approve.
        /// </summary>
        public bool DeclineRequestFromServer(string strSelectedId,Dispatcher dispatcher)
        {
            bool blResult = false;           
            try
            {
                string  strPostResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "processnewmemberrequest", CytazaStaticData.obSessionStatus.strSessionStatus, new string[] { "ref", obCommunityData.id, "item", strSelectedId, "type", "decline" });

                if (strPostResponse != string.Empty)
                {
                    Dictionary<string, string> dicResult = obWebServiceAPI.GetServiceResponse(strPostResponse);
                    if (dicResult["status"] == "1")
                    {
                        DeleteFromList(dispatcher,strSelectedId);
                        blResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blResult;
        }

        /// <summary>
        /// The 11 keys are all distinct, so Add cannot throw for a duplicate, and unused values are
        /// sent as empty strings. The notification names the community through ref, goes to type
        /// "Everyone" and carries the current member as sender.
        /// </summary>
        private void SendPushNotification(string strName, string strRef)
        {
            try
            {
                // members, item, ref, name, text, id, pntype, sender, device, type, key
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("members", "");
                dic.Add("item", "");
                dic.Add("name", strName);
                dic.Add("ref", strRef);
                dic.Add("text", "");
                dic.Add("id", "");
                dic.Add("pntype", "memberevent");
                dic.Add("sender", CytazaStaticData.obSessionStatus.strMemberAPIId);
                dic.Add("device", "");
                dic.Add("type", "Everyone");
                dic.Add("key", "");
                evtSendNotification?.Invoke(this, dic);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
        /// <summary>
        /// Order matters: ResetFilters selects index zero, which is "live", the default
        /// strStatusFilter. strId is the value sent as status and strName is the label shown.
        /// </summary>
        public List<DialogueVisualPanelData> CreateStatusFilterList()
        {
            List<DialogueVisualPanelData> lstData = new List<DialogueVisualPanelData>();

            try
            {
                lstData.Add(new DialogueVisualPanelData { strId = "live", strName = "Live", strImagePath = Library.DialogueCommonStaticData.strDiaLibImagePath + "live.png" });
                lstData.Add(new DialogueVisualPanelData { strId = "active", strName = "Approved", strImagePath = Library.DialogueCommonStaticData.strDiaLibImagePath + "active.png" });
                lstData.Add(new DialogueVisualPanelData { strId = "draft", strName = "Pending", strImagePath = Library.DialogueCommonStaticData.strDiaLibImagePath + "draftst.png" });
                lstData.Add(new DialogueVisualPanelData { strId = "cancelled", strName = "Declined", strImagePath = Library.DialogueCommonStaticData.strDiaLibImagePath + "cancelleds.png" });
                lstData.Add(new DialogueVisualPanelData { strId = "inactive", strName = "Deleted", strImagePath = Library.DialogueCommonStaticData.strDiaLibImagePath + "inactive.png" });
          
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return lstData;
        }


    }
}
