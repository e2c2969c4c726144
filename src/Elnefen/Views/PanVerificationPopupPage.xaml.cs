/*
 * Collects a PAN number and a photo of the card in a popup, where the photo comes from the camera
 * or the gallery. The isPlaceholderImage flag is shared across the page: the constructor sets it,
 * a successfully loaded photo clears it, and submit reads it. Submit closes the popup only when
 * both inputs are present. Exceptions in each handler are caught and written to the console.
 */
using Mopups.Services;
using Mopups.Pages;
using Mopups.Animations;
using Mopups.Enums;
using Microsoft.Maui.Controls;

namespace ALNERIO.Achievo.Views;

public partial class PanVerificationPopupPage : PopupPage
{
    private const string PlaceholderImageSource = "placeholder.png";
    /// <summary>
    /// Submit checks this flag rather than PanImage.Source to decide whether a real photo was
    /// chosen.
    /// </summary>
    private bool isPlaceholderImage = true;

    public PanVerificationPopupPage()
    {
        InitializeComponent();
        // Set the placeholder image initially
        PanImage.Source = PlaceholderImageSource;
        isPlaceholderImage = true;

    }



    private async void OnUploadImageClicked(object sender, EventArgs e)
    {
        try
        {
            // Cancel or dismissing the sheet gives an answer other than Camera or Gallery, so
            // nothing happens.
            string action = await DisplayActionSheet("Upload Image", "Cancel", null, "Camera", "Gallery");

            if (action == "Camera")
            {
                await PickImageFromCamera();
            }
            else if (action == "Gallery")
            {
                await PickImageFromGallery();
            }
        }
        catch(Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private async Task PickImageFromCamera()
    {
        try
        {
            var image = await MediaPicker.CapturePhotoAsync();
            // A null result means no photo was taken, so the placeholder and the flag stay
            // unchanged and an alert is shown instead.
            if (image != null)
            {
                var stream = await image.OpenReadAsync();

                // Set the Image source to the selected image
                PanImage.Source = ImageSource.FromStream(() => stream);
                isPlaceholderImage = false; // Mark as not a placeholder
            }
            else
            {
                await DisplayAlert("Alert", "Upload the PAN Card", "ok");
            }
        }
        catch(Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private async Task PickImageFromGallery()
    {
        try
        {
            var image = await MediaPicker.PickPhotoAsync();
            // As with the camera, a null pick leaves the placeholder and the flag unchanged.
            if (image != null)
            {
                var stream = await image.OpenReadAsync();

                // Set the Image source to the selected image
                PanImage.Source = ImageSource.FromStream(() => stream);
                isPlaceholderImage = false; // Mark as not a placeholder
            }
            else
            {
                await DisplayAlert("Alert", "Upload the PAN Card", "ok");

            }
        }
        catch(Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private async void OnSubmitClicked(object sender, EventArgs e)
    {
        try
        {
            // Validate input
            if (string.IsNullOrEmpty(PanEntry.Text))
            {
                await DisplayAlert("Alert", "Please enter a PAN number.", "OK");
                return;
            }

            if (isPlaceholderImage) // Check if placeholder is used
            {
                await DisplayAlert("Alert", "Please upload an image.", "OK");
                return;
            }

            await DisplayAlert("Success", "Pan Submitted Successfully", "ok");

            // Close the popup
            await MopupService.Instance.PopAsync();
        }
        catch(Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
