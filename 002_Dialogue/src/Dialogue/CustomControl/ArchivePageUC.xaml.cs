/*
 * Hosts a local-archive message view built by DialogueStartUpClass with MessagesType.localarchive,
 * and passes its events on to whoever owns this control. The constructor creates and configures
 * the library view, then places the view, its left panel and its pop-up grid into this control's
 * grids. Progress, status and push-notification events from the library are raised again,
 * unchanged, through this control's own events. A profile-picture event opens a MemberProfileUC in
 * PopUpGrid and hides the archive view, and that profile's back event reverses the swap. Each
 * handler catches any exception and writes its stack trace to the console instead of rethrowing.
 */
using DialogueLibrary;
using DialogueLibrary.Assets;
using DialogueLibrary.CustomControl.Message;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.Logic;
using DialogueVisualPanel;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Dialogue.CustomControl
{
    /// <summary>
    /// Interaction logic for ArchivePageUC.xaml
    /// </summary>
    public partial class ArchivePageUC : UserControl
    {
        /// <summary>
        /// Library-built archive view, created in the constructor. It is hidden while a member
        /// profile is open and shown again when the profile closes.
        /// </summary>
        DialogueStartUpClass obDialogueArchive;

        /// <summary>
        /// Raised for progress from the library view and from an open member profile, with sender
        /// and args passed on as received.
        /// </summary>
        public event EventHandler evtShowProgress;
        public event EventHandler evtUpdateStatus;
        public event EventHandler<NewMessageDetails1> evtSendPushNotification;
        /// <summary>
        /// Comma-separated action list handed to IntitialzeArchiveDialogueLibrary. The library
        /// interprets its entries; nothing here does.
        /// </summary>
        private string strActions = "forward,delete,savefile";

        public ArchivePageUC(DialogueLibrary.DialogueStartUpClass obDialogueHome)
        {
            // Must run first so the XAML-named BaseGrid, MainGrid and PopUpGrid exist before
            // children are added to them.
            InitializeComponent();

            // intitalize MessengerObject
            obDialogueArchive = new DialogueLibrary.DialogueStartUpClass(TelleTra.CytazaStaticData.obSessionStatus.strMessageUpdateType,
                                                                        MessagesType.localarchive, obDialogueHome, "", null, null, null, null,
                                                                        false, false, true, false, false);
            // These handlers are hooked before IntitialzeArchiveDialogueLibrary runs, so any of
            // these events raised during that setup are also passed on.
            obDialogueArchive.evtShowProgress += ObDialogueArchive_evtShowProgress;
            obDialogueArchive.evtProfilePic += ObDialogueArchive_evtProfilePic;
            obDialogueArchive.evtUpdateStatus += ObDialogueArchive_evtUpdateStatus;
            obDialogueArchive.evtSendPushNotification += ObDialogueArchive_evtSendPushNotification;

            // Four extra panel entries, each with strType "none", passed as the last argument.
            // SaveText and SaveFile share the same image file.
            List<DialogueVisualPanelData> lstData = new List<DialogueVisualPanelData>();
            lstData.Add(new DialogueVisualPanelData() { strId = "SaveText", strName = "Save to Text", strImagePath = "savefile.png", strType = "none" });
            lstData.Add(new DialogueVisualPanelData() { strId = "SaveExcel", strName = "Save to Spreadsheet", strImagePath = "saveexcel.png", strType = "none" });
            lstData.Add(new DialogueVisualPanelData() { strId = "SaveFile", strName = "Save Files", strImagePath = "savefile.png", strType = "none" });
            lstData.Add(new DialogueVisualPanelData() { strId = "ShareArchive", strName = "Share", strImagePath = "forwardoption.png", strType = "none" });

            // The run of boolean flags and the label strings are positional and take their meaning
            // from IntitialzeArchiveDialogueLibrary, so their order must be kept exactly when
            // editing.
            obDialogueArchive.IntitialzeArchiveDialogueLibrary(true, true, true, true, false, false, false, true, false, false, false, true, true, false, false, false,
                                                                    "Communities", "Contacts", "Conversations", "Conversation", strActions, "Community", lstData);

            // Column indexes are zero-based, so the view goes into BaseGrid's third column. The
            // left panel added next gets no column here and keeps whatever Grid.Column it already
            // carries.
            Grid.SetColumn(obDialogueArchive, 2);
            BaseGrid.Children.Add(obDialogueArchive);


            MessageLeftPanel obLeftPanel = obDialogueArchive.GetArchiveLeftPanel();
            // A WPF element can have only one logical parent, and adding one that already has a
            // parent throws. The panel is therefore added only when it is non-null and not already
            // hosted.
            if (obLeftPanel != null && obLeftPanel.Parent == null)
                BaseGrid.Children.Add(obLeftPanel);

            Grid obPopUpGrid = obDialogueArchive.GetPopUpGrid();
            // The same single-parent rule applies here. This library grid goes into MainGrid and
            // is separate from this control's own PopUpGrid.
            if (obPopUpGrid.Parent == null)
            {
                this.MainGrid.Children.Add(obPopUpGrid);
            }
        }

        /// <summary>
        /// Passes the library's push notification on unchanged. The null check skips raising the
        /// event when nobody has subscribed.
        /// </summary>
        private void ObDialogueArchive_evtSendPushNotification(object sender, NewMessageDetails1 e)
        {
            try
            {
                if (evtSendPushNotification != null)
                    evtSendPushNotification(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObDialogueArchive_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                if (evtUpdateStatus != null)
                    evtUpdateStatus(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// A profile opens only when sender is an Image whose Tag is a Grid whose Tag is a
        /// NewMessageDetails1. Any other shape is ignored without a message.
        /// </summary>
        private void ObDialogueArchive_evtProfilePic(object sender, EventArgs e)
        {
            try
            {
                if (sender != null && sender is Image)
                {
                    Image objImage = sender as Image;
                    if (objImage.Tag != null && objImage.Tag is Grid)
                    {
                        Grid objParentGrid = objImage.Tag as Grid;

                        if (objParentGrid != null && objParentGrid.Tag != null && objParentGrid.Tag is NewMessageDetails1)
                        {
                            NewMessageDetails1 obNewMessage = objParentGrid.Tag as NewMessageDetails1;

                            string strProfileMemberId = "";
                            string strProfileName = "";

                            // Load image for personal chats
                            if (obNewMessage.ty == "Personal")
                            {
                                // For ty "Personal", an io of "in" picks au and an, and any other
                                // io picks ps and pn. For example, ty "Personal" with io "out"
                                // opens the ps member under the pn name.
                                strProfileMemberId = obNewMessage.io == "in" ? obNewMessage.au : obNewMessage.ps;
                                strProfileName = obNewMessage.io == "in" ? obNewMessage.an : obNewMessage.pn;
                            }
                            else if (obNewMessage.ty != "Personal" && obNewMessage.io == "in")
                            {
                                // it has be author id and author name
                                strProfileMemberId = obNewMessage.au;
                                strProfileName = obNewMessage.an;
                            }

                            // A non-Personal message whose io is not "in" leaves the id empty, so
                            // no profile opens. The same happens when the chosen field is null or
                            // empty.
                            if (!string.IsNullOrEmpty(strProfileMemberId))
                            {
                                ShowMemberPic(strProfileMemberId, strProfileName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Replaces any PopUpGrid content with a new MemberProfileUC and tags the grid
        /// "MemberProfile". The archive view is set to Hidden rather than Collapsed, so it keeps
        /// its layout space.
        /// </summary>
        private void ShowMemberPic(string strId, string strName)
        {
            try
            {
                MemberProfileUC obMemberProfileUC = new MemberProfileUC(strId, strName);
                // The profile's back and progress events go to the handlers below, which restore
                // the archive view and pass progress on.
                obMemberProfileUC.evtBack += ObMemberProfileUC_evtBack;
                obMemberProfileUC.evtProgress += ObMemberProfileUC_evtProgress;
                this.PopUpGrid.Visibility = Visibility.Visible;

                this.PopUpGrid.Children.Clear();
                this.PopUpGrid.Children.Add(obMemberProfileUC);
                this.PopUpGrid.Tag = "MemberProfile";
                obDialogueArchive.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMemberProfileUC_evtProgress(object sender, EventArgs e)
        {
            try
            {
                // Dispatcher.Invoke runs the raise synchronously on this control's UI thread,
                // whatever thread the profile raised its event on.
                this.Dispatcher.Invoke(() =>
                {
                    if (evtShowProgress != null)
                        evtShowProgress(sender, e);
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMemberProfileUC_evtBack(object sender, EventArgs e)
        {
            try
            {
                // Runs the reset on the UI thread at Normal priority. Invoke blocks the caller
                // until ResetPopupGrid has finished.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    ResetPopupGrid();
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Undoes ShowMemberPic: hides and empties PopUpGrid, resets its Tag to an empty string and
        /// makes the archive view visible again.
        /// </summary>
        private void ResetPopupGrid()
        {
            try
            {
                this.PopUpGrid.Visibility = Visibility.Hidden;
                this.PopUpGrid.Tag = "";
                this.PopUpGrid.Children.Clear();
                obDialogueArchive.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Unlike profile progress, library progress is passed on without a dispatcher hop, so
        /// subscribers run on whichever thread the library raised it on.
        /// </summary>
        private void ObDialogueArchive_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void AssignSettings()
        {
            try
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
