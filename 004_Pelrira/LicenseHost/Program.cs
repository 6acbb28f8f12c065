// Example host of the licence app: usage `Pelrira.License.Host [ProductCode]`. It does the device
// host's part: registers the Preferences storage (a JSON file, PELRIRA_PREFERENCES or
// Pelrira.License/preferences.json under the user's local application data), starts the app, opens its
// window and prints the status screen's text, one row a line.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Pelrira.License;
using Stubs.Maui;

var store = Environment.GetEnvironmentVariable("PELRIRA_PREFERENCES");
if (string.IsNullOrEmpty(store))
    store = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "Pelrira.License", "preferences.json");
FilePreferences.Register(store);

var mauiApp = MauiProgram.CreateMauiApp(args);
var app = mauiApp.Services.GetRequiredService<IApplication>();
var window = (Window)app.CreateWindow(null);
var page = (StatusPage)window.Page!;
Console.WriteLine("[" + window.Title + "]");
foreach (var row in page.Rows.Children)
{
    var labels = row is Layout line ? line.Children.OfType<Label>() : new[] { (Label)row };
    Console.WriteLine(string.Join(" ", labels.Select(l => l.Text)));
}
