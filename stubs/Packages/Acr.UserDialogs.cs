// Stands in for the NuGet package Acr.UserDialogs (not served here): a small stand-in written from the
// app's calls. Alerts and toasts are printed (UserDialogs.Print, by default
// Console.WriteLine); the loading indicator is a flag; a Confirm is answered by UserDialogs.ConfirmAnswer,
// and an alert's action runs once UserDialogs.AlertAnswer says it was dismissed.
using System.Reactive.Disposables;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void ShowLoading(string title = null);

        void HideLoading();

        IDisposable Alert(string message, string title = null, string okText = null);

        IDisposable Alert(AlertConfig config);

        Task AlertAsync(string message, string title = null, string okText = null);

        IDisposable Confirm(ConfirmConfig config);

        IDisposable Toast(string title);
    }

    public class AlertConfig
    {
        public string Message { get; set; }

        public string OkText { get; set; } = "Ok";

        public Action OnAction { get; set; }
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; } = "Ok";

        public string CancelText { get; set; } = "Cancel";

        public Action<bool> OnAction { get; set; }
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new ConsoleUserDialogs();

        /// <summary>Where alerts, confirms and toasts are written.</summary>
        public static Action<string> Print { get; set; } = Console.WriteLine;

        /// <summary>
        /// Answers a Confirm (true = OK). By default OK at once; a host may set it to ask its user.
        /// The answer is passed to the config's OnAction.
        /// </summary>
        public static Func<ConfirmConfig, Task<bool>> ConfirmAnswer { get; set; } = config => Task.FromResult(true);

        /// <summary>Completes when an alert is dismissed with its button. By default at once; a host may wait for its user.</summary>
        public static Func<AlertConfig, Task> AlertAnswer { get; set; } = config => Task.CompletedTask;

        /// <summary>True between ShowLoading and HideLoading.</summary>
        public static bool IsLoading { get; private set; }

        /// <summary>The title given to the last ShowLoading.</summary>
        public static string LoadingTitle { get; private set; }

        /// <summary>Android only; the activity is not needed here.</summary>
        public static void Init(object activity)
        {
        }

        sealed class ConsoleUserDialogs : IUserDialogs
        {
            public void ShowLoading(string title = null)
            {
                LoadingTitle = title;
                IsLoading = true;
            }

            public void HideLoading()
            {
                IsLoading = false;
            }

            public IDisposable Alert(string message, string title = null, string okText = null)
            {
                Print($"[alert] {Join(title, message)} [{okText ?? "Ok"}]");
                return Disposable.Empty;
            }

            /// <summary>A one-button alert: OnAction runs when it is dismissed with its button.</summary>
            public IDisposable Alert(AlertConfig config)
            {
                Print($"[alert] {config.Message} [{config.OkText}]");
                Dismiss(config);
                return Disposable.Empty;
            }

            /// <summary>Completes when the alert is dismissed with its button.</summary>
            public Task AlertAsync(string message, string title = null, string okText = null)
            {
                Alert(message, title, okText);
                return AlertAnswer(new AlertConfig { Message = message, OkText = okText ?? "Ok" });
            }

            public IDisposable Confirm(ConfirmConfig config)
            {
                Print($"[confirm] {Join(config.Title, config.Message)} [{config.OkText}] [{config.CancelText}]");
                Answer(config);
                return Disposable.Empty;
            }

            public IDisposable Toast(string title)
            {
                Print($"[toast] {title}");
                return Disposable.Empty;
            }

            static async void Dismiss(AlertConfig config)
            {
                await AlertAnswer(config);
                config.OnAction?.Invoke();
            }

            static async void Answer(ConfirmConfig config)
            {
                var ok = await ConfirmAnswer(config);
                config.OnAction?.Invoke(ok);
            }

            static string Join(string title, string message) =>
                string.IsNullOrEmpty(title) ? message : $"{title}: {message}";
        }
    }
}
