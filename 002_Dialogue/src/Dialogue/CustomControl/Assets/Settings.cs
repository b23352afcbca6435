using System;
using System.Windows;
using System.Windows.Controls;
using Dialogue.Library;
using DialogueUILib;
using TelleTra;
using TelleTra.Model;

namespace Dialogue.CustomControl.Assets
{
    /// <summary>
    /// The settings the main window reads (CytazaStaticData.obSettingDetails), saved in the member's Settings.bin
    /// </summary>
    public class Settings : UserControl
    {
        public event EventHandler evtBack;

        public Settings()
        {
            SettingDetails obSettings = CytazaStaticData.obSettingDetails;
            StackPanel obStack = new StackPanel() { Margin = new Thickness(20), Background = StyleLibrary.Instance().scbWhiteColor };
            AddOption(obStack, "Notifications", obSettings.isNotificationEnabled == 2, bl => obSettings.isNotificationEnabled = bl ? 2 : 1);
            AddOption(obStack, "Ringtone", obSettings.isRingtoneEnable, bl => obSettings.isRingtoneEnable = bl);
            AddOption(obStack, "Compact window when minimized", obSettings.isMinimizeModeEnable, bl => obSettings.isMinimizeModeEnable = bl);
            AddOption(obStack, "Compact window on top", obSettings.isTopMinimizeModeEnable, bl => obSettings.isTopMinimizeModeEnable = bl);
            AddOption(obStack, "Lock with PIN (stay signed in)", obSettings.intLoginOption == 3, bl => obSettings.intLoginOption = bl ? 3 : Math.Min(obSettings.intLoginOption, 2));
            AddOption(obStack, "Show images automatically", obSettings.blAutoDisplay, bl => obSettings.blAutoDisplay = bl);
            Button obBackBtn = new Button() { Content = "Back", HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 10, 0, 0) };
            obBackBtn.Click += (s, e) => evtBack?.Invoke(this, null);
            obStack.Children.Add(obBackBtn);
            Content = obStack;
        }

        private void AddOption(StackPanel obStack, string strName, bool blValue, Action<bool> obSet)
        {
            CheckBox obChBx = new CheckBox() { Content = strName, IsChecked = blValue, Margin = new Thickness(0, 0, 0, 10), FontFamily = StyleLibrary.Instance().ffApp };
            obChBx.Click += (s, e) =>
            {
                obSet(obChBx.IsChecked == true);
                DialogueCommonFunction.GetInstance().SaveSetting();
            };
            obStack.Children.Add(obChBx);
        }
    }
}
