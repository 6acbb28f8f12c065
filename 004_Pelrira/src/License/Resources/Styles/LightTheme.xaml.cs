/*
 * Code-behind for the light theme; the constructor loads its XAML-defined resources.
 */
using Microsoft.Maui.Controls;

namespace Pelrira.License.Resources.Styles;

public partial class LightTheme : ResourceDictionary
{
    public LightTheme()
    {
        InitializeComponent();
    }
}
