/*
 * Hosts an online-archive message view built by DialogueStartUpClass with
 * MessagesType.onlinearchive. Nothing is built in the constructor: InitializeOnlineArchive must be
 * called before the view exists, and until then obDialogueArchive stays null. That method
 * configures the library with three save entries and an empty action list, then places the view,
 * its online left panel and its pop-up grid into this control's grids. Progress and status events
 * are passed on outward. A profile-picture event swaps the view for a MemberProfileUC in PopUpGrid
 * until that profile's back event swaps them back.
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
    /// Interaction logic for OnlineArchivePageUC.xaml
    /// </summary>
    public partial class OnlineArchivePageUC : UserControl
    {
        /// <summary>
        /// Raised for progress from the library view and from an open member profile, with
        /// arguments passed on unchanged.
        /// </summary>
        public event EventHandler evtShowProgress;
        public event EventHandler evtProfilePic;
        public event EventHandler evtUpdateStatus;
        /// <summary>
        /// Empty action list passed to IntitialzeOnlineArchiveDialogueLibrary. The library decides
        /// what an empty list leads to.
        /// </summary>
        private string strActions = "";
        /// <summary>
        /// Null until InitializeOnlineArchive runs. ShowMemberPic and ResetPopupGrid dereference
        /// it, so if they are reached before initialization they end in their catch blocks.
        /// </summary>
        private DialogueStartUpClass obDialogueArchive = null;

        public OnlineArchivePageUC()
        {
            // Only builds the XAML tree. The archive view is attached later by
            // InitializeOnlineArchive.
            InitializeComponent();
        }

        /// <summary>
        /// Each call builds a new library view and adds it to BaseGrid, so a second call adds a
        /// second view. If a step fails, the exception is written to the console and anything
        /// already added stays in place.
        /// </summary>
        public void InitializeOnlineArchive(DialogueLibrary.DialogueStartUpClass obDialogueHome)
        {
            try
            {
                // Three save entries, each with strType "none". SaveText and SaveFile use the same
                // image file.
                List<DialogueVisualPanelData> lstData = new List<DialogueVisualPanelData>();
                lstData.Add(new DialogueVisualPanelData() { strId = "SaveText", strName = "Save to Text", strImagePath = "savefile.png", strType = "none" });
                lstData.Add(new DialogueVisualPanelData() { strId = "SaveExcel", strName = "Save to Spreadsheet", strImagePath = "saveexcel.png", strType = "none" });
                lstData.Add(new DialogueVisualPanelData() { strId = "SaveFile", strName = "Save Files", strImagePath = "savefile.png", strType = "none" });

                obDialogueArchive = new DialogueLibrary.DialogueStartUpClass(TelleTra.CytazaStaticData.obSessionStatus.strMessageUpdateType,
                                                                            MessagesType.onlinearchive, obDialogueHome, "", null, null, null, null,
                                                                            false, false, true, false, false);
                // Progress and status are hooked before the library is initialized, so events
                // raised during setup are passed on. evtProfilePic is hooked only after setup, so
                // one raised during setup would not reach this control.
                obDialogueArchive.evtShowProgress += ObDialogueArchive_evtShowProgress;
                obDialogueArchive.evtUpdateStatus += ObDialogueArchive_evtUpdateStatus;

                obDialogueArchive.IntitialzeOnlineArchiveDialogueLibrary(true, true, true, true, false, false, false, true, false, false, false, true, true, false, false, false,
                                                                        "Communities", "Contacts", "Conversations", "Conversation", strActions, "Community", lstData);
                obDialogueArchive.evtProfilePic += ObDialogueArchive_evtProfilePic;

                // Column indexes are zero-based, so the view lands in BaseGrid's third column. The
                // left panel keeps whatever Grid.Column it already has.
                Grid.SetColumn(obDialogueArchive, 2);
                BaseGrid.Children.Add(obDialogueArchive);

                MessageLeftPanel obLeftPanel = obDialogueArchive.GetOnlineArchiveLeftPanel();
                // A WPF element can have only one logical parent, and adding one that already has
                // a parent throws. The panel is added only when it is non-null and not yet hosted.
                if (obLeftPanel != null && obLeftPanel.Parent == null)
                    BaseGrid.Children.Add(obLeftPanel);

                Grid obPopUpGrid = obDialogueArchive.GetPopUpGrid();
                // The same single-parent rule applies. This grid goes into MainGrid and is
                // separate from this control's PopUpGrid.
                if (obPopUpGrid.Parent == null)
                {
                    this.MainGrid.Children.Add(obPopUpGrid);
                }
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
        /// Acts only when sender is an Image tagged with a Grid that is itself tagged with a
        /// NewMessageDetails1. Any other sender is ignored.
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
                                // For ty "Personal", io "in" selects au and an, and any other io
                                // selects ps and pn. For example, io "out" on a Personal message
                                // opens the ps member.
                                strProfileMemberId = obNewMessage.io == "in" ? obNewMessage.au : obNewMessage.ps;
                                strProfileName = obNewMessage.io == "in" ? obNewMessage.an : obNewMessage.pn;
                            }
                            else if (obNewMessage.ty != "Personal" && obNewMessage.io == "in")
                            {
                                strProfileMemberId = obNewMessage.au;
                                strProfileName = obNewMessage.an;
                            }

                            // When ty is not "Personal" and io is not "in", the id stays empty and
                            // nothing opens. A null or empty chosen field has the same result.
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
        /// Clears PopUpGrid, adds a fresh MemberProfileUC, tags the grid "MemberProfile" and hides
        /// the archive view. Hidden keeps the view's layout space.
        /// </summary>
        private void ShowMemberPic(string strId, string strName)
        {
            try
            {
                MemberProfileUC obMemberProfileUC = new MemberProfileUC(strId, strName);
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
                // Invoke runs the raise synchronously on the UI thread, regardless of the thread
                // the profile used.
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
                // Queues ResetPopupGrid at Normal priority on the UI thread and waits for it to
                // complete.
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
        /// Reverses ShowMemberPic by hiding and emptying PopUpGrid, setting its Tag to an empty
        /// string and showing the archive view.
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
        /// This is the only forwarder here without a try/catch, so an exception thrown by a
        /// subscriber travels back to the library code that raised the event.
        /// </summary>
        private void ObDialogueArchive_evtShowProgress(object sender, EventArgs e)
        {
            if (evtShowProgress != null)
                evtShowProgress(sender, e);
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
