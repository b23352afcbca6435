using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DialogueLibrary.CustomControl.Message;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.Logic;
using DialogueVisualPanel;

namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// The rest of the message screen: the interface members of its logic and notes host,
    /// and the handlers of its children's events that the other pieces wire.
    /// </summary>
    public partial class MessageMaster
    {
        #region MessageLogicInterface

        public void AddFilterName(List<ConversationFilterData> lstFilterName)
        {
        }

        public void ArchiveFilter(bool blDeleted)
        {
        }

        public void DisplayNumber(int intCount, int intAttachment, int intDraft)
        {
        }

        public void RefreshMessageList()
        {
        }

        public void UpdateComMsgCount(string strComId, bool canCalAllMsg, bool isTopicChange, bool isContactChange)
        {
        }

        #endregion

        #region NotesInterface

        public void UpdateNewNote(NewMessageDetails1 obMSg, string strName, bool blNew, DialogueVisualPanelData obData)
        {
            try
            {
                if (obGetNotesInterface != null)
                    obGetNotesInterface.UpdateNewNote(obMSg, strName, blNew, obData);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        #endregion
    }
}
