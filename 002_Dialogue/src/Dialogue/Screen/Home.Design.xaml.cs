/*
 * Builds the whole Home window layout in code. DesignHome creates every panel, image and text
 * block, sets their sizes, icons and starting visibility, and hooks their mouse and custom events
 * to the window's handler methods. It then nests everything into FirstGrid, which joins PinGrid
 * inside BaseGrid. The controls are kept in fields of the partial class, so other members can
 * later show, hide or update them. Row and column layouts come from obCommonFun.AddRowCol fed with
 * the dbArr... arrays. Parenting into BaseGrid happens only at the very end, so the method must
 * finish before the screen shows anything or other code relies on these fields.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using LanreRen.Assets;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using TelleTra;
using DialogueUILib;
using DialogueUILib.Assets;
using VisualPanel;
using VisualList.UI;
using VisualList.Library;
using LanreRen;
using System.Timers;
using Dialogue.CustomControl.Assets;
using Dialogue.Library;
using Dialogue.CustomControl.Team;
using SolreVex;
using System.Runtime.Remoting.Services;
using PelreZo;
using System.Drawing.Imaging;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Runtime.Remoting;
using JiveLib;
using System.Management;
using NotificationClientLib;
using System.Net.NetworkInformation;
using PingLib;
using AssistantLib;

namespace Dialogue.Screen
{
    public partial class Home : Window, CustomControl.ITeamUC, IPingSticker
    {
        /// <summary>
        /// All build steps run inside one try block. If a step throws, the catch stops the build,
        /// and every field assigned after that step stays unset. Nothing reaches BaseGrid in that
        /// case, because the two BaseGrid additions are the last statements.
        /// </summary>
        private void DesignHome()
        {
            try
            {
                // Read once and passed as the last argument to every AddRowCol call here, except
                // those for BottomAboutGrid and BottomCommunityGrid, which pass 0 instead. Every
                // scaled layout built in this method therefore uses the same value.
                int iLength = DialogueCommonStaticData.intPercent;
                // Left side of the top bar: MenuImg, SelectedFilterImage and the title DockPanel
                // sit side by side in this stack. Its height of 36 matches the 36-pixel avatar
                // images it holds.
                LeftTopStack = new StackPanel();
                LeftTopStack.Orientation = System.Windows.Controls.Orientation.Horizontal;
                LeftTopStack.HorizontalAlignment = HorizontalAlignment.Left;
                LeftTopStack.VerticalAlignment = VerticalAlignment.Center;
                LeftTopStack.Height = 36;

                // Right side of the top bar, placed in HomeGrid column 1. That column is Auto
                // width, so the stack takes only the width of its visible children and leaves the
                // rest to column 0.
                RightTopStack = new StackPanel();
                RightTopStack.Orientation = System.Windows.Controls.Orientation.Horizontal;
                RightTopStack.HorizontalAlignment = HorizontalAlignment.Right;
                RightTopStack.VerticalAlignment = VerticalAlignment.Center;
                Grid.SetColumn(RightTopStack, 1);

                // Title row DockPanel. Its children (title text, message badge, conversation
                // avatar with status dot, subtitle, then the call and ping icons) are docked left
                // in the order they are added near the end of the method.
                TitleBadgeNotificationStack = new DockPanel();
                TitleBadgeNotificationStack.HorizontalAlignment = HorizontalAlignment.Left;
                TitleBadgeNotificationStack.Background = System.Windows.Media.Brushes.Transparent;

                // Red rounded badge that holds the message count. It starts collapsed, so whatever
                // MessageNotifyNumber shows stays unseen until NotificationBd is made visible.
                NotificationBd = new System.Windows.Controls.Border();
                NotificationBd.Background = StyleLibrary.Instance().scbRedColor;
                NotificationBd.CornerRadius = StyleLibrary.Instance().BdCornorRadius3;
                NotificationBd.VerticalAlignment = VerticalAlignment.Top;
                NotificationBd.HorizontalAlignment = HorizontalAlignment.Left;
                NotificationBd.Margin = new Thickness(0, 0, 0, 0);
                NotificationBd.Padding = new Thickness(2);
                NotificationBd.Visibility = Visibility.Collapsed;

                // "20" is only the starting content; the border wrapped around this text block is
                // collapsed at this point.
                MessageNotifyNumber = new System.Windows.Controls.TextBlock();
                MessageNotifyNumber.VerticalAlignment = VerticalAlignment.Center;
                MessageNotifyNumber.HorizontalAlignment = HorizontalAlignment.Center;
                MessageNotifyNumber.Text = "20";

                // Root of the main layout. Throughout this method the third AddRowCol argument is
                // 0 with the row arrays and 1 with the column arrays; MainGrid receives both
                // kinds.
                FirstGrid = new Grid();
                obCommonFun.AddRowCol(dbArrFirstGridRow, dbArrFirstGridRowUnit, 0, FirstGrid, iLength);

                HomeMainGrid = new Grid();

                // White backing with a soft gray drop shadow (depth 5, opacity 0.15) behind the
                // top bar. It is added to HomeMainGrid before HomeGrid, so the bar's icons and
                // text draw on top of it.
                HomeShadowGrid = new Grid();
                HomeShadowGrid.Background = StyleLibrary.Instance().scbWhiteColor;
                System.Windows.Media.Effects.DropShadowEffect obDropShadowEffect = new System.Windows.Media.Effects.DropShadowEffect();
                obDropShadowEffect.ShadowDepth = 5;
                obDropShadowEffect.Color = StyleLibrary.Instance().scbGrayColor.Color;
                obDropShadowEffect.Opacity = 0.15;
                HomeShadowGrid.Effect = obDropShadowEffect;

                // Column 0 is 10* and column 1 is Auto. Because column 0 is the only star column,
                // its weight of 10 has no effect, and it takes all the width column 1 leaves.
                // Example: with an 1100-pixel bar and a 400-pixel right stack, column 0 gets 700.
                HomeGrid = new Grid();
                HomeGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
                HomeGrid.ColumnDefinitions[0].Width = new System.Windows.GridLength(10, System.Windows.GridUnitType.Star);
                HomeGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
                HomeGrid.ColumnDefinitions[1].Width = GridLength.Auto;

                // Band over FirstGrid row 0, collapsed at start. It is added right after
                // HomeMainGrid, so when shown it draws above the top bar.
                DisableTopBand = new Grid();
                DisableTopBand.Background = StyleLibrary.Instance().scbTransprent;
                DisableTopBand.Visibility = Visibility.Collapsed;



                // Main working area in FirstGrid row 2. It holds LeftMenuGrid in column 0, the
                // icon rail leftPanelGrid in column 1, and the content frame in column 2.
                FrameGrid = new Grid();
                obCommonFun.AddRowCol(dbArrFrameGridCol, dbArrFrameGridColUnit, 1, FrameGrid, iLength);
                Grid.SetRow(FrameGrid, 2);

                // Pop-up layer in row 2, painted with the app background colour. It is the
                // second-to-last child of FirstGrid, so when visible it covers FrameGrid and every
                // other row-2 layer except obRequestingCall.
                CommonAddPopUpGrid = new Grid();
                CommonAddPopUpGrid.Visibility = Visibility.Collapsed;
                CommonAddPopUpGrid.Background = StyleLibrary.Instance().scbAppBGColor;
                Grid.SetRow(CommonAddPopUpGrid, 2);

                // Left menu column. The menu list goes in row 0, the community footer in row 2 and
                // the about footer in row 4. WPF clamps a row index past the last row to the last
                // row, so dbArrLeftMenuGridRow needs at least five entries for these rows to stay
                // apart.
                LeftMenuGrid = new Grid();
                obCommonFun.AddRowCol(dbArrLeftMenuGridRow, dbArrLeftMenuGridRowUnit, 0, LeftMenuGrid, iLength);

                // Holder for the PIN control obSCr. It is set to row 1 of BaseGrid and collapsed
                // at build time.
                PinGrid = new Grid();
                Grid.SetRow(PinGrid, 1);
                PinGrid.Visibility = Visibility.Collapsed;

                // Row-2 overlay with its own rows and columns. It starts collapsed, but its
                // left-click handler is attached now, so it responds as soon as other code shows
                // it.
                MainGrid = new Grid();
                obCommonFun.AddRowCol(dbArrMainGridRow, dbArrMainGridRowUnit, 0, MainGrid, iLength);
                obCommonFun.AddRowCol(dbArrMainGridCol, dbArrMainGridColUnit, 1, MainGrid, iLength);
                Grid.SetRow(MainGrid, 2);
                MainGrid.Visibility = Visibility.Collapsed;
                MainGrid.MouseLeftButtonDown += MainGrid_MouseLeftButtonDown;
                MainGrid.Tag = "";

                // Further row-2 overlays, all collapsed. Their add order into FirstGrid decides
                // stacking; for example, WhiteBackGrid covers DocViewerGrid when both are visible.
                DocViewerGrid = new Grid();
                Grid.SetRow(DocViewerGrid, 2);
                DocViewerGrid.Visibility = Visibility.Collapsed;

                WhiteBackGrid = new Grid();
                Grid.SetRow(WhiteBackGrid, 2);
                WhiteBackGrid.Visibility = Visibility.Collapsed;

                // Spans rows 0 to 2. When shown it covers the top bar and the working area, but
                // not row 3 with the status bar and progress bar.
                DisableGrid = new Grid();
                Grid.SetRow(DisableGrid, 0);
                Grid.SetRowSpan(DisableGrid, 3);
                DisableGrid.Visibility = Visibility.Collapsed;

                // Row 3 of FirstGrid holds the bottom status bar. HomeProgressBar shares this row;
                // DownGrid is added after it, so the status bar draws above the progress bar where
                // they overlap.
                DownGrid = new Grid();
                Grid.SetRow(DownGrid, 3);

                obStatusBar = new CustomControl.Assets.BottomStatusBar();

                // Connectivity icon using internetdisable.png. It is visible only when
                // GetInternetValue returns 0 and collapsed for any other value.
                InternetImg = new Image();
                obCommonFun.ChangeImage("internetdisable.png", InternetImg);
                RenderOptions.SetBitmapScalingMode(InternetImg, BitmapScalingMode.HighQuality);
                InternetImg.HorizontalAlignment = HorizontalAlignment.Right;
                InternetImg.VerticalAlignment = VerticalAlignment.Center;
                InternetImg.Margin = new System.Windows.Thickness(0, 0, 10, 0);
                InternetImg.Height = 24;
                InternetImg.Width = 24;
                if (obCommonFun.GetInternetValue() == 0)
                    InternetImg.Visibility = Visibility.Visible;
                else
                    InternetImg.Visibility = Visibility.Collapsed;


                // Top-left menu button. Its margins of 18 and 33 around the 24-pixel icon give it
                // a 75-pixel slot: 18 + 24 + 33.
                MenuImg = new Image();
                obCommonFun.ChangeImage("menu.png", MenuImg);
                RenderOptions.SetBitmapScalingMode(MenuImg, BitmapScalingMode.HighQuality);
                MenuImg.Cursor = System.Windows.Input.Cursors.Hand;
                MenuImg.ToolTip = "Menu";
                MenuImg.MouseDown += MenuImg_MouseDown;
                MenuImg.MouseEnter += Img_MouseEnter;
                MenuImg.MouseLeave += Img_MouseLeave;
                MenuImg.Margin = new System.Windows.Thickness(18, 0, 33, 0);
                MenuImg.Height = 24;
                MenuImg.Width = 24;

                // Round filter avatar beside the menu button. Clicking it runs
                // TitleTb_MouseLeftButtonDown, the same handler as the title text. Because it is
                // hooked to MouseDown, any mouse button triggers it, while TitleTb reacts only to
                // the left button.
                SelectedFilterImage = new Image();
                RenderOptions.SetBitmapScalingMode(SelectedFilterImage, BitmapScalingMode.HighQuality);
                SelectedFilterImage.Cursor = System.Windows.Input.Cursors.Hand;
                SelectedFilterImage.Stretch = System.Windows.Media.Stretch.UniformToFill;
                SelectedFilterImage.MouseDown += TitleTb_MouseLeftButtonDown;
                SelectedFilterImage.MouseEnter += SelectedFilterImg_MouseEnter;
                SelectedFilterImage.MouseLeave += SelectedFilterImg_MouseLeave;
                SelectedFilterImage.Margin = new System.Windows.Thickness(0, 0, 10, 0);
                SelectedFilterImage.Height = 36;
                SelectedFilterImage.Width = 36;
                SelectedFilterImage.Source = obCommonFun.ChangeImage1(DialogueCommonStaticData.strDiaLibImagePath + "all.png");
                // A circle centred at (18,18) with radius 18 fits exactly inside the 36x36 image,
                // so the UniformToFill picture shows as a round avatar. The centre and radius must
                // change together with Height and Width. The geometry is kept in a field.
                obSelectedFilterEllipse = new System.Windows.Media.EllipseGeometry(new System.Windows.Point(18, 18), 18, 18);
                SelectedFilterImage.Clip = obSelectedFilterEllipse;

                // Avatar of the selected conversation, shown inside the title dock. It starts
                // collapsed with all.png and gets the same 18-radius round clip as the filter
                // avatar, kept in obSelectedConversationEllipse.
                SelectedConversationImage = new Image();
                RenderOptions.SetBitmapScalingMode(SelectedConversationImage, BitmapScalingMode.HighQuality);
                SelectedConversationImage.Cursor = System.Windows.Input.Cursors.Hand;
                SelectedConversationImage.Stretch = System.Windows.Media.Stretch.UniformToFill;
                SelectedConversationImage.MouseDown += SelectedConversationImage_MouseDown;
                SelectedConversationImage.MouseEnter += SelectedConversationImage_MouseEnter;
                SelectedConversationImage.MouseLeave += SelectedConversationImage_MouseLeave;
                SelectedConversationImage.Margin = new System.Windows.Thickness(0, 0, 10, 0);
                SelectedConversationImage.Height = 36;
                SelectedConversationImage.Width = 36;
                SelectedConversationImage.Visibility = Visibility.Collapsed;
                SelectedConversationImage.Source = obCommonFun.ChangeImage1(DialogueCommonStaticData.strDiaLibImagePath + "all.png");
                obSelectedConversationEllipse = new System.Windows.Media.EllipseGeometry(new System.Windows.Point(18, 18), 18, 18);
                SelectedConversationImage.Clip = obSelectedConversationEllipse;

                // Call icon near the end of the title dock, collapsed at start. It loads from
                // strImagePath, whereas the avatars load from strDiaLibImagePath.
                CallImg = new Image();
                RenderOptions.SetBitmapScalingMode(CallImg, BitmapScalingMode.HighQuality);
                CallImg.Cursor = System.Windows.Input.Cursors.Hand;
                CallImg.Stretch = System.Windows.Media.Stretch.UniformToFill;
                CallImg.MouseDown += CallImg_MouseDown;
                CallImg.MouseEnter += Img_MouseEnter;
                CallImg.MouseLeave += Img_MouseLeave;
                CallImg.Margin = new System.Windows.Thickness(0, 0, 10, 0);
                CallImg.Height = 24;
                CallImg.Width = 24;
                CallImg.Visibility = Visibility.Collapsed;
                CallImg.Source = obCommonFun.ChangeImage1(DialogueCommonStaticData.strImagePath + "call.png");
                CallImg.ToolTip = "Call";

                // StickerImg is the last DockPanel child, and LastChildFill stays at its default
                // of true, so it is given all remaining width. With its fixed width of 24 and
                // default stretch alignment, it is centred inside that leftover slot.
                StickerImg = new Image();
                RenderOptions.SetBitmapScalingMode(StickerImg, BitmapScalingMode.HighQuality);
                StickerImg.Cursor = System.Windows.Input.Cursors.Hand;
                StickerImg.Stretch = System.Windows.Media.Stretch.UniformToFill;
                StickerImg.MouseDown += StickerImg_MouseDown;
                StickerImg.MouseEnter += Img_MouseEnter;
                StickerImg.MouseLeave += Img_MouseLeave;
                StickerImg.Margin = new System.Windows.Thickness(0, 0, 10, 0);
                StickerImg.Height = 24;
                StickerImg.Width = 24;
                StickerImg.Visibility = Visibility.Collapsed;
                StickerImg.Source = obCommonFun.ChangeImage1(DialogueCommonStaticData.strImagePath + "ping.png");
                StickerImg.ToolTip = "Ping";

                // Content host in FrameGrid column 2, with the built-in back/forward bar hidden.
                // Each navigation request raises Navigating, which FrmContent_Navigating handles
                // before the page changes.
                frmContent = new Frame();
                frmContent.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
                frmContent.Navigating += FrmContent_Navigating;
                frmContent.Margin = new System.Windows.Thickness(0, 2, 0, 0);
                Grid.SetColumn(frmContent, 2);

                #region LeftMenuGrid
                // Menu panel given row 1, column 1 of whichever grid it joins. Its evtSelected and
                // evtClose events go to the two ObMenuVisualPanel handlers.
                obMenuVisualPanel = new VisualPanelList();
                Grid.SetRow(obMenuVisualPanel, 1);
                Grid.SetColumn(obMenuVisualPanel, 1);
                obMenuVisualPanel.evtSelected += ObMenuVisualPanel_evtSelected;
                obMenuVisualPanel.evtClose += ObMenuVisualPanel_evtClose;

                // Menu list in LeftMenuGrid row 0, 200 pixels wide with 10-pixel padding. Of the
                // two Visibility assignments, the later one (Collapsed) is the one that stays in
                // force.
                obMenuVisualPanelList = new VisualListUC();
                obMenuVisualPanelList.Name = "obMenuVisualPanelList";
                Grid.SetRow(obMenuVisualPanelList, 0);
                obMenuVisualPanelList.evtSelctedItem += ObMenuVisualPanelList_evtSelctedItem;
                obMenuVisualPanelList.Visibility = Visibility.Visible;
                obMenuVisualPanelList.Padding = new Thickness(10, 10, 10, 10);
                obMenuVisualPanelList.HorizontalAlignment = HorizontalAlignment.Left;
                obMenuVisualPanelList.Visibility = Visibility.Collapsed;
                obMenuVisualPanelList.Width = 200;
                #endregion LeftMenuGrid
                #region Pin
                // PIN prompt built from the credential control. The email and password parts are
                // hidden and the sign-out part is shown. The title and change-PIN tooltip are
                // fetched by key from CytazaStaticData.GetText. Submit, PIN typing, sign-out and
                // change-PIN actions are routed to this window's handlers.
                obSCr = new SaveCredential();
                obSCr.SubmitImg.MouseLeftButtonDown += SubmitImg_MouseLeftButtonDown;
                obSCr.PinTxt.PasswordChanged += PinTxtPasswordChanged;
                obSCr.SignoutImg.MouseLeftButtonDown += SignoutImg_MouseLeftButtonDown;
                obSCr.ChangePinImg.MouseLeftButtonDown += ChangePinImg_MouseLeftButtonDown;
                obSCr.ChangePinImg.ToolTip = CytazaStaticData.GetText("changepintitle", "");
                obSCr.EmailGrid.Visibility = Visibility.Collapsed;
                obSCr.PasswordGrid.Visibility = Visibility.Collapsed;
                obSCr.SignOutGrid.Visibility = Visibility.Visible;
                obSCr.TitleTxt.Text = CytazaStaticData.GetText("authenticatecredentialstitle", "");


                #endregion

                // Indeterminate progress bar in FirstGrid row 3. It animates without a value and
                // stays collapsed until shown.
                HomeProgressBar = new ProgressBar();
                Grid.SetRow(HomeProgressBar, 3);
                HomeProgressBar.IsIndeterminate = true;
                HomeProgressBar.Visibility = Visibility.Collapsed;
                // Clickable title that starts as "All" and is cut with an ellipsis when the dock
                // runs short of width. Its hover handlers are its own rather than the shared
                // Img_MouseEnter/Img_MouseLeave pair.
                TitleTb = new TextBlock();
                TitleTb.HorizontalAlignment = HorizontalAlignment.Left;
                TitleTb.VerticalAlignment = VerticalAlignment.Center;
                TitleTb.MouseLeftButtonDown += TitleTb_MouseLeftButtonDown;
                TitleTb.MouseEnter += TitleTb_MouseEnter;
                TitleTb.MouseLeave += TitleTb_MouseLeave;
                TitleTb.Text = "All";
                TitleTb.Cursor = System.Windows.Input.Cursors.Hand;
                TitleTb.Tag = null;
                TitleTb.TextTrimming = TextTrimming.CharacterEllipsis;
                TitleTb.Margin = new System.Windows.Thickness(0, 0, 5, 0);

                // Subtitle, empty at start, placed after the conversation avatar and its status
                // dot in the dock. It has its own click and hover handlers.
                SubTitleTb = new TextBlock();
                SubTitleTb.Cursor = System.Windows.Input.Cursors.Hand;
                SubTitleTb.MouseLeftButtonDown += SubTitleTb_MouseLeftButtonDown;
                SubTitleTb.MouseEnter += SubTitleTb_MouseEnter;
                SubTitleTb.MouseLeave += SubTitleTb_MouseLeave;
                SubTitleTb.HorizontalAlignment = HorizontalAlignment.Left;
                SubTitleTb.VerticalAlignment = VerticalAlignment.Center;
                SubTitleTb.Text = "";
                SubTitleTb.TextTrimming = TextTrimming.CharacterEllipsis;
                SubTitleTb.Margin = new System.Windows.Thickness(0, 0, 10, 0);

                // Account block laid out by dbArrAccGridCol: profile picture in column 1, user
                // name in column 3, arrow in column 5. Column 3 is made Auto and capped at 150.
                // Indexing ColumnDefinitions[3] needs at least four columns; with fewer it throws
                // and the catch ends the build.
                AccountGrid = new Grid();
                obCommonFun.AddRowCol(dbArrAccGridCol, dbArrAccGridColUnit, 1, AccountGrid, iLength);
                AccountGrid.ColumnDefinitions[3].Width = GridLength.Auto;
                AccountGrid.ColumnDefinitions[3].MaxWidth = 150;
                AccountMainGrid = new Grid();
                // Click layer placed over AccountGrid inside AccountMainGrid. It is added after
                // AccountGrid, so it receives the mouse first. Its 0.5 opacity also halves
                // whatever brush it paints.
                AccountSelcctionGrid = new Grid();
                AccountSelcctionGrid.Opacity = 0.5;
                AccountSelcctionGrid.Background = StyleLibrary.Instance().scbTransprent;
                AccountSelcctionGrid.Cursor = System.Windows.Input.Cursors.Hand;
                AccountSelcctionGrid.MouseLeftButtonDown += AccountSelcctionGrid_MouseLeftButtonDown;
                AccountSelcctionGrid.MouseEnter += AccountSelcctionGrid_MouseEnter;
                AccountSelcctionGrid.MouseLeave += AccountSelcctionGrid_MouseLeave;
                // Holds the account block with a 1-pixel light gray line on its left edge only,
                // separating it from the controls before it in the right stack.
                AccountBd = new Border();
                AccountBd.BorderThickness = new Thickness(1, 0, 0, 0);
                AccountBd.BorderBrush = StyleLibrary.Instance().scbLightGray;
                // Round 36x36 profile picture that starts from member.png, clipped by a circle
                // centred at (18,18) with radius 18.
                ProfileImg = new Image();
                ProfileImg.Height = 36;
                ProfileImg.Width = 36;
                ProfileImg.Stretch = System.Windows.Media.Stretch.UniformToFill;
                RenderOptions.SetBitmapScalingMode(ProfileImg, BitmapScalingMode.HighQuality);
                obCommonFun.ChangeImage(ProfileImg, DialogueCommonStaticData.strDiaLibImagePath + "member.png");
                System.Windows.Media.EllipseGeometry ProfileClip = new System.Windows.Media.EllipseGeometry(new System.Windows.Point(18, 18), 18, 18);
                ProfileImg.Clip = ProfileClip;
                Grid.SetColumn(ProfileImg, 1);

                // Shows the session user name as it stands when DesignHome runs. Both the text
                // block and its column are limited to 150 pixels, so longer names end in an
                // ellipsis.
                UserNameTb = new TextBlock();
                UserNameTb.Text = CytazaStaticData.obSessionStatus.strUserName;
                UserNameTb.TextTrimming = TextTrimming.CharacterEllipsis;
                UserNameTb.VerticalAlignment = VerticalAlignment.Center;
                UserNameTb.MaxWidth = 150;

                Grid.SetColumn(UserNameTb, 3);

                DownArrowImg = new Image();
                obCommonFun.ChangeImage("down.png", DownArrowImg);
                RenderOptions.SetBitmapScalingMode(DownArrowImg, BitmapScalingMode.HighQuality);
                DownArrowImg.VerticalAlignment = VerticalAlignment.Center;
                Grid.SetColumn(DownArrowImg, 5);

                SettingsImg = new Image();
                obCommonFun.ChangeImage("settings.png", SettingsImg);
                RenderOptions.SetBitmapScalingMode(SettingsImg, BitmapScalingMode.HighQuality);

                SettingsImg.VerticalAlignment = VerticalAlignment.Center;
                SettingsImg.Cursor = System.Windows.Input.Cursors.Hand;
                SettingsImg.ToolTip = "Settings";
                SettingsImg.Height = 24;
                SettingsImg.Width = 24;
                SettingsImg.Margin = new System.Windows.Thickness(0, 0, 10, 0);
                SettingsImg.MouseLeftButtonDown += SettingsImg_MouseLeftButtonDown;
                SettingsImg.MouseEnter += Img_MouseEnter;
                SettingsImg.MouseLeave += Img_MouseLeave;

                #region Left Panel Of Window 
                // Narrow icon rail in FrameGrid column 1. Row 0 is forced to Auto, so
                // LeftPanelStack takes only the height of its icons, and HomeImg sits in row 3.
                // RowDefinitions[0] must exist, or the catch ends the build.
                leftPanelGrid = new Grid();
                obCommonFun.AddRowCol(dbArrLeftPanelGridRow, dbArrLeftPanelGridRowUnit, 0, leftPanelGrid, iLength);
                leftPanelGrid.RowDefinitions[0].Height = GridLength.Auto;
                Grid.SetColumn(leftPanelGrid, 1);
                leftPanelGrid.Background = StyleLibrary.Instance().scbAppColor;
                LeftPanelStack = new StackPanel();
                LeftPanelStack.Orientation = System.Windows.Controls.Orientation.Vertical;
                LeftPanelStack.HorizontalAlignment = HorizontalAlignment.Center;

                // The rail icons follow one pattern: 36x36, hand cursor, a 20-pixel top margin for
                // spacing, the shared Img_MouseEnter/Img_MouseLeave hover pair, and a click
                // handler of their own. BackImg is the only one that starts collapsed.
                BackImg = new Image();
                obCommonFun.ChangeImage("back.png", BackImg);
                RenderOptions.SetBitmapScalingMode(BackImg, BitmapScalingMode.HighQuality);
                BackImg.Cursor = System.Windows.Input.Cursors.Hand;
                BackImg.ToolTip = "Back";
                BackImg.MouseLeftButtonDown += BackImg_MouseLeftButtonDown;
                BackImg.MouseEnter += Img_MouseEnter;
                BackImg.MouseLeave += Img_MouseLeave;
                BackImg.Margin = new System.Windows.Thickness(0, 20, 0, 0);
                BackImg.Height = 36;
                BackImg.Width = 36;
                BackImg.HorizontalAlignment = HorizontalAlignment.Center;
                BackImg.Visibility = Visibility.Collapsed;


                TeamImg = new Image();
                obCommonFun.ChangeImage("onlinearchive.png", TeamImg);
                RenderOptions.SetBitmapScalingMode(TeamImg, BitmapScalingMode.HighQuality);
                TeamImg.Cursor = System.Windows.Input.Cursors.Hand;
                TeamImg.ToolTip = "Team";
                TeamImg.MouseLeftButtonDown += TeamImg_MouseLeftButtonDown;
                TeamImg.MouseEnter += Img_MouseEnter;
                TeamImg.MouseLeave += Img_MouseLeave;
                TeamImg.Margin = new System.Windows.Thickness(0, 20, 0, 0);
                TeamImg.Height = 36;
                TeamImg.Width = 36;
                TeamImg.HorizontalAlignment = HorizontalAlignment.Center;


                OnlineArchiveImg = new Image();
                obCommonFun.ChangeImage("onlinearchive.png", OnlineArchiveImg);
                RenderOptions.SetBitmapScalingMode(OnlineArchiveImg, BitmapScalingMode.HighQuality);
                OnlineArchiveImg.Cursor = System.Windows.Input.Cursors.Hand;
                OnlineArchiveImg.ToolTip = "Archive";
                OnlineArchiveImg.MouseLeftButtonDown += OnlineArchiveImg_MouseLeftButtonDown;
                OnlineArchiveImg.MouseEnter += Img_MouseEnter;
                OnlineArchiveImg.MouseLeave += Img_MouseLeave;
                OnlineArchiveImg.Margin = new System.Windows.Thickness(0, 20, 0, 0);
                OnlineArchiveImg.Height = 36;
                OnlineArchiveImg.Width = 36;
                OnlineArchiveImg.HorizontalAlignment = HorizontalAlignment.Center;

                ArchiveImg = new Image();
                obCommonFun.ChangeImage("archive.png", ArchiveImg);
                RenderOptions.SetBitmapScalingMode(ArchiveImg, BitmapScalingMode.HighQuality);
                ArchiveImg.Cursor = System.Windows.Input.Cursors.Hand;
                ArchiveImg.ToolTip = "Saved Data";
                ArchiveImg.MouseLeftButtonDown += ArchiveImg_MouseLeftButtonDown;
                ArchiveImg.MouseEnter += Img_MouseEnter;
                ArchiveImg.MouseLeave += Img_MouseLeave;
                ArchiveImg.Margin = new System.Windows.Thickness(0, 20, 0, 0);
                ArchiveImg.Height = 36;
                ArchiveImg.Width = 36;
                ArchiveImg.HorizontalAlignment = HorizontalAlignment.Center;

                CommunitiesImg = new Image();
                obCommonFun.ChangeImage("communities.png", CommunitiesImg);
                RenderOptions.SetBitmapScalingMode(CommunitiesImg, BitmapScalingMode.HighQuality);
                CommunitiesImg.Cursor = System.Windows.Input.Cursors.Hand;
                CommunitiesImg.ToolTip = "Communities";
                CommunitiesImg.MouseLeftButtonDown += CommunitiesImg_MouseLeftButtonDown;
                CommunitiesImg.MouseEnter += Img_MouseEnter;
                CommunitiesImg.MouseLeave += Img_MouseLeave;
                CommunitiesImg.Margin = new System.Windows.Thickness(0, 20, 0, 0);
                CommunitiesImg.Height = 36;
                CommunitiesImg.Width = 36;
                CommunitiesImg.HorizontalAlignment = HorizontalAlignment.Center;

                InvitationsImg = new Image();
                obCommonFun.ChangeImage("invitations.png", InvitationsImg);
                RenderOptions.SetBitmapScalingMode(InvitationsImg, BitmapScalingMode.HighQuality);
                InvitationsImg.Cursor = System.Windows.Input.Cursors.Hand;
                InvitationsImg.ToolTip = "Invitations";
                InvitationsImg.MouseLeftButtonDown += InvitationsImg_MouseLeftButtonDown;
                InvitationsImg.MouseEnter += Img_MouseEnter;
                InvitationsImg.MouseLeave += Img_MouseLeave;
                InvitationsImg.Margin = new System.Windows.Thickness(0, 20, 0, 0);
                InvitationsImg.Height = 36;
                InvitationsImg.Width = 36;
                InvitationsImg.HorizontalAlignment = HorizontalAlignment.Center;
                InvitationsImg.Visibility = Visibility.Visible;


                // Logo button at the foot of the rail, in leftPanelGrid row 3; clicking it runs
                // HomeImg_MouseLeftButtonDown.
                HomeImg = new Image();
                obCommonFun.ChangeImage("32x32-Logo.png", HomeImg);
                RenderOptions.SetBitmapScalingMode(HomeImg, BitmapScalingMode.HighQuality);
                HomeImg.Cursor = System.Windows.Input.Cursors.Hand;
                HomeImg.MouseLeftButtonDown += HomeImg_MouseLeftButtonDown;
                HomeImg.MouseEnter += Img_MouseEnter;
                HomeImg.MouseLeave += Img_MouseLeave;
                HomeImg.Height = 36;
                HomeImg.Width = 36;
                Grid.SetRow(HomeImg, 3);

                // About footer content: the logo goes in column 1 and the "Dialogue" text in
                // column 3 of BottomAboutGrid.
                AboutImg = new Image();
                obCommonFun.ChangeImage("32x32-Logo.png", AboutImg);
                RenderOptions.SetBitmapScalingMode(AboutImg, BitmapScalingMode.HighQuality);
                AboutImg.Height = 36;
                AboutImg.Width = 36;
                Grid.SetColumn(AboutImg, 1);

                AboutTb = new TextBlock();
                AboutTb.Text = "Dialogue";
                AboutTb.HorizontalAlignment = HorizontalAlignment.Left;
                AboutTb.VerticalAlignment = VerticalAlignment.Center;
                Grid.SetColumn(AboutTb, 3);

                // Community footer image, given no source here and wired only to the shared hover
                // pair.
                CommunityImg = new Image();
                RenderOptions.SetBitmapScalingMode(CommunityImg, BitmapScalingMode.HighQuality);
                CommunityImg.MouseEnter += Img_MouseEnter;
                CommunityImg.MouseLeave += Img_MouseLeave;
                CommunityImg.Height = 36;
                CommunityImg.Width = 36;
                Grid.SetColumn(CommunityImg, 1);

                // Community name that wraps to at most two lines. BlockLineHeight with a
                // LineHeight of 18 makes each line exactly 18 pixels, and MaxHeight 36 fits two;
                // text beyond that ends in an ellipsis.
                CommunityNameTb = new TextBlock();
                CommunityNameTb.HorizontalAlignment = HorizontalAlignment.Left;
                CommunityNameTb.VerticalAlignment = VerticalAlignment.Center;
                CommunityNameTb.TextWrapping = TextWrapping.Wrap;
                CommunityNameTb.TextTrimming = TextTrimming.CharacterEllipsis;
                CommunityNameTb.LineHeight = 18;
                CommunityNameTb.MaxHeight = 36;
                CommunityNameTb.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
                Grid.SetColumn(CommunityNameTb, 3);


                // About footer in LeftMenuGrid row 4. BottomAboutGrid holds the content, and
                // BottomSelectionAboutGrid is layered above it with a Transparent background.
                // Unlike a null background, that brush lets the layer receive the click that opens
                // About.
                BottomMainAboutGrid = new Grid();
                Grid.SetRow(BottomMainAboutGrid, 4);


                BottomSelectionAboutGrid = new Grid();
                BottomSelectionAboutGrid.Background = System.Windows.Media.Brushes.Transparent;
                BottomSelectionAboutGrid.Cursor = System.Windows.Input.Cursors.Hand;
                BottomSelectionAboutGrid.ToolTip = "About";
                BottomSelectionAboutGrid.MouseLeftButtonDown += BottomSelectionAboutGrid_MouseLeftButtonDown;


                // Columns come from dbArrBottomAboutGridCol with 0 as the last argument.
                // BottomCommunityGrid reuses the same arrays, so both footers line up.
                BottomAboutGrid = new Grid();
                obCommonFun.AddRowCol(dbArrBottomAboutGridCol, dbArrBottomAboutGridColUnit, 1, BottomAboutGrid, 0);
                BottomAboutGrid.Children.Add(AboutImg);
                BottomAboutGrid.Children.Add(AboutTb);

                BottomMainAboutGrid.Children.Add(BottomAboutGrid);
                BottomMainAboutGrid.Children.Add(BottomSelectionAboutGrid);


                // Maximize icon, collapsed at start, right-aligned in HomeGrid column 1, the same
                // cell as RightTopStack. Because it is added after the stack, it draws above it
                // where the two meet.
                MaxmizeImg = new Image();
                MaxmizeImg.Width = 24;
                MaxmizeImg.Height = 24;
                MaxmizeImg.Margin = new System.Windows.Thickness(0, 0, 10, 0);
                MaxmizeImg.Source = obCommonFun.ChangeImage1(DialogueCommonStaticData.strDiaLibImagePath + "fullscreen.png");
                RenderOptions.SetBitmapScalingMode(MaxmizeImg, BitmapScalingMode.HighQuality);
                MaxmizeImg.ToolTip = "Maximize";
                MaxmizeImg.Cursor = System.Windows.Input.Cursors.Hand;
                MaxmizeImg.MouseLeftButtonDown += MaxmizeImg_MouseLeftButtonDown;
                MaxmizeImg.VerticalAlignment = VerticalAlignment.Center;
                MaxmizeImg.HorizontalAlignment = HorizontalAlignment.Right;
                MaxmizeImg.Visibility = Visibility.Collapsed;
                Grid.SetColumn(MaxmizeImg, 1);
                #endregion

                #region Community
                // Community footer in LeftMenuGrid row 2, collapsed at start. Its top layer has an
                // arrow cursor and is given no click handler here, so unlike the About footer it
                // does not react to clicks.
                BottomMainCommunityGrid = new Grid();
                Grid.SetRow(BottomMainCommunityGrid, 2);
                BottomMainCommunityGrid.Visibility = Visibility.Collapsed;


                BottomSelectionCommunityGrid = new Grid();
                BottomSelectionCommunityGrid.Background = System.Windows.Media.Brushes.Transparent;
                BottomSelectionCommunityGrid.Cursor = System.Windows.Input.Cursors.Arrow;


                BottomCommunityGrid = new Grid();
                obCommonFun.AddRowCol(dbArrBottomAboutGridCol, dbArrBottomAboutGridColUnit, 1, BottomCommunityGrid, 0);
                BottomCommunityGrid.Children.Add(CommunityImg);
                BottomCommunityGrid.Children.Add(CommunityNameTb);
                BottomMainCommunityGrid.Children.Add(BottomCommunityGrid);
                BottomMainCommunityGrid.Children.Add(BottomSelectionCommunityGrid);
                #endregion


                // Status selector; its chosen item is delivered to ObStatusCmBx_evtSelectedItem.
                // It starts collapsed.
                obStatusCmBx = new LanreRen.Assets.MenuImageCombobox();
                obStatusCmBx.evtSelectedItem += ObStatusCmBx_evtSelectedItem;
                obStatusCmBx.Visibility = Visibility.Collapsed;
                // Holds FreeImg, BusyImg and the BusyStatusBd dot. The stack itself starts
                // collapsed, and so do both images.
                BusyStack = new StackPanel();
                BusyStack.Orientation = System.Windows.Controls.Orientation.Horizontal;
                BusyStack.Margin = new Thickness(0, 0, 3, 0);
                BusyStack.Visibility = Visibility.Collapsed;
                FreeImg = new Image();
                obCommonFun.ChangeImage("free.png", FreeImg);
                RenderOptions.SetBitmapScalingMode(FreeImg, BitmapScalingMode.HighQuality);
                FreeImg.Cursor = System.Windows.Input.Cursors.Hand;
                FreeImg.ToolTip = "Busy";
                FreeImg.MouseDown += FreeImg_MouseDown;
                FreeImg.MouseEnter += Img_MouseEnter;
                FreeImg.MouseLeave += Img_MouseLeave;
                FreeImg.Margin = new System.Windows.Thickness(10, 0, 10, 0);
                FreeImg.Height = 24;
                FreeImg.Width = 24;
                FreeImg.Visibility = Visibility.Collapsed;

                BusyImg = new Image();
                obCommonFun.ChangeImage("busy.png", BusyImg);
                RenderOptions.SetBitmapScalingMode(BusyImg, BitmapScalingMode.HighQuality);
                BusyImg.Cursor = System.Windows.Input.Cursors.Hand;
                BusyImg.ToolTip = "Live";
                BusyImg.MouseDown += BusyImg_MouseDown;
                BusyImg.MouseEnter += Img_MouseEnter;
                BusyImg.MouseLeave += Img_MouseLeave;
                BusyImg.Margin = new System.Windows.Thickness(10, 0, 10, 0);
                BusyImg.Height = 24;
                BusyImg.Width = 24;
                BusyImg.Visibility = Visibility.Collapsed;

                // MicImg starts with mute.png, and its Tag starts as "mute" to match that icon.
                MicImg = new Image();
                obCommonFun.ChangeImage("mute.png", MicImg);
                RenderOptions.SetBitmapScalingMode(MicImg, BitmapScalingMode.HighQuality);
                MicImg.Tag = "mute";
                MicImg.Margin = new System.Windows.Thickness(10, 0, 10, 0);
                MicImg.Height = 24;
                MicImg.Width = 24;
                MicImg.Visibility = Visibility.Collapsed;
                MicImg.Cursor = System.Windows.Input.Cursors.Hand;
                MicImg.MouseEnter += Img_MouseEnter;
                MicImg.MouseLeave += Img_MouseLeave;
                MicImg.MouseLeftButtonDown += MicImg_MouseLeftButtonDown;

                StickersListImg = new Image();
                obCommonFun.ChangeImage("stickers.png", StickersListImg);
                RenderOptions.SetBitmapScalingMode(StickersListImg, BitmapScalingMode.HighQuality);
                StickersListImg.ToolTip = "Ping Stickers";
                StickersListImg.Margin = new System.Windows.Thickness(10, 0, 0, 0);
                StickersListImg.Height = 24;
                StickersListImg.Width = 24;
                StickersListImg.Visibility = Visibility.Visible;
                StickersListImg.Cursor = System.Windows.Input.Cursors.Hand;
                StickersListImg.MouseEnter += Img_MouseEnter;
                StickersListImg.MouseLeave += Img_MouseLeave;
                StickersListImg.MouseLeftButtonDown += StickersListImg_MouseLeftButtonDown;

                // Red 12-pixel ping badge following StickersListImg, whose right margin is 0; a -2
                // left margin pulls the badge 2 pixels over the icon. It is Hidden rather than
                // Collapsed, so its net 10-pixel slot stays reserved and the controls to its right
                // do not shift when it appears.
                PingBadge = new Border();
                PingBadge.Background = StyleLibrary.Instance().scbRedColor;
                PingBadge.CornerRadius = new CornerRadius(6);
                PingBadge.VerticalAlignment = VerticalAlignment.Top;
                PingBadge.HorizontalAlignment = HorizontalAlignment.Left;
                PingBadge.Margin = new System.Windows.Thickness(-2, 0, 0, 0);
                PingBadge.Height = 12;
                PingBadge.Width = 12;
                PingBadge.Visibility = Visibility.Hidden;

                ScreenShareImg = new Image();
                obCommonFun.ChangeImage("screenshare.png", ScreenShareImg);
                RenderOptions.SetBitmapScalingMode(ScreenShareImg, BitmapScalingMode.HighQuality);
                ScreenShareImg.Margin = new System.Windows.Thickness(10, 0, 10, 0);
                ScreenShareImg.Height = 24;
                ScreenShareImg.Width = 24;
                ScreenShareImg.Visibility = Visibility.Collapsed;
                ScreenShareImg.Cursor = System.Windows.Input.Cursors.Hand;
                ScreenShareImg.MouseEnter += Img_MouseEnter;
                ScreenShareImg.MouseLeave += Img_MouseLeave;
                ScreenShareImg.MouseLeftButtonDown += ScreenShareImg_MouseLeftButtonDown;

                // 8-pixel status dot placed after BusyImg. Its -8 left margin cancels its own
                // width, so it takes no room in the stack and starts 8 pixels back, inside
                // BusyImg's 10-pixel right margin. It therefore sits 2 to 10 pixels past the icon
                // edge, aligned to the top.
                BusyStatusBd = new Border();
                BusyStatusBd.Width = 8;
                BusyStatusBd.Height = 8;
                BusyStatusBd.CornerRadius = new CornerRadius(4);
                BusyStatusBd.VerticalAlignment = VerticalAlignment.Top;
                BusyStatusBd.HorizontalAlignment = HorizontalAlignment.Left;
                BusyStatusBd.Margin = new System.Windows.Thickness(-8, 0, 0, 0);

                // 6-pixel dot docked after SelectedConversationImage, which is 36 wide with a
                // 10-pixel right margin. The -16 margin gives the dot no width of its own and
                // places it from 30 to 36 relative to the avatar's left edge, on the avatar's
                // top-right corner.
                SelectedPersonStatusBd = new Border();
                SelectedPersonStatusBd.Width = 6;
                SelectedPersonStatusBd.Height = 6;
                SelectedPersonStatusBd.CornerRadius = new CornerRadius(3);
                SelectedPersonStatusBd.VerticalAlignment = VerticalAlignment.Top;
                SelectedPersonStatusBd.HorizontalAlignment = HorizontalAlignment.Left;
                SelectedPersonStatusBd.Margin = new System.Windows.Thickness(-16, 0, 0, 0);
                SelectedPersonStatusBd.Visibility = Visibility.Collapsed;

                // Incoming-call panel in row 2. It is the last child of FirstGrid, so when visible
                // it covers every other row-2 layer. Its call and decline events go to the two
                // ObRequestingCall handlers.
                obRequestingCall = new RequestingCall();
                obRequestingCall.evtCall += ObRequestingCall_evtCall;
                obRequestingCall.evtDecline += ObRequestingCall_evtDecline;
                obRequestingCall.Visibility = Visibility.Collapsed;
                Grid.SetRow(obRequestingCall, 2);

                // Meeting dropdown: the text and a 12-pixel arrow sit in obMeeting, with the
                // transparent MeetingBtnGrid layered over them to take hover and clicks. The whole
                // group starts collapsed.
                MeetingBtnMainGrid = new Grid();
                MeetingBtnMainGrid.VerticalAlignment = VerticalAlignment.Center;
                MeetingBtnMainGrid.Visibility = Visibility.Collapsed;

                StackPanel obMeeting = new StackPanel();
                obMeeting.Orientation = System.Windows.Controls.Orientation.Horizontal;
                obMeeting.Margin = new System.Windows.Thickness(10);


                MeetingBtnGrid = new Grid();
                MeetingBtnGrid.Background = StyleLibrary.Instance().scbTransprent;
                MeetingBtnGrid.Cursor = Cursors.Hand;
                MeetingBtnGrid.MouseEnter += MeetingBtnGrid_MouseEnter;
                MeetingBtnGrid.MouseLeave += MeetingBtnGrid_MouseLeave;
                MeetingBtnGrid.MouseLeftButtonDown += MeetingBtnGrid_MouseLeftButtonDown;
                MeetingTb = new TextBlock();
                MeetingTb.Text = "Team Meetings";
                MeetingTb.Margin = new System.Windows.Thickness(0, 0, 15, 0);

                MeetingArrowImg = new Image();
                MeetingArrowImg.Height = 12;
                MeetingArrowImg.Width = 12;
                obCommonFun.ChangeImage("down.png", MeetingArrowImg);
                obMeeting.Children.Add(MeetingTb);
                obMeeting.Children.Add(MeetingArrowImg);


                MeetingBtnMainGrid.Children.Add(obMeeting);
                MeetingBtnMainGrid.Children.Add(MeetingBtnGrid);

                FloatingMainGrid = new Grid();
                FloatingMainGrid.Visibility = Visibility.Collapsed;
                Grid.SetRow(FloatingMainGrid, 2);


                // From here on, the configured controls are parented. In WPF an element can have
                // only one parent, so each control is added exactly once.
                BusyStack.Children.Add(FreeImg);
                BusyStack.Children.Add(BusyImg);
                BusyStack.Children.Add(BusyStatusBd);

                LeftPanelStack.Children.Add(BackImg);
                LeftPanelStack.Children.Add(TeamImg);
                LeftPanelStack.Children.Add(OnlineArchiveImg);
                LeftPanelStack.Children.Add(ArchiveImg);
                LeftPanelStack.Children.Add(CommunitiesImg);
                LeftPanelStack.Children.Add(InvitationsImg);

                leftPanelGrid.Children.Add(LeftPanelStack);
                leftPanelGrid.Children.Add(HomeImg);

                AccountGrid.Children.Add(ProfileImg);
                AccountGrid.Children.Add(UserNameTb);
                AccountGrid.Children.Add(DownArrowImg);

                AccountMainGrid.Children.Add(AccountGrid);
                AccountMainGrid.Children.Add(AccountSelcctionGrid);
                AccountBd.Child = AccountMainGrid;


                DownGrid.Children.Add(obStatusBar);

                // Called once obSCr and its handlers exist, and before obSCr is placed inside
                // PinGrid.
                UpdatePinPopUp(2);

                PinGrid.Children.Add(obSCr);

                NotificationBd.Child = MessageNotifyNumber;
                // SelectedPersonStatusBd gets no Dock value, so it uses DockPanel's default of
                // Left like the rest.
                DockPanel.SetDock(TitleTb, Dock.Left);
                DockPanel.SetDock(NotificationBd, Dock.Left);
                DockPanel.SetDock(SelectedConversationImage, Dock.Left);
                DockPanel.SetDock(SubTitleTb, Dock.Left);
                DockPanel.SetDock(CallImg, Dock.Left);
                DockPanel.SetDock(StickerImg, Dock.Left);

                // Add order sets the left-to-right order of the title row.
                TitleBadgeNotificationStack.Children.Add(TitleTb);
                TitleBadgeNotificationStack.Children.Add(NotificationBd);
                TitleBadgeNotificationStack.Children.Add(SelectedConversationImage);
                TitleBadgeNotificationStack.Children.Add(SelectedPersonStatusBd);
                TitleBadgeNotificationStack.Children.Add(SubTitleTb);
                TitleBadgeNotificationStack.Children.Add(CallImg);
                TitleBadgeNotificationStack.Children.Add(StickerImg);

                LeftTopStack.Children.Add(MenuImg);
                LeftTopStack.Children.Add(SelectedFilterImage);
                LeftTopStack.Children.Add(TitleBadgeNotificationStack);
                // Right stack order, left to right: mic, screen share, sticker list with its
                // badge, meetings, status selector, busy toggle, account block, then settings.
                RightTopStack.Children.Add(MicImg);
                RightTopStack.Children.Add(ScreenShareImg);
                RightTopStack.Children.Add(StickersListImg);
                RightTopStack.Children.Add(PingBadge);
                RightTopStack.Children.Add(MeetingBtnMainGrid);
                RightTopStack.Children.Add(obStatusCmBx);
                RightTopStack.Children.Add(BusyStack);
                RightTopStack.Children.Add(AccountBd);

                RightTopStack.Children.Add(SettingsImg);


                // LeftTopStack has no column set, so it lands in HomeGrid column 0, the star-sized
                // column.
                HomeGrid.Children.Add(LeftTopStack);
                HomeGrid.Children.Add(RightTopStack);
                HomeGrid.Children.Add(MaxmizeImg);


                HomeMainGrid.Children.Add(HomeShadowGrid);
                HomeMainGrid.Children.Add(HomeGrid);

                // LeftMenuGrid rows take the menu list, the community footer and the about footer.
                LeftMenuGrid.Children.Add(obMenuVisualPanelList);
                LeftMenuGrid.Children.Add(BottomMainCommunityGrid);
                LeftMenuGrid.Children.Add(BottomMainAboutGrid);

                FrameGrid.Children.Add(LeftMenuGrid);
                FrameGrid.Children.Add(leftPanelGrid);
                FrameGrid.Children.Add(frmContent);

                // Add order is z-order. Row-2 layers stack from FrameGrid up through MainGrid,
                // DocViewerGrid, FloatingMainGrid, WhiteBackGrid, DisableGrid, CommonAddPopUpGrid
                // and finally obRequestingCall. DisableTopBand sits over HomeMainGrid in row 0.
                FirstGrid.Children.Add(HomeMainGrid);
                FirstGrid.Children.Add(DisableTopBand);
                FirstGrid.Children.Add(HomeProgressBar);
                FirstGrid.Children.Add(FrameGrid);
                FirstGrid.Children.Add(MainGrid);
                FirstGrid.Children.Add(DocViewerGrid);
                FirstGrid.Children.Add(DownGrid);
                FirstGrid.Children.Add(FloatingMainGrid);
                FirstGrid.Children.Add(WhiteBackGrid);
                FirstGrid.Children.Add(DisableGrid);
                FirstGrid.Children.Add(CommonAddPopUpGrid);


                FirstGrid.Children.Add(obRequestingCall);
                // PinGrid is added after FirstGrid, so it draws above FirstGrid wherever the two
                // share a BaseGrid cell.
                BaseGrid.Children.Add(FirstGrid);
                BaseGrid.Children.Add(PinGrid);
            }
            catch (Exception ex)
            {
                // The exception text is shown in a box titled "DesignHome" only when
                // blDisplayException is true. Otherwise it is swallowed, and the window stays
                // partly built.
                if (DialogueCommonStaticData.blDisplayException) System.Windows.MessageBox.Show(ex.Message, "DesignHome");
            }
        }
    }
}
