/*
 * Shows one member's name and picture with a back button. UpdateData first sets a local picture,
 * which is either the first file in the member's thumbnail folder or the fallback "member.png". It
 * then calls GetMemberImage, which downloads a picture on a background thread and swaps it in
 * through the Dispatcher. evtProgress is raised around that download, and evtBack is raised when
 * the back image is clicked. The constructor must create obCommonfun before calling UpdateData,
 * because both image paths use it.
 */
using DialogueLibrary.Logic;
using DialogueUILib;
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DialogueLibrary.Assets
{
    /// <summary>
    /// Interaction logic for MemberProfileUC.xaml
    /// </summary>
    public partial class MemberProfileUC : UserControl
    {
        //local object refer the Library functions
        DialogueLibCommonFunction obCommonfun = null;
        //constructor call when creating MemberProfileUC object
        public MemberProfileUC(string strId, string strName)
        {
            InitializeComponent();
            obCommonfun = new DialogueLibCommonFunction();
            UpdateData(strId, strName);

        }
        /// <summary>
        /// Method to update the data
        /// </summary>
        /// <param name="strId"></param>
        /// <param name="strName"></param>
        public void UpdateData(string strId, string strName)
        {
            try
            {
                //local variable declaration
                bool blDefault = false;
                string strImage = DialogueLibCommonStaticData.strImagePath;


                // A null or empty id goes straight to the fallback picture, but GetMemberImage is
                // still called with that id afterwards.
                if (strId != null && strId.Length > 0)
                {
                    // The path is built by plain concatenation, so the base folder must already
                    // end with a separator; for example, a base of "base\" and id "42" gives
                    // "base\42\".
                    string strMemberFolder = DialogueLibCommonStaticData.strPathOtherMembersFolder + strId + "\\";
                    if (System.IO.Directory.Exists(strMemberFolder))
                    {
                        string strThumbnailPath = strMemberFolder + "thumbnail\\";
                        if (System.IO.Directory.Exists(strThumbnailPath))
                        {
                            // Directory.GetFiles does not guarantee any order, so when there are
                            // several thumbnails, the one shown depends on the file system.
                            string[] arrFiles = System.IO.Directory.GetFiles(strThumbnailPath);
                            if (arrFiles.Length > 0)
                            {
                                // The two loaders get different input: ChangeImage1 gets a full
                                // file path, while ChangeImage gets the bare name member.png.
                                blDefault = true;
                                strImage = arrFiles[0];
                            }
                            else
                            {
                                strImage = "member.png";
                            }
                        }
                        else
                        {
                            strImage = "member.png";
                        }
                    }
                    else
                    {
                        //Profile image
                        strImage = "member.png";
                    }
                }
                else
                {
                    strImage = "member.png";
                }

                if (blDefault)
                {
                    MemberImage.Source = obCommonfun.ChangeImage1(strImage, true);
                }
                else
                    MemberImage.Source = obCommonfun.ChangeImage(strImage);
                NameTb.Text = strName;
                // The download starts only after the local picture is set, so that picture stays
                // visible unless a download finishes.
                GetMemberImage(strId);
            }
            catch (Exception ex)
            { Console.WriteLine(ex.StackTrace); }
        }
        //Method to get member Image from server
        private void GetMemberImage(string strId)
        {
            try
            {
                System.Threading.Thread thMemberImage = new System.Threading.Thread(() =>
                {
                    try
                    {
                        System.Threading.Thread.Sleep(100);
                        evtProgress?.Invoke(true, null);
                        Int32 intPro = 0;
                        // Every download goes to this one shared image.png, so any old copy is
                        // deleted first.
                        string strPath = DialogueLibCommonStaticData.strPathOtherMembersImageFolder + "image.png";
                        WebServiceAPI obWebSevice = new WebServiceAPI();

                        // The prefix is the "newbase" URL plus accountimage/ and the current
                        // session status; GetURL also receives the "ref" key and the member id.
                        string strurl = obWebSevice.GetURL(DialogueLibCommonStaticData.dicBaseURLs["newbase"] + "accountimage/" + DialogueLibCommonStaticData.obSessionStatus.strSessionStatus + "/?", "ref", strId);
                        if (File.Exists(strPath))
                        {
                            File.Delete(strPath);
                        }
                        // intPro is passed by ref and read afterwards as the completion
                        // percentage.
                        obWebSevice.DownloadFile(strurl, strPath, ref intPro, obCommonfun.GetInternetValue());
                        // Only a full 100 counts as success; any other value leads to the partial
                        // file being deleted below.
                        if (intPro == 100)//100% downloaded
                        {
                            // MemberImage belongs to the UI thread, so the update is marshalled
                            // there. Because Invoke blocks this worker until the update finishes,
                            // the finally block raises false only after the new image is set.
                            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                                               new System.Threading.ThreadStart(() =>
                                                                               {
                                                                                   //convert the file into image
                                                                                   System.Windows.Media.Imaging.BitmapImage img = obCommonfun.ChangeImage1(strPath, true);
                                                                                   // A dimension over 500 switches to uniform scaling
                                                                                   // to fit; for example, 800x300 uses Uniform, while
                                                                                   // 400x400 uses None and shows at natural size.
                                                                                   if (img != null && (img.Width > 500 || img.Height > 500))
                                                                                   {
                                                                                       MemberImage.Stretch = System.Windows.Media.Stretch.Uniform;
                                                                                   }
                                                                                   else
                                                                                   {
                                                                                       MemberImage.Stretch = System.Windows.Media.Stretch.None;
                                                                                   }
                                                                                   // A null result from ChangeImage1 clears the picture
                                                                                   // that was set earlier.
                                                                                   MemberImage.Source = img;
                                                                               }));
                        }
                        else
                        {
                            if (File.Exists(strPath))
                            {
                                File.Delete(strPath);
                            }
                        }
                    }
                    catch (Exception ex)
                    { Console.WriteLine(ex.StackTrace); }
                    finally
                    {
                        // Running this in finally means every earlier true is matched by a false,
                        // even after an exception.
                        evtProgress?.Invoke(false, null);
                    }
                });
                // A background thread does not keep the process alive at exit if the download is
                // still running.
                thMemberImage.IsBackground = true;
                thMemberImage.Start();
            }
            catch (Exception ex)
            { Console.WriteLine(ex.StackTrace); }
        }
        private void BackImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                evtBack?.Invoke(null, null);
            }
            catch (Exception ex)
            { Console.WriteLine(ex.StackTrace); }
        }
        public event EventHandler evtBack;
        /// <summary>
        /// Handlers receive a boxed bool as the sender, true when the download starts and false
        /// when it ends, and null EventArgs.
        /// </summary>
        public event EventHandler evtProgress;
    }
}
