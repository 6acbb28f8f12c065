using System.Globalization;
using Pelrira.License.Resources.Styles;

namespace Pelrira.License.Converters;

/// <summary>
/// Converters for the document chips (estimate, delivery note, invoice, receipt). Each chip is bound
/// to its "need this document" flag and looks selected while the flag is true; the colours come
/// from the theme merged into the application (LightTheme when there is none).
/// </summary>
internal static class DocChip
{
    private static readonly LightTheme Fallback = new();

    internal static Color Theme(string key)
    {
        var resources = Application.Current?.Resources;
        if (resources != null && resources.TryGetValue(key, out var found) && found is Color c) return c;
        return (Color)Fallback[key];
    }
}

public class DocChipBgConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => DocChip.Theme(value is true ? "Accent" : "InputBg");
    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

public class DocChipStrokeConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => DocChip.Theme(value is true ? "Accent" : "BorderNormal");
    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

public class DocChipTextConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is true ? Colors.White : DocChip.Theme("TextPrimary");
    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

public class DocChipIconConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is true ? "✓" : "+";
    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
