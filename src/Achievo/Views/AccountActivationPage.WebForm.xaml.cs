/*
 * Localizes the activation page and loads a self-registration web form into its WebView.
 * getLanguage parses the shared language JSON and copies the strings for the user's culture onto
 * the page's labels. Once the WebView finishes navigating, ActivationWeb_Navigated injects a root
 * element and app data, starts the form loader, and later adds a blur check on the alternative
 * mobile number field.
 */
using Acr.UserDialogs;
using ALNERIO.Achievo.Constants;
using ZXing.Net.Maui.Controls;
using Microsoft.Maui.ApplicationModel.Communication;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.ViewModels;
using Newtonsoft.Json;
using ReactiveUI.Maui;
using CheckBox = Microsoft.Maui.Controls.CheckBox;

namespace ALNERIO.Achievo.Views;

public partial class AccountActivationPage : ReactiveContentPage<AccountActivationPageViewModel>
{
	/// <summary>
	/// Errors from parsing or lookup are caught and ignored, so the labels keep their XAML text.
	/// </summary>
	private void getLanguage()
	{
		try
		{
			// Parses the JSON again on each call and stores the list globally for other code to
			// use.
			AppConstants.ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<List<Language>>(AppConstants.ApiUrl.ApiLanguageJson);

			List<Language> data = AppConstants.ApiUrl.MultiLanguage;


			// With no culture set, no entry is chosen and the labels stay as they are.
			if (!string.IsNullOrEmpty(Global.userdata.culture))
			{
				// Compares names case-insensitively, so "EN-US" matches "en-us". If several
				// entries match, the first one in list order is used.
				AppConstants.ApiUrl.SelectedCultureTrans = data.ToList()
.Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower()).FirstOrDefault();

				if (AppConstants.ApiUrl.SelectedCultureTrans != null)
				{

					pageTitle.Text = AppConstants.ApiUrl.SelectedCultureTrans.AboutUsPageTitle;
					EditFormText.Text = AppConstants.ApiUrl.SelectedCultureTrans.EditForm;
					Activate.Text = AppConstants.ApiUrl.SelectedCultureTrans.Activate;
					PasswordSubSectionTitleLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.SetPassword;
					Password1PromptLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.PasswordTextTrans;
					Password2PromptLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.ConfirmPassword;
					SecQuestionSubSectionTitleLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.SetSecurityQuestion;
					SecQuestionPicker.Title = AppConstants.ApiUrl.SelectedCultureTrans.SelectASecurityQuestion;
					SecAnswerPromptLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.SecurityAnswer;
					txtPleaseAccept.Text = AppConstants.ApiUrl.SelectedCultureTrans.PleaseAccept;
					notiPrefLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.NotificationPreferrence;
					textTandC.Text = AppConstants.ApiUrl.SelectedCultureTrans.TermsAndConditions;
					ActivateButton.Text = AppConstants.ApiUrl.SelectedCultureTrans.BtnActivateTrans;
				}
			}



		}
		catch (Exception ex)
		{
		}
	}

    /// <summary>
    /// Runs after each navigation. The steps must run in this order: the root element, then the
    /// data global, then the loader call.
    /// </summary>
    private async void ActivationWeb_Navigated(object sender, WebNavigatedEventArgs e)
    {
        try
        {
            // Creates the container whose id is passed to the loader call below.
            string script = @"document.body.innerHTML +='<div id=""selfRegistrationRoot""></div>';";
            await ActivationWeb.EvaluateJavaScriptAsync(script);


            // Sets the data before the loader call, so it is present when the loader runs.
            string script1 = "this.window.__selfRegistrationAppData__=" + AppConstants.Web.ActivationWebHtml + ";";
            await ActivationWeb.EvaluateJavaScriptAsync(script1);

			await ActivationWeb.EvaluateJavaScriptAsync("this.window.loadSelfRegistrationInDom('selfRegistrationRoot');");

            // Gives the form six seconds to render before its fields are looked up by name. If a
            // field is missing, the script below fails in the page.
            await Task.Delay(6000);

            // JavaScript string replace changes only the first match, so "+91 98765-43210" becomes
            // "9876543210". Any non-200 response shows an alert and moves focus back to the field.
            await ActivationWeb.EvaluateJavaScriptAsync("document.body.style.minHeight='900px';"+
				"document.getElementsByName(\"Alternative Mobile Number\")[0].addEventListener(\"blur\", function () {\r\nvar xhr = new XMLHttpRequest();\r\n    var data={\r\n    mobileNumber: document.getElementsByClassName('form-control')[0].value.replace(\"+91 \",\"\").replace(\"-\",\"\"),\r\n    additionalMobileNumber: document.getElementsByName(\"Alternative Mobile Number\")[0].value,\r\n    userName: document.querySelectorAll('input[name=\"Username\"]')[0].value\r\n     };\r\n     data = JSON.stringify(data);\r\nxhr.open(\"POST\", \"https://api.participant.example/v1.0/participant/checkUniqueData\", true);\r\n\r\nxhr.setRequestHeader(\"Content-type\", \"application/json\");\r\n\r\n\r\n\r\nxhr.onreadystatechange = function () { // Call a function when the state changes.\r\n\r\n    if (xhr.readyState == 4) {\r\n\r\n        if (xhr.status == 200) {\r\n\r\n            console.log(\"Success! Data received:\", xhr.responseText);\r\n\r\n        } else {\r\n            alert(\"Mobile number exists\");\r\n\r\n            document.getElementsByName(\"Alternative Mobile Number\")[0].focus();\r\n\r\n            return;\r\n\r\n        }\r\n\r\n    }\r\n\r\n}\r\n\r\nxhr.send(data);});");
            
        }
        catch (Exception)
        {
        }

        // Placed after the try block, so the flag is cleared even when script injection fails.
        AppConstants.IsResuming = false;
    }
}
