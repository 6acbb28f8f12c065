/*
 * Fills the page once, in its constructor, from the product's licence record, turning the Status
 * string into localized captions and a description. Row styles and the background come from theme
 * resource keys set as dynamic resources, so they follow whichever theme is merged.
 */
using Pelrira.License.Models;
using Pelrira.License.Services;

namespace Pelrira.License;

/// <summary>
/// The status screen: MsgNoProduct without a product code, else the product's licence (loaded
/// through LicenseFileManager, which starts the trial on the first run) with Localization's
/// captions. Each row of Rows is a Label or a line of Labels.
/// </summary>
public class StatusPage : ContentPage
{
    /// <summary>
    /// Public so a host can read the labels back in order; each child is a Label or a
    /// HorizontalStackLayout of two Labels.
    /// </summary>
    public VerticalStackLayout Rows { get; } = new() { Padding = 16, Spacing = 6 };

    public StatusPage(string? productCode)
    {
        var loc = Localization.Instance;
        Title = loc.AppTitle;
        SetDynamicResource(BackgroundColorProperty, "WindowBg");
        Content = new ScrollView { Content = Rows };
        if (string.IsNullOrEmpty(productCode))
        {
            Rows.Add(new Label { Text = loc.MsgNoProduct });
            return;
        }

        var data = new LicenseFileManager(productCode).Load();
        var title = new Label { Text = loc.SectionStatus };
        title.SetDynamicResource(StyleProperty, "SectionTitle");
        Rows.Add(title);
        AddRow(loc.LblProduct, productCode);
        if (data.CachedProductName != null) AddRow(loc.LblProductName, data.CachedProductName);
        // Any Status besides the three named values, null included, falls to the trial captions.
        var (status, description) = data.Status switch
        {
            "licensed" => (loc.StatusLicensed, loc.DescriptionLicensed),
            "pending"  => (loc.StatusPending, loc.DescriptionPending),
            "stopped"  => (loc.StatusStopped, loc.DescriptionStopped),
            _          => (loc.StatusTrial, loc.DescriptionTrial),
        };
        AddRow(loc.LblStatus, status);
        // A null LicenseNumber still shows the row, with an empty value.
        if (data.Status == "licensed") AddRow(loc.LblLicenseNumber, data.LicenseNumber ?? "");
        if (data.Email != null) AddRow(loc.LblEmail, data.Email);
        Rows.Add(new Label { Text = description });
    }

    private void AddRow(string caption, string value)
    {
        var label = new Label { Text = caption };
        label.SetDynamicResource(StyleProperty, "DetailLabel");
        var text = new Label { Text = value };
        text.SetDynamicResource(StyleProperty, "DetailValue");
        // The caption and value sit side by side, 8 apart.
        Rows.Add(new HorizontalStackLayout { Spacing = 8, Children = { label, text } });
    }
}
