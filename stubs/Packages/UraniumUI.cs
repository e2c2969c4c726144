// Stands in for the NuGet packages UraniumUI and UraniumUI.Material (not served here): a small
// stand-in written from the app's calls: the builder calls, and the
// TextField and DataGrid used in XAML under the material XML namespace.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;

[assembly: XmlnsDefinition("http://schemas.enisn-projects.io/dotnet/maui/uraniumui/material", "UraniumUI.Material.Controls")]

namespace UraniumUI
{
    public static class MauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseUraniumUI(this MauiAppBuilder builder) => builder;

        public static MauiAppBuilder UseUraniumUIMaterial(this MauiAppBuilder builder) => builder;
    }
}

namespace UraniumUI.Material.Controls
{
    /// <summary>An outlined text box: an Entry whose text is <see cref="Text"/>.</summary>
    public class TextField : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text), typeof(string), typeof(TextField), null, BindingMode.TwoWay);

        public TextField()
        {
            var entry = new Entry();
            entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            Content = entry;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>The field's caption.</summary>
        public string Title { get; set; }

        public Color BorderColor { get; set; }

        public double CornerRadius { get; set; }

        public Color AccentColor { get; set; }
    }

    /// <summary>A data grid; the app gives it columns and a title template but no items.</summary>
    public class DataGrid : ContentView
    {
        public bool UseAutoColumns { get; set; } = true;

        public Color BorderColor { get; set; }

        public DataTemplate TitleTemplate { get; set; }

        public IList<DataGridColumn> Columns { get; } = new ObservableCollection<DataGridColumn>();
    }

    public class DataGridColumn
    {
        public string Title { get; set; }

        public DataTemplate CellItemTemplate { get; set; }
    }
}
