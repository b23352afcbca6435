/*
 * Shows one attachment inside ContainerGrid, choosing the viewer from a type string. Images get a
 * zoomable image viewer, animated images a GIF control, and audio and video a VideoPlayer.
 * Documents, text, html and unrecognised types are opened outside the control if the file exists,
 * and then evtCloseViewer asks the host to close the viewer. The close event is also raised by the
 * image viewer's own close and by the close button, which first resets a GIF on display.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SolreVex.Library;
using BramevelDocsStyleLibrary = DialogueUILib.StyleLibrary;
using JiveLib;

namespace SolreVex.CustomControl.ViewAttachment
{
    /// <summary>
    /// Interaction logic for DocumentViewer.xaml
    /// </summary>
    public partial class DocumentViewer1 : UserControl
    {
        /// <summary>
        /// Raised with a null sender. The arguments are null for ordinary closes and a new
        /// EventArgs for the none, others, other and unknown types, so handlers can tell those
        /// apart.
        /// </summary>
        public event System.EventHandler evtCloseViewer;

        public DocumentViewer1()
        {
            InitializeComponent();

            // Each setting reads the shared style library instance, so the file name takes its
            // font, size, colour and weight from there.
            FileNameTb.FontFamily = BramevelDocsStyleLibrary.Instance().ffApp;
            FileNameTb.FontSize = BramevelDocsStyleLibrary.Instance().dbContentFontSize;
            FileNameTb.Foreground = (System.Windows.Media.SolidColorBrush)BramevelDocsStyleLibrary.Instance().scbTextColor;
            FileNameTb.FontWeight = BramevelDocsStyleLibrary.Instance().fwBold;
        }

        public void ViewDocument(string strPath, string strType, string strFileName, string strDisplayType, double dbWidth = 500)
        {
            try
            {

                // The display type picks the icon file: it is lowercased and its spaces removed,
                // so Word File loads wordfile.png. A null or empty value hides the icon.
                if (strDisplayType != null && strDisplayType != "")
                {
                    CommonFunction.GetInstance().ChangeImage(strDisplayType.ToLower().Replace(" ", "") + ".png", TypeImg);
                    TypeImg.Visibility = Visibility.Visible;
                }
                else
                {
                    TypeImg.Visibility = Visibility.Collapsed;
                }

                FileNameTb.Text = strFileName;
                // Clearing first leaves only the newly created viewer, which
                // CloseImg_MouseLeftButtonDown relies on when it checks for a single GIF child.
                ContainerGrid.Children.Clear();

                // A null strType makes ToLower throw. That and every other exception are caught
                // below, and only the stack trace is written to the console.
                switch (strType.ToLower())
                {
                    case "image":
                        ImageViewerWithZoom obImg = new ImageViewerWithZoom();
                        obImg.evtClose += ObImgViewZoom_evtClose;
                        obImg.DisplayImage(strPath);
                        ContainerGrid.Children.Add(obImg);
                        break;
                    case "animage":
                        GifFullScreen obGif = new GifFullScreen(strPath);
                        ContainerGrid.Children.Add(obGif);
                        break;
                    case "audio":
                        // Audio always uses a fixed width of 500 whatever dbWidth is, while video
                        // passes dbWidth on. Both call VideoLoad at once, which starts playback.
                        VideoPlayer obAud = new VideoPlayer(true, 500.0);
                        obAud.Tag = strPath;
                        obAud.VideoLoad(strPath);
                        obAud.VerticalAlignment = VerticalAlignment.Center;
                        ContainerGrid.Children.Add(obAud);
                        break;
                    case "video":
                        VideoPlayer obVid = new VideoPlayer(false, dbWidth);
                        obVid.Tag = strPath;
                        obVid.VideoLoad(strPath);
                        obVid.VerticalAlignment = VerticalAlignment.Center;
                        ContainerGrid.Children.Add(obVid);
                        break;
                    case "document":
                        // The length check turns away empty and one-character paths before
                        // File.Exists is called. The close event is raised whether or not the file
                        // was launched.
                        if (strPath.Length > 1 && System.IO.File.Exists(strPath))
                        {
                            System.Diagnostics.Process obDoc = new System.Diagnostics.Process();
                            obDoc.StartInfo.FileName = strPath;
                            obDoc.Start();
                        }
                        if (evtCloseViewer != null)
                            evtCloseViewer(null, null);
                        break;
                    case "text":
                        if (strPath.Length > 1 && System.IO.File.Exists(strPath))
                        {
                            System.Diagnostics.Process obTxt = new System.Diagnostics.Process();
                            obTxt.StartInfo.FileName = strPath;
                            obTxt.Start();
                        }
                        if (evtCloseViewer != null)
                            evtCloseViewer(null, null);
                        break;
                    case "html":
                        if (strPath.Length > 1 && System.IO.File.Exists(strPath))
                        {
                            System.Diagnostics.Process obHtml = new System.Diagnostics.Process();
                            obHtml.StartInfo.FileName = strPath;
                            obHtml.Start();
                        }
                        if (evtCloseViewer != null)
                            evtCloseViewer(null, null);
                        break;
                    // These types have no viewer, so the viewer asks to close at once without
                    // opening anything.
                    case "none":
                        if (evtCloseViewer != null)
                            evtCloseViewer(null, new EventArgs());
                        break;
                    case "others":
                        if (evtCloseViewer != null)
                            evtCloseViewer(null, new EventArgs());
                        break;
                    case "other":
                        if (evtCloseViewer != null)
                            evtCloseViewer(null, new EventArgs());
                        break;
                    case "unknown":
                        if (evtCloseViewer != null)
                            evtCloseViewer(null, new EventArgs());
                        break;
                    default:
                        // Any other type string is handled like a document: an existing file is
                        // launched outside the control and the viewer closes.
                        if (strPath.Length > 1 && System.IO.File.Exists(strPath))
                        {
                            System.Diagnostics.Process obDefault = new System.Diagnostics.Process();
                            obDefault.StartInfo.FileName = strPath;
                            obDefault.Start();
                        }
                        if (evtCloseViewer != null)
                            evtCloseViewer(null, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// Passes the image viewer's close on to the host; errors are swallowed unless
        /// blDisplayException is set.
        /// </summary>
        private void ObImgViewZoom_evtClose(object sender, EventArgs e)
        {
            try
            {
                if (evtCloseViewer != null)
                    evtCloseViewer(null, null);
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        public void CloseImg_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            try
            {
                // Only a lone GifFullScreen child is reset before the close event; other viewers,
                // including a playing VideoPlayer, are left as they are.
                if (ContainerGrid.Children.Count == 1 && ContainerGrid.Children[0] is GifFullScreen)
                {
                    GifFullScreen obGif = ContainerGrid.Children[0] as GifFullScreen;
                    obGif.ResetGif();
                }

                if (evtCloseViewer != null)
                    evtCloseViewer(null, null);
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }
    }
}
