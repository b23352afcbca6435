using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DialogueLibrary.CustomControl;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueVisualPanel;
using BinaryFormating = TelleTra.Logic.BinaryFormating;

namespace DialogueLibrary.Logic
{
    /// <summary>
    /// Helpers shared by the library's screens: layout, images, paths, internet state, member lists.
    /// </summary>
    public class DialogueLibCommonFunction
    {
        public event EventHandler evtShowProgress;

        #region Layout and images

        /// <summary>Adds columns (intRowCol 1) or rows (0) to a grid; unit 0 pixel, 1 auto, 3 (and others) star.</summary>
        public void AddRowCol(double[] dbArrSize, double[] dbArrUnit, int intRowCol, Grid obGrid, int intPercent)
        {
            try
            {
                for (int i = 0; i < dbArrSize.Length; i++)
                {
                    double dbUnit = i < dbArrUnit.Length ? dbArrUnit[i] : 0;
                    GridLength obLength = dbUnit == 0 ? new GridLength(dbArrSize[i]) : dbUnit == 1 ? GridLength.Auto : new GridLength(dbArrSize[i], GridUnitType.Star);
                    if (intRowCol == 1)
                        obGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = obLength });
                    else
                        obGrid.RowDefinitions.Add(new RowDefinition() { Height = obLength });
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>Sets an image of the library's image folder.</summary>
        public void ChangeImage(string strImageName, Image obImage)
        {
            try
            {
                obImage.Source = new BitmapImage(new Uri(DialogueLibCommonStaticData.strImagePath + strImageName, UriKind.RelativeOrAbsolute));
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>Loads an image file without locking it.</summary>
        public BitmapImage ChangeImage(string strFilePath)
        {
            return ChangeImage1(strFilePath, true);
        }

        public BitmapImage ChangeImage1(string strPath, bool blFile)
        {
            BitmapImage obBitmap = new BitmapImage();
            try
            {
                obBitmap.BeginInit();
                obBitmap.CacheOption = BitmapCacheOption.OnLoad;
                obBitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                obBitmap.UriSource = blFile ? new Uri(strPath, UriKind.Absolute) : new Uri(DialogueLibCommonStaticData.strImagePath + strPath, UriKind.RelativeOrAbsolute);
                obBitmap.EndInit();
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            return obBitmap;
        }

        public BitmapImage GetBitmapImageOfMaxSize(string strFilePath, int intMaxSize, bool blHeight)
        {
            BitmapImage obBitmap = new BitmapImage();
            try
            {
                obBitmap.BeginInit();
                obBitmap.CacheOption = BitmapCacheOption.OnLoad;
                if (blHeight) obBitmap.DecodePixelHeight = intMaxSize;
                else obBitmap.DecodePixelWidth = intMaxSize;
                obBitmap.UriSource = new Uri(strFilePath, UriKind.Absolute);
                obBitmap.EndInit();
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            return obBitmap;
        }

        /// <summary>A message text as a document (emoticons as images) for the message list.</summary>
        public static object TextDocument(string strText)
        {
            return JiveLib.Formatting.Instance().TextFormatingAndEmoticonsDisplayReturnDoc(strText);
        }

        public void DisplayLinkInBrowser(string strURL)
        {
            try
            {
                Process.Start(strURL);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        #endregion

        #region Files and paths

        public void CreateDirectory(string strDirName)
        {
            DialogueLibCommonStaticData.CreateDirectory(strDirName);
        }

        /// <summary>Sets and creates the signed-in member's folders.</summary>
        public void UserFolderCreation(string strMemberId, bool blCreate)
        {
            try
            {
                DialogueLibCommonStaticData.strPathMemberIdFolder = DialogueLibCommonStaticData.strPathUserFolder + strMemberId + "\\";
                DialogueLibCommonStaticData.strPathMemberIdRecipientFolder = DialogueLibCommonStaticData.strPathMemberIdFolder + "Recipient\\";
                DialogueLibCommonStaticData.strPathOtherMembersFolder = DialogueLibCommonStaticData.strPathMemberIdFolder + "Members\\";
                DialogueLibCommonStaticData.strPathOtherMembersImageFolder = DialogueLibCommonStaticData.strPathOtherMembersFolder + "Images\\";
                DialogueLibCommonStaticData.strPathTempThumbailFolder = DialogueLibCommonStaticData.strPathMemberIdFolder + "TempThumbnail\\";
                DialogueLibCommonStaticData.strPathUserArchiveFolder = DialogueLibCommonStaticData.strPathMemberIdFolder + "Archive\\";
                DialogueLibCommonStaticData.strPathUserArchiveDownloadsFolder = DialogueLibCommonStaticData.strPathUserArchiveFolder + "Downloads\\";
                if (blCreate)
                {
                    foreach (string strPath in new[] { DialogueLibCommonStaticData.strPathUserFolder, DialogueLibCommonStaticData.strPathMemberIdFolder,
                        DialogueLibCommonStaticData.strPathMemberIdRecipientFolder, DialogueLibCommonStaticData.strPathOtherMembersFolder,
                        DialogueLibCommonStaticData.strPathOtherMembersImageFolder, DialogueLibCommonStaticData.strPathTempThumbailFolder,
                        DialogueLibCommonStaticData.strPathUserArchiveFolder, DialogueLibCommonStaticData.strPathUserArchiveDownloadsFolder })
                        if (!Directory.Exists(strPath))
                            CreateDirectory(strPath);
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>Folder name (yyyyMMdd) of a message date ("dd-MMM-yy HH:mm" or any parsable date).</summary>
        public string GetFileName(string strDateTime)
        {
            DateTime dtDate;
            if (DateTime.TryParseExact(strDateTime, new[] { "dd-MMM-yy HH:mm", "d-MMM-yy HH:mm", "dd-MM-yy HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm" },
                CultureInfo.InvariantCulture, DateTimeStyles.None, out dtDate) || DateTime.TryParse(strDateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtDate))
                return dtDate.ToString("yyyyMMdd");
            return DateTime.Now.ToString("yyyyMMdd");
        }

        /// <summary>A free file name in a folder: name, name(1), name(2)...</summary>
        public string FileName(string strFolder, string strFileName)
        {
            string strFolderPath = strFolder.EndsWith("\\") || strFolder.EndsWith("/") ? strFolder : strFolder + "\\";
            string strPath = strFolderPath + strFileName;
            string strName = Path.GetFileNameWithoutExtension(strFileName), strExt = Path.GetExtension(strFileName);
            for (int i = 1; File.Exists(strPath) && i < 1000; i++)
                strPath = strFolderPath + strName + "(" + i + ")" + strExt;
            return strPath;
        }

        /// <summary>File type of an extension, as the server names it.</summary>
        public string GetFileType(string strExt)
        {
            string strLow = (strExt ?? "").TrimStart('.').ToLowerInvariant();
            if (strLow == "gif") return "Animage";
            if (new[] { "jpg", "jpeg", "png", "bmp", "tif", "tiff", "ico" }.Contains(strLow)) return "Image";
            if (new[] { "mp4", "avi", "wmv", "mov", "mkv", "mpg", "mpeg", "flv" }.Contains(strLow)) return "Video";
            if (new[] { "mp3", "wav", "wma", "ogg", "m4a", "aac", "opus" }.Contains(strLow)) return "Audio";
            if (new[] { "htm", "html" }.Contains(strLow)) return "HTML";
            if (new[] { "txt", "rtf", "csv", "log" }.Contains(strLow)) return "Text";
            if (new[] { "doc", "docx", "xls", "xlsx", "ppt", "pptx", "pdf", "odt", "ods" }.Contains(strLow)) return "Documents";
            if (new[] { "dwg", "dxf", "svg", "vsd" }.Contains(strLow)) return "Drawings";
            return strLow.Length == 0 ? "Unknown" : "Others";
        }

        /// <summary>Writes the live message list to the message file.</summary>
        public void WriteMessageFile(MessagesType obMessageType, ObservableCollection<NewMessageDetails1> lstMsgDetails)
        {
            try
            {
                if (obMessageType == MessagesType.live && lstMsgDetails != null)
                    new BinaryFormating().BinaryFormatingSerializing(lstMsgDetails, DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strMessagesFileName);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        #endregion

        #region Strings and state

        /// <summary>True when strKey is one of the comma separated settings of strValue.</summary>
        public bool FindKeyInString(string strValue, string strKey)
        {
            if (string.IsNullOrEmpty(strValue) || string.IsNullOrEmpty(strKey))
                return false;
            return strValue.Split(',').Any(s => s.Trim().Equals(strKey, StringComparison.OrdinalIgnoreCase));
        }

        public string ReplaceSpecialCharToAscii(string strOrignal, string[] strArrChar, string[] strArrAscii)
        {
            if (strOrignal == null)
                return "";
            for (int i = 0; i < strArrChar.Length && i < strArrAscii.Length; i++)
                strOrignal = strOrignal.Replace(strArrChar[i], "%" + strArrAscii[i]);
            return strOrignal;
        }

        public int GetInternetValue()
        {
            lock (DialogueLibCommonStaticData.objLockUpdateInternet)
                return DialogueLibCommonStaticData.internet;
        }

        public void SetInternetValue(int intValue)
        {
            lock (DialogueLibCommonStaticData.objLockUpdateInternet)
                DialogueLibCommonStaticData.internet = intValue;
        }

        /// <summary>The message of a code (server id or sent code).</summary>
        public NewMessageDetails1 GetMessageAccordingToMessageCode(IList<NewMessageDetails1> lstMsg, string strCode, MessageLogic obMessageLogic)
        {
            if (lstMsg == null || string.IsNullOrEmpty(strCode))
                return null;
            return lstMsg.FirstOrDefault(k => k != null && !k.blHeaderVisiblity && (k.id == strCode || k.strSentMsgCode == strCode));
        }

        #endregion

        #region Member lists (people and groups a message can go to)

        /// <summary>
        /// 0: the lists of the community are loaded and current; 1: not loaded, ask "messagepeoplegroups";
        /// 2: loaded but out of date, ask again.
        /// </summary>
        public int NeedUpdateMemberlist(MessageLogic obMessageLogic, WebServiceAPI obWSA, bool isPersonSet, bool isGroupSet, Grid SendPersonGrid, string strParentName,
            Grid SendGroupGrid, List<DialogueVisualPanelData> lstPerson, List<DialogueVisualPanelData> lstGroup, List<DialogueVisualPanelData> lstAvailabilities,
            List<DialogueVisualPanelData> lstProfileDownload, string strFormatting, Dispatcher dispatcher, bool needToCalRecientAPIEveryTime,
            object obArg1, object obArg2, object obArg3, string strComRef)
        {
            try
            {
                if (!isPersonSet && !isGroupSet)
                    return 0;
                if (obMessageLogic.strMemberListComRef != strComRef || lstPerson == null || lstGroup == null || (lstPerson.Count == 0 && lstGroup.Count == 0))
                    return 1;
                CommunitiesDetails obCom = obMessageLogic.lstComDetails.Find(k => k.strId == strComRef);
                if (needToCalRecientAPIEveryTime || (obCom != null && obCom.availablitytimestamp == 0))
                    return 2;
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            return 0;
        }

        /// <summary>Fills the people / groups lists of a community from a "messagepeoplegroups" reply (asks it when strResult is empty and blCallAPI), then shows the recipient rows.</summary>
        public void UpdateMemberlist(MessageLogic obMessageLogic, string strResult, bool blCallAPI, MessageMaster obMessageMaster, bool blUpdateNotes,
            NewMessageDetails1 obMsgDt, MessageEdit obMsgEdit, bool isShowTopicContext, int intInternet, string strBaseURL, string strSession, string strComRef,
            Grid SendPersonGrid, string strParentName, Grid SendGroupGrid, Grid EveryoneGrid, List<DialogueVisualPanelData> lstPerson, List<DialogueVisualPanelData> lstGroup,
            List<DialogueVisualPanelData> lstAvailabilities, List<DialogueVisualPanelData> lstProfileDownload, string strFormatting, Dispatcher dispatcher,
            bool needToCalRecientAPIEveryTime, object obArg1 = null, object obArg2 = null, object obArg3 = null, TextBlock NoSenderWarningTxt = null)
        {
            try
            {
                evtShowProgress?.Invoke(true, null);
                WebServiceAPI obWSA = new WebServiceAPI();
                if (string.IsNullOrEmpty(strResult) && blCallAPI && intInternet == 1)
                    strResult = obWSA.GetPost(strBaseURL, "messagepeoplegroups", strSession, DialogueLibCommonStaticData.intDefaultTimeOut, new string[] { "ref", strComRef });
                if (!string.IsNullOrEmpty(strResult) && FillMemberLists(strResult, lstPerson, lstGroup, lstAvailabilities, lstProfileDownload))
                {
                    if (lstPerson == obMessageLogic.lstMemberDt)
                    {
                        obMessageLogic.strMemberListComRef = strComRef;
                        CommunitiesDetails obCom = obMessageLogic.lstComDetails.Find(k => k.strId == strComRef);
                        if (obCom != null) obCom.availablitytimestamp = DateTime.Now.Ticks;
                    }
                }
                AfterUpdateMemberList(dispatcher, SendPersonGrid, SendGroupGrid, EveryoneGrid, FindKeyInString(strFormatting, "everyone"), obMessageMaster,
                    blUpdateNotes, obMsgDt, obMsgEdit, lstPerson, strComRef, NoSenderWarningTxt, lstGroup, strFormatting);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            finally
            {
                evtShowProgress?.Invoke(false, null);
            }
        }

        /// <summary>Reads "messagepeoplegroups" into the lists: status colour from the availabilities, thumbnails queued for download.</summary>
        public bool FillMemberLists(string strResult, List<DialogueVisualPanelData> lstPerson, List<DialogueVisualPanelData> lstGroup,
            List<DialogueVisualPanelData> lstAvailabilities, List<DialogueVisualPanelData> lstProfileDownload)
        {
            ComMemberGroup obReply = new WebServiceAPI().GetServiceResponse(strResult, new ComMemberGroup());
            if (obReply == null || obReply.status != 1)
                return false;
            lstPerson.Clear();
            lstGroup.Clear();
            foreach (MembersData obMember in obReply.members ?? new List<MembersData>())
            {
                DialogueVisualPanelData obAvailability = lstAvailabilities == null ? null : lstAvailabilities.Find(k => k.strId == obMember.status);
                string strThumb = DialogueLibCommonStaticData.strPathOtherMembersFolder + obMember.id + "\\" + obMember.id + ".png";
                DialogueVisualPanelData obData = new DialogueVisualPanelData()
                {
                    strId = obMember.id, strName = obMember.name, strType = "person", strDataStatus = obMember.status,
                    color = obAvailability != null ? obAvailability.color : "#00ffffff", strMessageCounter = "0", strMeta = "",
                    strImagePath = File.Exists(strThumb) ? strThumb : DialogueLibCommonStaticData.strImagePath + "member.png",
                    strDefaultImagePath = DialogueLibCommonStaticData.strImagePath + "member.png", strText = obMember.thumbnail
                };
                lstPerson.Add(obData);
                if (lstProfileDownload != null && !string.IsNullOrEmpty(obMember.thumbnail))
                    lstProfileDownload.Add(obData);
            }
            foreach (MembersData obGroup in obReply.groups ?? new List<MembersData>())
                lstGroup.Add(new DialogueVisualPanelData() { strId = obGroup.id, strName = obGroup.name, strType = "group", strMessageCounter = "0", strMeta = "", strImagePath = DialogueLibCommonStaticData.strImagePath + "group.png" });
            return true;
        }

        /// <summary>Shows the person / group / everyone rows of a compose box by what the community allows and has; a draft gets its recipients back.</summary>
        public void AfterUpdateMemberList(Dispatcher dispatcher, Grid SendPersonGrid, Grid SendGroupGrid, Grid EveryoneGrid, bool isEveryOneOptionOn,
            MessageMaster obMessageMaster, bool blUpdateNotes, NewMessageDetails1 obMsgDt, MessageEdit obMsgEdit, List<DialogueVisualPanelData> lstPerson,
            string strComRef, TextBlock NoSenderWarningTxt, List<DialogueVisualPanelData> lstGroup = null, string strFormatting = null)
        {
            try
            {
                dispatcher.Invoke(new Action(() =>
                {
                    bool blPerson = lstPerson != null && lstPerson.Count > 0 && (strFormatting == null || FindKeyInString(strFormatting, "person"));
                    bool blGroup = lstGroup != null ? lstGroup.Count > 0 && (strFormatting == null || FindKeyInString(strFormatting, "group")) : SendGroupGrid != null && SendGroupGrid.Visibility == Visibility.Visible;
                    if (SendPersonGrid != null) SendPersonGrid.Visibility = blPerson ? Visibility.Visible : Visibility.Collapsed;
                    if (SendGroupGrid != null && lstGroup != null) SendGroupGrid.Visibility = blGroup ? Visibility.Visible : Visibility.Collapsed;
                    if (EveryoneGrid != null) EveryoneGrid.Visibility = (blPerson || blGroup) && isEveryOneOptionOn ? Visibility.Visible : Visibility.Collapsed;
                    if (NoSenderWarningTxt != null) NoSenderWarningTxt.Visibility = blPerson || blGroup ? Visibility.Collapsed : Visibility.Visible;
                    if (obMsgEdit != null && obMsgDt != null)
                        obMsgEdit.UpdateReciepent(obMsgDt);
                    if (obMessageMaster != null)
                        obMessageMaster.UpdateSelectedFilter();
                }));
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        #endregion
    }
}

namespace DialogueLibrary.Logic
{
    /// <summary>
    /// The exception message box of the logic classes (WPF's MessageBox, shown when blDisplayException is set).
    /// A method of its own, so that WebServiceAPI and MessageLogic, which only report exceptions with it, also load where WPF is absent.
    /// </summary>
    public static class DialogueLibMessageBox
    {
        public static void Show(string strMessage, string strCaption)
        {
            System.Windows.MessageBox.Show(strMessage, strCaption);
        }
    }
}
