/*
 * Code-behind for the dark theme; the constructor loads its XAML-defined resources.
 */
using Microsoft.Maui.Controls;

namespace Pelrira.License.Resources.Styles;

public partial class DarkTheme : ResourceDictionary
{
    public DarkTheme()
    {
        InitializeComponent();
    }
}
