using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DialogueLibrary.Logic.RTA;
using Logic.RTA;
using DialogueLibrary.Logic.Searcher;
using System.Windows.Threading;
using DialogueLibrary.Message.Layout;
using DialogueLibrary.CustomControl.Message.Logic.MessageLogic;
using DialogueLibrary.Message.Logic.EventLogProgressLogic;
using DialogueLibrary.Message.Logic.DownloadFileLogic;
using DialogueLibrary.Message.Logic.UploadFileLogic;
using System.Windows.Threading;
using LanreRen.ThirdParty.MIMESharp.Header;
using DialogueLibrary.Logic.Vendor;
using DialogueVisualPanel;
using DialogueLibrary.Logic.Base;
using DialogueLibrary.CustomControl.Logic;
using Logic.InterFace;
using DialogueLibrary.Logic.Authentication;
using TelleTra.EditQueue;
using RandomLib;
using DialogueLibrary.Logic;
using DialogueLibrary.Logic.WebServiceClientChannel;
using AssistantLib;
using DialogueLibrary.AssistantLogic;
using DialogueLibrary.Presenter.FormatText;
using DialogueLibrary.Logic.BrowserDownloadLogic;
using DialogueLibrary.Logic.Message;
using DialogueUILib.UserControl.Draggable;
using DialogueLibrary.Security;

namespace DialogueLibrary.CustomControl
{
    public partial class MessageMaster : UserControl, DownloadFileLogicInterface
        , DialogueLibrary.CustomControl.Message.Logic.MessageLogic.MessageLogicInterface
        , DialogueLibrary.CustomControl.Message.Logic.MessageLogic.GetNotesInterface
    {
       public delegate void Process();   
        private delegate void delCloseUpload(DialogueLibrary.Logic.NewMessageDetails1 obMsg);
        private delegate void delAddFilter(List<DialogueLibrary.CustomControl.Message.ConversationFilterData> strLst);
        private delegate void delUpdateDownloadProgressUI(DialogueLibrary.Logic.NewMessageDetails1 obMessageUI, Int32 intProgress);
        public interface NotesInterface
        {
            ObservableCollection<DialogueVisualPanelData> GetNotesActionList();
            void UpdateNewNote(DialogueLibrary.Logic.NewMessageDetails1 obMSg,String strName,Boolean blNew,DialogueVisualPanelData obData);
        }
    }
}
