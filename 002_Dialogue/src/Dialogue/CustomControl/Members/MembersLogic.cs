using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Threading;
using Dialogue.CustomControl.Communities;
using TelleTra;
using WebServiceAPI = Dialogue.Library.WebServiceAPI;

namespace Dialogue.CustomControl.Members
{
    /// <summary>
    /// The members of a community: read from the server (API communitymembers, ref = community).
    /// </summary>
    public class MembersLogic
    {
        public ObservableCollection<MemberData> lstMembers = new ObservableCollection<MemberData>();
        public CommunityData obCommunityData;
        private WebServiceAPI obWebServiceAPI = new WebServiceAPI();

        /// <summary>sender: true while the list loads, false after</summary>
        public event EventHandler evtShowProgress;

        public MembersLogic(CommunityData obCommunityData)
        {
            this.obCommunityData = obCommunityData;
        }

        /// <summary>
        /// Reads the members and puts them in lstMembers on the dispatcher's thread (call it off the UI thread)
        /// </summary>
        public void GetMembersListFromServer(Dispatcher dispatcher)
        {
            try
            {
                evtShowProgress?.Invoke(true, null);
                string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "communitymembers", CytazaStaticData.obSessionStatus.strSessionStatus, "ref", obCommunityData.id);
                MembersParsingData obParsing = strResponse != string.Empty ? (MembersParsingData)obWebServiceAPI.GetServiceResponse(strResponse, typeof(MembersParsingData)) : null;
                if (obParsing != null && obParsing.status == 1 && obParsing.list != null)
                {
                    Action fnFill = () =>
                    {
                        lstMembers.Clear();
                        foreach (MemberData obMember in obParsing.list)
                        {
                            obMember.queuestatus = Library.DialogueConstants.StatusLive;
                            lstMembers.Add(obMember);
                        }
                    };
                    if (dispatcher.CheckAccess())
                        fnFill();
                    else
                        dispatcher.Invoke(DispatcherPriority.Normal, fnFill);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                evtShowProgress?.Invoke(false, null);
            }
        }

        public void UpdateMemberCount(TextBlock txt, int intCount)
        {
            try
            {
                txt.Text = intCount == 0 ? "Members" : intCount > 1 ? "Members [" + intCount + "]" : "Member [" + intCount + "]";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
