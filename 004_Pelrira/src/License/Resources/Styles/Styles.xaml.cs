/*
 * Code-behind for a XAML resource dictionary compiled at build time.
 */
namespace Pelrira.License.Resources.Styles;

/// <summary>
/// 全局样式字典
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Styles : ResourceDictionary
{
    /// <summary>
    /// InitializeComponent loads the paired XAML entries into this dictionary.
    /// </summary>
    public Styles() => InitializeComponent();
}
