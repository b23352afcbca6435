/*
 * Supplies a column-width data context and a page wrapper for adding a document.
 * FileListDataContext stores five column widths and a group name, and each width setter raises its
 * own event carrying the new width, so listeners can resize the matching column. Add_Document
 * styles its title from the shared style library when it is built. It then relays events: submit,
 * back and progress events from the embedded edit page are raised again on its own events, and
 * submit and back also scroll MainScroll back to the top.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BramevelDocsStyleLibrary = DialogueUILib.StyleLibrary;

namespace SolreVex.CustomControl.Documents
{
    /// <summary>
    /// Holds the column widths as plain fields with no validation, so any double, including zero or
    /// a negative value, is stored and passed on as is.
    /// </summary>
    internal class FileListDataContext
    {
        //columns width
        double _dbNameColWidth;
        double _dbTypeColWidth;
        double _dbDateColWidth;
        double _dbStatusColWidth;
        double _dbProgressColWidth;// empty

        //event when column width is modified
        public event EventHandler evtNameUpdate;
        public event EventHandler evtTypeUpdate;
        public event EventHandler evtDateUpdate;
        public event EventHandler evtStatusUpdate;
        public event EventHandler evtProgressUpdate;

        string _strGroupName;


        /// <summary>
        /// Name width property
        /// </summary>
        public double dbNameColWidth
        {
            get { return _dbNameColWidth; }
            set
            {
                // The field is updated before the event fires, so a handler that reads
                // dbNameColWidth back sees the new value. The event fires on every set, even when
                // the value has not changed.
                _dbNameColWidth = value;
                if (evtNameUpdate != null)
                    evtNameUpdate(value, null);
            }
        }

        /// <summary>
        /// Type width property
        /// </summary>
        public double dbTypeColWidth
        {
            get { return _dbTypeColWidth; }
            set
            {
                _dbTypeColWidth = value;
                if (evtTypeUpdate != null)
                    evtTypeUpdate(value, null);
            }
        }

        /// <summary>
        /// Date width property
        /// </summary>
        public double dbDateColWidth
        {
            get { return _dbDateColWidth; }
            set
            {
                _dbDateColWidth = value;
                if (evtDateUpdate != null)
                    evtDateUpdate(value, null);
            }
        }

        /// <summary>
        /// Status width property
        /// </summary>
        public double dbStatusColWidth
        {
            get { return _dbStatusColWidth; }
            set
            {
                _dbStatusColWidth = value;
                if (evtStatusUpdate != null)
                    evtStatusUpdate(value, null);
            }
        }

        /// <summary>
        /// Empty column width property
        /// </summary>
        public double dbProgressColWidth
        {
            get { return _dbProgressColWidth; }
            set
            {
                _dbProgressColWidth = value;
                if (evtProgressUpdate != null)
                    evtProgressUpdate(value, null);
            }
        }

        /// <summary>
        /// Group name property
        /// </summary>
        public string strGroupName
        {
            get { return _strGroupName; }
            set
            {
                // Unlike the width properties, setting the group name raises no event.
                _strGroupName = value;
            }
        }

    }

    /// <summary>
    /// Interaction logic for Add_Document.xaml
    /// </summary>
    public partial class Add_Document : UserControl
    {
        public event EventHandler evtSubmit;
        public event EventHandler evtBack;
        public event EventHandler evtShowProgress;

        /// <summary>
        /// Constructor of the page
        /// </summary>
        public Add_Document()
        {
            InitializeComponent();
          
            // Styling runs right after InitializeComponent because TitleTb must exist before its
            // font and colour can be set.
            UpdateUI();
        }

        private void UpdateUI()
        {
            try
            {
                // Every style value comes from the library's shared instance. A failed cast of
                // scbAppColor to SolidColorBrush, or any other error, is swallowed unless
                // CommonStaticData.blDisplayException is set, in which case it is rethrown to the
                // caller.
                BramevelDocsStyleLibrary obNixDocsStyleLib = BramevelDocsStyleLibrary.Instance();

                TitleTb.FontFamily = obNixDocsStyleLib.ffApp;
                TitleTb.FontSize = obNixDocsStyleLib.dbTitleFontSize;
                TitleTb.Foreground = (System.Windows.Media.SolidColorBrush)obNixDocsStyleLib.scbAppColor;
                TitleTb.FontWeight = obNixDocsStyleLib.fwBold;
            }
            catch (Exception)
            {
                if (SolreVex.Library.CommonStaticData.blDisplayException)
                    throw;
            }
        }

        #region Events
        /// <summary>
        /// evtSubmit event of the edit page passes here
        /// </summary>
        private void obEditDocument_evtSubmit(object sender, EventArgs e)
        {
            if (evtSubmit != null)
                evtSubmit(sender, e);
            // Scrolling happens after subscribers have run, so the page returns to the top once
            // the submit has been handled.
            MainScroll.ScrollToHome();
        }

        /// <summary>
        /// To trigger back button click from outside
        /// </summary>
        private void TitleTb_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicking the title acts as a back button. It raises evtBack with a null sender and
            // null arguments, unlike the relayed back event, which passes the originals through.
            if (evtBack != null)
                evtBack(null, null);
        }

        /// <summary>
        /// Event to trigger progress event of the main window
        /// </summary>
        private void obEditDocument_evtShowProgress(object sender, EventArgs e)
        {
            if (evtShowProgress != null)
                evtShowProgress(sender, e);
        }

        private void obEditDocument_evtCamera(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// To trigger back button click from outside
        /// </summary>
        private void obEditDocument_evtBack(object sender, EventArgs e)
        {
            if (evtBack != null)
                evtBack(sender, e);
            MainScroll.ScrollToHome();
        }
        #endregion
    }
}
