/*
 * Builds a credential form entirely in code: a dimmed backdrop holding a bordered panel with an
 * email text box, a password box, two PIN boxes, a submit image and change-PIN and sign-out icons.
 * The constructor first gets the shared DialogueCommonFunction helper. DesignSaveCredential then
 * creates the controls and nests them, sizing each grid from paired size and unit arrays.
 * DesignStyle then applies fonts and brushes from the StyleLibrary singleton to those same
 * controls, so this order must hold. A left click on the backdrop raises evtCloseSaveCred, while
 * clicks inside the panel are marked handled so they never reach the backdrop.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DialogueUILib;
using TelleTra;
using Dialogue.Library;

namespace Dialogue.CustomControl.Assets
{
    public partial class SaveCredential : UserControl
    {
        /// <summary>
        /// These controls are public fields created in DesignSaveCredential, not in markup, so each
        /// one stays null until the constructor has run that method.
        /// </summary>
        public StackPanel SaveCredStack;
        public Border SaveCredBdr;
        public Grid MainGrid;
        public Grid SaveCredGrid;
        public Grid InnerSaveCredGrid;
        public Grid IconImgGrid;
        public Grid PinGrid;
        public Grid PinGrid1;
        public Grid EmailGrid;
        public Grid PasswordGrid;
        public Grid ErrorGrid;
        public Grid SignOutGrid;
        public Grid ChangePinGrid;
        public Image EmailImg, PasswordImg, PinImg, PinImg1, SubmitImg;
        public Image ChangePinImg, SignoutImg;
        public TextBox EmailTxt;
        public PasswordBox PasswordTxt, PinTxt,PinTxt1;
        /// <summary>
        /// Each size array pairs index by index with the unit array that follows it, and every pair
        /// here has equal lengths; both go to obCF.AddRowCol, which these calls pass 1 for column
        /// arrays and 0 for row arrays.
        /// </summary>
        private double[] dbArrSaveCredGridCol = { 400 };
        private double[] dbArrSaveCredGridColUnit = { 0 };
        private double[] dbArrSaveCredGridRow = { 10 };
        private double[] dbArrSaveCredGridRowUnit = { 3 };
        private double[] dbArrInnerSaveCredGridCol = { 10, 10, 10 };
        private double[] dbArrInnerSaveCredGridColUnit = { 0, 3, 0 };
        /// <summary>
        /// Ten rows of the inner panel, indexed 0 to 9: title in 1, email in 2, password in 3,
        /// first PIN in 4, second PIN in 5, nothing in 6 (size 0), icons in 7 and error text in 8.
        /// For example, row 7 takes size 24 and unit code 1 from index 7 of both arrays.
        /// </summary>
        private double[] dbArrInnerSaveCredGridRow = { 10, 24, 63, 63, 63, 63, 0, 24, 34, 10 };
        private double[] dbArrInnerSaveCredGridRowUnit = { 0, 0, 1, 1, 1, 1,0, 1, 1, 0 };
        private double[] dbArrErrorGridRow = { 10, 24 };
        private double[] dbArrErrorGridRowUnit = { 0, 0 };
        private double[] dbArrImgGridCol = { 10, 24 };
        private double[] dbArrImgGridColUnit = { 0, 0 };
        /// <summary>
        /// Shared by PinGrid and PinGrid1; as in the email and password grids, the icon goes in row
        /// 1, row 2 is a gap of size 3 and the input box goes in row 3.
        /// </summary>
        private double[] dbArrPinGridRow = { 10, 24, 3, 24 };
        private double[] dbArrPinGridRowUnit = { 0, 0, 0, 0 };
        private double[] dbArrEmailGridRow = { 10, 24, 3, 24 };
        private double[] dbArrEmailGridRowUnit = { 0, 0, 0, 0 };
        private double[] dbArrPasswordGridRow = { 10, 24, 3, 24 };
        private double[] dbArrPasswordGridRowUnit = { 0, 0, 0, 0 };
        /// <summary>
        /// The icon row has three columns: SubmitImg goes in column 0, MenuDock in column 2, and
        /// column 1 separates them.
        /// </summary>
        private double[] dbArrIconImgGridCol = { 24, 10, 68 };
        private double[] dbArrIconImgGridColUnit = { 0, 3, 0 };
        private double[] dbArrIconImgGridRow = { 10, 24 };
        private double[] dbArrIconImgGridRowUnit = { 0, 0 };
        public TextBlock TitleTxt, ErrorTxt;
        public DockPanel MenuDock;
        /// <summary>
        /// Assigned in the constructor before DesignSaveCredential, which calls it for every grid
        /// and image.
        /// </summary>
        private DialogueCommonFunction obCF;

        /// <summary>
        /// Raised with a null sender and null arguments, so handlers cannot rely on either; nothing
        /// happens when no handler is attached.
        /// </summary>
        public event EventHandler evtCloseSaveCred;


        #region "Design Save Credential UI"

        /// <summary>
        /// To Design the UI of SaveCredential Window
        /// </summary>
        private void DesignSaveCredential()
        {
            // Any exception is written to the console and swallowed, which leaves the tree partly
            // built; DesignStyle would then hit null fields and log its own exception.
            try
            {
                SaveCredStack = new StackPanel();
                SaveCredStack.Orientation = Orientation.Vertical;
                SaveCredBdr = new Border();
                SaveCredBdr.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                SaveCredBdr.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                
                MainGrid = new Grid();
                // Opacity on MainGrid also applies to everything nested in it, so the bordered
                // panel is drawn at 0.75 opacity along with the black backdrop.
                MainGrid.Background = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MainGrid.Opacity = 0.75;
                MainGrid.MouseLeftButtonDown += new MouseButtonEventHandler(MainGrid_MouseLeftButtonDown);

                SaveCredGrid = new Grid();
                obCF.AddRowCol(dbArrSaveCredGridCol, dbArrSaveCredGridColUnit, 1, SaveCredGrid, DialogueCommonStaticData.intPercent);
                obCF.AddRowCol(dbArrSaveCredGridRow, dbArrSaveCredGridRowUnit, 0, SaveCredGrid, DialogueCommonStaticData.intPercent);
                // MouseLeftButtonDown bubbles from the clicked element up through
                // InnerSaveCredGrid and SaveCredGrid to MainGrid; marking it handled in these
                // grids stops clicks inside the panel from reaching the backdrop handler and
                // closing it.
                SaveCredGrid.MouseLeftButtonDown += new MouseButtonEventHandler(SaveCredGrid_PreviewMouseLeftButtonDown);
               
                InnerSaveCredGrid = new Grid();
                obCF.AddRowCol(dbArrInnerSaveCredGridCol, dbArrInnerSaveCredGridColUnit, 1, InnerSaveCredGrid, DialogueCommonStaticData.intPercent);
                obCF.AddRowCol(dbArrInnerSaveCredGridRow, dbArrInnerSaveCredGridRowUnit, 0, InnerSaveCredGrid, DialogueCommonStaticData.intPercent);
                InnerSaveCredGrid.MouseLeftButtonDown += new MouseButtonEventHandler(SaveCredGrid_PreviewMouseLeftButtonDown);
                IconImgGrid = new Grid();
                obCF.AddRowCol(dbArrIconImgGridRow, dbArrIconImgGridRowUnit, 0, IconImgGrid, DialogueCommonStaticData.intPercent);
                obCF.AddRowCol(dbArrIconImgGridCol, dbArrIconImgGridColUnit, 1, IconImgGrid, DialogueCommonStaticData.intPercent);
                // IconImgGrid occupies the middle column, row 7, of the inner grid.
                Grid.SetColumn(IconImgGrid, 1); Grid.SetRow(IconImgGrid, 7);
                PinGrid = new Grid();
                obCF.AddRowCol(dbArrPinGridRow, dbArrPinGridRowUnit, 0, PinGrid, DialogueCommonStaticData.intPercent);
                Grid.SetColumn(PinGrid, 1); Grid.SetRow(PinGrid, 4);
                PinGrid1 = new Grid();
                obCF.AddRowCol(dbArrPinGridRow, dbArrPinGridRowUnit, 0, PinGrid1, DialogueCommonStaticData.intPercent);
                // Hidden rather than Collapsed, so the second PIN row keeps its layout space even
                // while it is not shown.
                PinGrid1.Visibility = Visibility.Hidden;
                Grid.SetColumn(PinGrid1, 1); Grid.SetRow(PinGrid1, 5);
                
                EmailGrid = new Grid();
                obCF.AddRowCol(dbArrEmailGridRow, dbArrEmailGridRowUnit, 0, EmailGrid, DialogueCommonStaticData.intPercent);
                Grid.SetColumn(EmailGrid, 1);
                Grid.SetRow(EmailGrid, 2);
                PasswordGrid = new Grid();
                obCF.AddRowCol(dbArrPasswordGridRow, dbArrPasswordGridRowUnit, 0, PasswordGrid, DialogueCommonStaticData.intPercent);
                Grid.SetColumn(PasswordGrid, 1);
                Grid.SetRow(PasswordGrid, 3);
                ErrorGrid = new Grid();
                obCF.AddRowCol(dbArrErrorGridRow, dbArrErrorGridRowUnit, 0, ErrorGrid, DialogueCommonStaticData.intPercent);
                // The error row starts hidden in the same way and keeps its space in row 8.
                Grid.SetColumn(ErrorGrid, 1); Grid.SetRow(ErrorGrid, 8); ErrorGrid.Visibility = Visibility.Hidden;

                ChangePinGrid = new Grid();
                obCF.AddRowCol(dbArrImgGridCol, dbArrImgGridColUnit, 1, ChangePinGrid, DialogueCommonStaticData.intPercent);
                // ChangePinGrid and SignOutGrid reuse one pair of column arrays, and each places
                // its image in column 1, after the size-10 column.
                ChangePinGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                SignOutGrid = new Grid();
                obCF.AddRowCol(dbArrImgGridCol, dbArrImgGridColUnit, 1, SignOutGrid, DialogueCommonStaticData.intPercent);
                SignOutGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Right; SignOutGrid.Visibility = Visibility.Hidden;

                MenuDock = new DockPanel();
                // MenuDock goes into IconImgGrid, column 2, row 1, to the right of the submit
                // image.
                Grid.SetColumn(MenuDock, 2); Grid.SetRow(MenuDock, 1); 

                EmailImg = new Image();
                // The image source is set by obCF.ChangeImage from a file name; every icon here is
                // loaded the same way.
                obCF.ChangeImage("email.png", EmailImg);
                EmailImg.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                RenderOptions.SetBitmapScalingMode(EmailImg, BitmapScalingMode.HighQuality);
                // EmailGrid gets only row definitions, so column 0 is its single column; the image
                // and text box are kept apart by rows 1 and 3.
                Grid.SetColumn(EmailImg, 0);
                Grid.SetRow(EmailImg, 1);

                PasswordImg = new Image();
                obCF.ChangeImage("password.png", PasswordImg);
                PasswordImg.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                RenderOptions.SetBitmapScalingMode(PasswordImg, BitmapScalingMode.HighQuality);
                Grid.SetColumn(PasswordImg, 0);
                Grid.SetRow(PasswordImg, 1);

                PinImg = new Image();
                obCF.ChangeImage("pin.png", PinImg);
                PinImg.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                RenderOptions.SetBitmapScalingMode(PinImg, BitmapScalingMode.HighQuality);
                Grid.SetColumn(PinImg, 0);
                Grid.SetRow(PinImg, 1); 

                PinImg1 = new Image();
                obCF.ChangeImage("pin.png", PinImg1);
                PinImg1.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                RenderOptions.SetBitmapScalingMode(PinImg1, BitmapScalingMode.HighQuality);
                Grid.SetColumn(PinImg1, 0);
                Grid.SetRow(PinImg1, 1); 

                SubmitImg = new Image();
                // The hand cursor marks the image as clickable.
                SubmitImg.Cursor = System.Windows.Input.Cursors.Hand;
                obCF.ChangeImage("submit.png", SubmitImg);
                RenderOptions.SetBitmapScalingMode(SubmitImg, BitmapScalingMode.HighQuality);
                Grid.SetColumn(SubmitImg, 0); Grid.SetRow(SubmitImg, 1);
                ChangePinImg = new Image();
                // Tooltip and title strings come from CytazaStaticData.GetText by key.
                ChangePinImg.ToolTip=CytazaStaticData.GetText("changepintitle", "");
                ChangePinImg.Cursor = System.Windows.Input.Cursors.Hand;
                obCF.ChangeImage("changepin.png", ChangePinImg);
                RenderOptions.SetBitmapScalingMode(ChangePinImg, BitmapScalingMode.HighQuality);
                Grid.SetColumn(ChangePinImg, 1);
                SignoutImg = new Image();
                SignoutImg.ToolTip=CytazaStaticData.GetText("signoutmenutitle", "");
                SignoutImg.Cursor = System.Windows.Input.Cursors.Hand;
                obCF.ChangeImage("signout.png", SignoutImg);
                RenderOptions.SetBitmapScalingMode(SignoutImg, BitmapScalingMode.HighQuality);
                Grid.SetColumn(SignoutImg, 1);
                
                EmailTxt = new TextBox();
                EmailTxt.Padding = new Thickness(3);
                // Input length limits come from StyleLibrary; both PIN boxes below share the same
                // limit.
                EmailTxt.MaxLength = StyleLibrary.Instance().intFiftyMaxLength;
                Grid.SetColumn(EmailTxt, 0); Grid.SetRow(EmailTxt, 3);

                PasswordTxt = new PasswordBox();
                PasswordTxt.Padding = new Thickness(3);
                PasswordTxt.MaxLength = StyleLibrary.Instance().intTwentyMaxLength;
                Grid.SetColumn(PasswordTxt, 0); Grid.SetRow(PasswordTxt, 3);
                PinTxt = new PasswordBox();
                PinTxt.Padding = new Thickness(3);
                PinTxt.MaxLength = StyleLibrary.Instance().intFourMaxLength;
                Grid.SetColumn(PinTxt, 0); Grid.SetRow(PinTxt, 3);
                PinTxt1 = new PasswordBox();
                PinTxt1.Padding = new Thickness(3);
                PinTxt1.MaxLength = StyleLibrary.Instance().intFourMaxLength;
                Grid.SetColumn(PinTxt1, 0); Grid.SetRow(PinTxt1, 3);

                TitleTxt = new TextBlock();
                TitleTxt.Padding = new Thickness(0);
                TitleTxt.Text = CytazaStaticData.GetText("savecredentialstitle", "");
                Grid.SetColumn(TitleTxt, 1); Grid.SetRow(TitleTxt, 1);
                ErrorTxt = new TextBlock();
                ErrorTxt.Padding = new Thickness(0);
                // Only the row is set, so ErrorTxt sits in ErrorGrid's default column 0, row 1.
                Grid.SetRow(ErrorTxt, 1);

                EmailGrid.Children.Add(EmailImg);
                EmailGrid.Children.Add(EmailTxt);
                PasswordGrid.Children.Add(PasswordImg);
                PasswordGrid.Children.Add(PasswordTxt);
                PinGrid.Children.Add(PinImg); PinGrid.Children.Add(PinTxt);
                PinGrid1.Children.Add(PinImg1); PinGrid1.Children.Add(PinTxt1);
                ErrorGrid.Children.Add(ErrorTxt);
                ChangePinGrid.Children.Add(ChangePinImg);
                SignOutGrid.Children.Add(SignoutImg);

                // Both grids dock right, in the order they are added: SignOutGrid is added first,
                // so it takes the far right edge. ChangePinGrid is the last child, so a DockPanel
                // with default LastChildFill gives it the remaining width, and its Right alignment
                // keeps its image against the sign-out icon.
                DockPanel.SetDock(SignOutGrid, Dock.Right);
                DockPanel.SetDock(ChangePinGrid, Dock.Right);
                MenuDock.Children.Add(SignOutGrid);
                MenuDock.Children.Add(ChangePinGrid);

                IconImgGrid.Children.Add(SubmitImg);
                IconImgGrid.Children.Add(MenuDock);
                
                // Placement comes from the Grid.SetRow and Grid.SetColumn calls above; the order
                // of adding only decides which child draws on top when cells overlap.
                InnerSaveCredGrid.Children.Add(TitleTxt);
                InnerSaveCredGrid.Children.Add(EmailGrid);
                InnerSaveCredGrid.Children.Add(PasswordGrid);
                InnerSaveCredGrid.Children.Add(PinGrid);
                InnerSaveCredGrid.Children.Add(PinGrid1);
                InnerSaveCredGrid.Children.Add(IconImgGrid);
                InnerSaveCredGrid.Children.Add(ErrorGrid);

                SaveCredGrid.Children.Add(InnerSaveCredGrid);
                SaveCredStack.Children.Add(SaveCredGrid);

                SaveCredBdr.Child = SaveCredStack;
                MainGrid.Children.Add(SaveCredBdr);
                // BaseGrid comes from the markup part loaded by InitializeComponent, which is why
                // the constructor calls that first.
                this.BaseGrid.Children.Add(MainGrid);

                
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.StackTrace);
            }
        }
    
        private void SaveCredGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stops the event from bubbling to MainGrid; it is attached to the bubbling
            // MouseLeftButtonDown event, not to a preview event.
            e.Handled = true;
        }

        #endregion

        #region "Event Management"

        private void MainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The null check avoids calling the event when no handler has subscribed.
                if (evtCloseSaveCred != null)
                    evtCloseSaveCred(null, null);
            }
            catch (Exception exc)
            {
                System.Console.WriteLine(exc.StackTrace);
            }
        }
        
        #endregion

        #region "Design Style"

        /// <summary>
        /// To Design the Style for the UI
        /// </summary>
        private void DesignStyle()
        {
            try
            {
                // Every control styled below must already exist, so this runs only after
                // DesignSaveCredential; a null control throws, and that exception is caught and
                // logged.
                StyleLibrary oSL = StyleLibrary.Instance();
                this.EmailTxt.FontFamily = oSL.ffApp;
                this.EmailTxt.FontWeight = oSL.fwNormal;
                this.EmailTxt.FontSize = oSL.dbContentFontSize;
                this.EmailTxt.Foreground = oSL.scbTextColor;
                this.PasswordTxt.FontFamily = oSL.ffApp;
                this.PasswordTxt.FontWeight = oSL.fwNormal;
                this.PasswordTxt.FontSize = oSL.dbContentFontSize;
                this.PasswordTxt.Foreground = oSL.scbTextColor;
                this.PinTxt.FontFamily = oSL.ffApp;
                this.PinTxt.FontWeight = oSL.fwNormal;
                this.PinTxt.FontSize = oSL.dbContentFontSize;
                this.PinTxt.Foreground = oSL.scbTextColor;
                this.PinTxt1.FontFamily = oSL.ffApp;
                this.PinTxt1.FontWeight = oSL.fwNormal;
                this.PinTxt1.FontSize = oSL.dbContentFontSize;
                this.PinTxt1.Foreground = oSL.scbTextColor;
                this.TitleTxt.FontFamily = oSL.ffApp;
                this.TitleTxt.FontWeight = oSL.fwBold;
                this.TitleTxt.FontSize = oSL.dbHeadingFontSize;
                // The title uses the bold heading size and the app colour, while ErrorTxt below
                // uses the content size and the error colour.
                this.TitleTxt.Foreground = oSL.scbAppColor;
                this.ErrorTxt.FontFamily = oSL.ffApp;
                this.ErrorTxt.FontWeight = oSL.fwNormal;
                this.ErrorTxt.FontSize = oSL.dbContentFontSize;
                this.ErrorTxt.Foreground = oSL.scbErrorColor;
                this.SaveCredBdr.BorderBrush = oSL.scbAppColor;
                this.SaveCredBdr.BorderThickness = oSL.BdThickness1;
                // The background goes on the inner grid only, so the margins of SaveCredGrid
                // around it stay transparent over the backdrop.
                this.InnerSaveCredGrid.Background = oSL.scbAppBGColor;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.StackTrace);
            }
        }

        #endregion

        public SaveCredential()
        {
            // The markup part is loaded first so BaseGrid exists when the design step attaches
            // MainGrid to it.
            InitializeComponent();
            obCF = DialogueCommonFunction.GetInstance();
            // Building must finish before styling, because DesignStyle only sets properties on
            // controls created here.
            DesignSaveCredential();
            DesignStyle();
        }
    }
}
