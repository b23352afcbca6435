/*
 * Shows a message's attached file inside a WPF grid, choosing a still image, an animated GIF
 * control or a media player from the message's ft string, and passing any other type to
 * Process.Start. OpenFile gets the path from MessageLogic and sends it to one of the Display
 * methods. Whenever one of them builds a control, it first empties the grid through ClearGrid,
 * which stops a playing video or GIF in the first child. ObLastFileViewingMessage records which
 * message currently holds the viewer, and ResetFileViewer releases it. Image double-clicks, video
 * full-screen requests and GIF clicks are passed to subscribers through the public events.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DialogueLibrary.CustomControl;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.Logic;
using GifImage = JiveLib.GifImage;
using VideoPlayer = SolreVex.CustomControl.VideoPlayer;

namespace DialogueLibrary.Message.Logic {
    class OpenFileLogic {
        DialogueLibCommonFunction obCommonFun;
        public MessageMasterSubPart obMessageMasterSubPart;
        public MessageLogic obMessageLogic;

        public OpenFileLogic(DialogueLibCommonFunction obCommonFun, MessageLogic obMessageLogic, MessageMasterSubPart obMessageMasterSubPart) {
            this.obCommonFun = obCommonFun;
            this.obMessageLogic = obMessageLogic;
            this.obMessageMasterSubPart = obMessageMasterSubPart;
        }

        /// <summary>
        /// Set by DisplayVideo, DisplayGif and by DisplayImage when auto display is off. It is
        /// nulled only by ResetFileViewer, and null means no message is recorded as holding the
        /// viewer.
        /// </summary>
        public NewMessageDetails1 ObLastFileViewingMessage = null;

        /// <summary>
        /// Returns false for a missing file, an exception or an unrecognised type. The Display
        /// results are not checked, so true means a display method ran, not that a control was
        /// added; for example, an image that fails to load still returns true.
        /// </summary>
        public bool OpenFile(NewMessageDetails1 obMsg, Grid gridViewer, double width) {
            try {
                string strfileAvailable = obMessageLogic.GetFileAvailable(obMsg);
                String strType = obMsg.ft;
                // The type comparisons are exact and case-sensitive, so "image" would fall through
                // to the external launch branch.
                if (File.Exists(strfileAvailable)) {
                    if (strType == "Image") {
                        DisplayImage(strfileAvailable, obMsg, gridViewer, width);
                    } else if (strType == "Animage") {
                        DisplayGif(strfileAvailable, obMsg, gridViewer, width);
                    } else if (strType == "Video" || strType == "Audio") {
                        DisplayVideo(strfileAvailable, strType, obMsg, gridViewer, width);
                    } else {
                        // Any other type is started as a process with the file path as FileName.
                        // blViewFile is cleared because nothing is placed in the grid.
                        System.Diagnostics.Process browser = new System.Diagnostics.Process();
                        browser.StartInfo.FileName = strfileAvailable;
                        browser.Start();
                        obMsg.blViewFile = false;
                        return false;
                    }
                    return true;
                } else {
                    return false;
                }
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Only the first child is checked for playback, since each Display method clears the grid
        /// before adding its single control. Stopping playback before Clear keeps a removed player
        /// or animation from running on. Exceptions are written to the console and swallowed, and
        /// if one happens before Clear the children remain.
        /// </summary>
        public void ClearGrid(Grid gridViewer) {
            try {
                if (gridViewer.Children.Count > 0) {
                    Object obZero = gridViewer.Children[0];
                    if (obZero is VideoPlayer) {
                        VideoPlayer obVideo = (VideoPlayer)obZero;
                        obVideo.VideoStop(false);
                        obVideo = null;
                    } else if (obZero is GifImage) {
                        GifImage obImage = (GifImage)obZero;
                        obImage.StopAnimation();
                        obImage = null;
                    }
                }
                gridViewer.Children.Clear();
            } catch (Exception e) {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Returns 1 when nothing was recorded or the recorded message's id differs from obMsg, and
        /// 0 when obMsg is null or has the same id. For example, with last id 5, obMsg id 7 gives 1
        /// and obMsg id 5 gives 0. In both cases message 5 gets blViewFile false and the record is
        /// dropped.
        /// </summary>
        public int ResetFileViewer(NewMessageDetails1 obMsg) {
            int rc = 0;
            try {
                if (ObLastFileViewingMessage != null) {
                    ObLastFileViewingMessage.blViewFile = false;
                    if (obMsg != null && ObLastFileViewingMessage.id != obMsg.id) {
                        rc = 1;
                    } else {
                        rc = 0;
                    }
                    ObLastFileViewingMessage = null;
                } else {
                    rc = 1;
                }
            } catch (Exception e) {
                Console.WriteLine(e.StackTrace);
            }
            return rc;
        }

        /// <summary>
        /// The first constructor argument is true only for the "Audio" type. The file is loaded and
        /// the message recorded before the grid is cleared, so a failure in loading leaves the old
        /// content in place. The method always returns 0.
        /// </summary>
        private int DisplayVideo(String strFilePath, String strFileType, NewMessageDetails1 obMsg, Grid gridFileViewer, double width) {
            int rc = 0;
            try {
                int intStep = 1;
                if (intStep == 1 && File.Exists(strFilePath)) {
                    VideoPlayer ObjVideoPlayer = new VideoPlayer(strFileType == "Audio", width);
                    ObjVideoPlayer.evtFullSreen += ObjVideoPlayer_evtFullSreen;
                    // The file path is kept in Tag.
                    ObjVideoPlayer.Tag = strFilePath;
                    ObjVideoPlayer.VideoLoad(strFilePath);
                    ObLastFileViewingMessage = obMsg;
                    ClearGrid(gridFileViewer);
                    gridFileViewer.Children.Add(ObjVideoPlayer);
                }
            } catch (Exception e) {
                Console.WriteLine(e.StackTrace);
            }
            return rc;
        }

        /// <summary>
        /// Passes the player's full-screen event on unchanged, with the player as sender.
        /// </summary>
        private void ObjVideoPlayer_evtFullSreen(object sender, EventArgs e) {
            if (evtVideoFullSreen != null) {
                evtVideoFullSreen(sender, e);
            }
        }

        /// <summary>
        /// Width is capped at the available width: a bitmap 1600 pixels wide with width 800
        /// displays at 800, and one 600 pixels wide stays at 600. The method always returns 0.
        /// </summary>
        private int DisplayImage(String strFilePath, NewMessageDetails1 obMsg, Grid gridViewer, double width) {
            int rc = 0;
            try {
                int intStep = 1;
                if (intStep == 1 && File.Exists(strFilePath)) {
                    BitmapImage bi3 = obCommonFun.GetBitmapImageOfMaxSize(strFilePath, 1000, false);
                    if (bi3 != null) {
                        int imageHeight = bi3.PixelHeight;
                        int imageWidth = bi3.PixelWidth;
                        Image imgDia = new Image();
                        imgDia.Tag = strFilePath;
                        imgDia.MouseLeftButtonDown += ImgDia_MouseLeftButtonDown;
                        imgDia.Source = bi3;
                        imgDia.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        imgDia.Width = ((imageWidth > width) ? width : imageWidth);
                        imgDia.Margin = new Thickness(0, 5, 0, 5);
                        // With auto display off, the image becomes the recorded viewer message and
                        // both flags are set. With it on, the message is not recorded and both
                        // flags are cleared, so ResetFileViewer never touches it.
                        if (!DialogueLibCommonStaticData.obSettingDetails.blAutoDisplay) {
                            ObLastFileViewingMessage = obMsg;
                            obMsg.blDownloadImage = true;
                            obMsg.isViewFileName = true;
                        } else {
                            obMsg.blDownloadImage = false;
                            obMsg.isViewFileName = false;
                        }
                        ClearGrid(gridViewer);
                        gridViewer.Children.Add(imgDia);
                    } else {
                        obMsg.intDownload = 0;
                        obMsg.fn = obMsg.strOrignalFileName;
                        obMsg.blDownloadImage = true;
                        obMsg.isViewFileName = true;
                    }
                }
            } catch (Exception e) {
                // Exceptions appear in a message box only when blDisplayException is set;
                // otherwise they are dropped.
                if (DialogueLibCommonStaticData.blDisplayException) {
                    MessageBox.Show(e.Message, "DisplayImage");
                }
            }
            return rc;
        }

        private void ImgDia_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            try {
                // Only a double-click (ClickCount 2) opens the file, raising evtOpenLinkDown with
                // a null sender and a ClsBrowserControl built from 1 and the image's Tag path.
                if (e.ClickCount == 2) {
                    Image imgDia = (Image)sender;
                    onOpenDownFile(null, new ClsBrowserControl(1, imgDia.Tag.ToString()));
                }
            } catch (Exception exa) {
                Console.WriteLine(exa.StackTrace);
            }
        }

        /// <summary>
        /// ChangeImage is used only to read the pixel width for sizing, because GifImage loads the
        /// file itself from GifSource. If ChangeImage returns null, the PixelHeight read throws and
        /// is caught, leaving the grid unchanged.
        /// </summary>
        private int DisplayGif(String fileNameDownloaded, NewMessageDetails1 obMsg, Grid gridFileViewer, double width) {
            int rc = 0;
            try {
                int intStep = 1;
                if (intStep == 1 && File.Exists(fileNameDownloaded)) {
                    BitmapImage bi3 = obCommonFun.ChangeImage(fileNameDownloaded);
                    int imageHeight = bi3.PixelHeight;
                    int imageWidth = bi3.PixelWidth;
                    GifImage imgDia = new GifImage();
                    imgDia.Tag = fileNameDownloaded;
                    imgDia.GifSource = fileNameDownloaded;
                    imgDia.Stretch = System.Windows.Media.Stretch.Uniform;
                    imgDia.IsAutoStart = true;
                    imgDia.Width = ((imageWidth > width) ? width : imageWidth);
                    imgDia.MouseLeftButtonUp += MediaGif_MouseLeftButtonUp;
                    ObLastFileViewingMessage = obMsg;
                    ClearGrid(gridFileViewer);
                    gridFileViewer.Children.Add(imgDia);
                }
            } catch (Exception e) {
                if (DialogueLibCommonStaticData.blDisplayException) {
                    MessageBox.Show(e.Message, "DisplayImage");
                }
            }
            return rc;
        }

        /// <summary>
        /// Raises evtGifDisplay with the GIF's Tag path as sender and null arguments. The parent
        /// grid is cleared and the viewer reset only when a subscriber exists, and
        /// ResetFileViewer's result is not used.
        /// </summary>
        private void MediaGif_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            try {
                if (sender != null && sender is GifImage) {
                    GifImage imggif = (GifImage)sender;
                    if (evtGifDisplay != null) {
                        evtGifDisplay(imggif.Tag, null);
                        if (imggif.Parent != null && imggif.Parent is Grid) {
                            ClearGrid((Grid)imggif.Parent);
                            ResetFileViewer(ObLastFileViewingMessage);
                        }
                    }
                }
            } catch (Exception ex) {
                if (DialogueLibCommonStaticData.blDisplayException) {
                    MessageBox.Show(ex.Message, "MediaGif_MouseLeftButtonUp");
                }
            }
        }

        public event EventHandler evtVideoFullSreen;
        public event EventHandler evtGifDisplay;

        /// <summary>
        /// Loops a MediaElement by seeking to one second and playing again. A sender of any other
        /// type makes the cast throw, which is logged to the console.
        /// </summary>
        private void MediaGif_MediaEnded(object sender, RoutedEventArgs e) {
            try {
                System.Windows.Controls.MediaElement med = (System.Windows.Controls.MediaElement)sender;
                med.Position = new TimeSpan(0, 0, 1);
                med.Play();
            } catch (Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public event EventHandler<ClsBrowserControl> evtOpenLinkDown;

        /// <summary>
        /// Raises evtOpenLinkDown when subscribed. Exceptions from handlers are caught here and
        /// shown only when blDisplayException is set.
        /// </summary>
        private void onOpenDownFile(Object sender, ClsBrowserControl e) {
            try {
                if (evtOpenLinkDown != null) {
                    evtOpenLinkDown(sender, e);
                }
            } catch (Exception ex) {
                if (DialogueLibCommonStaticData.blDisplayException) {
                    MessageBox.Show(ex.Message, "onOpenDownFile");
                }
            }
        }

    }
}
