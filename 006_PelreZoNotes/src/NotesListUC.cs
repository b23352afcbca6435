using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AssistantLib.Data;
using AssistantLib.Logic;
using GalveLio.Data;
using GalveLio.Logic;
using PelreZo.Library;

namespace PelreZo.Notes
{
    /// <summary>
    /// The notes list of the Notes tab: shows the group's notes (pages asked through the assistant,
    /// the "notes" results handed in by HandleNotesResponse) and saves, edits and deletes (DeleteBtn, shown while
    /// notes are selected) notes through the queue.
    /// </summary>
    public class NotesListUC : UserControl
    {
        /// <summary>A note card was clicked (sender = its NoteData).</summary>
        public event EventHandler evtView;
        public NotesLogic obNotesLogic;
        public NotesGridView obNotesGridView;
        public List<NoteDetails> lstSelectedNote = new List<NoteDetails>();
        public Button DeleteBtn;

        public NotesListUC(ClsQueueLogic obQueueLogic, AssistantLogic obAssistantLogic)
        {
            obNotesLogic = new NotesLogic(obQueueLogic, obAssistantLogic);
            obNotesGridView = new NotesGridView(obNotesLogic, false);
            obNotesGridView.evtChangePage += (s, e) => obNotesLogic.GetNotesUsingAssistant(obNotesLogic.strGroup);
            DeleteBtn = new Button() { Content = "Delete", HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(5), Padding = new Thickness(15, 5, 15, 5), Visibility = Visibility.Collapsed };
            DeleteBtn.Click += (s, e) => DeleteSelectedNotes();
            DockPanel.SetDock(DeleteBtn, Dock.Top);
            Content = new DockPanel() { Children = { DeleteBtn, obNotesGridView } };
            obQueueLogic.evtOperationResult += ObQueueLogic_evtOperationResult;
        }

        /// <summary>Shows the first page of the group's notes ("none" = no community).</summary>
        public void DisplayNotes(string strGroup)
        {
            obNotesLogic.intPageNumber = 1;
            obNotesLogic.GetNotesUsingAssistant(strGroup);
        }

        /// <summary>The assistant's "notes" result (any thread).</summary>
        public void HandleNotesResponse(string strResult, AssistantData obAssistantData)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    List<NoteData> lstAdded = obNotesLogic.HandleNotesResponse(strResult, obAssistantData);
                    if (obAssistantData == null || !obAssistantData.parameters.ContainsKey("page") || obAssistantData.parameters["page"] == "1")
                    {
                        obNotesGridView.UnselectAllNotes(lstSelectedNote);
                        NotesLogic.blSelection = false;
                        DeleteBtn.Visibility = Visibility.Collapsed;
                        obNotesGridView.Noteslstbx.Items.Clear();
                        foreach (NoteData obQueued in obNotesLogic.lstNotes.FindAll(k => k.strQueueStatus != "live"))
                            obNotesGridView.AddNoteToGridView(CreateNoteDetails(obQueued), false);
                    }
                    foreach (NoteData obNoteData in lstAdded)
                        obNotesGridView.AddNoteToGridView(CreateNoteDetails(obNoteData), false);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }));
        }

        /// <summary>Saves texts (e.g. the MessageMaster evtSaveNotes list) as notes of the group (named strName, if given).</summary>
        public void SaveNotes(List<string> lstTexts, string strGroup, string strName = null)
        {
            foreach (NoteData obNoteData in obNotesLogic.SaveNotes(lstTexts, strGroup, strName))
                obNotesGridView.AddNoteToGridView(CreateNoteDetails(obNoteData), true);
        }

        /// <summary>Queues the note's new text (an opened note's Done, a message added to the note) and shows it.</summary>
        public void EditNote(NoteData obNoteData, string strText)
        {
            obNotesLogic.EditNote(obNoteData, strText);
            obNotesGridView.EditNoteDetailsObj(obNoteData);
        }

        /// <summary>Queues the deletion of the selected notes and takes their cards out of the list.</summary>
        public void DeleteSelectedNotes()
        {
            obNotesLogic.DeleteNotes(lstSelectedNote.ConvertAll(k => (NoteData)k.Tag));
            foreach (NoteDetails obNoteDetails in lstSelectedNote)
                obNotesGridView.DeleteNoteDetailsObj(obNoteDetails);
            lstSelectedNote.Clear();
            NotesLogic.blSelection = false;
            DeleteBtn.Visibility = Visibility.Collapsed;
        }

        private NoteDetails CreateNoteDetails(NoteData obNoteData)
        {
            NoteDetails obNoteDetails = new NoteDetails(true) { Tag = obNoteData };
            obNoteDetails.UpdateData(obNoteData, false);
            obNoteDetails.evtSelection += ObNoteDetails_evtSelection;
            obNoteDetails.evtView += (s, e) => { if (evtView != null) evtView(obNoteData, null); };
            return obNoteDetails;
        }

        private void ObNoteDetails_evtSelection(object sender, EventArgs e)
        {
            NoteDetails obNoteDetails = (NoteDetails)sender;
            if (obNoteDetails.SelectNoteChk.IsChecked == true)
                lstSelectedNote.Add(obNoteDetails);
            else
                lstSelectedNote.Remove(obNoteDetails);
            NotesLogic.blSelection = lstSelectedNote.Count > 0;
            DeleteBtn.Visibility = NotesLogic.blSelection ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ObQueueLogic_evtOperationResult(object sender, ClsQResultArgs e)
        {
            NoteData obNoteData = obNotesLogic.OnOperationResult(e);
            if (obNoteData != null)
                Dispatcher.BeginInvoke(new Action(() => obNotesGridView.UpdateStatus(obNoteData, false)));
        }
    }
}
