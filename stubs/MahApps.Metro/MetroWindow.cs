// Stand-in for the MahApps.Metro library, which no registry here serves: MetroWindow is a plain Window.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A plain Window in place of the styled Metro window.
    /// </summary>
    public class MetroWindow : Window
    {
    }
}
