using Pelrira.License.Resources.Styles;

namespace Pelrira.License;

/// <summary>
/// The licence application: merges the theme matching the system's light or dark mode and the
/// shared Styles, and opens one window on the status screen of the given product.
/// </summary>
public class App : Application
{
    private readonly string? _productCode;

    public App(string? productCode)
    {
        _productCode = productCode;
        Resources.MergedDictionaries.Add(RequestedTheme == AppTheme.Dark ? new DarkTheme() : new LightTheme());
        Resources.MergedDictionaries.Add(new Styles());
    }

    protected override Window CreateWindow(IActivationState? activationState)
        => new Window(new StatusPage(_productCode)) { Title = Models.Localization.Instance.AppTitle };
}
