/*
 * Captures the primary screen to a JPEG file, shrinking it so neither side exceeds a given pixel
 * limit. The constructor stores a base path, and each Snapshots call prefixes that path to the
 * file name it is given. The caller's window can be hidden for the capture and is shown again
 * afterwards, even if the capture fails.
 */
using System;
using System.Windows;


namespace DialogueLibrary.CustomControl
{
    class ScreenCapture
    {
        /// <summary>
        /// Joined to the file name by plain string concatenation, so it must end with a path
        /// separator if it names a folder.
        /// </summary>
        string strBasePathToSaveScreen = "";
        public ScreenCapture(string strBasePathToSaveScreen)
        {
            this.strBasePathToSaveScreen = strBasePathToSaveScreen;
           
        }

        /// <summary>
        /// <para> Take the snapshots of the current screen (desk top)</para> 
        /// </summary>
        /// <param name="intMaxHeightWidth">Maximum height or width in pixels.</param>
        /// <param name="hideCurrentWindow">Hide or unhide the current window before snapping the screen</param>
        /// <param name="strFileName">File name for the image</param>
        /// <param name="currentWindow">Current window</param>
        public void Snapshots(int intMaxHeightWidth, bool hideCurrentWindow, string strFileName, System.Windows.Window currentWindow)
        {
            try
            {
                System.Drawing.Size desktopSize = new System.Drawing.Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);

                int intWidth = desktopSize.Width;
                int intHeight = desktopSize.Height;

                // Scaling happens only when a side exceeds the limit, and the ratio comes from the
                // larger side. For example, 1920x1080 with a limit of 800 gives 800/1920*100 =
                // 41.66, truncated to 41, so the output is 787x442.
                if (desktopSize.Width > intMaxHeightWidth || desktopSize.Height > intMaxHeightWidth)
                {
                    int intShrink = 100;
                    if (desktopSize.Width < desktopSize.Height)
                    {
                        intShrink = (int)(((double)intMaxHeightWidth / (double)desktopSize.Height) * 100);
                    }
                    else
                    {
                        intShrink = (int)(((double)intMaxHeightWidth / (double)desktopSize.Width) * 100);
                    }

                    intWidth = desktopSize.Width * intShrink / 100;
                    intHeight = desktopSize.Height * intShrink / 100;
                }

                // The capture is taken at full screen resolution from the origin; the downscale
                // happens later when the image is saved.
                using (System.Drawing.Bitmap oBitmapCV = new System.Drawing.Bitmap(desktopSize.Width, desktopSize.Height))
                {
                    using (System.Drawing.Graphics oGraphicsCV = System.Drawing.Graphics.FromImage(oBitmapCV))
                    {
                    
                        bool blHide = false;
                        if (hideCurrentWindow)
                        {
                            // A maximized window is left visible. Otherwise the 500 ms pause gives
                            // the hidden window time to disappear before the pixels are copied.
                            if (currentWindow.WindowState != WindowState.Maximized)
                            {
                                blHide = true;
                                currentWindow.Hide();
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                        try
                        {
                        string FileName = strBasePathToSaveScreen + strFileName;
                        oGraphicsCV.CopyFromScreen(0, 0, 0, 0, oBitmapCV.Size);

                        using (System.Drawing.Bitmap memBitmap = new System.Drawing.Bitmap(oBitmapCV, new System.Drawing.Size(intWidth, intHeight)))
                        {
                            // Always written as JPEG, whatever extension the file name has.
                            memBitmap.Save(FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                        }
                        finally
                        {
                        // Shows the window only if this call hid it.
                        if (hideCurrentWindow & blHide)
                        {
                            currentWindow.Show();
                        }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are swallowed and only the stack trace reaches the console, so callers
                // get no signal that no file was written.
                System.Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
