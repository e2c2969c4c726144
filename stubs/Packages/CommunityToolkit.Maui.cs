// Stands in for the NuGet package CommunityToolkit.Maui (not served here): a small stand-in written
// from the app's calls: UseMauiCommunityToolkit and the Expander view.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Views
{
    /// <summary>
    /// A header with content below it that shows only while <see cref="IsExpanded"/> is true. A tap
    /// on the header (its TapGestureRecognizer's Command) toggles IsExpanded.
    /// </summary>
    public class Expander : ContentView
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(
            nameof(IsExpanded), typeof(bool), typeof(Expander), false,
            propertyChanged: (bindable, oldValue, newValue) => ((Expander)bindable).Update());

        readonly VerticalStackLayout layout = new();
        readonly TapGestureRecognizer headerTap;
        View header;
        View content;

        public Expander()
        {
            headerTap = new TapGestureRecognizer { Command = new Command(() => IsExpanded = !IsExpanded) };
            base.Content = layout;
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public View Header
        {
            get => header;
            set
            {
                header?.GestureRecognizers.Remove(headerTap);
                header = value;
                header?.GestureRecognizers.Add(headerTap);
                Update();
            }
        }

        public new View Content
        {
            get => content;
            set
            {
                content = value;
                Update();
            }
        }

        void Update()
        {
            layout.Clear();
            if (header != null)
            {
                layout.Add(header);
            }

            if (content != null)
            {
                content.IsVisible = IsExpanded;
                layout.Add(content);
            }
        }
    }
}
