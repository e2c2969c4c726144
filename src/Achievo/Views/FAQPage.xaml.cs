/*
 * Loads the FAQ articles for one menu and shows each one as a collapsible question-and-answer
 * block added to the page's layt container. The constructor asks the view model for a JSON string
 * of articles, then builds one Expander per article on the main thread. Each Expander's header is
 * the article title with a down arrow, and its body is the article's full text rendered as HTML.
 * Taps on a header stack flip an arrow image between two icons, list selection shows one answer at
 * a time through each article's isAnswerVisible flag, and the back button pops the page.
 */
using ALNERIO.Achievo.ComponentData;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.FAQPageModel;
using ALNERIO.Achievo.ViewModels;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;

namespace ALNERIO.Achievo.Views;

public partial class FAQPage : ReactiveUI.Maui.ReactiveContentPage<FaqPageViewModel>
{
	/// <summary>
	/// The menuID is passed both to the view model and to the JSON fetch, so both work with the
	/// same menu.
	/// </summary>
	public FAQPage(string menuID)
	{
		InitializeComponent();
		ViewModel = new FaqPageViewModel(menuID);
		ObservableCollection<Expander> selected = new ObservableCollection<Expander>();
		// One recognizer is shared by every header stack built in the loop; the handler finds the
		// tapped stack through its sender.
		var _tap = new TapGestureRecognizer();
		_tap.Tapped += _tap_Tapped;


		// The rest of the constructor runs later on the UI thread, so the page can appear before
		// the articles arrive and the controls are built.
		MainThread.BeginInvokeOnMainThread(async () =>
		{

			string name =await ViewModel.fillFaqPage(menuID);
			// A null or empty result adds nothing, so the page stays empty.
			if (!string.IsNullOrEmpty(name))
			{
				int count = 0;
				// The string must be a JSON array of FaqArticles; each element becomes one
				// Expander, in array order.
				ObservableCollection<FaqArticles> items = JsonConvert.DeserializeObject<ObservableCollection<FaqArticles>>(name);
				ObservableCollection<FaqArticles> detailsObject = items;
				foreach (var item in detailsObject)
				{

					var desiredString = "";
					// Only text that contains an img tag goes through
					// CmsData.PopulateWebviewImageData, which is awaited; other text is used as it
					// stands.
					if (item.fullText.Contains("<img"))
					{
						desiredString = await CmsData.PopulateWebviewImageData(item.fullText);
					}
					else
					{
						desiredString = item.fullText;
					}
						var imageView = new Image
						{
							Source = "icon_outlined_directional_right.png",
							HeightRequest = 16,
							WidthRequest = 16,
							HorizontalOptions = LayoutOptions.Start,
							VerticalOptions = LayoutOptions.Center
                    };
					var boxViewOne = new Microsoft.Maui.Controls.BoxView
					{
						BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb("#fafafa"),
						HeightRequest = 0.1,
						HorizontalOptions = LayoutOptions.FillAndExpand,
					};

					var di = new DataTrigger(typeof(Image))
					{
						Binding = new Microsoft.Maui.Controls.Binding()
						{
							Source = RelativeBindingSourceMode.FindAncestor,
							Path = "IsExpanded"
						},
						Value = "True"
					};

					di.Setters.Add(new Microsoft.Maui.Controls.Setter()
					{
						Property = Image.SourceProperty,
						Value = "icon_outlined_directional_right.png"
					});

					imageView.Triggers.Add(di);
					var headerStack = new StackLayout
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb("#fafafa"),
						VerticalOptions = LayoutOptions.FillAndExpand,
						Orientation = StackOrientation.Vertical,

					};

					headerStack.Children.Add(imageView);
					headerStack.Children.Add(boxViewOne);

					var boxViewTwo = new Microsoft.Maui.Controls.BoxView
					{
						BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb("#fafafa"),
						HeightRequest = 0.1,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.Start,
					};

					headerStack.Children.Add(boxViewOne);
					headerStack.Children.Add(imageView);
					headerStack.Children.Add(boxViewTwo);
					headerStack.GestureRecognizers.Add(_tap);

					var expander = new Expander();
					expander.Padding = new Thickness(10, 00, 10, 0);
					var grid = new Grid
					{
						Padding = new Thickness(10),
						RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition { Height = GridLength.Auto }
				},
						ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition {Width = GridLength.Star }
				}
					};
					var faqAnswerLabel = new Microsoft.Maui.Controls.Label
					{
						Text = desiredString,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.StartAndExpand,
						TextColor = Microsoft.Maui.Graphics.Color.FromArgb("#2e2d2d"),
					};

				// The answer is shown as HTML, so markup in fullText, or in the text returned from
				// the image step, is rendered instead of displayed as raw tags.
				faqAnswerLabel.TextType = TextType.Html;
					expander.Header = new HorizontalStackLayout
				{
					Children =
					{
						new Microsoft.Maui.Controls.Label
						{
							Text = item.title,
							TextColor = Microsoft.Maui.Graphics.Color.FromArgb("#262626"),

							HorizontalOptions = LayoutOptions.FillAndExpand,
							VerticalOptions = LayoutOptions.FillAndExpand,
							VerticalTextAlignment = TextAlignment.Center,
							HeightRequest = 40,
							WidthRequest = 360,
							FontSize = 13
						},
						new Microsoft.Maui.Controls.BoxView
						{
							BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb("#ccc"),
							HeightRequest = 0.1,
							HorizontalOptions = LayoutOptions.FillAndExpand
						},
						new Image {
							Source = "icon_outlined_directional_down.png",
							HeightRequest = 16,
							WidthRequest = 16,
							HorizontalOptions = LayoutOptions.End,
							Margin = new Thickness(-10,0, 0, -4)
						}

					}
				};

					grid.Children.Add(faqAnswerLabel);
					expander.Content = grid;
					expander.Padding = new Thickness(10);

					count = count + 1;
					// Each article adds two children to layt, an empty ScrollView and then the
					// Expander, so layt ends with twice as many new children as there are
					// articles.
					layt.Add(new ScrollView());
					layt.Add(expander);
				}
			}
		});
	}



	/// <summary>
	/// Expects the sender to be a StackLayout whose first child is an Image, which is how the
	/// constructor fills headerStack. ClassId holds the open or closed state.
	/// </summary>
	private void _tap_Tapped(object sender, EventArgs e)
	{
		var stackTest = sender as StackLayout;
		var imageView = stackTest.Children[0] as Image;
		// An empty ClassId counts as closed. For example, the first tap turns an empty value into
		// opened and shows the down icon, and a second tap sets closed and shows the right icon.
		if (string.IsNullOrEmpty(imageView.ClassId) || imageView.ClassId == "closed")
		{
			imageView.ClassId = "opened";
		}
		else if (imageView.ClassId == "opened")
		{
			imageView.ClassId = "closed";
		}

		if (imageView.ClassId == "opened")
		{

			imageView.Source = ImageSource.FromFile("icon_outlined_directional_down.png");
		}
		else
		{
			imageView.Source = ImageSource.FromFile("icon_outlined_directional_right.png");
		}
	}





	private void PointDetailsList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
	{

	}

	/// <summary>
	/// Gives the list one open answer at a time. The selected item must be a FaqArticles whose id
	/// matches an article in ViewModel.articles.
	/// </summary>
	private void FaqDetailsList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
	{
		var elementSelected = e.SelectedItem as FaqArticles;
		var itemsToHide = ViewModel.articles;
		// Every answer is hidden first, so the answer that was open before closes when another
		// item is picked.
		itemsToHide.ToList().ForEach(x => { x.isAnswerVisible = false; });

		// Matching is by id, not by reference, so a selected object that is a different instance
		// with the same id still finds its article.
		var myItem = itemsToHide.Where(x => x.id.Equals(elementSelected.id)).FirstOrDefault();
		myItem.isAnswerVisible = true;

		ViewModel.articles = itemsToHide;

	}

    /// <summary>
    /// Pops the top page off the navigation stack of the application's main page, on the UI thread.
    /// </summary>
    private async void BackBtn_Tapped(object sender, EventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PopAsync();

        });
    }
}
