using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DialogueUILib;
using TelleTra;

namespace Dialogue.CustomControl
{
    /// <summary>
    /// About: the program's name, version, date, company and copyright, and the server's name and newest version
    /// (TelleTra.AboutLogic, API about).
    /// </summary>
    public class AboutUC : UserControl
    {
        #region Variables

        private AboutLogic obAboutLogic;
        private StackPanel AboutStack;
        private TextBlock ServerTb;

        #endregion

        #region Constructor

        public AboutUC()
        {
            try
            {
                AboutStack = new StackPanel();
                AboutStack.Margin = new Thickness(20);
                AddLine(CytazaStaticData.strDisplayAppName, true);
                AddLine(CytazaStaticData.GetText("versiontitle", "Version") + " " + CytazaStaticData.appVersion + "  " + CytazaStaticData.appVersionDate, false);
                AddLine(CytazaStaticData.strCompanyName, false);
                AddLine(CytazaStaticData.strCompanyWebLink, false);
                AddLine(CytazaStaticData.strAppCopyWrite, false);
                ServerTb = AddLine("", false);
                this.Content = AboutStack;

                obAboutLogic = new AboutLogic();
                obAboutLogic.evtGetAboutData += ObAboutLogic_evtGetAboutData;
                obAboutLogic.GetAboutData();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #region Methods

        private TextBlock AddLine(string strText, bool blTitle)
        {
            StyleLibrary oSL = StyleLibrary.Instance();
            TextBlock obLine = new TextBlock();
            obLine.Text = strText;
            obLine.TextWrapping = TextWrapping.Wrap;
            obLine.Margin = new Thickness(0, 0, 0, 8);
            obLine.FontFamily = oSL.ffApp;
            obLine.FontWeight = blTitle ? oSL.fwBold : oSL.fwNormal;
            obLine.FontSize = blTitle ? oSL.dbHeadingFontSize : oSL.dbContentFontSize;
            obLine.Foreground = blTitle ? oSL.scbAppColor : oSL.scbTextColor;
            AboutStack.Children.Add(obLine);
            return obLine;
        }

        /// <summary>
        /// The server's about data (name, version)
        /// </summary>
        private void ObAboutLogic_evtGetAboutData(object sender, EventArgs e)
        {
            Dictionary<string, string> dicAbout = sender as Dictionary<string, string>;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    string strName, strVersion;
                    if (dicAbout != null && dicAbout.TryGetValue("name", out strName) && dicAbout.TryGetValue("version", out strVersion))
                        ServerTb.Text = strName + " " + strVersion;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }));
        }

        #endregion
    }
}
