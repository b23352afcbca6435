using System;
using System.Collections.Generic;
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
    /// the "notes" results handed in by HandleNotesResponse) and saves notes through the queue.
    /// </summary>
    public class NotesListUC : UserControl
    {
        /// <summary>A note card was clicked (sender = its NoteData).</summary>
        public event EventHandler evtView;
        public NotesLogic obNotesLogic;
        public NotesGridView obNotesGridView;
        public List<NoteDetails> lstSelectedNote = new List<NoteDetails>();

        public NotesListUC(ClsQueueLogic obQueueLogic, AssistantLogic obAssistantLogic)
        {
            obNotesLogic = new NotesLogic(obQueueLogic, obAssistantLogic);
            obNotesGridView = new NotesGridView(obNotesLogic, false);
            obNotesGridView.evtChangePage += (s, e) => obNotesLogic.GetNotesUsingAssistant(obNotesLogic.strGroup);
            Content = obNotesGridView;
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

        /// <summary>Saves texts (e.g. the MessageMaster evtSaveNotes list) as notes of the group.</summary>
        public void SaveNotes(List<string> lstTexts, string strGroup)
        {
            foreach (NoteData obNoteData in obNotesLogic.SaveNotes(lstTexts, strGroup))
                obNotesGridView.AddNoteToGridView(CreateNoteDetails(obNoteData), true);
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
        }

        private void ObQueueLogic_evtOperationResult(object sender, ClsQResultArgs e)
        {
            NoteData obNoteData = obNotesLogic.OnOperationResult(e);
            if (obNoteData != null)
                Dispatcher.BeginInvoke(new Action(() => obNotesGridView.UpdateStatus(obNoteData, false)));
        }
    }
}
