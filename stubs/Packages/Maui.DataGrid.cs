// Stands in for the NuGet package Maui.DataGrid (not served here): a small stand-in written from the
// app's calls. The rows are a CollectionView (made when ItemsSource is
// first set) with one label a row; picking a row sets SelectedItem and raises ItemSelected.
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;

// The app's XAML names the package's own assembly, which does not exist here. XamlC and the runtime
// XAML inflator find these types only through an XmlnsDefinition for that exact xmlns string.
[assembly: XmlnsDefinition("clr-namespace:Maui.DataGrid;assembly=Maui.DataGrid", "Maui.DataGrid")]

namespace Maui.DataGrid;

public class DataGrid : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
        nameof(ItemsSource), typeof(IEnumerable), typeof(DataGrid),
        propertyChanged: (bindable, oldValue, newValue) => ((DataGrid)bindable).ShowRows());

    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
        nameof(SelectedItem), typeof(object), typeof(DataGrid), null, BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) => ((DataGrid)bindable).SelectRow(newValue));

    CollectionView rows;
    View noDataView;

    public event EventHandler<SelectionChangedEventArgs> ItemSelected;

    public IEnumerable ItemsSource
    {
        get => (IEnumerable)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public object SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    public ObservableCollection<DataGridColumn> Columns { get; } = new();

    /// <summary>Shown while there are no items.</summary>
    public View NoDataView
    {
        get => noDataView;
        set
        {
            noDataView = value;
            ShowRows();
        }
    }

    public Style HeaderLabelStyle { get; set; }

    public PaletteCollection RowsBackgroundColorPalette { get; set; }

    public Color ActiveRowColor { get; set; }

    public Color BorderColor { get; set; }

    public Thickness BorderThickness { get; set; }

    public bool RefreshingEnabled { get; set; } = true;

    public bool HeaderBordersVisible { get; set; } = true;

    public bool SelectionEnabled { get; set; } = true;

    public int PageSize { get; set; } = 100;

    public int RowHeight { get; set; } = 40;

    public int HeaderHeight { get; set; } = 40;

    void ShowRows()
    {
        if (ItemsSource == null || !ItemsSource.Cast<object>().Any())
        {
            Content = noDataView;
            return;
        }

        if (rows == null)
        {
            rows = new CollectionView
            {
                ItemTemplate = new DataTemplate(() =>
                {
                    var label = new Label();
                    label.SetBinding(Label.TextProperty, new Binding(".", converter: new RowText(this)));
                    return label;
                }),
            };
            rows.SelectionChanged += (sender, e) =>
            {
                SelectedItem = rows.SelectedItem;
                ItemSelected?.Invoke(this, e);
            };
        }

        rows.SelectionMode = SelectionEnabled ? SelectionMode.Single : SelectionMode.None;
        rows.ItemsSource = ItemsSource;
        Content = rows;
    }

    void SelectRow(object item)
    {
        if (rows != null && !Equals(rows.SelectedItem, item))
        {
            rows.SelectedItem = item;
        }
    }

    /// <summary>A row's text: the values at the columns' PropertyName paths, or the item as JSON.</summary>
    sealed class RowText : IValueConverter
    {
        readonly DataGrid grid;

        public RowText(DataGrid grid)
        {
            this.grid = grid;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var paths = grid.Columns.Where(c => c.IsVisible).Select(c => c.PropertyName).Where(p => !string.IsNullOrEmpty(p)).ToList();
            if (paths.Count == 0)
            {
                return value as string ?? JsonConvert.SerializeObject(value);
            }

            return string.Join(" | ", paths.Select(p => ValueAt(value, p)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();

        static object ValueAt(object item, string path)
        {
            foreach (var name in path.Split('.'))
            {
                item = item?.GetType().GetProperty(name)?.GetValue(item);
            }

            return item;
        }
    }
}

public class DataGridColumn : BindableObject
{
    public static readonly BindableProperty PropertyNameProperty = BindableProperty.Create(
        nameof(PropertyName), typeof(string), typeof(DataGridColumn));

    public string Title { get; set; }

    /// <summary>A hidden column's values are not shown.</summary>
    public bool IsVisible { get; set; } = true;

    /// <summary>The path, from a row's item, of the value this column shows.</summary>
    public string PropertyName
    {
        get => (string)GetValue(PropertyNameProperty);
        set => SetValue(PropertyNameProperty, value);
    }

    public DataTemplate CellTemplate { get; set; }
}

/// <summary>The colours the rows take in turn.</summary>
public class PaletteCollection : List<Color>
{
}
