/*
 * Shows one note as a selectable card. UpdateData fills the meta line, status icon and text
 * preview from a NoteData, and the control's Tag is expected to hold that same NoteData for the
 * selection checks. Clicks on SelectionGrid either raise evtView or toggle the SelectNoteChk
 * checkbox. The checkbox's Checked and Unchecked handlers repaint the border through SelectNote,
 * and then evtSelection is raised. Each method catches its own exceptions: when
 * CommonStaticData.blDisplayException is set they are rethrown or shown in a message box, and
 * otherwise they are swallowed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using PelreZo.Library;
using JiveLib;
using StyleLibrary = DialogueUILib.StyleLibrary;

namespace PelreZo.Notes
{
    /// <summary>
    /// Interaction logic for NoteDetails.xaml
    /// </summary>
    public partial class NoteDetails : UserControl {
        /// <summary>
        /// Raised after a click toggles this card's selection checkbox; the sender is this control
        /// and the event args are null.
        /// </summary>
        public event EventHandler evtSelection;
        /// <summary>
        /// Raised on a left click when NotesLogic.blSelection is false, so the owner can open the
        /// note instead of selecting it.
        /// </summary>
        public event EventHandler evtView;

        /// <summary>
        /// Set in the constructor; UpdateStatusImage and SelectionOfNote both rely on it for icons
        /// and the connectivity value.
        /// </summary>
        private CommonFunction obCommonFun;

        public void SetMaxHeightofStack(double dbHeight) {
            try {
            }
            catch(Exception ex) {
				if(CommonStaticData.blDisplayException)
					throw;
            }
        }

        internal void UpdateData(NoteData obNoteData, Boolean isOnlyName) {
            try {
                // The meta line joins strMeta and strEditingMeta with a " | " separator.
                MetaNoteTxt.Text = obNoteData.strMeta + " | " + obNoteData.strEditingMeta;
                UpdateStatusImage(obNoteData.strQueueStatus, obNoteData.strStatus);
                
                // With isOnlyName false, text longer than 300 characters is cut to its first 300
                // plus "...", so a 450-character note shows 303 characters; with isOnlyName true,
                // strName is shown, or an empty string when it is null.
                String strDisplayText = !isOnlyName ? obNoteData.strText.Length > 300 ? obNoteData.strText.Substring(0, 300) + "..." : obNoteData.strText : ( obNoteData.strName != null ? obNoteData.strName : "");
                // Formatting renders the string into TextNoteTxt, including emoticons, rather than
                // assigning Text directly.
                Formatting.Instance().TextFormatingAndEmoticonsDisplay(strDisplayText, TextNoteTxt);
            }
            catch(Exception ex) {
				// Errors are shown in a message box only when exception display is enabled;
				// otherwise they are ignored.
				if(CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateData");
            }
        }

        public void UpdateStatusImage(String strQueueStatus, String strStatus) {
            try{
                // The icon is chosen from the queue status first; "process" and "queue" share
                // process.png, and an unknown queue status leaves the current icon untouched.
                switch (strQueueStatus) {
                    case "process":
                        obCommonFun.ChangeImage("process.png", StatusImg); break;
                    case "queue":
                        obCommonFun.ChangeImage("process.png", StatusImg); break;
                    case "live":
                        String strImgName = "";
                        // For live notes the icon depends on strStatus; a status not listed here
                        // leaves strImgName empty, and that empty name is still passed to
                        // ChangeImage.
                        if (strStatus == "Draft") strImgName = "drafts.png";
                        else if (strStatus == "Active") strImgName = "active.png";
                        else if (strStatus == "Complete") strImgName = "completes.png";
                        else if (strStatus == "Inactive") strImgName = "inactive.png";
                        else if (strStatus == "Cancelled") strImgName = "cancelleds.png";

                        obCommonFun.ChangeImage(strImgName, StatusImg);
                        break;
                    case "error":
                        obCommonFun.ChangeImage("error.png", StatusImg); break;
                    case "deleted":
                        // Deleted notes reuse the inactive icon.
                        obCommonFun.ChangeImage("inactive.png", StatusImg); break;
                    default:
                        break;
                }
            }
            catch(Exception ex) {
				if(CommonStaticData.blDisplayException)
					throw;
            }
        }

        private void UpdateNoteDetailsStyle() {
            try {
                // All colours, fonts and sizes come from the shared StyleLibrary instance, so
                // every card is styled alike.
                StyleLibrary sLib = StyleLibrary.Instance();
                NoteBd.BorderBrush = sLib.scbBdrColorYellow;
                NoteBd.Background = sLib.scbBGColorYellow;

                MetaNoteTxt.FontFamily = sLib.ffApp;
                MetaNoteTxt.FontWeight = sLib.fwNormal;
                MetaNoteTxt.FontSize = sLib.dbMetaFontSize;
                MetaNoteTxt.Foreground = sLib.scbGrayColor;

                TextNoteTxt.FontFamily = sLib.ffApp;
                TextNoteTxt.FontSize = sLib.dbContentFontSize;
                TextNoteTxt.Foreground = sLib.scbTextColor;
            }
            catch(Exception ex) {
				if(CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateNoteDetailsStyle");
            }
        }

        /// <summary>
        /// When false, the right-click handler does nothing; left clicks do not depend on it.
        /// </summary>
        private Boolean isActionRequired = true;
        public NoteDetails(Boolean isActionRequired) {
            // InitializeComponent must run first because UpdateNoteDetailsStyle touches NoteBd,
            // MetaNoteTxt and TextNoteTxt, which exist only after it.
            InitializeComponent();
            this.isActionRequired = isActionRequired;
            obCommonFun = CommonFunction.GetInstance();
            UpdateNoteDetailsStyle();
        }

        private void SelectionOfNote() {
            try {
                // Tag must hold the NoteData this card shows; any other type makes the cast throw.
                NoteData obNoteData = (NoteData)Tag;
                // A note can be selected only when it is live and GetInternetValue is non-zero, or
                // queued and GetInternetValue is zero; for example, a queued note cannot be
                // selected while that value is non-zero.
                Boolean serverconstraint = (obNoteData.strQueueStatus == "live") && (obCommonFun.GetInternetValue() !=0 );
                Boolean localconstraint = (obNoteData.strQueueStatus == "queue") && (obCommonFun.GetInternetValue() == 0 );
                
                if ( serverconstraint || localconstraint) {
                    // Flipping IsChecked fires SelectNoteChk_Checked or SelectNoteChk_Unchecked,
                    // which repaint the border before evtSelection tells the owner.
                    SelectNoteChk.IsChecked = !SelectNoteChk.IsChecked.Value;
                    if (evtSelection != null)
                        evtSelection(this, null);
                }
            } catch (Exception ex) {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        private void SelectionGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            try {
                // A right click toggles selection regardless of NotesLogic.blSelection, but only
                // for cards built with isActionRequired true.
                if (isActionRequired) {
                    SelectionOfNote();
                }
            } catch (Exception ex) {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "SelectionGrid_MouseRightButtonDown");
            }
        }

        /// <summary>
        /// Selection is shown only through the SelectionGrid border brush; the checkbox state
        /// itself is not changed here.
        /// </summary>
        public void SelectNote(Boolean blSelect) {
            try {
                 if (blSelect) {
                     SelectionGrid.BorderBrush = StyleLibrary.Instance().scbTextColor;
                 } else {
                     SelectionGrid.BorderBrush = StyleLibrary.Instance().scbTransprent;
                 }
                 
            } catch (Exception ex) {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "SelectNote");
            }
        }

        private void SelectNoteChk_Unchecked(object sender, RoutedEventArgs e) {
            try {
                SelectNote(false);
            } catch (Exception ex) {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "SelectNoteChk_Unchecked");
            }

        }

        private void SelectNoteChk_Checked(object sender, RoutedEventArgs e) {
            try {
                SelectNote(true);
            } catch (Exception ex) {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "SelectNoteChk_Unchecked");
            }
        }

        private void SelectionGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            try {
                // The static NotesLogic.blSelection flag switches the left click between opening
                // the note and toggling its selection.
                if( !NotesLogic.blSelection ) {
                    if (evtView != null)
                        evtView(this, null);
                }
                else 
                    SelectionOfNote();
            }
            catch (Exception ex) {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "SelectionGrid_MouseLeftButtonDown");
            }
        }
    }
}
