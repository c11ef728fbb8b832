/*
 * Puts WPF's own password box inside this control as its content. Each change typed there is
 * copied into a SecurePassword dependency property, and PasswordChanged is then raised with the
 * old and new values. Because that property binds two-way by default, a binding receives what is
 * typed without setting Mode. Password reads the inner box's plain text directly.
 */
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace BelveNex.BPAServer.ConfigEditor.Controls
{
    /// <summary>
    /// WPF's PasswordBox, with its password as a SecureString dependency property that can be bound.
    /// </summary>
    public class PasswordBox : ContentControl
    {
        /// <summary>
        /// The default is null, so SecurePassword stays null until the first keystroke.
        /// </summary>
        public static readonly DependencyProperty SecurePasswordProperty =
            DependencyProperty.Register("SecurePassword", typeof(SecureString), typeof(PasswordBox),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly System.Windows.Controls.PasswordBox passwordBox = new System.Windows.Controls.PasswordBox();

        public event RoutedPropertyChangedEventHandler<SecureString> PasswordChanged;

        public PasswordBox()
        {
            Content = passwordBox;
            // SecurePassword follows what is typed, and PasswordChanged tells of each change.
            passwordBox.PasswordChanged += delegate
            {
                // The old value is taken before the set so that the event can report it.
                SecureString oldPassword = SecurePassword;
                SecurePassword = passwordBox.SecurePassword;
                // The event is raised after SecurePassword is updated, so handlers that read the
                // property already see the new value.
                if (PasswordChanged != null)
                    PasswordChanged(this, new RoutedPropertyChangedEventArgs<SecureString>(oldPassword, SecurePassword));
            };
        }

        public string Password
        {
            get { return passwordBox.Password; }
        }

        public SecureString SecurePassword
        {
            get { return (SecureString)GetValue(SecurePasswordProperty); }
            set { SetValue(SecurePasswordProperty, value); }
        }
    }
}
