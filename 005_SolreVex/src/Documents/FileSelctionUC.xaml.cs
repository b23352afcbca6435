/*
 * A WPF control for choosing a file: first a document type from TypeCombo, then a file of that
 * type from a visual panel, with both lists fetched from the web service on background threads and
 * UI changes marshalled back through the Dispatcher. CheckData or CollectData loads the groups,
 * keeps those named in the requested type array and fills the combo. Setting the combo selection
 * raises TypeCombo_SelectionChanged, which loads the files for that type under obDocumentsLock and
 * shows them. A chosen file is checked against strFileType, and evtSubmit carries the chosen
 * VisualPanelData either from the submit image or, when blShowSelction is false, straight from the
 * selection.
 */
using Groups;
using SolreVex.CustomControl.Documents.Library.Logic;
using SolreVex.Library;
using BramevelDocsStyleLibrary = DialogueUILib.StyleLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using VisualPanel;
using TelleTra;

namespace SolreVex.Documents
{
    /// <summary>
    /// Interaction logic for FileSelctionUC.xaml
    /// </summary>
    public partial class FileSelctionUC : UserControl
    {
        //<summary>
        //Variables
        //</summary>
        List<VisualPanelData> lstAllType = null;
        /// <summary>
        /// Filled by GetDocumentsListFromServer on a worker thread; readers copy it while holding
        /// obDocumentsLock.
        /// </summary>
        List<VisualPanelData> lstDocuments = null;
        /// <summary>
        /// Items shown in TypeCombo; once it is non-empty, CheckData stops reloading.
        /// </summary>
        List<VisualPanelData> lstCurrentTypeList = null;
        /// <summary>
        /// File picked in the panel; it is cleared on reload, on type change, after submit and on
        /// back.
        /// </summary>
        VisualPanelData obSelectedData = null;
        string strParentId = null;
        string strFileType = null;
        /// <summary>
        /// When false, a valid selection submits at once, without the submit image.
        /// </summary>
        bool blShowSelction = true;
        /// <summary>
        /// Serializes file-list fetches so that two quick type changes cannot interleave Clear and
        /// Add on lstDocuments.
        /// </summary>
        readonly object obDocumentsLock = new object();

        //<summary>
        //Events
        //</summary>
        public event EventHandler evtError;
        /// <summary>
        /// Raised with the selected VisualPanelData as sender.
        /// </summary>
        public event EventHandler evtSubmit;
        public event EventHandler evtBack;

        //<summary>
        //Constructor
        //</summary>
        public FileSelctionUC()
        {
            InitializeComponent();
            // Created here so that CheckData's Count test never meets a null list.
            lstAllType = new List<VisualPanelData>();
            lstDocuments = new List<VisualPanelData>();
            lstCurrentTypeList = new List<VisualPanelData>();
        }

        //<summary>
        //Check and collect data
        //</summary>
        public void CheckData(string[] strTypeArray, string strParentId, string strDefault, string strTitle, string strFileType, bool blShowSelction = true)
        {
            try
            {
                // Loads only while lstCurrentTypeList is empty, so after a successful load later
                // calls do nothing even with other arguments. The list fills on the worker thread,
                // so a second call made before that finishes starts another load. Call CollectData
                // directly to force a reload.
                if (lstCurrentTypeList.Count == 0)
                {
                    CollectData(strTypeArray, strParentId, strDefault, strTitle, strFileType, blShowSelction);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        //<summary>
        //Collect data
        //</summary>
        public void CollectData(string[] strTypeArray, string strParentId, string strDefault, string strTitle, string strFileType, bool blShowSelction = true)
        {
            try
            {
                // Texts come from strTitle: "File" gives "Select File" and "No File for selected
                // type."; ErrorTb reuses the title text.
                obSelectedData = null;
                this.TitleTb.Text = "Select " + strTitle;
                this.MessageTb.Text = "No " + strTitle + " for selected type.";
                this.ErrorTb.Text = this.TitleTb.Text;
                this.strParentId = strParentId;
                this.strFileType = strFileType;
                // The main content stays hidden behind the progress indicator until the worker's
                // finally block swaps them back.
                this.MainStack.Visibility = Visibility.Hidden;
                this.ProgressStack.Visibility = Visibility.Visible;
                this.blShowSelction = blShowSelction;
                Thread obthread = new Thread(delegate ()
                {
                    try
                    {
                        GetTypesDocument(strParentId);
                        lstCurrentTypeList.Clear();
                        VisualPanelData obSelection = null;
                        if (lstAllType.Count > 0)
                        {
                            // Requested names are matched in array order; names absent from
                            // lstAllType are skipped, and a name repeated in the array adds the
                            // same type twice. For example, types ["Images","Docs"] with default
                            // "Docs" list both and select Docs.
                            foreach (String strType in strTypeArray)
                            {
                                VisualPanelData obData = lstAllType.Find(delegate (VisualPanelData k)
                                {
                                    return (k.strName == strType);
                                });
                                if (obData != null)
                                {
                                    lstCurrentTypeList.Add(obData);
                                    // strDefault must not be null; an empty string means no
                                    // default. The first matching type wins.
                                    if (strDefault.Length > 0 && obSelection == null)
                                    {
                                        if (obData.strName == strDefault)
                                        {
                                            obSelection = obData;
                                        }
                                    }
                                }
                            }
                            // If none of the requested names exist on the server, every type is
                            // offered instead.
                            if (lstCurrentTypeList.Count == 0)
                            {
                                lstCurrentTypeList.AddRange(lstAllType);
                            }
                            // Controls may only be touched on the UI thread, and Invoke blocks the
                            // worker until this runs. Setting SelectedItem or SelectedIndex raises
                            // TypeCombo_SelectionChanged, which starts the file load.
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
                            {
                                try
                                {
                                    this.TypeCombo.ItemsSource = lstCurrentTypeList;
                                    // The combo shows strName, and SelectedValue returns strId,
                                    // which is later used as the type id in the files request.
                                    this.TypeCombo.DisplayMemberPath = "strName";
                                    this.TypeCombo.SelectedValuePath = "strId";
                                    if (obSelection != null)
                                        this.TypeCombo.SelectedItem = obSelection;
                                    else
                                        this.TypeCombo.SelectedIndex = 0;
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }));
                        }
                        else
                        {
                            // Raised on the worker thread with a null sender, so a subscriber that
                            // updates the UI must dispatch the call itself.
                            if (this.evtError != null)
                                this.evtError(null, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // Runs on success, on failure and when no types come back, so the progress
                        // indicator never stays up.
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
                        {
                            try
                            {
                                this.MainStack.Visibility = Visibility.Visible;
                                this.ProgressStack.Visibility = Visibility.Hidden;
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));
                    }
                });
                // A background thread does not keep the process alive on exit.
                obthread.IsBackground = true;
                obthread.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        //<summary>
        //Get all types
        //</summary>
        public void GetTypesDocument(string strParentId)
        {
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                string dtResult = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "groups", CytazaStaticData.obSessionStatus.strSessionStatus, new string[] { "type","websitefile","ref","none" });
                // An empty response leaves lstAllType as the previous call left it.
                if (dtResult != string.Empty)
                {
                    GroupsParsingData obGroupsParsingData = (GroupsParsingData)obWebServiceAPI.GetServiceResponse(dtResult, typeof(GroupsParsingData));
                    if (obGroupsParsingData != null)
                    {
                        if (lstAllType != null)
                        {
                            // The list is reset only when the response parses; a status other than
                            // 1 leaves it empty, and the caller then raises evtError.
                            lstAllType.Clear();
                        }
                        else
                        {
                            lstAllType = new List<VisualPanelData>();
                        }
                        if (obGroupsParsingData.status == 1)
                        {
                            foreach (Groups.group obgroup in obGroupsParsingData.list)
                            {
                                // The image path is the lower-cased name with spaces removed, so
                                // "Web Files" becomes "webfiles.png". strText holds the group's
                                // directory, which submit later copies into strSecondRef.
                                lstAllType.Add(new VisualPanelData()
                                {
                                    strId = obgroup.id,
                                    strName = obgroup.name,
                                    strImagePath = CommonStaticData.strImagePath + obgroup.name.ToLower().Replace(" ", "") + ".png",
                                    strText = obgroup.directory
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Errors are swallowed unless blDisplayException is set; in that case they are
                // rethrown to the worker's catch in CollectData.
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        //<summary>
        //Get documents list from server
        //</summary>
        public void GetDocumentsListFromServer(string strTypeId, string strParentId)
        {
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                // Cleared before the request, so a failed or empty fetch leads to the "No ..."
                // message.
                if (lstDocuments != null)
                {
                    lstDocuments.Clear();
                }
                else
                {
                    lstDocuments = new List<VisualPanelData>();
                }
                string dtResult = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "files", CytazaStaticData.obSessionStatus.strSessionStatus,
                    new string[] { "ref", strParentId,"type",strTypeId });
                if (dtResult != string.Empty)
                {
                    SolreVex.CustomControl.Documents.Library.DocumentsParsingData obDocumentsParsingData = (SolreVex.CustomControl.Documents.Library.DocumentsParsingData)obWebServiceAPI.GetServiceResponse(dtResult, typeof(SolreVex.CustomControl.Documents.Library.DocumentsParsingData));
                    if (obDocumentsParsingData != null)
                    {
                        if (obDocumentsParsingData.status == 1 && obDocumentsParsingData.list != null)
                        {
                            foreach (CustomControl.Documents.Library.document obdocument in obDocumentsParsingData.list)
                            {
                                // strMeta holds the file type that FilesVP_evtSelected checks;
                                // strText holds the server file name.
                                lstDocuments.Add(new VisualPanelData()
                                {
                                    strId = obdocument.id,
                                    strName = obdocument.name,
                                    strImagePath = CommonStaticData.strImagePath + "image.png",
                                    strType = obdocument.groupname,
                                    strText = obdocument.filename,
                                    strMeta = obdocument.filetype
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void TypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The selection is reset and the spinner shown until the new list arrives.
                obSelectedData = null;
                this.obFilesVP.Visibility = Visibility.Hidden;
                this.obCircularProgress.Visibility = Visibility.Visible;
                this.MessageTb.Visibility = Visibility.Hidden;
                // SelectedValue is read on the UI thread before the worker starts, because the
                // worker cannot read controls. A null value throws here and is logged by the catch
                // below.
                string strTypeId = this.TypeCombo.SelectedValue.ToString();
                Thread obthread = new Thread(delegate ()
                {
                    try
                    {
                        // The lock covers the fetch and the blocking Invoke, so each list is fully
                        // drawn before the next fetch can start.
                        lock (obDocumentsLock)
                        {
                            GetDocumentsListFromServer(strTypeId,strParentId);
                            // The copy gives the UI thread a list that a later Clear cannot
                            // change.
                            List<VisualPanelData> lstSnapshot = new List<VisualPanelData>(lstDocuments);
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
                            {
                                try
                                {
                                    DisplayTypeList(lstSnapshot);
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
                    finally
                    {
                        // Hides the spinner whether or not the load succeeded.
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
                        {
                            try
                            {
                                this.obCircularProgress.Visibility = Visibility.Hidden;                             
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));
                    }
                });
                obthread.IsBackground = true;
                obthread.Start();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        //<summary>
        //Display Of type
        //</summary>
        public void DisplayTypeList(List<VisualPanelData> lstData)
        {
            try
            {
                // A non-empty list is drawn in the panel. An empty list clears the panel and shows
                // the "No ... for selected type." message.
                if (lstData.Count > 0)
                {
                    BramevelDocsStyleLibrary obCommonStaticData = BramevelDocsStyleLibrary.Instance();
                    this.obFilesVP.Visibility = Visibility.Visible;
                    this.MessageTb.Visibility = Visibility.Hidden;
                    this.obFilesVP.DisplayVisualPanel(Brushes.Black, lstData, obCommonStaticData.scbAppColor, obCommonStaticData.scbWhiteColor, obCommonStaticData.scbAppColor,
                       obCommonStaticData.BdThickness1, obCommonStaticData.BdThickness1,
                       obCommonStaticData.ffApp, obCommonStaticData.dbMetaFontSize, obCommonStaticData.dbCounterFontSize,
                       obCommonStaticData.dbContentFontSize, 75, 48,
                       30, 36, 5,
                       248, false,
                       false, true, false, "Search", "",false, true, true);
                }
                else
                {
                    this.obFilesVP.Visibility = Visibility.Hidden;
                    this.obFilesVP.ClearAllData();
                    this.MessageTb.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                // The error is shown only when blDisplayException is set; otherwise it is
                // swallowed.
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "DisplayFilterList");
            }
        }

        //<summary>
        //Selection event
        //</summary>
        private void FilesVP_evtSelected(object sender, EventArgs e)
        {
            // The sender is the clicked item. With strFileType set to "none", any file is
            // accepted. Otherwise the lower-cased strMeta must equal strFileType exactly, so "pdf"
            // matches a file typed "PDF" but "PDF" never matches. A rejected pick is cleared and
            // ErrorTb is shown.
            this.obSelectedData = sender as VisualPanelData;
            this.ErrorTb.Visibility = Visibility.Hidden;
            if (this.strFileType != "none" && this.obSelectedData.strMeta.ToLower() != this.strFileType)
            {
                this.obSelectedData = null;
                this.ErrorTb.Visibility = Visibility.Visible;
            }
            // In immediate mode strSecondRef is not set before submitting, unlike the submit image
            // path.
            if (!this.blShowSelction && this.obSelectedData != null)
            {
                if (this.evtSubmit != null)
                {
                    this.evtSubmit(this.obSelectedData, null);
                }
            }         
        }

        //<summary>
        //Submit
        //</summary>
        private void SubmitImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // With nothing selected, ErrorTb (the "Select ..." text) asks the user to pick a
                // file.
                if (this.obSelectedData != null)
                {
                    this.ErrorTb.Visibility = Visibility.Hidden;
                    // The selected type's directory goes into strSecondRef for the subscriber. The
                    // selection is then cleared, so a second click needs a new pick.
                    string strFile = (this.TypeCombo.SelectedItem as VisualPanelData).strText;
                    this.obSelectedData.strSecondRef = strFile;
                    if (this.evtSubmit != null)
                    {
                        this.evtSubmit(this.obSelectedData, null);
                    }
                    this.obSelectedData = null;
                }
                else
                {
                    this.ErrorTb.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        //<summary>
        //Back
        //</summary>
        private void backImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Clearing the selection first means returning to this control starts without a
                // stale choice.
                this.obSelectedData = null;
                if (this.evtBack != null)
                    this.evtBack(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }//Class closed
}//NameSpace closed
