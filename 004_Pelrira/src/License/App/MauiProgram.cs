namespace Pelrira.License;

/// <summary>
/// The app's start. The device host calls CreateMauiApp with the command line
/// (Pelrira.License.exe [製品記号]); its first argument is the product code.
/// </summary>
public static class MauiProgram
{
    public static MauiApp CreateMauiApp(string[] args)
    {
        var productCode = args.Length > 0 ? args[0] : null;
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp(_ => new App(productCode));
        return builder.Build();
    }
}
