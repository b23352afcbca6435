/*
 * Lets the user choose a new account picture, either a local image file or an avatar from a list,
 * preview it, and submit it to the accounts logic object. The constructor subscribes to that
 * object's avatar events and then requests the list. The events deliver either the whole list or a
 * single changed avatar, and these are pushed into AvatarVlist on the UI thread. The pending
 * choice lives in control Tags: ProfileImage.Tag holds a chosen avatar's data and
 * SelectImageImg.Tag holds a chosen file path. Submit reads the avatar Tag first, and cancelling
 * clears the file choice.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;
using System.IO;
using System.Windows.Media.Imaging;

namespace LanreRen.Accounts
{
    public partial class EditProfileImage : UserControl
    {
        /// <summary>
        /// Shared accounts logic object: the source of the avatar events, the image-loading helpers
        /// and the submit call.
        /// </summary>
        TelleTra.AccountsLogic objAccountsLogic;

        #region Constructor
        public EditProfileImage(TelleTra.AccountsLogic objAccountsLogic)
        {
            InitializeComponent();

            this.objAccountsLogic = objAccountsLogic;

            // Both Tags start empty, so Submit does nothing until an avatar or a file has been
            // chosen.
            this.ProfileImage.Tag = null;
            this.SelectImageImg.Tag = null;
            // The handlers are attached before GetAvatarList runs, so a list event raised during
            // that request still reaches this control.
            objAccountsLogic.evtDisplayAvatars += ObjAccountsLogic_evtDisplayAvatars;
            objAccountsLogic.evtUpdateAvatar += ObjAccountsLogic_evtUpdateAvatar;
            objAccountsLogic.GetAvatarList();
        }
        #endregion

        #region Events Listener
        /// <summary>
        /// The payload arrives in sender rather than in the event args, and it is cast with "as",
        /// so a sender of another type is passed on as null.
        /// </summary>
        void ObjAccountsLogic_evtDisplayAvatars(object sender, EventArgs e)
        {
            DisplayAvatar(sender as List<VisualPanel.VisualPanelData>);
        }

        void ObjAccountsLogic_evtUpdateAvatar(object sender, EventArgs e)
        {
            UpdateAvatar(sender as VisualPanel.VisualPanelData);
        }
        #endregion

        #region Profile Image
        /// <summary>
        /// Loads the stored profile picture path into the preview, but only when the path is
        /// non-empty and the file exists. Otherwise the current preview is left unchanged.
        /// </summary>
        void ShowProfileImage()
        {
            try
            {
                if (TelleTra.CytazaStaticData.strProfileImage != null && TelleTra.CytazaStaticData.strProfileImage.Length > 0 && File.Exists(TelleTra.CytazaStaticData.strProfileImage))
                {
                    BitmapImage img = objAccountsLogic.obCommonFunction.ChangeImage(TelleTra.CytazaStaticData.strProfileImage);

                    // Stretch rule: if the image is smaller than the control in either dimension,
                    // it is shown at its natural size; otherwise it is scaled down uniformly to
                    // fit. For example, a 100x300 image in a 120x120 control has a smaller width,
                    // so Stretch.None is chosen.
                    if (img.Height < ProfileImage.ActualHeight || img.Width < ProfileImage.ActualWidth)
                    {
                        ProfileImage.Stretch = Stretch.None;
                    }
                    else ProfileImage.Stretch = Stretch.Uniform;

                    ProfileImage.Source = img;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }
        #endregion

        #region Avatar VList
        private void AvatarVlist_evtSelctedItem(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The first click opens a file picker. Once a file is held in the Tag, later clicks only
        /// reveal the cancel button.
        /// </summary>
        private void SelectImageImg_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (this.SelectImageImg.Tag == null)
                {
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.Filter = "Image|*.jpg;*.jpeg;*.png";
                    // ShowDialog returns a nullable bool; Value reads it, and the file is attached
                    // only when the user confirmed.
                    bool it = ofd.ShowDialog().Value;

                    if (it == true)
                    {
                        AttachFile(ofd.FileName, ofd.SafeFileName, "File");
                    }
                }
                else
                {
                    CancelImageImg.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Attach file, check file size, check exist..
        /// </summary>
        public void AttachFile(string strLocFilePath, string strLocFileName, string strFileType)
        {
            try
            {
                if (File.Exists(strLocFilePath))
                {
                    FileInfo fileInfo = new FileInfo(strLocFilePath);
                    long size = fileInfo.Length;

                    // Example: a 150,000-byte file fails here and triggers the "too large"
                    // message.
                    if (size <= 102400)
                    {
                        if (size > 0)
                        {
                            if (strLocFileName.Length <= 100)
                            {
                                string[] strFileNameNTypeArr = strLocFileName.Split('.');
                                // The type check passes when the name contains at least one dot;
                                // "photo.png" splits into two parts and passes.
                                if (strFileNameNTypeArr.Length > 1)
                                {
                                    BitmapImage original = new BitmapImage();
                                    original.BeginInit();
                                    original.StreamSource = new FileStream(strLocFilePath, FileMode.Open, FileAccess.Read);
                                    // OnLoad decodes the whole image during EndInit, so the stream
                                    // can be disposed on the next line without losing the picture
                                    // or keeping the file open.
                                    original.CacheOption = BitmapCacheOption.OnLoad;
                                    original.EndInit();
                                    original.StreamSource.Dispose();

                                    if (original.Height < ProfileImage.ActualHeight || original.Width < ProfileImage.ActualWidth)
                                    {
                                        ProfileImage.Stretch = Stretch.None;
                                    }
                                    else ProfileImage.Stretch = Stretch.Uniform;
                                    ProfileImage.Source = original;
                                    SelectImageTb.Text = strLocFileName;

                                    // A file choice replaces any avatar choice: the path is stored
                                    // and ProfileImage.Tag is cleared, so Submit will upload the
                                    // file.
                                    this.SelectImageImg.Tag = strLocFilePath;
                                    this.ProfileImage.Tag = null;
                                }
                                else
                                {
                                    this.SelectImageImg.Tag = null;
                                    System.Windows.MessageBox.Show("File type is invalid.", TelleTra.CytazaStaticData.strDisplayAppName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                }
                            }
                            else
                            {
                                this.SelectImageImg.Tag = null;
                                System.Windows.MessageBox.Show("File name is too long.", TelleTra.CytazaStaticData.strDisplayAppName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("File size is 0.", TelleTra.CytazaStaticData.strDisplayAppName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("File size is too large.", TelleTra.CytazaStaticData.strDisplayAppName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Scales the image so that its longer side becomes 1000 units while keeping the aspect
        /// ratio. On an exception it returns an empty Size.
        /// </summary>
        private System.Windows.Size GetThumbnailSize(BitmapImage original)
        {
            try
            {
                int targetSize = 1000;

                //your target size
                var pixelWidth = original.Width;     //image original width
                var pixelHeight = original.Height;   //image original height
                double factor;

                if (pixelWidth > pixelHeight)
                {
                    // Width and Height are doubles, so this is floating-point division. For
                    // example, a 2000x1000 image gives a factor of 0.5 and a result of 1000x500.
                    factor = targetSize / pixelWidth;
                }
                else
                {
                    factor = targetSize / pixelHeight;
                }

                return new System.Windows.Size(pixelWidth * factor, pixelHeight * factor);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }

            return new System.Windows.Size();
        }

        /// <summary>
        /// Dispatcher.Invoke runs the delegate synchronously on the control's UI thread, so the
        /// list can be shown whichever thread raised evtDisplayAvatars.
        /// </summary>
        public void DisplayAvatar(List<VisualPanel.VisualPanelData> lstData)
        {
            try
            {
            this.Dispatcher.Invoke(
            System.Windows.Threading.DispatcherPriority.Normal,
            new ThreadStart(
                delegate
                {
                    try
                    {
                        DialogueUILib.StyleLibrary objStyleLibrary = DialogueUILib.StyleLibrary.Instance();
                        AvatarVlist.DisplayVisualPanel(Brushes.Black, lstData, objStyleLibrary.scbTransprent, objStyleLibrary.scbAppBGColor, objStyleLibrary.scbTransprent, objStyleLibrary.BdThickness1, objStyleLibrary.BdThickness1,
                        objStyleLibrary.ffApp, objStyleLibrary.dbCounterFontSize, objStyleLibrary.dbCounterFontSize, objStyleLibrary.dbContentFontSize, 40, 32, 32,
                        0, 2, 60, true, false, false, false, "Search", "Community Name", false, true, true, 0, 0, false, false, false, false,
                        null, null, null, null, null, false, true, false, false, null, null, null);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.StackTrace);
                    }
                }
                       ));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Refreshes one avatar entry in the list. The call is marshalled to the UI thread in the
        /// same way as DisplayAvatar.
        /// </summary>
        public void UpdateAvatar(VisualPanel.VisualPanelData obAvatarData)
        {
            try
            {
                this.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new ThreadStart(
                    delegate
                    {
                        try
                        {
                            AvatarVlist.UpdateImage(obAvatarData);
                        }
                        catch (Exception exx)
                        {
                            Console.WriteLine(exx.StackTrace);
                        }
                    }
                           ));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Records the clicked avatar as the pending choice and previews its image when the file
        /// exists. It then clears any chosen file by calling the cancel handler with a null sender,
        /// which skips reloading the stored picture so the avatar preview stays visible.
        /// </summary>
        private void AvatarVlist_evtSelected(object sender, EventArgs e)
        {
            try
            {
                VisualPanel.VisualPanelData obData = sender as VisualPanel.VisualPanelData;
                this.ProfileImage.Tag = obData;
                if (obData.strImagePath != null && obData.strImagePath.Length > 0 && System.IO.File.Exists(obData.strImagePath)) objAccountsLogic.obCommonFunction.ChangeImage(ProfileImage, obData.strImagePath);
                CancelImageImg_MouseLeftButtonDown(null, null);
            }
            catch (Exception exx)
            {
                Console.WriteLine(exx.StackTrace);
            }
        }
        #endregion

        #region submit, cancel
        /// <summary>
        /// An avatar choice takes priority over a file path. An avatar is sent with an empty path,
        /// and a file is sent with null avatar data. If neither is set, nothing is sent.
        /// </summary>
        private void SubmitImg_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (this.ProfileImage.Tag != null && this.ProfileImage.Tag is VisualPanel.VisualPanelData)
                {
                    VisualPanel.VisualPanelData obAvatarData = this.ProfileImage.Tag as VisualPanel.VisualPanelData;
                    objAccountsLogic.EditAccountImage(obAvatarData, "");
                }
                else if (this.SelectImageImg.Tag != null && this.SelectImageImg.Tag is string)
                {
                    objAccountsLogic.EditAccountImage(null, this.SelectImageImg.Tag.ToString());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// A real click (non-null sender) also restores the stored profile picture. Internal calls
        /// pass null to reset only the file selection.
        /// </summary>
        private void CancelImageImg_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                this.SelectImageImg.Tag = null;
                this.SelectImageTb.Text = "Select Image";
                CancelImageImg.Visibility = Visibility.Collapsed;

                if (sender != null)
                {
                    ShowProfileImage();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The preview is loaded here rather than in the constructor because the stretch comparison
        /// needs ProfileImage's ActualWidth and ActualHeight. These stay zero until the control has
        /// been laid out.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ShowProfileImage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
    }
}
