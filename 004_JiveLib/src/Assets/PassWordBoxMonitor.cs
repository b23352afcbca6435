/*
 * Keeps an attached PasswordLength property in step with the text length of a PasswordBox or
 * TextBox, so bindings and triggers can react to how much has been typed. PasswordBox.Password is
 * not a dependency property, so it cannot be bound directly. Setting the attached IsMonitoring
 * property to true subscribes a shared static handler to the control's change event. Each later
 * edit writes the new length back onto the same control. Setting IsMonitoring to false
 * unsubscribes the handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace JiveLib.Assets
{
    public class PasswordBoxMonitor : DependencyObject
    {
        /// <summary>
        /// WPF runs OnIsMonitoringChanged only when the value actually changes, so setting true
        /// twice in a row does not subscribe the handler twice.
        /// </summary>
        public static readonly DependencyProperty IsMonitoringProperty =
                DependencyProperty.RegisterAttached(
                        "IsMonitoring",
                        typeof(Boolean),
                        typeof(PasswordBoxMonitor),
                        new UIPropertyMetadata(false, OnIsMonitoringChanged));

        /// <summary>
        /// Stays at the default 0 until the first change event after monitoring starts, because
        /// subscribing does not run the handler; a box that already has text reports 0 until it is
        /// edited.
        /// </summary>
        public static readonly DependencyProperty PasswordLengthProperty =
                DependencyProperty.RegisterAttached(
                        "PasswordLength",
                        typeof(Int32),
                        typeof(PasswordBoxMonitor),
                        new UIPropertyMetadata(0));

        public static Boolean GetIsMonitoring(DependencyObject obj)
        {
            return (Boolean)obj.GetValue(IsMonitoringProperty);
        }

        public static void SetIsMonitoring(DependencyObject obj, Boolean value)
        {
            obj.SetValue(IsMonitoringProperty, value);
        }

        public static Int32 GetPasswordLength(DependencyObject obj)
        {
            return (Int32)obj.GetValue(PasswordLengthProperty);
        }

        public static void SetPasswordLength(DependencyObject obj, Int32 value)
        {
            obj.SetValue(PasswordLengthProperty, value);
        }

        private static void OnIsMonitoringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any element that is neither a PasswordBox nor a TextBox is ignored without error.
            var passwordBox = d as PasswordBox;

            var textBox = d as TextBox;

            if (null == passwordBox && null == textBox)
            {
                return;
            }

            if (null != passwordBox)
            {
                if ((Boolean)e.NewValue)
                {
                    passwordBox.PasswordChanged += PasswordChanged;
                }
                else
                {
                    passwordBox.PasswordChanged -= PasswordChanged;
                }
            }
            else
            {
                if ((Boolean)e.NewValue)
                {
                    textBox.TextChanged += TextChanged;
                }
                else
                {
                    textBox.TextChanged -= TextChanged;
                }
            }
        }


        /// <summary>
        /// The sender is the control whose password changed, so the length lands on that same
        /// control, for example 8 after typing eight characters.
        /// </summary>
        private static void PasswordChanged(Object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;

            if (null == passwordBox)
            {
                return;
            }

            SetPasswordLength(passwordBox, passwordBox.Password.Length);
        }

        /// <summary>
        /// Declared with RoutedEventArgs; TextChangedEventArgs derives from it, so delegate
        /// variance lets this method subscribe to TextChanged.
        /// </summary>
        private static void TextChanged(Object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;

            if (null == textBox)
            {
                return;
            }

            SetPasswordLength(textBox, textBox.Text.Length);
        }

    }



}
