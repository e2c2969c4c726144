/*
 * Runs the profile edit screen's picture: it shows the bytes kept in Global.editProfile.ImageURL,
 * or a placeholder plus a server fetch when none are kept. The camera and gallery commands each
 * post their work to the main thread and complete at once. Both pass the chosen file to
 * UpdateProfilePicture, which uploads it. Only an OK reply updates ProfileImage and the shared
 * session bytes, which a later constructor call reads back. Errors inside the posted work are
 * caught and written to the console, so the commands' ThrownExceptions handlers see only errors
 * raised before the work is posted.
 */
using System;
using System.IO;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Media;
using Newtonsoft.Json;
using ReactiveUI;
using Sentry;

namespace ALNERIO.Achievo.ViewModels
{
    /// <summary>
    /// Backs the profile edit page: the hosted web form (shown by the page itself) and the profile
    /// picture above it, which the user replaces from the camera or the gallery.
    /// </summary>
    public class EditProfilePageViewModel : ReactiveObject
    {
        private bool isTitleBarVisible;
        private bool isProgressBarVisible;
        private bool isProfileFrameVisible;
        private bool isCameraIconVisible;
        private bool isActivationWebVisible;
        private bool isLoaderVisible;
        private ImageSource profileImage;

        /// <summary>
        /// Each setter raises PropertyChanged through RaiseAndSetIfChanged only when the new value
        /// differs from the stored one.
        /// </summary>
        public bool IsTitleBarVisible { get { return isTitleBarVisible; } set { this.RaiseAndSetIfChanged(ref isTitleBarVisible, value); } }
        public bool IsProgressBarVisible { get { return isProgressBarVisible; } set { this.RaiseAndSetIfChanged(ref isProgressBarVisible, value); } }
        public bool IsProfileFrameVisible { get { return isProfileFrameVisible; } set { this.RaiseAndSetIfChanged(ref isProfileFrameVisible, value); } }
        public bool IsCameraIconVisible { get { return isCameraIconVisible; } set { this.RaiseAndSetIfChanged(ref isCameraIconVisible, value); } }
        public bool IsActivationWebVisible { get { return isActivationWebVisible; } set { this.RaiseAndSetIfChanged(ref isActivationWebVisible, value); } }
        public bool IsLoaderVisible { get { return isLoaderVisible; } set { this.RaiseAndSetIfChanged(ref isLoaderVisible, value); } }
        public ImageSource ProfileImage { get { return profileImage; } set { this.RaiseAndSetIfChanged(ref profileImage, value); } }

        public ReactiveCommand<Unit, Unit> TheBackButtonCommand { get; }
        /// <summary>
        /// The camera icon takes a new picture with the camera.
        /// </summary>
        public ReactiveCommand<Unit, Unit> TheTheCameraIconTappedCommand { get; }
        /// <summary>
        /// Tapping the picture itself picks one from the gallery.
        /// </summary>
        public ReactiveCommand<Unit, Unit> TheProfileImageTappedCommand { get; }

        /// <summary>
        /// Everything starts visible except the loader. The picture stored for this session is
        /// shown at once; the server's copy is fetched when none is stored.
        /// </summary>
        public EditProfilePageViewModel()
        {
            IsTitleBarVisible = true;
            IsProgressBarVisible = true;
            IsProfileFrameVisible = true;
            IsCameraIconVisible = true;
            IsActivationWebVisible = true;
            IsLoaderVisible = false;

            if (Global.editProfile?.ImageURL != null)
            {
                var imageBytes = Global.editProfile.ImageURL;
                // The factory builds a fresh MemoryStream over the captured array each time it is
                // called, so the image can be read again without an exhausted stream.
                ProfileImage = ImageSource.FromStream(() => new MemoryStream(imageBytes));
            }
            else
            {
                // The string converts implicitly to a file ImageSource. The fetch is posted rather
                // than awaited because a constructor cannot await, so the server picture replaces
                // the placeholder later.
                ProfileImage = "user.svg";
                MainThread.BeginInvokeOnMainThread(async () => await GetProfilePicture());
            }

            TheBackButtonCommand = ReactiveCommand.CreateFromObservable(ExecuteBackButtonCommand);
            TheTheCameraIconTappedCommand = ReactiveCommand.CreateFromObservable(ExecuteCameraIconTappedCommand);
            TheProfileImageTappedCommand = ReactiveCommand.CreateFromObservable(ExecuteProfileImageTappedCommand);

            // With a subscriber here, ReactiveUI hands a command's exception to this handler
            // instead of its default handler, and the handler forwards it to Sentry.
            TheBackButtonCommand.ThrownExceptions.Subscribe(ex =>
            {
                SentrySdk.CaptureException(ex);
            });
            TheTheCameraIconTappedCommand.ThrownExceptions.Subscribe(ex =>
            {
                SentrySdk.CaptureException(ex);
            });
            TheProfileImageTappedCommand.ThrownExceptions.Subscribe(ex =>
            {
                SentrySdk.CaptureException(ex);
            });
        }

        /// <summary>
        /// Loads the signed-in user's picture. The value is a data URI; the part after the first
        /// comma is base64. An empty value or a failed call keeps the placeholder.
        /// </summary>
        private async Task GetProfilePicture()
        {
            try
            {
                var response = await App.PagesService.GetUserProfilePicture();
                // A null response or any status other than OK leaves the placeholder in place.
                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<hubPageResponse.UserProfilePic>(response.Content);
                    if (result != null && !string.IsNullOrEmpty(result.profileImage))
                    {
                        // The value is split on commas and element 1 is decoded, so
                        // "data:image/png;base64,<payload>" yields the bytes of <payload>. A value
                        // with no comma throws IndexOutOfRangeException, and bad base64 throws
                        // FormatException; both are caught below.
                        byte[] imageBytes = Convert.FromBase64String(result.profileImage.Split(',')[1]);
                        // Keeping the bytes lets the constructor show this picture straight away
                        // the next time without a fetch.
                        Global.editProfile.ImageURL = imageBytes;
                        ProfileImage = ImageSource.FromStream(() => new MemoryStream(imageBytes));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private IObservable<Unit> ExecuteBackButtonCommand()
        {
            // The pop is posted and not awaited, so the command finishes before navigation
            // happens.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.Navigation.PopAsync();
            });

            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Needs a camera and the camera permission; a cancelled capture changes nothing.
        /// </summary>
        private IObservable<Unit> ExecuteCameraIconTappedCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // On a device with no camera, the user gets a toast and nothing else happens.
                    if (!MediaPicker.IsCaptureSupported)
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.NoCameraText);
                        return;
                    }

                    // The permission is requested only when it is not already granted, so a user
                    // who has granted it is not prompted again. A second refusal ends with a
                    // toast.
                    PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                    if (status != PermissionStatus.Granted)
                    {
                        status = await Permissions.RequestAsync<Permissions.Camera>();
                        if (status != PermissionStatus.Granted)
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.UnableTakePicText);
                            return;
                        }
                    }

                    // A cancelled capture gives null, which UpdateProfilePicture ignores.
                    FileResult photo = await MediaPicker.CapturePhotoAsync();
                    await UpdateProfilePicture(photo);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });

            return Observable.Return(Unit.Default);
        }

        private IObservable<Unit> ExecuteProfileImageTappedCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Gallery picking goes straight to the picker; no camera permission is checked
                    // on this path.
                    FileResult photo = await MediaPicker.PickPhotoAsync();
                    await UpdateProfilePicture(photo);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });

            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Sends the picture's bytes to the server. Only an accepted upload replaces the picture on
        /// screen and the copy kept for the session (which the profile menu shows).
        /// </summary>
        private async Task UpdateProfilePicture(FileResult photo)
        {
            // Both pickers reach this point with null when the user cancels, so cancelling shows
            // no loader and no toast.
            if (photo == null)
                return;

            // The finally block hides the loader again whether the upload succeeds, fails or
            // throws.
            IsLoaderVisible = true;
            try
            {
                byte[] imageBytes;
                // The upload takes a byte array, so the picked file is copied fully into memory.
                // Both streams are disposed before the network call starts.
                using (Stream stream = await photo.OpenReadAsync())
                using (MemoryStream ms = new MemoryStream())
                {
                    await stream.CopyToAsync(ms);
                    imageBytes = ms.ToArray();
                }

                // A null response or any non-OK status shows the failure toast and leaves both the
                // on-screen picture and the session copy unchanged.
                var response = await App.PagesService.ManageUserProfilepic(imageBytes);
                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    Global.editProfile.ImageURL = imageBytes;
                    ProfileImage = ImageSource.FromStream(() => new MemoryStream(imageBytes));
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.ProfileUpdateSuccessText);
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.profileFailedText);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Exceptions from reading the file or from the upload call end in the same failure
                // toast as a rejected upload.
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.profileFailedText);
            }
            finally
            {
                IsLoaderVisible = false;
            }
        }
    }
}
