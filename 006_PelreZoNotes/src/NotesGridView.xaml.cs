/*
 * Hosts the note cards in the Noteslstbx list box and keeps them in step with NoteData changes.
 * Each item is a NoteDetails control whose Tag holds its NoteData. The update, delete and lookup
 * methods find a card by a linear scan comparing strId, stopping at the first match. Scrolling to
 * the bottom advances the page number on the shared NotesLogic and raises evtChangePage so the
 * owner can load more notes. Exceptions are caught in each method and rethrown only when
 * CommonStaticData.blDisplayException is set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using PelreZo.Library;

namespace PelreZo.Notes
{
    /// <summary>
    /// Interaction logic for NotesGridView.xaml
    /// </summary>
    public partial class NotesGridView : UserControl {
        /// <summary>
        /// Raised with a null sender and null args after intPageNumber has been advanced; handlers
        /// read the new page from NotesLogic.
        /// </summary>
        public event EventHandler evtChangePage;
        /// <summary>
        /// Shared with the owner; its lstNotes count and intPageNumber drive paging.
        /// </summary>
        private NotesLogic obNotesLogic;
        /// <summary>
        /// Passed to NoteDetails.UpdateData on edits, choosing the name over the text preview.
        /// </summary>
        Boolean isOnlyName = false;

        public NotesGridView(NotesLogic obNotesLogic , Boolean isOnlyName) {
            InitializeComponent();
            this.obNotesLogic = obNotesLogic;
            this.isOnlyName = isOnlyName;
        }

        private void listBox_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e) {
            try {
                // ScrollableHeight is the largest vertical offset, so an offset equal to it means
                // the list sits at the bottom.
                double dbTemp = ((ScrollViewer)e.OriginalSource).ScrollableHeight;
                // Only downward scrolls that reach the bottom count; upward moves and scrolls that
                // stop short are ignored.
                if (e.VerticalChange > 0 && e.VerticalOffset == dbTemp) {
                    // Integer division: with 150 loaded notes and intPageNumber 1, 150 / 100 = 1
                    // matches, so the page becomes 2 and evtChangePage fires. A later bottom
                    // scroll with 150 notes and page 2 gives 1, so nothing happens until more
                    // notes arrive.
                    if ((obNotesLogic.lstNotes.Count / 100) == obNotesLogic.intPageNumber) {
                        obNotesLogic.intPageNumber++;
                        if (evtChangePage != null)
                            evtChangePage(null, null);
                    }
                }
            } catch (Exception ex) {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        public void UpdateStatus(NoteData obNoteData, Boolean bltemp) {
            try {
                for (int intCount = 0; intCount < Noteslstbx.Items.Count; intCount++) {
                    // Every item must be a NoteDetails whose Tag is a NoteData, or the casts
                    // throw.
                    NoteDetails obNoteDetails = (NoteDetails)Noteslstbx.Items[intCount];
                    NoteData obNoteDt = (NoteData)(obNoteDetails.Tag);

                    if (obNoteDt.strId == obNoteData.strId) {
                        // Only the status icon is refreshed; the card's text and meta are left as
                        // they are.
                        obNoteDetails.UpdateStatusImage(obNoteData.strQueueStatus, obNoteData.strStatus);
                        break;
                    }
                }
            } catch (Exception ex) {
				if(CommonStaticData.blDisplayException)
					throw;
            }
        }

        /// <summary>
        /// Removes the first card whose NoteData has the same strId and returns it, or returns null
        /// when no card matches or an exception was swallowed.
        /// </summary>
        public NoteDetails DeleteNoteDetailsObj(NoteData obNoteData) {
            NoteDetails obNDetails = null;
            try {
                for (int intCount = 0; intCount < Noteslstbx.Items.Count; intCount++) {
                    NoteDetails obNoteDetails = (NoteDetails)Noteslstbx.Items[intCount];
                    NoteData obNoteDt = (NoteData)(obNoteDetails.Tag);

                    if (obNoteDt.strId == obNoteData.strId) {
                        Noteslstbx.Items.RemoveAt(intCount);
                        obNDetails = obNoteDetails;
                        break;
                    }
                }
            } catch (Exception ex) {
				if(CommonStaticData.blDisplayException)
					throw;
            }
            return obNDetails;
        }

        public void DeleteNoteDetailsObj(NoteDetails obNoteDt) {
            try {
                // Removes this exact control instance rather than matching by strId.
                Noteslstbx.Items.Remove(obNoteDt);
            } catch (Exception ex) {
				if(CommonStaticData.blDisplayException)
					throw;
            }
        }

        public void DeleteNoteDetailsObj(int intStartRange, int intEndRange) {
            try {

                // Each pass removes at intStartRange because later items shift down; for a range
                // of 5 to 7 this removes the three items that started at indexes 5, 6 and 7.
                for (int intCount = intStartRange; intCount <= intEndRange; intCount++)
                    Noteslstbx.Items.RemoveAt(intStartRange);

            } catch (Exception ex) {
				if(CommonStaticData.blDisplayException)
					throw;
            }
        }

        public void UnselectAllNotes(List<NoteDetails> lstSelectedNote) {
            try {
                for (int intCounter = 0; intCounter < lstSelectedNote.Count; intCounter++) {
                    // Setting IsChecked to false fires each card's Unchecked handler, which clears
                    // its border.
                    lstSelectedNote[intCounter].SelectNoteChk.IsChecked = false;
                }
                // The caller's list is emptied in place after the cards are cleared.
                lstSelectedNote.Clear();
            } catch(Exception ex) {
				if(CommonStaticData.blDisplayException)
					throw;
            }
        }

        public void EditNoteDetailsObj( NoteData obNoteData ) {
            try {
                for (int intCount = 0; intCount < Noteslstbx.Items.Count; intCount++) {
                    NoteDetails obNoteDetails = (NoteDetails)Noteslstbx.Items[intCount];
                    NoteData obNoteDt = (NoteData)( obNoteDetails.Tag);

                    // Only text, meta, editing meta and queue status are copied into the card's
                    // existing NoteData; strName, strStatus and the other fields keep their old
                    // values, and UpdateData then redraws from that object.
                    if (obNoteDt.strId == obNoteData.strId) {
                        obNoteDt.strText = obNoteData.strText;
                        obNoteDt.strMeta = obNoteData.strMeta;
                        obNoteDt.strEditingMeta = obNoteData.strEditingMeta;
                        obNoteDt.strQueueStatus = obNoteData.strQueueStatus;
                        obNoteDetails.UpdateData(obNoteDt, isOnlyName);
                        break;
                    }
                }
            } catch (Exception ex) {
				if(CommonStaticData.blDisplayException)
					throw;
            }
        }

        public void UpadteNoteDetailsObjWidth(double width) {
            try {
                for (int intCount = 0; intCount < Noteslstbx.Items.Count; intCount++) {
                    NoteDetails obNoteDetails = (NoteDetails)Noteslstbx.Items[intCount];
                    // Applies the same width to every card currently in the list.
                    obNoteDetails.Width = width;
                }
            }
            catch (Exception ex) {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        /// <summary>
        /// Looks up by strId, not by position, and returns the matching NoteDetails as object, or
        /// null when none matches.
        /// </summary>
        public object GetNoteFromIndex(String strId) {
            NoteDetails obNoteDetails = null;
            try {
                for (int intCount = 0; intCount < Noteslstbx.Items.Count; intCount++) {
                    NoteDetails obNDetails = (NoteDetails)Noteslstbx.Items[intCount];
                    NoteData objNoteData = (NoteData)(obNDetails.Tag);

                    if (objNoteData.strId == strId) {
                        obNoteDetails = obNDetails; break;
                    }
                }
            }
            catch (Exception ex) {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
            return obNoteDetails;
        }

        public void AddNoteToGridView(NoteDetails obNoteDt, Boolean blAddQueue) {
            try {
				// When blAddQueue is true the card is placed at the top of the list; otherwise it
				// is appended at the end.
				if (!blAddQueue)
					Noteslstbx.Items.Add(obNoteDt);
				else
					Noteslstbx.Items.Insert(0, obNoteDt);
            }
            catch (Exception ex) {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        public void SetHeight(double dbHeight) {
            try {
                // A fixed height lets the list box scroll its content, which the bottom-of-list
                // paging check in listBox_ScrollChanged depends on.
                Noteslstbx.Height = dbHeight;
            } catch (Exception ex) {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }
    }
}
