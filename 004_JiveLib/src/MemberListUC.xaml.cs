/*
 * Displays a session's member records in a list view and turns clicks on rows, icons and a per-row
 * context menu into events for the hosting code. DisplayVisualList must run first: it stores the
 * collection that the selection, private-call and menu code walk, installs the view filter and
 * selects the first row. Selection is drawn through the blBold and blSelectColor flags on each
 * record, which are set both by the row click handler and by the list's SelectionChanged handler.
 * The private-call methods run their changes on the UI thread through the dispatcher. The
 * context-menu handlers share obMoreActionMember, which the icon that opened the menu sets and the
 * menu item clicks read.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Collections.Generic;
using Forms = System.Windows.Forms;
using System.Windows.Threading;
using DialogueUILib;

namespace JiveLib
{
    /// <summary>
    /// Interaction logic for MemberListListUC.xaml
    /// </summary>
    public partial class MemberListUC : UserControl
    {
        /// <summary>
        /// Static, so every instance shares one brush; each DisplayVisualList call overwrites it
        /// with the current style library color.
        /// </summary>
        public static SolidColorBrush scbTextColor;

        /// <summary>
        /// The same collection object that is bound to lstView. The flag-clearing and private-call
        /// loops walk it, so it is null until DisplayVisualList runs, and those loops throw until
        /// then.
        /// </summary>
        ObservableCollection<PeerSessionMemberData> lstMemberdata;

        public MemberListUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The selection, private-call, audio and role-change events pass the member record as the
        /// sender. The removal and remote-control events pass null as the sender and the record as
        /// the typed argument.
        /// </summary>
        public event EventHandler evtSelctedItem;
        public event EventHandler evtClose;
        public event EventHandler evtPrivateCall;
        public event EventHandler evtMakeHost;
        public event EventHandler evtMakeCoHost;
        public event EventHandler evtMakeMember;
        public event EventHandler<string> evtRequestMemberAudio;
        public event EventHandler evtItemContextMenu;
        public event EventHandler<PeerSessionMemberData> evtRemoveMember;
        public event EventHandler<PeerSessionMemberData> evtStartControl;
        public event EventHandler<PeerSessionMemberData> evtCloseControl;
        /// <summary>
        /// Row most recently marked by the row click handler. Its flags are cleared before the next
        /// row is marked, and a null value makes that handler clear the flags on every record
        /// instead.
        /// </summary>
        public PeerSessionMemberData obLastSelectedItem = null;
        /// <summary>
        /// Member whose more-actions icon was clicked or right-clicked last. The menu item handlers
        /// act on it, and ContextMenu_Closed sets it back to null.
        /// </summary>
        public PeerSessionMemberData obMoreActionMember = null;
        /// <summary>
        /// When true, a row that loses selection keeps blBold; DisplayVisualList resets this option
        /// and the next two to false.
        /// </summary>
        bool blAlwaysBold = false;
        /// <summary>
        /// When true, newly selected rows get blSelectColor false instead of true.
        /// </summary>
        bool NoSelection = false;
        /// <summary>
        /// When true, newly selected rows get blBold false instead of true.
        /// </summary>
        bool NoBold = false;
        /// <summary>
        /// Grid_Loaded sets row tooltips only after DisplayVisualList turns this on.
        /// </summary>
        private bool isToolTipRequired = false;

        #region Public Methods

        /// <summary>
        /// obLastSelectedItem is cleared before binding, so the next row click resets the flags on
        /// every record in the new collection rather than on a record from the old one.
        /// </summary>
        public void DisplayVisualList(ObservableCollection<PeerSessionMemberData> obcVisualListData)
        {
            try
            {
                scbTextColor = StyleLibrary.Instance().scbTextColor;
                isToolTipRequired = true;

                obLastSelectedItem = null;
                lstMemberdata = obcVisualListData;
                lstView.ItemsSource = obcVisualListData;
                if (lstView.ItemsSource != null)
                {
                    // GetDefaultView returns the view WPF uses for this collection, so setting
                    // Filter on it changes which rows lstView shows.
                    CollectionView cv = (CollectionView)CollectionViewSource.GetDefaultView(lstView.ItemsSource);
                    if (cv != null)
                        cv.Filter = UserFilter;
                }
                
                // Setting SelectedIndex to 0 raises ListView_SelectionChanged. That handler marks
                // the first record using the option flags as they stand, before the three resets
                // below.
                SelectItem();
                
                NoSelection = false;
                NoBold = false;
                blAlwaysBold = false;
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        #endregion Public Methods


        /// <summary>
        /// Accepts every item, so the Refresh calls from the search box and the submit image leave
        /// all rows visible.
        /// </summary>
        private bool UserFilter(object item)
        {
            return true;
        }

        /// <summary>
        /// Re-runs the filter over the bound view; nothing happens if no source has been bound yet.
        /// </summary>
        private void SubmitImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (lstView.ItemsSource != null)
                    CollectionViewSource.GetDefaultView(lstView.ItemsSource).Refresh();
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        /// <summary>
        /// Same refresh as the submit image, run on each text change in the search box.
        /// </summary>
        private void SearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (lstView.ItemsSource != null)
                    CollectionViewSource.GetDefaultView(lstView.ItemsSource).Refresh();
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }
     
        /// <summary>
        /// Reuses the row click handler with a throwaway Grid whose Tag carries the record. Null
        /// event args make that handler skip evtSelctedItem, so selecting from code does not notify
        /// subscribers. Any failure is swallowed.
        /// </summary>
        public void SelectItem(PeerSessionMemberData obVPData)
        {
            try
            {
                try
                {
                    Grid child = new Grid();
                    child.Tag = obVPData;
                    Grid_MouseLeftButtonDown(child, null);
                }
                catch (Exception)
                {

                }
            }
            finally
            {

            }

        }

        /// <summary>
        /// Selects the first row when the list has items; an empty list leaves the selection
        /// unchanged. Exceptions are rethrown, so DisplayVisualList catches them.
        /// </summary>
        public void SelectItem()
        {
            try
            {
                if (lstView.Items.Count > 0)
                    lstView.SelectedIndex = 0;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only index 0 of each list is read. The removed row loses blSelectColor, and it also
            // loses blBold unless blAlwaysBold is set.
            if (e.RemovedItems.Count > 0)
            {
                var removedItems = (PeerSessionMemberData)e.RemovedItems[0];
                if (!blAlwaysBold)
                    removedItems.blBold = false;
                removedItems.blSelectColor = false;
            }
            if (e.AddedItems.Count > 0)
            {
                var addedItems = (PeerSessionMemberData)e.AddedItems[0];
                // The added row gets blBold equal to !NoBold and blSelectColor equal to
                // !NoSelection, the same rule the row click handler applies.
                if (!NoBold)
                    addedItems.blBold = true;
                else
                    addedItems.blBold = false;

                if (!NoSelection)
                    addedItems.blSelectColor = true;
                else
                    addedItems.blSelectColor = false;
            }
        }


        /// <summary>
        /// Lazy depth-first walk of the visual tree under depObj. Each child is yielded if it is a
        /// T before its own descendants are searched. depObj itself is never tested, and a null
        /// root yields nothing.
        /// </summary>
        public IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                        yield return (T)child;
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                        yield return childOfChild;
                }
            }
        }

        /// <summary>
        /// Row click handler: sender is the row Grid, whose Tag is the record. Old flags are
        /// cleared, subscribers are notified, the new row is marked and then made the list's
        /// selected item.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Grid grd = (Grid)sender;
                PeerSessionMemberData obOnlineMemberData = (PeerSessionMemberData)grd.Tag;
                // When a previous row is known, only its flags are cleared. After
                // DisplayVisualList has reset it to null, every record is cleared instead,
                // including blBold even when blAlwaysBold is set.
                if (obLastSelectedItem != null)
                {
                    if (!blAlwaysBold)
                        obLastSelectedItem.blBold = false;
                    obLastSelectedItem.blSelectColor = false;
                }
                else
                {
                    foreach (PeerSessionMemberData item in lstMemberdata)
                    {
                        item.blBold = false;
                        item.blSelectColor = false;
                    }
                }

                // Raised only for real mouse clicks. At this point the old row has been cleared
                // but the new row is not yet marked.
                if (e != null && evtSelctedItem != null)
                {
                    evtSelctedItem(obOnlineMemberData, null);
                }

                if (!NoBold)
                    obOnlineMemberData.blBold = true;
                else
                    obOnlineMemberData.blBold = false;

                if (!NoSelection)
                    obOnlineMemberData.blSelectColor = true;
                else
                    obOnlineMemberData.blSelectColor = false;

                // This raises ListView_SelectionChanged, which applies the same flag rules, so
                // both paths leave the same state.
                lstView.SelectedItem = obOnlineMemberData;

                obLastSelectedItem = obOnlineMemberData;
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }
       
        /// <summary>
        /// Private-call icon handler. Status 2 ignores the click. Status 0 clears isPrivateCall on
        /// every member before evtPrivateCall is raised. Any other value raises the event without
        /// clearing.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                PeerSessionMemberData obNixelMemberData = (sender as Image).Tag as PeerSessionMemberData;
                if (obNixelMemberData.privatecallstatus == 2)
                {
                    //do nothing
                    return;
                }
                else if (obNixelMemberData.privatecallstatus == 0)
                {
                    HidePrivateCallRunning();
                }
                evtPrivateCall?.Invoke(obNixelMemberData, null);
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        /// <summary>
        /// Like the other private-call methods, this uses Dispatcher.Invoke, which runs the change
        /// synchronously on the UI thread, so it can be called from any thread. It marks obMember
        /// with isPrivateCall true and status 1. With needHideAll, other members whose id differs
        /// lose isPrivateCall.
        /// </summary>
        public void SetPrivateCallRunning(PeerSessionMemberData obMember, bool needHideAll)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        obMember.isPrivateCall = true;
                        obMember.privatecallstatus = 1;
                        if (needHideAll)
                        {
                            foreach (var mem in lstMemberdata)
                            {
                                if (obMember.id != mem.id)
                                    mem.isPrivateCall = false;
                            }
                        }
                    }
                    catch (Exception x)
                    {
                        Console.WriteLine(x.StackTrace);
                    }
                }));
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        /// <summary>
        /// Sets status 0 and isPrivateCall true on every member except those whose id is "none",
        /// which keep their current values.
        /// </summary>
        public void ResetPrivateCallRunning()
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        foreach (var mem in lstMemberdata)
                        {
                            if (mem.id != "none")
                            {
                                mem.privatecallstatus = 0;
                                mem.isPrivateCall = true;
                            }
                        }
                    }
                    catch (Exception x)
                    {
                        Console.WriteLine(x.StackTrace);
                    }
                }));
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        /// <summary>
        /// Clears isPrivateCall on every member and leaves privatecallstatus unchanged.
        /// </summary>
        public void HidePrivateCallRunning()
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        foreach (var mem in lstMemberdata)
                        {
                            mem.isPrivateCall = false;
                        }
                    }
                    catch (Exception x)
                    {
                        Console.WriteLine(x.StackTrace);
                    }
                }));
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        /// <summary>
        /// Sets only status 1 and leaves isPrivateCall as it is.
        /// </summary>
        public void ResetEndPrivateCallRunning(PeerSessionMemberData obMember)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        obMember.privatecallstatus = 1;
                    }
                    catch (Exception x)
                    {
                        Console.WriteLine(x.StackTrace);
                    }
                }));
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        /// <summary>
        /// Status 2 makes Image_MouseLeftButtonDown ignore later clicks on this member's icon.
        /// </summary>
        public void EndPrivateCallRunning(PeerSessionMemberData obMember)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        obMember.privatecallstatus = 2;
                    }
                    catch (Exception x)
                    {
                        Console.WriteLine(x.StackTrace);
                    }
                }));
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        /// <summary>
        /// Passes the clicked menu item as the sender, whereas ViewDtMI_Click passes the selected
        /// record. Exceptions here are swallowed without output.
        /// </summary>
        private void MenuItem1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (evtItemContextMenu != null)
                {
                    evtItemContextMenu(sender, null);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Clears the message text on every visibility change, whether the control is being shown
        /// or hidden.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                ShowMessage("");
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        /// <summary>
        /// Passes the member record as the sender and an empty string as the argument.
        /// </summary>
        private void MicImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                PeerSessionMemberData obNixelMemberData = (sender as Image).Tag as PeerSessionMemberData;
                evtRequestMemberAudio?.Invoke(obNixelMemberData, "");
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        /// <summary>
        /// More-actions icon handler: it remembers the member, disables the list and toggles the
        /// icon's context menu. ContextMenu_Closed enables the list again.
        /// </summary>
        private void Image_MouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image img = sender as Image;
                obMoreActionMember = img.Tag as PeerSessionMemberData;
                lstView.IsEnabled = false;
                img.ContextMenu.IsOpen = !img.ContextMenu.IsOpen;
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        /// <summary>
        /// Records the member so that ContextMenu_Opened has it when WPF opens the icon's menu on
        /// right click. This path does not disable the list.
        /// </summary>
        private void Image_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image img = sender as Image;
                obMoreActionMember = img.Tag as PeerSessionMemberData;
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            try
            {
                obMoreActionMember = null;
                lstView.IsEnabled = true;
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        /// <summary>
        /// Every item starts collapsed and disabled, then is shown and enabled from the record's
        /// flags according to its Tag. Role items have separate visible and enable flags. The
        /// remove and remote-control items are always enabled, and only their visibility depends on
        /// the record. Items with any other tag stay hidden. For example, a record with
        /// isMakeHostVisible true and isMakeHostEnable false shows a greyed-out make-host item.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                ContextMenu men = sender as ContextMenu;
                foreach (MenuItem item in men.Items)
                {
                    item.Visibility = Visibility.Collapsed;
                    item.IsEnabled = false;
                    // A null Tag throws here and is caught below. Items after it keep whatever
                    // state they had before the menu opened.
                    switch (item.Tag.ToString())
                    {
                        case "makehost":
                            if (obMoreActionMember.isMakeHostVisible)
                            {
                                item.Visibility = Visibility.Visible;
                            }
                            if (obMoreActionMember.isMakeHostEnable)
                            {
                                item.IsEnabled = true;
                            }
                            break;
                        case "makecohost":
                            if (obMoreActionMember.isMakeCoHostVisible)
                            {
                                item.Visibility = Visibility.Visible;
                            }
                            if (obMoreActionMember.isMakeCoHostEnable)
                            {
                                item.IsEnabled = true;
                            }
                            break;
                        case "makemember":
                            if (obMoreActionMember.isMakeMemberVisible)
                            {
                                item.Visibility = Visibility.Visible;
                            }
                            if (obMoreActionMember.isMakeMemberEnable)
                            {
                                item.IsEnabled = true;
                            }
                            break;
                        case "removemember":
                            if (obMoreActionMember.isRemove)
                            {
                                item.Visibility = Visibility.Visible;
                            }
                            item.IsEnabled = true;
                            break;
                        case "allowremote":
                            if (obMoreActionMember.isControlOnVisible)
                            {
                                item.Visibility = Visibility.Visible;
                            }
                            item.IsEnabled = true;
                            break;
                        case "closeremote":
                            if (obMoreActionMember.isControlOffVisible)
                            {
                                item.Visibility = Visibility.Visible;
                            }
                            item.IsEnabled = true;
                            break;
                    }
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        private void MakeHostMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                evtMakeHost?.Invoke(obMoreActionMember, null);
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        private void MakeCoHostMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                evtMakeCoHost?.Invoke(obMoreActionMember, null);
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        private void MakeMemberMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                evtMakeMember?.Invoke(obMoreActionMember, null);
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        private void RemoveMemberMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both remote-control items are hidden on the record before the removal is raised,
                // so a reopened menu for this record will not offer them.
                obMoreActionMember.isControlOnVisible = false;
                obMoreActionMember.isControlOffVisible = false;
                evtRemoveMember?.Invoke(null, obMoreActionMember);
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        private void AllowRemoteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same clearing as removal, done before remote control is started.
                obMoreActionMember.isControlOnVisible = false;
                obMoreActionMember.isControlOffVisible = false;
                evtStartControl?.Invoke(null, obMoreActionMember);
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        private void CloseRemoteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unlike the two handlers above, this leaves the record's remote-control flags
                // unchanged.
                evtCloseControl?.Invoke(null, obMoreActionMember);
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        private void CloseImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The close request carries neither a sender nor data.
                evtClose?.Invoke(null,null);
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }


        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rows that load before the first DisplayVisualList call get no tooltip, because
                // this check runs only when the row loads.
                if (isToolTipRequired)
                {
                    if (sender != null && sender is Grid)
                    {
                        Grid grd = sender as Grid;
                        if (grd.Tag != null && grd.Tag is PeerSessionMemberData)
                        {
                            PeerSessionMemberData memberData = grd.Tag as PeerSessionMemberData;
                            grd.ToolTip = memberData.name;
                        }
                    }
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        private void ViewDtMI_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Raised only while a row is selected, with the selected record as the sender.
                if (lstView.SelectedIndex > -1)
                {
                    if (evtItemContextMenu != null)
                    {
                        evtItemContextMenu((PeerSessionMemberData)lstView.SelectedItem, null);
                    }
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        private void AddImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        public void ShowMessage(string MessageText)
        {
            try
            {
                // An empty string clears the message area.
                MessageTb.Text = MessageText;
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

    }

    /// <summary>
    /// Pairs a name string with a member record as event data.
    /// </summary>
    public class ItemContextMenuArgs : EventArgs
    {
        public string strName { get; set; }
        public PeerSessionMemberData obVisualPanelData { get; set; }
    }
}
