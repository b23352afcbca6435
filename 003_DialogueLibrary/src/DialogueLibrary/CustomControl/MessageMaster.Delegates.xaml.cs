/*
 * Declares delegate signatures and a nested notes contract for the MessageMaster user control. The
 * control implements that notes contract itself, alongside download-file and message logic
 * interfaces, so one object serves all three roles.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using static DialogueLibrary.Message.Logic.DownloadFileLogic;
using System.Windows.Threading;
using DialogueVisualPanel;
using DialogueLibrary.Logic;
using AssistantLib;

namespace DialogueLibrary.CustomControl
{
    public partial class MessageMaster : UserControl, DownloadFileLogicInterface
        , DialogueLibrary.CustomControl.Message.Logic.MessageLogic.MessageLogicInterface
        , MessageMaster.NotesInterface
    {
       public delegate void Process();   
        private delegate void delCloseUpload(DialogueLibrary.Logic.NewMessageDetails1 obMsg);
        private delegate void delAddFilter(List<DialogueLibrary.CustomControl.Message.ConversationFilterData> strLst);
        /// <summary>
        /// Pairs a message with an Int32 progress value; nothing here fixes a range for that value.
        /// </summary>
        private delegate void delUpdateDownloadProgressUI(DialogueLibrary.Logic.NewMessageDetails1 obMessageUI, Int32 intProgress);
        /// <summary>
        /// MessageMaster lists this nested interface among its own base types, so the control
        /// itself supplies the notes action list and handles note updates.
        /// </summary>
        public interface NotesInterface
        {
            ObservableCollection<DialogueVisualPanelData> GetNotesActionList();
            void UpdateNewNote(DialogueLibrary.Logic.NewMessageDetails1 obMSg,String strName,Boolean blNew,DialogueVisualPanelData obData);
        }
    }
}
