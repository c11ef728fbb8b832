// Stand-in for the OLE DB Data Link dialog (MSDASC, reached through COM on Windows): a small modal window
// that asks for the connection string.
using System.Windows;
using System.Windows.Controls;

using ADODB;

namespace MSDASC
{
    public interface DataLinks
    {
        object PromptNew();
        bool PromptEdit(ref object connection);
    }

    public class DataLinksClass : DataLinks
    {
        /// <summary>
        /// Returns a new connection holding the string typed, or null on Cancel.
        /// </summary>
        public object PromptNew()
        {
            string connectionString = Prompt(string.Empty);
            return connectionString == null ? null : new ConnectionClass { ConnectionString = connectionString };
        }

        /// <summary>
        /// Writes the string typed back into the given connection and returns true, or returns false on Cancel.
        /// </summary>
        public bool PromptEdit(ref object connection)
        {
            _Connection existing = (_Connection)connection;
            string connectionString = Prompt(existing.ConnectionString);
            if (connectionString == null)
                return false;
            existing.ConnectionString = connectionString;
            return true;
        }

        private static string Prompt(string connectionString)
        {
            TextBox text = new TextBox { Text = connectionString, Margin = new Thickness(10, 0, 10, 10) };
            Button ok = new Button { Content = "OK", IsDefault = true, Width = 75, Margin = new Thickness(5) };
            Button cancel = new Button { Content = "Cancel", IsCancel = true, Width = 75, Margin = new Thickness(5) };
            Window window = new Window
            {
                Title = "Data Link Properties",
                Width = 480,
                SizeToContent = SizeToContent.Height,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new StackPanel
                {
                    Children =
                    {
                        new Label { Content = "Connection string", Margin = new Thickness(5, 10, 10, 0) },
                        text,
                        new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Children = { ok, cancel } }
                    }
                }
            };
            ok.Click += delegate { window.DialogResult = true; };
            return window.ShowDialog() == true ? text.Text : null;
        }
    }
}
