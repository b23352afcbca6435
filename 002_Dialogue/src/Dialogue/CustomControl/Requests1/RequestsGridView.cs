using System.Threading;
using System.Windows.Controls;
using Dialogue.Library;

namespace Dialogue.CustomControl.Requests1
{
    /// <summary>Requests to join a community (RequestsListUC), each with Approve and Decline.</summary>
    public class RequestsGridView : ItemsGridView<RequestData>
    {
        public RequestsLogic objRequestsLogic;

        /// <summary>The logic's page (the next page is read from it and appended).</summary>
        protected override int intPageNumber { get { return objRequestsLogic.intPageNumber; } set { objRequestsLogic.intPageNumber = value; } }

        public RequestsGridView(RequestsLogic objRequestsLogic) : base("Approve", "Decline")
        {
            this.objRequestsLogic = objRequestsLogic;
            lstbx.ItemsSource = objRequestsLogic.lstRequests;
        }

        public ListBox Requestslstbx { get { return lstbx; } }

        public void UnselectAllRequests()
        {
            UnselectAll();
        }

        protected override void OnRowButton(string strButton, RequestData obRequest)
        {
            RaiseProgress(true);
            Thread tdProcess = new Thread(() =>
            {
                bool blDone = strButton == "Approve" ? objRequestsLogic.AcceptRequestFromServer(obRequest.id, Dispatcher)
                    : objRequestsLogic.DeclineRequestFromServer(obRequest.id, Dispatcher);
                RaiseUpdateStatus(blDone ? "Request " + (strButton == "Approve" ? "approved." : "declined.") : "Error in process. Please try again.");
                RaiseUpdateCount();
                RaiseProgress(false);
            });
            tdProcess.IsBackground = true;
            tdProcess.Start();
        }
    }
}
