// Stands in for the NuGet package Mopups (not served here): a small stand-in written from the app's
// calls. Nothing is drawn: MopupService keeps the popup stack, and pushing
// and popping run the popup's OnAppearing/OnDisappearing and raise its Appearing/Disappearing.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;
using Mopups.Enums;
using Mopups.Interfaces;
using Mopups.Pages;
using Mopups.Services;

// The app's XAML names the package's own assembly, which does not exist here. XamlC and the runtime
// XAML inflator find these types only through an XmlnsDefinition for that exact xmlns string.
[assembly: XmlnsDefinition("clr-namespace:Mopups.Pages;assembly=Mopups", "Mopups.Pages")]
[assembly: XmlnsDefinition("clr-namespace:Mopups.Animations;assembly=Mopups", "Mopups.Animations")]

namespace Mopups.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Bottom
    }
}

namespace Mopups.Interfaces
{
    /// <summary>How a popup animates in and out (kept, never played: nothing draws here).</summary>
    public interface IPopupAnimation
    {
    }

    public interface IPopupNavigation
    {
        /// <summary>The popups shown, bottom first (a snapshot).</summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Mopups.Animations
{
    public class ScaleAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }

        public MoveAnimationOptions PositionOut { get; set; }

        public double ScaleIn { get; set; } = 0.8;

        public double ScaleOut { get; set; } = 0.8;

        public uint DurationIn { get; set; } = 200;

        public uint DurationOut { get; set; } = 200;

        public Easing EasingIn { get; set; } = Easing.Linear;

        public Easing EasingOut { get; set; } = Easing.Linear;

        public bool HasBackgroundAnimation { get; set; } = true;
    }
}

namespace Mopups.Pages
{
    /// <summary>
    /// A page shown above the navigation stack by <see cref="MopupService"/>. Page.Appearing and
    /// Page.Disappearing never fire on plain net10.0, so this page has its own events, raised by the
    /// service (or a host) through <see cref="SendPopupAppearing"/> and <see cref="SendPopupDisappearing"/>.
    /// </summary>
    public class PopupPage : ContentPage
    {
        public new event EventHandler Appearing;

        public new event EventHandler Disappearing;

        public bool CloseWhenBackgroundIsClicked { get; set; } = true;

        public bool HasSystemPadding { get; set; } = true;

        public bool HasKeyboardOffset { get; set; } = true;

        public IPopupAnimation Animation { get; set; }

        /// <summary>Runs OnAppearing and raises Appearing, as when the popup is shown.</summary>
        public void SendPopupAppearing()
        {
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Runs OnDisappearing and raises Disappearing, as when the popup is closed.</summary>
        public void SendPopupDisappearing()
        {
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Mopups.Services
{
    public static class MopupService
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigation();
    }

    /// <summary>
    /// The popup stack. Like the package it throws InvalidOperationException when popping an empty
    /// stack or removing a popup that is not on it. The popup's appearing and disappearing run on its
    /// dispatcher when the call comes from another thread.
    /// </summary>
    public class PopupNavigation : IPopupNavigation
    {
        readonly object gate = new();
        readonly List<PopupPage> stack = new();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (gate)
                {
                    return stack.ToArray();
                }
            }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            ArgumentNullException.ThrowIfNull(page);
            lock (gate)
            {
                stack.Add(page);
            }

            return OnPageThread(page, page.SendPopupAppearing);
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage top;
            lock (gate)
            {
                if (stack.Count == 0)
                {
                    throw new InvalidOperationException("PopupStack is empty");
                }

                top = stack[^1];
            }

            return RemovePageAsync(top, animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (PopupStack.Count > 0)
            {
                await PopAsync(animate);
            }
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
            {
                throw new InvalidOperationException("Page can not be null");
            }

            lock (gate)
            {
                if (!stack.Contains(page))
                {
                    throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
                }
            }

            return OnPageThread(page, () =>
            {
                lock (gate)
                {
                    if (!stack.Contains(page))
                    {
                        return;
                    }
                }

                page.SendPopupDisappearing();
                lock (gate)
                {
                    stack.Remove(page);
                }
            });
        }

        static Task OnPageThread(PopupPage page, Action action)
        {
            IDispatcher dispatcher = null;
            try
            {
                dispatcher = page.Dispatcher;
            }
            catch (InvalidOperationException)
            {
                // No dispatcher anywhere (no UI thread set up): run on the calling thread.
            }

            if (dispatcher != null && dispatcher.IsDispatchRequired)
            {
                return dispatcher.DispatchAsync(action);
            }

            action();
            return Task.CompletedTask;
        }
    }
}

namespace Mopups.Hosting
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder) => builder;
    }
}

namespace Mopups.Droid.Implementation
{
    public static class AndroidMopups
    {
        /// <summary>
        /// The Android back key. With a popup shown, the top popup is asked (SendBackButtonPressed)
        /// and, unless it handles the key itself, popped; the result is then true. With no popup,
        /// <paramref name="backPressedHandler"/> runs and the result is false.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var stack = MopupService.Instance.PopupStack;
            if (stack.Count > 0)
            {
                if (!stack[^1].SendBackButtonPressed())
                {
                    _ = MopupService.Instance.PopAsync();
                }

                return true;
            }

            backPressedHandler?.Invoke();
            return false;
        }
    }
}
