using System;
using System.Windows;
using System.Windows.Controls;

namespace SolreVex.CustomControls
{
    /// <summary>
    /// Dialog that picks the from / to dates of the list filter; DialogResult true when applied or cleared.
    /// </summary>
    public class DateFilterPopUp : Window
    {
        public DateTime? strStartDateFilter = null;
        public DateTime? strEndDateFilter = null;
        private DatePicker StartDatePicker, EndDatePicker;

        public DateFilterPopUp()
        {
            WindowStyle = WindowStyle.ToolWindow;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Title = "Date";
            StartDatePicker = new DatePicker() { Width = 150, Margin = new Thickness(5) };
            EndDatePicker = new DatePicker() { Width = 150, Margin = new Thickness(5) };
            Button ApplyBtn = new Button() { Content = "Apply", Width = 70, Margin = new Thickness(5) };
            Button ClearBtn = new Button() { Content = "Clear", Width = 70, Margin = new Thickness(5) };
            ApplyBtn.Click += ApplyBtn_Click;
            ClearBtn.Click += ClearBtn_Click;
            StackPanel obDates = new StackPanel() { Orientation = Orientation.Horizontal };
            obDates.Children.Add(new TextBlock() { Text = "From", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(5) });
            obDates.Children.Add(StartDatePicker);
            obDates.Children.Add(new TextBlock() { Text = "To", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(5) });
            obDates.Children.Add(EndDatePicker);
            StackPanel obButtons = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            obButtons.Children.Add(ClearBtn);
            obButtons.Children.Add(ApplyBtn);
            StackPanel obMain = new StackPanel() { Margin = new Thickness(10) };
            obMain.Children.Add(obDates);
            obMain.Children.Add(obButtons);
            Content = obMain;
        }

        /// <summary>Shows the current filter dates.</summary>
        public void UpdateData()
        {
            StartDatePicker.SelectedDate = strStartDateFilter;
            EndDatePicker.SelectedDate = strEndDateFilter;
        }

        private void ApplyBtn_Click(object sender, RoutedEventArgs e)
        {
            if (StartDatePicker.SelectedDate.HasValue && EndDatePicker.SelectedDate.HasValue && StartDatePicker.SelectedDate > EndDatePicker.SelectedDate)
            {
                MessageBox.Show("The start date is after the end date.", "Date");
                return;
            }
            strStartDateFilter = StartDatePicker.SelectedDate;
            strEndDateFilter = EndDatePicker.SelectedDate;
            DialogResult = true;
        }

        private void ClearBtn_Click(object sender, RoutedEventArgs e)
        {
            strStartDateFilter = null;
            strEndDateFilter = null;
            DialogResult = true;
        }
    }
}
