// Stands in for the NuGet package ReactiveUI.Maui (not served here): a small stand-in written from
// the app's calls (ReactiveContentPage<T>, ReactiveContentView<T>).
using System.Reactive;
using System.Reactive.Subjects;
using Microsoft.Maui.Controls;

// The app's XAML names the package's own assembly, which does not exist here. XamlC and the runtime
// XAML inflator find these types only through an XmlnsDefinition for that exact xmlns string.
[assembly: XmlnsDefinition("clr-namespace:ReactiveUI.Maui;assembly=ReactiveUI.Maui", "ReactiveUI.Maui")]

namespace ReactiveUI.Maui
{
    /// <summary>
    /// A ContentPage that is the view of a <typeparamref name="TViewModel"/>. ViewModel and
    /// BindingContext follow each other both ways. The page is activated (this.WhenActivated) when it
    /// appears and deactivated when it disappears: OnAppearing and OnDisappearing fire the
    /// ICanActivate observables, so whoever shows the page (navigation, or a host calling the
    /// page's appearing) triggers activation. Overrides in the app call base.OnAppearing().
    /// </summary>
    public class ReactiveContentPage<TViewModel> : ContentPage, IViewFor<TViewModel>, ICanActivate
        where TViewModel : class
    {
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create(
            nameof(ViewModel),
            typeof(TViewModel),
            typeof(ReactiveContentPage<TViewModel>),
            default(TViewModel),
            propertyChanged: (bindable, oldValue, newValue) => bindable.BindingContext = newValue);

        readonly Subject<Unit> activated = new();
        readonly Subject<Unit> deactivated = new();

        public TViewModel ViewModel
        {
            get => (TViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel)value;
        }

        public IObservable<Unit> Activated => activated;

        public IObservable<Unit> Deactivated => deactivated;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ViewModel = BindingContext as TViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            activated.OnNext(Unit.Default);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            deactivated.OnNext(Unit.Default);
        }
    }

    /// <summary>
    /// A ContentView that is the view of a <typeparamref name="TViewModel"/>, with the same
    /// ViewModel/BindingContext sync as <see cref="ReactiveContentPage{TViewModel}"/>. It is
    /// activated on Loaded and deactivated on Unloaded.
    /// </summary>
    public class ReactiveContentView<TViewModel> : ContentView, IViewFor<TViewModel>, ICanActivate
        where TViewModel : class
    {
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create(
            nameof(ViewModel),
            typeof(TViewModel),
            typeof(ReactiveContentView<TViewModel>),
            default(TViewModel),
            propertyChanged: (bindable, oldValue, newValue) => bindable.BindingContext = newValue);

        readonly Subject<Unit> activated = new();
        readonly Subject<Unit> deactivated = new();

        public ReactiveContentView()
        {
            Loaded += (sender, e) => activated.OnNext(Unit.Default);
            Unloaded += (sender, e) => deactivated.OnNext(Unit.Default);
        }

        public TViewModel ViewModel
        {
            get => (TViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel)value;
        }

        public IObservable<Unit> Activated => activated;

        public IObservable<Unit> Deactivated => deactivated;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ViewModel = BindingContext as TViewModel;
        }
    }
}
