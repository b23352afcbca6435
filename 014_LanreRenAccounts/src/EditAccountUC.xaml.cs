/*
 * Edits the basic account profile held in a BasicAccountDetails object, which is also the
 * control's DataContext. Country and language are chosen from a single VisualPanelList that is
 * moved between CountryGrid and LanguageGrid, with its Tag recording which list is open. Picking
 * an item writes its name and id into the text box and the details object, then closes the panel.
 * On load the country list is requested from AccountsLogic. Done validates the name and email and
 * sends every field through EditAccount; status "1" from evtEditAccount is passed on through this
 * control's own event.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using VisualPanel;
using TelleTra;
using TelleTra.Logic;
using TelleTra.Model;

namespace LanreRen.Accounts
{
    public partial class EditAccountUC : UserControl
    {
        AccountsLogic obAccountsLogic;
        BasicAccountDetails obBasicAccountDetails;
        /// <summary>
        /// Pack URI for the Images folder of the running assembly, built from the assembly's name
        /// and passed to GetCountries when the control loads.
        /// </summary>
        public string strImagePath = $"pack://application:,,,/{Assembly.GetExecutingAssembly().GetName().Name};component/Images/";
        /// <summary>
        /// A single picker shared by both fields. Its Tag is "" when it is closed, or "Country" or
        /// "Language" to show which list is on display.
        /// </summary>
        public VisualPanelList obCountryLanguageVisualPanel;

        public event EventHandler evtEditAccount;
        public EditAccountUC(AccountsLogic obAccountsLogic, BasicAccountDetails obBasicAccountDetails)
        {
            InitializeComponent();
            this.obAccountsLogic = obAccountsLogic;
            this.obBasicAccountDetails= obBasicAccountDetails;
            this.obAccountsLogic.evtEditAccount += ObAccountsLogic_evtEditAccount;
            // The picker must exist before Loaded or any click handler reaches it.
            CreateVisualPanel();
            // The XAML bindings and the selection handler both work on this same details object.
            this.DataContext = obBasicAccountDetails;
            this.Loaded += EditAccountUC_Loaded;
        }

        #region Events Listener
        void ObAccountsLogic_evtEditAccount(object sender, EventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                {
                    try
                    {
                        Dictionary<string, string> dicResult = sender as Dictionary<string, string>;
                        // Any status other than "1" shows a generic try-again message and keeps
                        // the listener attached.
                        if (dicResult["status"] == "1")
                        {
                            // The listener is removed only on success, so it is still there for a
                            // retry after a failed save.
                            obAccountsLogic.evtEditAccount -= ObAccountsLogic_evtEditAccount;
                            evtEditAccount?.Invoke(sender, null);
                        }
                        else
                        {
                            ErrorTb.Text = "Something went wrong, Please try again.";
                        }
                    }
                    catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
                }));
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
        /// <summary>
        /// WPF can raise Loaded again when the control is re-added to the tree, and each time the
        /// list is requested again. Exceptions here are swallowed without being logged.
        /// </summary>
        void EditAccountUC_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                obAccountsLogic.GetCountries(strImagePath, false);
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        #region Visual Panel
        /// <summary>
        /// Builds the picker without adding it to any grid. The row and column span set here are
        /// attached properties that take effect only once a click handler adds the picker to
        /// CountryGrid or LanguageGrid.
        /// </summary>
        void CreateVisualPanel()
        {
            try
            {
                obCountryLanguageVisualPanel = new VisualPanelList();
                obCountryLanguageVisualPanel.Margin = new Thickness(0, 10, 0, 0);
                obCountryLanguageVisualPanel.evtSelected += ObCountryLanguageVisualPanel_evtSelected;
                Grid.SetColumnSpan(obCountryLanguageVisualPanel, 2);
                Grid.SetRow(obCountryLanguageVisualPanel, 1);
                // Starting with an empty Tag marks the picker as closed. Tag.ToString() in the
                // handlers depends on the Tag never being null.
                obCountryLanguageVisualPanel.Tag = "";
            }
            catch(Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
        void ObCountryLanguageVisualPanel_evtSelected(object sender, EventArgs e)
        {
            try
            {
                VisualPanelData obData = (VisualPanelData)sender;
                // An empty Tag matches neither case, so the pick is ignored, but the panel is
                // still removed and closed below.
                switch (obCountryLanguageVisualPanel.Tag.ToString())
                {
                    case "Country":
                        CountryTxt.Text = obData.strName;
                        CountryTxt.Tag = obData.strId;
                        // Both the id and the display name go to the details object. The id is
                        // also stored in the text box Tag, which DoneBtn_Click prefers over the
                        // stored value.
                        obBasicAccountDetails.country = obData.strId;
                        obBasicAccountDetails.countryname = obData.strName;
                        break;
                    case "Language":
                        LanguageTxt.Text = obData.strName;
                        LanguageTxt.Tag = obData.strId;
                        obBasicAccountDetails.language = obData.strId;
                        obBasicAccountDetails.languagename = obData.strName;
                        break;
                }
                RemoveVisualPanelFromGrid();
                obCountryLanguageVisualPanel.Visibility = Visibility.Collapsed;
                obCountryLanguageVisualPanel.Tag = "";
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
        /// <summary>
        /// Toggles the country list. A click while the country list is already open, or while
        /// lstCountries is empty, closes the panel instead.
        /// </summary>
        private void CountryTxt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (obCountryLanguageVisualPanel.Tag.ToString() != "Country" && obAccountsLogic.lstCountries.Count > 0)
                {
                    // The picker is detached first because a WPF element can have only one parent,
                    // and adding it to CountryGrid while it still sits in LanguageGrid would
                    // throw.
                    RemoveVisualPanelFromGrid();
                    DisplayTypeList(obAccountsLogic.lstCountries);
                    obCountryLanguageVisualPanel.Tag = "Country";
                    CountryGrid.Children.Add(obCountryLanguageVisualPanel);
                }
                else
                {
                    RemoveVisualPanelFromGrid();
                    obCountryLanguageVisualPanel.Visibility = Visibility.Collapsed;
                    obCountryLanguageVisualPanel.Tag = "";
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
        /// <summary>
        /// Removes the shared picker from whichever grid holds it, and does nothing when it is in
        /// neither.
        /// </summary>
        private void RemoveVisualPanelFromGrid()
        {
            try
            {
                if (CountryGrid.Children.Contains(obCountryLanguageVisualPanel)) CountryGrid.Children.Remove(obCountryLanguageVisualPanel);
                if (LanguageGrid.Children.Contains(obCountryLanguageVisualPanel)) LanguageGrid.Children.Remove(obCountryLanguageVisualPanel);
            }
            catch (Exception ex) {}
        }
        public void DisplayTypeList(List<VisualPanelData> lstData)
        {
            try
            {
                obCountryLanguageVisualPanel.Visibility = Visibility.Visible;
                // AppColorBrush is looked up only in this control's own Resources, not in parent
                // or application resources.
                SolidColorBrush obAppColorBrush = (SolidColorBrush)this.Resources["AppColorBrush"];
                // Passes black, the app brush and white as brushes, together with the list and the
                // Segoe UI font. The remaining literal arguments are passed exactly as written.
                obCountryLanguageVisualPanel.DisplayVisualPanel(Brushes.Black, lstData, obAppColorBrush, Brushes.White, obAppColorBrush, new Thickness(1),
                                                        new Thickness(1), new FontFamily("Segoe UI"), 10, 9, 14, 75, 48, 30, 36, 5, 248, false, false, true,
                                                        false, "Search", "", false, true, true, 0, 0, false, false, false, false, null, null, null, null, null, false, true, false, false,
                                                        null, null, null);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
        private void LanguageTxt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {    
                // Same toggle as for countries, but it uses lstLanguages and puts the picker in
                // LanguageGrid.
                if (obCountryLanguageVisualPanel.Tag.ToString() != "Language" && obAccountsLogic.lstLanguages.Count > 0)
                {
                    RemoveVisualPanelFromGrid();
                    DisplayTypeList(obAccountsLogic.lstLanguages);
                    obCountryLanguageVisualPanel.Tag = "Language";
                    LanguageGrid.Children.Add(obCountryLanguageVisualPanel);
                }
                else
                {
                    RemoveVisualPanelFromGrid();
                    obCountryLanguageVisualPanel.Visibility = Visibility.Collapsed;
                    obCountryLanguageVisualPanel.Tag = "";
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
        #endregion

        #region Button Clicked Events
        private void DoneBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both fields are trimmed, so input made only of spaces becomes empty: a name of "
                // " fails with "Enter Name.". The name is checked before the email.
                string strEmail = EmailTxt.Text.Length > 0 ? EmailTxt.Text.Trim() : "";
                string strName = NameTxt.Text.Length > 0 ? NameTxt.Text.Trim() : "";
                if (strName.Length > 0)
                {
                    // The email must be non-empty and must also pass CommonFunction's
                    // EmailValidate.
                    if (strEmail.Length > 0 && CommonFunction.GetInstance().EmailValidate(strEmail))
                    {
                        // Date of birth is sent as yyyy-MM-dd, for example 2000-01-31, or "" when
                        // no date is set. Country and language first use the picker id stored in
                        // the text box Tag, then the value already on the details object, and
                        // finally "none" when that value is null or empty.
                        obAccountsLogic.EditAccount(NameTxt.Text.Trim(), DOBDp.SelectedDate.HasValue ? DOBDp.SelectedDate.Value.ToString("yyyy-MM-dd") : "",
                                        CountryTxt.Tag != null ? CountryTxt.Tag.ToString() : String.IsNullOrEmpty(obBasicAccountDetails.country) ? "none" : obBasicAccountDetails.country,
                                        LanguageTxt.Tag != null ? LanguageTxt.Tag.ToString() : String.IsNullOrEmpty(obBasicAccountDetails.language) ? "none" : obBasicAccountDetails.language,
                                        DescriptionTxt.Text.Trim(), EmailTxt.Text.Trim(), MobileTxt.Text.Trim(), "");
                    }
                    else
                    {
                        ErrorTb.Text = "Enter valid email.";
                    }
                }
                else
                {
                    ErrorTb.Text = "Enter Name.";
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
        #endregion
    }
}
