/*
 * A WPF user control for adding or editing document entries. It collects one or more files from a
 * file dialog or an audio recording, plus a name, a description and a group ("type"), and submits
 * each entry to the host as a document through evtSubmit. Pending files live in lstAddFiles.
 * blNeedUpdate records whether a new file was chosen, and strOperation switches between "add" and
 * "edit". The host must assign objDocumentsLogic before UpdateData, ResetDocument or any file
 * selection runs, because those read its flags, its type list and its size limit. Type lists are
 * loaded on background threads, and the grid rows are then resized on the dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Windows.Media;
using Microsoft.Win32;
using BramevelDocsStyleLibrary = DialogueUILib.StyleLibrary;
using VisualPanel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using SolreVex.CustomControl.Documents.Library;
using SolreVex.CustomControl.Documents.Library.Logic;
using System.Threading;
using SolreVex.Library;

namespace SolreVex.CustomControl.Documents
{
    /// <summary>
    /// Interaction logic for EditDocuments.xaml
    /// </summary>
    public partial class EditDocuments : UserControl
    {
        private Int32 intTextLengthLimit = 48000;
        /// <summary>
        /// Caption put back on both file labels whenever the file selection is reset.
        /// </summary>
        private String strDefaultTextFileSelect = "Select Files";
        /// <summary>
        /// Cleared by UpdateData when an existing document is loaded for editing.
        /// </summary>
        private Boolean blMultiSelection = true;
        /// <summary>
        /// Files waiting to be submitted, one entry per file. In multi-file mode it is also the
        /// list box's ItemsSource, and NameTxt and DescriptionTxt tag one entry so that typing
        /// writes into it.
        /// </summary>
        private ObservableCollection<ClsAddEditFileData> lstAddFiles;
        /// <summary>
        /// Set to true once a file from disk or a recording is added. Reset to false on
        /// ResetFileSelection and UpdateData. It becomes the document's blNeedToUpdateFile, and in
        /// edit mode it lets a submit go through even when there are no name or description fields.
        /// </summary>
        private Boolean blNeedUpdate;
        /// <summary>
        /// Either "add" or "edit". UpdateData sets "edit" and ResetDocument sets "add". It controls
        /// dialog multiselect, the submit shortcut, and each document's queueoperation.
        /// </summary>
        private String strOperation = "add";
        private CommonFunction obCommonFunction;
        /// <summary>
        /// Cap on lstAddFiles during multi-file selection. Once the list holds 25 entries, the next
        /// file raises evtUpdateStatus and selection stops.
        /// </summary>
        private Int32 intMaxFileSelection = 25;

        /// <summary>
        /// Non-null only while a recorder is shown in AudioGrid. MicInclude creates it and
        /// CloseAudioRecoder sets it back to null.
        /// </summary>
        public AudioRecorder.AudioRecorderUI obAudioRecorderUI;
        /// <summary>
        /// Type picker. It is created once and added to TypeGrid only while open. Its Tag is "Type"
        /// while it is open and "" while it is closed.
        /// </summary>
        public VisualPanel.VisualPanelList obTypesVisualPanel;

        /// <summary>
        /// Host-supplied source of feature flags (names, descriptions, groups, multi-select), the
        /// type list lstTypeVD, the group label and lgMaxFileSize.
        /// </summary>
        public DocumentsLogic objDocumentsLogic;

        /// <summary>
        /// Raised with null arguments when the camera image is clicked, so the host does the
        /// capture.
        /// </summary>
        public event EventHandler evtCamera;
        public event EventHandler evtShowProgress;
        /// <summary>
        /// Raised with the status message string as sender when the multi-file limit is hit.
        /// </summary>
        public event EventHandler evtUpdateStatus;
        /// <summary>
        /// Raised once per submitted file, with the new document object as sender.
        /// </summary>
        public event EventHandler evtSubmit;
        /// <summary>
        /// Raised with null arguments after a successful submit, on the back image, and on the edit
        /// shortcut in submit.
        /// </summary>
        public event EventHandler evtBack;

        /// <summary>
        /// DateTime ticks of the last accepted type click. A value of 0 means the next click is
        /// always accepted.
        /// </summary>
        private Int64 lgTime = 0;

        /// <summary>
        /// InitializeComponent must run first, because the style pass assigns fonts and lengths to
        /// XAML elements. The type picker is built here but stays out of the visual tree until a
        /// type click opens it.
        /// </summary>
        public EditDocuments()
        {
            this.InitializeComponent();

            lstAddFiles = new ObservableCollection<ClsAddEditFileData>();
            obCommonFunction = CommonFunction.GetInstance();
            UpdateStyleEditDocument();
            CreateVisualPanel();
        }

        /// <summary>
        /// Builds the picker and presets its grid row 1 and column span 2; these take effect when
        /// it is added to TypeGrid. An empty Tag marks it closed, which the type click toggle
        /// relies on.
        /// </summary>
        private void CreateVisualPanel()
        {
            try
            {
                obTypesVisualPanel = new VisualPanel.VisualPanelList();
                obTypesVisualPanel.Margin = new Thickness(0, 10, 0, 0);
                obTypesVisualPanel.evtSelected += ObLeadFielsVisualPanel_evtSelected;
                Grid.SetColumnSpan(obTypesVisualPanel, 2);
                Grid.SetRow(obTypesVisualPanel, 1);
                obTypesVisualPanel.Tag = "";
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sender is the VisualPanelData the user chose. Only the "Type" tag writes a value.
        /// Whatever the tag, the picker is then removed and marked closed, so each selection closes
        /// it.
        /// </summary>
        private void ObLeadFielsVisualPanel_evtSelected(object sender, EventArgs e)
        {
            try
            {
                VisualPanel.VisualPanelData obVisualPanelData = (VisualPanel.VisualPanelData)sender;
                switch (obTypesVisualPanel.Tag.ToString())
                {
                    case "Type":
                        // A selection always shows the type label row at height 34.
                        MainGrid.RowDefinitions[2].Height = new GridLength(34);
                        TypeTb.Visibility = Visibility.Visible;
                        TypeTb.Text = objDocumentsLogic.strGroupName;
                        // Switches TypeValTb from the grey prompt style set by the style pass and
                        // ResetDocument to the normal content style.
                        TypeValTb.FontSize = BramevelDocsStyleLibrary.Instance().dbContentFontSize;
                        TypeValTb.Foreground = BramevelDocsStyleLibrary.Instance().scbTextColor;

                        // Content holds the display name and Tag holds the id. Submit sends the
                        // Tag as group and the Content as groupname, while a Tag of "none" means
                        // no type is chosen.
                        TypeValTb.Content = obVisualPanelData.strName;
                        TypeValTb.Tag = obVisualPanelData.strId;
                        break;
                }
                RemoveVisualPanelFromGrid();
                obTypesVisualPanel.Visibility = Visibility.Collapsed;
                obTypesVisualPanel.Tag = "";
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "ObCountryLanguageVisualPanel_evtSelected");
            }
        }

        /// <summary>
        /// Removes the picker only if TypeGrid holds it, so closing an already closed picker does
        /// nothing. Exceptions are swallowed.
        /// </summary>
        private void RemoveVisualPanelFromGrid()
        {
            try
            {
                if (TypeGrid.Children.Contains(obTypesVisualPanel))
                    TypeGrid.Children.Remove(obTypesVisualPanel);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fills the open picker with the given items, using the style library's brushes, font
        /// family and font sizes. The image size argument is 48 when groups carry images and 0
        /// otherwise. The remaining numbers, flags and the "Search" text are passed as they stand.
        /// </summary>
        public void DisplayTypeList(List<VisualPanel.VisualPanelData> lstData)
        {
            try
            {
                BramevelDocsStyleLibrary obAppLib = BramevelDocsStyleLibrary.Instance();
                obTypesVisualPanel.Visibility = Visibility.Visible;
                obTypesVisualPanel.DisplayVisualPanel(Brushes.Black, lstData, obAppLib.scbAppColor, obAppLib.scbWhiteColor,
                                     obAppLib.scbAppColor, obAppLib.BdThickness1, obAppLib.BdThickness1,
                                        obAppLib.ffApp,
                                        obAppLib.dbMetaFontSize, obAppLib.dbCounterFontSize, obAppLib.dbContentFontSize,
                                        75, objDocumentsLogic.isGroupHasImage ? 48 : 0, 30, 36, 5,
                                        248, false, false, true, false, "Search", "", false, true, true);
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "DisplayFilterList");
            }
        }

        /// <summary>
        /// Drops every pending file and stops any recording without saving. It then puts the file
        /// area back to its menu state, so the next file click opens the dialog again. When
        /// blResetName is true it also hides and clears the name and description boxes.
        /// </summary>
        public void ResetFileSelection(Boolean blResetName)
        {
            try
            {
                if (obAudioRecorderUI != null)
                {
                    // Stops the recorder and discards its output, because saveFile is false.
                    CloseAudioRecoder(true, false);
                }
                FileSelectTb.Text = strDefaultTextFileSelect;
                FileSelectTb1.Text = strDefaultTextFileSelect;
                // Since the list box is bound to this ObservableCollection, clearing it also
                // empties the displayed list.
                lstAddFiles.Clear();
                // With no file chosen, an edit no longer carries a file change.
                blNeedUpdate = false;
                FileSelectResetBtn.Visibility = Visibility.Collapsed;
                FileSelectMenuStack.Visibility = Visibility.Visible;
                FileSelectStack.Visibility = Visibility.Collapsed;

                if (blResetName)
                {
                    NameTb.Visibility = Visibility.Collapsed;
                    NameTxt.Visibility = Visibility.Collapsed;

                    DescriptionTb.Visibility = Visibility.Collapsed;
                    DescriptionTxt.Visibility = Visibility.Collapsed;
                    // Text is cleared and the placeholder restored only when the box holds real
                    // input, not its placeholder text.
                    if (NameTxt.Text != NameTxt.PlaceHolderText)
                    {
                        NameTxt.Text = string.Empty;
                        NameTxt.setPlaceholder();
                    }
                    if (DescriptionTxt.Text != DescriptionTxt.PlaceHolderText)
                    {
                        DescriptionTxt.Text = string.Empty;
                        DescriptionTxt.setPlaceholder();
                    }
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        /// <summary>
        /// Applies the shared style library to the labels and sets the input limits. NameTxt is
        /// capped at intHundredMaxLength and DescriptionTxt at intFiveHundrebMaxLength. TypeValTb
        /// starts in grey meta style, which marks "no type chosen" until a selection or UpdateData
        /// restyles it.
        /// </summary>
        private void UpdateStyleEditDocument()
        {
            try
            {
                BramevelDocsStyleLibrary obAppLib = BramevelDocsStyleLibrary.Instance();
                NameTb.FontFamily = obAppLib.ffApp;
                NameTb.FontSize = obAppLib.dbMetaFontSize;
                NameTb.FontWeight = obAppLib.fwBold;
                NameTb.Foreground = obAppLib.scbTextColor;
                NameTxt.MaxLength = obAppLib.intHundredMaxLength;

                TypeTb.FontFamily = obAppLib.ffApp;
                TypeTb.FontSize = obAppLib.dbMetaFontSize;
                TypeTb.FontWeight = obAppLib.fwBold;
                TypeTb.Foreground = obAppLib.scbTextColor;

                TypeValTb.FontFamily = obAppLib.ffApp;
                TypeValTb.FontSize = obAppLib.dbMetaFontSize;
                TypeValTb.FontWeight = obAppLib.fwBold;
                TypeValTb.Foreground = obAppLib.scbGray;

                FileSelectTb.FontFamily = obAppLib.ffApp;
                FileSelectTb.FontSize = obAppLib.dbContentFontSize;
                FileSelectTb.FontWeight = obAppLib.fwNormal;
                FileSelectTb.Foreground = obAppLib.scbTextColor;

                FileSelectTb1.FontFamily = obAppLib.ffApp;
                FileSelectTb1.FontSize = obAppLib.dbContentFontSize;
                FileSelectTb1.FontWeight = obAppLib.fwBold;
                FileSelectTb1.Foreground = obAppLib.scbTextColor;

                DescriptionTb.FontFamily = obAppLib.ffApp;
                DescriptionTb.FontSize = obAppLib.dbMetaFontSize;
                DescriptionTb.FontWeight = obAppLib.fwNormal;
                DescriptionTb.Foreground = obAppLib.scbTextColor;
                DescriptionTxt.MaxLength = obAppLib.intFiveHundrebMaxLength;

            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateStyleEditDocument");
            }
        }

        /// <summary>
        /// Loads an existing document for editing. When groups apply, it decides how to show the
        /// type rows; on the background path the rows wait for a fresh type list. It then turns
        /// pending files into a single entry built from the document, with an empty path and
        /// blNeedUpdate false, so a submit without a new file sends blNeedToUpdateFile false. The
        /// entry is appended, so any entries already in lstAddFiles stay.
        /// </summary>
        public void UpdateData(document obDocument, Boolean isNeedCallTypes)
        {
            try
            {
                // Without groups, rows 2 and 3 (type label and picker) are hidden entirely.
                if (objDocumentsLogic.isFileHasGroups)
                {
                    if (isNeedCallTypes)
                    {
                        // GetTypeInMainThread runs on this worker thread. Every UI change is then
                        // marshalled back through Dispatcher.Invoke, because WPF elements may only
                        // be touched on their owning thread. obDocument is captured by the
                        // closure.
                        System.Threading.Thread CallLogic = new Thread(() =>
                        {
                            try
                            {
                                objDocumentsLogic.GetTypeInMainThread();
                                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                {
                                    try
                                    {
                                        // No types available: both type rows collapse to zero,
                                        // including row 3's minimum height.
                                        if (objDocumentsLogic.lstTypeVD == null || objDocumentsLogic.lstTypeVD.Count == 0)
                                        {
                                            MainGrid.RowDefinitions[2].Height = new GridLength(0);
                                            MainGrid.RowDefinitions[3].Height = new GridLength(0);
                                            MainGrid.RowDefinitions[3].MinHeight = 0;
                                        }
                                        else
                                        {
                                            TypeValTb.Content = obDocument.groupname;
                                            TypeValTb.Tag = obDocument.group;
                                            // A group that can't be edited is shown as one static
                                            // line "GroupName: value", and the picker row is
                                            // hidden.
                                            if (!objDocumentsLogic.isGroupEditable)
                                            {
                                                TypeStack.Visibility = Visibility.Collapsed;
                                                TypeTb.Text = objDocumentsLogic.strGroupName + ": " + obDocument.groupname;
                                                TypeValTb.FontSize = BramevelDocsStyleLibrary.Instance().dbContentFontSize;
                                                TypeValTb.Foreground = BramevelDocsStyleLibrary.Instance().scbTextColor;
                                                TypeTb.Visibility = Visibility.Visible;
                                                MainGrid.RowDefinitions[2].Height = new GridLength(15);
                                                MainGrid.RowDefinitions[3].Height = new GridLength(0);
                                                MainGrid.RowDefinitions[3].MinHeight = 0;
                                            }
                                            else
                                            {
                                                TypeStack.Visibility = Visibility.Visible;
                                                TypeTb.Text = objDocumentsLogic.strGroupName;
                                                TypeValTb.FontSize = BramevelDocsStyleLibrary.Instance().dbContentFontSize;
                                                TypeValTb.Foreground = BramevelDocsStyleLibrary.Instance().scbTextColor;

                                                // A group counts as set only when it is non-null,
                                                // non-empty and not "none". Then the label row grows
                                                // to 34 above the picker. Otherwise the label is
                                                // hidden and the row shrinks to 15.
                                                if (obDocument.group != null && obDocument.group.Length > 0 && obDocument.group != "none")
                                                {
                                                    TypeTb.Visibility = Visibility.Visible;
                                                    MainGrid.RowDefinitions[2].Height = new GridLength(34);
                                                    MainGrid.RowDefinitions[3].Height = new GridLength(24, GridUnitType.Star);
                                                    MainGrid.RowDefinitions[3].MinHeight = 24;
                                                }
                                                else
                                                {
                                                    TypeTb.Visibility = Visibility.Collapsed;
                                                    MainGrid.RowDefinitions[2].Height = new GridLength(15);
                                                    MainGrid.RowDefinitions[3].Height = new GridLength(24, GridUnitType.Star);
                                                    MainGrid.RowDefinitions[3].MinHeight = 24;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        System.Console.WriteLine(ex.StackTrace);
                                    }
                                }));

                            }
                            catch (Exception ex)
                            {
                                System.Console.WriteLine(ex.StackTrace);
                            }
                        });
                        // A background thread does not keep the process alive if the application
                        // exits while types are loading.
                        CallLogic.IsBackground = true;
                        CallLogic.Start();
                    }
                    else
                    {
                        // Same layout rules as the threaded path, but applied at once using the
                        // type list objDocumentsLogic already holds.
                        TypeValTb.Content = obDocument.groupname;
                        TypeValTb.Tag = obDocument.group;
                        if (!objDocumentsLogic.isGroupEditable)
                        {
                            TypeStack.Visibility = Visibility.Collapsed;
                            TypeTb.Text = objDocumentsLogic.strGroupName + ": " + obDocument.groupname;
                            TypeValTb.FontSize = BramevelDocsStyleLibrary.Instance().dbContentFontSize;
                            TypeValTb.Foreground = BramevelDocsStyleLibrary.Instance().scbTextColor;
                            TypeTb.Visibility = Visibility.Visible;
                            MainGrid.RowDefinitions[2].Height = new GridLength(15);
                            MainGrid.RowDefinitions[3].Height = new GridLength(0);
                        }
                        else
                        {
                            TypeStack.Visibility = Visibility.Visible;
                            TypeTb.Text = objDocumentsLogic.strGroupName;
                            TypeValTb.FontSize = BramevelDocsStyleLibrary.Instance().dbContentFontSize;
                            TypeValTb.Foreground = BramevelDocsStyleLibrary.Instance().scbTextColor;

                            if (obDocument.group != null && obDocument.group.Length > 0 && obDocument.group != "none")
                            {
                                TypeTb.Visibility = Visibility.Visible;
                                MainGrid.RowDefinitions[2].Height = new GridLength(34);
                                MainGrid.RowDefinitions[3].Height = new GridLength(24, GridUnitType.Star);
                                MainGrid.RowDefinitions[3].MinHeight = 24;
                            }
                            else
                            {
                                TypeTb.Visibility = Visibility.Collapsed;
                                MainGrid.RowDefinitions[2].Height = new GridLength(15);
                                MainGrid.RowDefinitions[3].Height = new GridLength(24, GridUnitType.Star);
                                MainGrid.RowDefinitions[3].MinHeight = 24;
                            }
                        }
                    }
                }
                else
                {
                    TypeValTb.Content = obDocument.groupname; // the file keeps its own group (its community)
                    TypeValTb.Tag = obDocument.group;
                    // Even with the rows hidden, the group id and name stay in TypeValTb, so
                    // submit sends them back unchanged.
                    MainGrid.RowDefinitions[2].Height = new GridLength(0);
                    MainGrid.RowDefinitions[3].Height = new GridLength(0);
                    MainGrid.RowDefinitions[3].MinHeight = 0;
                }
                blNeedUpdate = false;
                // Editing works on one file, so multi-selection is turned off.
                blMultiSelection = false;
                // filePath is empty because the file already exists on the other side. Only a
                // newly selected file gets a real path.
                ClsAddEditFileData obData = new ClsAddEditFileData()
                {
                    description = obDocument.description,
                    name = obDocument.name,
                    filename = obDocument.filename,
                    filePath = "",
                    filesize = obDocument.filesize,
                    filetype = obDocument.filetype
                };
                // Shows the single-file label and hides the multi-file list.
                FileSelectTb.Text = obDocument.filename;
                FileSelectMenuStack.Visibility = Visibility.Collapsed;
                FileSelectStack.Visibility = Visibility.Visible;
                lstAddFiles.Add(obData);
                Fileslstbx.ItemsSource = null;
                Fileslstbx.Visibility = Visibility.Collapsed;
                // Links both text boxes to the entry, so their TextChanged handlers write edits
                // into the entry that submit reads.
                NameTxt.Tag = obData;
                DescriptionTxt.Tag = obData;


                if (objDocumentsLogic.isFileHasName)
                {
                    // The placeholder is removed before the name is set, so the name appears as
                    // real input.
                    NameTxt.removePlaceHolder();
                    NameTxt.Text = obDocument.name;
                    NameTxt.Visibility = Visibility.Visible;
                }
                else
                {
                    NameTxt.Visibility = Visibility.Collapsed;
                }

                if (objDocumentsLogic.isFileHasDescription)
                {
                    DescriptionTxt.Visibility = Visibility.Visible;
                    // An empty or null description shows the placeholder instead of an empty
                    // field.
                    if (obDocument.description != null && obDocument.description.Length > 0)
                    {
                        DescriptionTxt.removePlaceHolder();
                        DescriptionTxt.Text = obDocument.description;
                    }
                    else
                    {
                        DescriptionTxt.Text = "";
                        DescriptionTxt.setPlaceholder();
                    }
                }
                else
                {
                    DescriptionTxt.Visibility = Visibility.Collapsed;
                }

                // Set last, so the submit shortcut and the single-file dialog apply from here on.
                strOperation = "edit";
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        /// <summary>
        /// Returns the control to a blank "add" state. It clears the name and description, resets
        /// the type to "none", drops pending files and any recording, and closes the picker. With
        /// blUpdateType true, the type rows are decided after a background reload of the types.
        /// Otherwise they follow the type list already loaded.
        /// </summary>
        public void ResetDocument(Boolean blUpdateType)
        {
            try
            {
                if (objDocumentsLogic.isFileHasName)
                {
                    if (NameTxt.Text != NameTxt.PlaceHolderText)
                    {
                        NameTxt.Text = string.Empty;
                        NameTxt.setPlaceholder();
                    }
                }
                // Tag "none" is the "no type chosen" marker that submit checks. Content shows the
                // group label as a grey prompt, or "Type" when there is no logic object.
                TypeValTb.Content = objDocumentsLogic != null ? objDocumentsLogic.strGroupName : "Type";
                TypeValTb.Tag = "none";
                TypeValTb.FontSize = BramevelDocsStyleLibrary.Instance().dbMetaFontSize;
                TypeValTb.Foreground = BramevelDocsStyleLibrary.Instance().scbGray;
                TypeTb.Visibility = Visibility.Collapsed;
                MainGrid.RowDefinitions[2].Height = new GridLength(10);

                if (DescriptionTxt.Text != DescriptionTxt.PlaceHolderText)
                {
                    DescriptionTxt.Text = string.Empty;
                    DescriptionTxt.setPlaceholder();
                }

                strOperation = "add";
                TypeStack.Visibility = Visibility.Visible;
                // Passing true also hides and clears the name and description boxes and stops any
                // recording.
                ResetFileSelection(true);
                NameTxt.Visibility = Visibility.Collapsed;
                DescriptionTxt.Visibility = Visibility.Collapsed;
                RemoveVisualPanelFromGrid();
                obTypesVisualPanel.Visibility = Visibility.Collapsed;
                obTypesVisualPanel.Tag = "";
                if (objDocumentsLogic.isFileHasGroups)
                {
                    if (blUpdateType)
                    {
                        UpdateGroup();
                    }
                    else
                    {
                        // Same rule as after a reload: no types hides both rows, otherwise the
                        // picker row gets its 24-star height and minimum height of 24.
                        if (objDocumentsLogic.lstTypeVD == null || objDocumentsLogic.lstTypeVD.Count == 0)
                        {
                            MainGrid.RowDefinitions[2].Height = new GridLength(0);
                            MainGrid.RowDefinitions[3].Height = new GridLength(0);
                            MainGrid.RowDefinitions[3].MinHeight = 0;
                        }
                        else
                        {
                            MainGrid.RowDefinitions[2].Height = new GridLength(10);
                            MainGrid.RowDefinitions[3].Height = new GridLength(24, GridUnitType.Star);
                            MainGrid.RowDefinitions[3].MinHeight = 24;
                        }
                    }
                }
                else
                {
                    MainGrid.RowDefinitions[2].Height = new GridLength(0);
                    MainGrid.RowDefinitions[3].Height = new GridLength(0);
                    MainGrid.RowDefinitions[3].MinHeight = 0;
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        /// <summary>
        /// Reloads the type list on a background thread, then resizes rows 2 and 3 on the
        /// dispatcher. The rows are hidden when no types came back, and otherwise show the picker.
        /// Used by ResetDocument when the type list should be refreshed.
        /// </summary>
        private void UpdateGroup()
        {
            try
            {
                System.Threading.Thread StartLogic = new System.Threading.Thread(() =>
                {
                    try
                    {
                        objDocumentsLogic.GetTypeInMainThread();
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            try
                            {
                                if (objDocumentsLogic.lstTypeVD == null || objDocumentsLogic.lstTypeVD.Count == 0)
                                {
                                    MainGrid.RowDefinitions[2].Height = new GridLength(0);
                                    MainGrid.RowDefinitions[3].Height = new GridLength(0);
                                    MainGrid.RowDefinitions[3].MinHeight = 0;
                                }
                                else
                                {
                                    MainGrid.RowDefinitions[2].Height = new GridLength(10);
                                    MainGrid.RowDefinitions[3].Height = new GridLength(24, GridUnitType.Star);
                                    MainGrid.RowDefinitions[3].MinHeight = 24;
                                }
                            }
                            catch (Exception ex)
                            {
                                System.Console.WriteLine(ex.StackTrace);
                            }
                        }));
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.StackTrace);
                    }
                });
                // A background thread, so a pending load doesn't block application exit.
                StartLogic.IsBackground = true;
                StartLogic.Start();


            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Validates the input and raises evtSubmit once per pending file. It then resets the form
        /// and raises evtBack. Both submit controls are disabled while this runs and re-enabled in
        /// the finally block, whether it succeeds, fails validation or throws.
        /// </summary>
        private void SubmitImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                try
                {
                    SubmitImg.IsEnabled = false;
                    Submitbtn1.IsEnabled = false;
                    // Shortcut for edits that offer neither a name nor a description field and
                    // have no new file. There is nothing to send, so it just goes back. For
                    // example, "edit", no fields and blNeedUpdate false gives !(true) || false,
                    // which is false, so it goes back; with a new file chosen, blNeedUpdate true
                    // lets it submit.
                    if (!(strOperation == "edit" && !objDocumentsLogic.isFileHasDescription && !objDocumentsLogic.isFileHasName) || blNeedUpdate)
                    {
                        if (lstAddFiles.Count > 0)
                        {
                            // Several files pass without a name check. A single file needs a name
                            // that is not null, not the literal "Name" and not whitespace. For
                            // example, "  " fails with "Enter Name".
                            if (lstAddFiles.Count > 1 || ((lstAddFiles.Count > 0) && (lstAddFiles[0].name != null) && (lstAddFiles[0].name != "Name") && (lstAddFiles[0].name.Trim() != "")))
                            {
                                // A type must be chosen only when isGroupRequired is set. "Chosen"
                                // means the Tag is non-empty and not "none".
                                if ((TypeValTb.Tag != null && TypeValTb.Tag.ToString().Length > 0 && (TypeValTb.Tag.ToString() != "none")) || !objDocumentsLogic.isGroupRequired)
                                {
                                    // Uses the picker's display text as groupname when a type is
                                    // chosen, otherwise "None".
                                    String strType = obCommonFunction.StringTrim(Convert.ToString(TypeValTb.Tag)) != "none" ? obCommonFunction.StringTrim(Convert.ToString(TypeValTb.Content)) : "None";

                                    for (int i = 0; i < lstAddFiles.Count; i++)
                                    {
                                        // created and updated use a day-month-year text such as
                                        // 05-Mar-24. id and verify share one timestamp down to
                                        // milliseconds.
                                        String strCurrentDate = System.DateTime.Now.ToString("dd-MMM-yy");
                                        String strVerify = System.DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                                        ClsAddEditFileData obData = (ClsAddEditFileData)lstAddFiles[i];
                                        String strUploadDescription = obCommonFunction.StringTrim(obData.description);
                                        // A description equal to the literal "Description" is sent
                                        // as empty.
                                        strUploadDescription = strUploadDescription != "Description" ? strUploadDescription : "";
                                        // A null name becomes "" so the Trim below can't throw. An
                                        // empty or "Name" value then falls back to the file name.
                                        obData.name = obData.name == null ? "" : obData.name;
                                        document obDocument = new document()
                                        {
                                            id = strVerify,
                                            name = (obData.name.Trim().Length > 0 && obData.name != "Name") ? obData.name : obData.filename,
                                            groupname = strType,
                                            group = obCommonFunction.StringTrim(Convert.ToString(TypeValTb.Tag)),
                                            description = strUploadDescription,
                                            created = strCurrentDate,
                                            updated = strCurrentDate,
                                            queuestatus = "queue",
                                            scbBackground = BramevelDocsStyleLibrary.Instance().scbBGColorYellow,
                                            scbBorder = BramevelDocsStyleLibrary.Instance().scbBdrColorYellow,
                                            verify = strVerify,
                                            filename = obData.filename,
                                            filepath = obData.filePath,
                                            blNeedToUpdateFile = blNeedUpdate,
                                            filetype = obData.filetype,
                                            queueoperation = strOperation,
                                            datastatus = "Active"
                                        };

                                        // Each document goes out queued ("queue", yellow brushes)
                                        // with the current operation and the blNeedUpdate flag.
                                        // The host receives it as the event sender.
                                        if (evtSubmit != null)
                                            evtSubmit(obDocument, null);
                                        // Spaces successive documents by at least a millisecond,
                                        // because their ids come from the clock at millisecond
                                        // precision.
                                        Thread.Sleep(TimeSpan.FromMilliseconds(1));
                                    }
                                    // Resets without reloading types, because the current list is
                                    // still valid.
                                    ResetDocument(false);
                                    if (evtBack != null)
                                        evtBack(null, null);
                                }
                                else
                                {
                                    MessageBox.Show("Select Type", "Files");
                                }
                            }
                            else
                            {
                                MessageBox.Show("Enter Name", "Files");
                            }
                        }
                        else
                        {
                            MessageBox.Show("Select File", "Files");
                        }
                    }
                    else
                    {
                        backImg_MouseLeftButtonDown(null, null);
                    }

                }
                catch (Exception ex)
                {
                    if (CommonStaticData.blDisplayException)
                        MessageBox.Show(ex.Message, "Submitbtn_Click");
                }
            }
            finally
            {
                SubmitImg.IsEnabled = true;
                Submitbtn1.IsEnabled = true;
            }
        }

        /// <summary>
        /// Opens the file dialog only when no file is pending. Otherwise it just reveals the reset
        /// button, so the current files must be removed first. Multiselect is offered only when the
        /// logic allows it and the control is in "add" mode. Exactly one chosen file goes through
        /// the single-file path.
        /// </summary>
        private void FileSelection()
        {
            try
            {
                if (lstAddFiles.Count == 0)
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.Multiselect = objDocumentsLogic.isMultipleFileSelectionEnable && strOperation == "add";
                    // ShowDialog returns a nullable bool. Value is false when the dialog is
                    // cancelled.
                    Boolean blResult = openFileDialog.ShowDialog().Value;

                    if (blResult)
                    {
                        if (!objDocumentsLogic.isMultipleFileSelectionEnable || openFileDialog.FileNames.Length == 1)
                        {
                            FileSelection(openFileDialog.FileName, openFileDialog.SafeFileName);
                        }
                        else
                        {
                            FilesSelection(openFileDialog.FileNames, openFileDialog.SafeFileNames);
                        }
                    }
                }
                else
                {
                    FileSelectResetBtn.Visibility = Visibility.Visible;
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        /// <summary>
        /// Adds one file after three checks, each shown in a message box. The size must be above
        /// zero, the size must be at most lgMaxFileSize, and the name must be 100 characters or
        /// fewer. The file type comes from the lower-cased extension. Name boxes prefill with the
        /// file name only when empty; otherwise typed text is kept and copied into the new entry.
        /// Recordings also arrive here, under the name "audio.wav".
        /// </summary>
        public void FileSelection(String strPath, String strName)
        {
            try
            {
                FileInfo info = new FileInfo(strPath);
                long theSize = info.Length;
                // FileInfo.Length throws for a missing file. Here that exception propagates to the
                // caller.
                if (theSize > 0)
                {
                    if (!(theSize > objDocumentsLogic.lgMaxFileSize))
                    {
                        if (strName.Length <= 100)
                        {
                            FileSelectMenuStack.Visibility = Visibility.Collapsed;
                            FileSelectStack.Visibility = Visibility.Visible;
                            String strFileType = info.Extension;
                            ClsAddEditFileData obData = new ClsAddEditFileData()
                            {
                                description = "",
                                name = strName,
                                filename = strName,
                                filePath = strPath,
                                filesize = theSize.ToString(),
                                filetype = obCommonFunction.GetFileType(strFileType.ToLower())
                            };
                            lstAddFiles.Add(obData);
                            FileSelectTb.Text = strName;
                            blNeedUpdate = true;
                            if (objDocumentsLogic.isFileHasName)
                            {
                                // A name box that is empty or shows its placeholder takes the file
                                // name as its initial value.
                                if (obCommonFunction.StringTrim(NameTxt.Text).Length == 0 || NameTxt.Text == NameTxt.PlaceHolderText)
                                {
                                    NameTxt.Visibility = Visibility.Visible;
                                    DescriptionTxt.Visibility = Visibility.Visible;
                                    NameTxt.removePlaceHolder();
                                    NameTxt.Text = strName;
                                    NameTxt.Tag = obData;
                                    DescriptionTxt.Tag = obData;
                                    Fileslstbx.ItemsSource = null;
                                    Fileslstbx.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    NameTxt.Visibility = Visibility.Visible;
                                    DescriptionTxt.Visibility = Visibility.Visible;
                                    Fileslstbx.Visibility = Visibility.Collapsed;
                                    NameTxt.Tag = obData;
                                    DescriptionTxt.Tag = obData;
                                    // The user already typed a name, so the entry takes that name
                                    // and any real description text instead of the file name.
                                    obData.name = NameTxt.Text;
                                    obData.description = (DescriptionTxt.Text.Length > 0 && DescriptionTxt.Text != DescriptionTxt.PlaceHolderText) ? DescriptionTxt.Text : "";
                                }
                            }
                            else
                            {
                                // With no name field, both boxes stay hidden but still tag the
                                // entry, so the entry keeps its file name as its name.
                                NameTxt.Tag = obData;
                                DescriptionTxt.Tag = obData;
                                DescriptionTxt.Visibility = Visibility.Collapsed;
                                NameTxt.Visibility = Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            MessageBox.Show("File name has more than 100 characters", "Files", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                    else
                    {
                        // The limit is shown in whole megabytes by integer division. For example,
                        // 10485760 / 1024 / 1024 = 10 gives "10mb.", and 5500000 bytes shows as 5.
                        MessageBox.Show("File size is more than " + (objDocumentsLogic.lgMaxFileSize / 1024 / 1024).ToString() + "mb.", "Files", MessageBoxButton.OK, MessageBoxImage.Hand);

                    }
                }
                else
                {
                    MessageBox.Show("File size is zero byte.", "Files", MessageBoxButton.OK, MessageBoxImage.Hand);
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Adds several files. Each one gets the same size and name checks as single selection, but
        /// failures are skipped silently and each file has its own try, so an unreadable path
        /// doesn't stop the rest. intCount counts files accepted in this call and drives the "N
        /// Files" caption. For example, three picked with one empty file gives "2 Files".
        /// </summary>
        public void FilesSelection(String[] strArrPaths, String[] strArrNames)
        {
            try
            {
                int intCount = 0;
                for (int j = 0; j < strArrPaths.Length; j++)
                {
                    try
                    {
                        String strPath = strArrPaths[j];
                        String strName = strArrNames[j];
                        FileInfo info = new FileInfo(strPath);
                        long theSize = info.Length;
                        // The cap is checked before each file. When the list already holds
                        // intMaxFileSizeSelection entries, the status event fires and the loop
                        // ends.
                        if (lstAddFiles.Count < intMaxFileSelection)
                        {
                            if (theSize > 0)
                            {
                                if (!(theSize > objDocumentsLogic.lgMaxFileSize))
                                {
                                    if (strName.Length <= 100)
                                    {
                                        intCount++;
                                        FileSelectMenuStack.Visibility = Visibility.Collapsed;
                                        FileSelectStack.Visibility = Visibility.Visible;
                                        String strFileType = info.Extension;
                                        ClsAddEditFileData obData = new ClsAddEditFileData()
                                        {
                                            description = "",
                                            name = strName,
                                            filename = strName,
                                            filePath = strPath,
                                            filesize = theSize.ToString(),
                                            filetype = obCommonFunction.GetFileType(strFileType.ToLower())
                                        };
                                        lstAddFiles.Add(obData);
                                        FileSelectTb.Text = intCount.ToString() + " Files";
                                        blNeedUpdate = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (evtUpdateStatus != null)
                                evtUpdateStatus("Files selection limit is exceeded", null);
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.StackTrace);
                    }
                }
                // Only when something was accepted: the per-file name and description boxes are
                // hidden and the list box is bound to the pending files instead.
                if (intCount > 0)
                {
                    NameTxt.Visibility = Visibility.Collapsed;
                    NameTb.Visibility = Visibility.Collapsed;

                    DescriptionTxt.Visibility = Visibility.Collapsed;
                    DescriptionTb.Visibility = Visibility.Collapsed;

                    Fileslstbx.ItemsSource = lstAddFiles;
                    Fileslstbx.Visibility = Visibility.Visible;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The control only signals the host; capture and any resulting file are handled outside
        /// it.
        /// </summary>
        private void CameraImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (evtCamera != null)
                    evtCamera(null, null);
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        private void MicImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MicInclude();
        }

        /// <summary>
        /// Toggles recording. The first call creates the recorder, subscribes to its stop event,
        /// starts recording and shows it in AudioGrid. A call while it exists closes it without
        /// saving.
        /// </summary>
        private void MicInclude()
        {
            try
            {
                if (obAudioRecorderUI == null)
                {
                    obAudioRecorderUI = new AudioRecorder.AudioRecorderUI();
                    obAudioRecorderUI.evtStop += ObAudioRecorderUI_evtStop;
                    obAudioRecorderUI.StartRecodring();
                    AudioGrid.Children.Clear();
                    AudioGrid.Children.Add(obAudioRecorderUI);
                    AudioGrid.Visibility = Visibility.Visible;
                }
                else
                {
                    CloseAudioRecoder(true, false);
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        /// <summary>
        /// Detaches the recorder from AudioGrid and forgets it, so the next mic click builds a new
        /// one. StopRecording is called only when blStopAudioRecoder is true; the stop handler
        /// passes false because the recorder has already stopped itself.
        /// </summary>
        public void CloseAudioRecoder(Boolean blStopAudioRecoder, Boolean blSaveFile)
        {
            try
            {
                if (obAudioRecorderUI != null)
                {
                    AudioGrid.Children.Clear();
                    if (blStopAudioRecoder)
                    {
                        obAudioRecorderUI.StopRecording(blSaveFile, false);
                    }
                    obAudioRecorderUI = null;
                }
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "CloseAudioRecoder");
            }
        }

        /// <summary>
        /// The recorder reports its result as the sender's text. A non-empty value is the recorded
        /// file's path and is added like a chosen file named "audio.wav". An empty value shows the
        /// microphone message.
        /// </summary>
        private void ObAudioRecorderUI_evtStop(object sender, EventArgs e)
        {
            try
            {
                String strFileName = sender.ToString();
                // Closes without stopping again, since this event means recording has already
                // ended.
                CloseAudioRecoder(false, false);
                if (strFileName.Length > 0)
                    FileSelection(strFileName, "audio.wav");
                else
                {
                    MessageBox.Show("Microphone is not available.", "Files");
                }
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "ObAudioRecoder_evtStop");
            }
        }

        /// <summary>
        /// Asks for confirmation, then drops all pending files but keeps any typed name and
        /// description (false).
        /// </summary>
        private void FileSelectResetImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MessageBoxResult result = MessageBox.Show("Remove File.", "Files", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    ResetFileSelection(false);
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        /// <summary>
        /// Clearing lgTime guarantees the focus-triggered click passes the time check.
        /// </summary>
        private void TypeValTb_GotFocus(object sender, RoutedEventArgs e)
        {
            lgTime = 0;
            TypeValTb_Click(null, null);
        }

        /// <summary>
        /// Toggles the type picker, ignoring clicks less than 250 ms after the last accepted one.
        /// For example, a Click 100 ms after a GotFocus-triggered open is dropped and doesn't close
        /// the picker at once. It opens only when the picker is closed and types exist; otherwise
        /// it closes.
        /// </summary>
        private void TypeValTb_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Int64 lgCurrentTime = DateTime.Now.Ticks;
                // Ticks are 100 ns units, so 250 ms is 2,500,000 ticks.
                Int64 lgElapsed = lgCurrentTime - lgTime;
                TimeSpan obDateTime = new TimeSpan(lgElapsed);
                if (lgTime == 0 || obDateTime.TotalMilliseconds > 250)
                {
                    lgTime = lgCurrentTime;
                    if (obTypesVisualPanel.Tag.ToString() != "Type")
                    {
                        if (objDocumentsLogic.lstTypeVD != null && objDocumentsLogic.lstTypeVD.Count > 0)
                        {
                            RemoveVisualPanelFromGrid();
                            DisplayTypeList(objDocumentsLogic.lstTypeVD);
                            obTypesVisualPanel.Tag = "Type";
                            TypeGrid.Children.Add(obTypesVisualPanel);
                        }
                        else
                        {
                            RemoveVisualPanelFromGrid();
                            obTypesVisualPanel.Visibility = Visibility.Collapsed;
                            obTypesVisualPanel.Tag = "";
                        }
                    }
                    else
                    {
                        RemoveVisualPanelFromGrid();
                        obTypesVisualPanel.Visibility = Visibility.Collapsed;
                        obTypesVisualPanel.Tag = "";
                    }
                }
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "StatusValTb_MouseLeftButtonDown");
            }
        }

        /// <summary>
        /// Sender is a bool, true while the placeholder is shown. Row 6 is 34 high with the label
        /// hidden, and grows to 52 to fit the label above real text.
        /// </summary>
        private void NameTxt_evtIsPlaceHolderChange(object sender, EventArgs e)
        {
            try
            {
                if ((bool)sender)
                {
                    MainGrid.RowDefinitions[6].Height = new GridLength(34);
                    if (NameTb != null)
                        NameTb.Visibility = Visibility.Collapsed;
                }
                else
                {
                    MainGrid.RowDefinitions[6].Height = new GridLength(52);
                    if (NameTb != null)
                        NameTb.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same pattern for the description: row 7 is 10 with the placeholder and 24 with the label
        /// shown.
        /// </summary>
        private void DescriptionTxt_evtIsPlaceHolderChange(object sender, EventArgs e)
        {
            try
            {
                if ((bool)sender)
                {
                    MainGrid.RowDefinitions[7].Height = new GridLength(10);
                    if (DescriptionTb != null)
                        DescriptionTb.Visibility = Visibility.Collapsed;
                }
                else
                {
                    MainGrid.RowDefinitions[7].Height = new GridLength(24);
                    if (DescriptionTb != null)
                        DescriptionTb.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes one file from the multi-file list after confirmation. The clicked image's Tag is
        /// cast to the file entry. The caption follows the remaining count: for example, 3 becomes
        /// "2 Files", 2 becomes "1 File", and at 0 the selection is fully reset.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MessageBoxResult result = MessageBox.Show("Confirm remove file?", "Files", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    ClsAddEditFileData obData = (sender as Image).Tag as ClsAddEditFileData;
                    lstAddFiles.Remove(obData);
                    FileSelectTb.Text = lstAddFiles.Count > 1 ? lstAddFiles.Count.ToString() + " Files" : lstAddFiles.Count == 1 ? "1 File" : "Select Files";
                    if (lstAddFiles.Count == 0)
                    {
                        ResetFileSelection(false);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        private void FileSelectImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FileSelection();
        }

        /// <summary>
        /// Clicking the selected file's image reveals the reset button instead of opening the
        /// dialog.
        /// </summary>
        private void FileSelectImg1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FileSelectResetBtn.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Writes every name edit into the tagged entry, which can include placeholder text. That
        /// is why submit treats the literal "Name" as no name.
        /// </summary>
        private void PlaceHolderTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    PlaceHolderTextBox obPlaceHolderTextBox = (PlaceHolderTextBox)sender;
                    if (obPlaceHolderTextBox.Tag != null)
                    {
                        ClsAddEditFileData obFileData = (ClsAddEditFileData)obPlaceHolderTextBox.Tag;
                        obFileData.name = obPlaceHolderTextBox.Text;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as the name handler but for descriptions. Submit treats the literal "Description"
        /// as empty.
        /// </summary>
        private void PlaceHolderTextBox_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    PlaceHolderTextBox obPlaceHolderTextBox = (PlaceHolderTextBox)sender;
                    if (obPlaceHolderTextBox.Tag != null)
                    {
                        ClsAddEditFileData obFileData = (ClsAddEditFileData)obPlaceHolderTextBox.Tag;
                        obFileData.description = obPlaceHolderTextBox.Text;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        private void FileSelectTb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FileSelectResetBtn.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Leaves the form as it is and lets the host navigate away.
        /// </summary>
        private void backImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (evtBack != null)
                evtBack(null, null);
        }
    }
}
