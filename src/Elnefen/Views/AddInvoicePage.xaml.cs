/*
 * Builds the add-invoice page in code: title bar, invoice fields, file uploads and line items.
 */
using ALNERIO.Achievo.ViewModels;

namespace ALNERIO.Achievo.Views;

public partial class AddInvoicePage : ReactiveUI.Maui.ReactiveContentPage<AddInvoicePageViewModel>
{
	/// <summary>
	/// The form grid's enabled state is bound to the view model's EnablePage.
	/// </summary>
	private void InitializeComponent()
	{
		NavigationPage.SetHasBackButton(this, false);
		Grid leftTitleItems = new Grid()
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand,
			Padding = 8,
			RowDefinitions =
				{
					new RowDefinition() { Height = GridLength.Auto },
				},
			ColumnDefinitions =
				{
					new ColumnDefinition() { Width = GridLength.Auto },
					new ColumnDefinition() { Width = GridLength.Star },
					new ColumnDefinition() { Width = GridLength.Star }
				},
		};
		backBtn = new()
		{
			Source = "icon_cross.svg",
		};
		backBtn.Clicked += this.backBtn_Clicked;
		leftTitleItems.Children.Add(backBtn);

		Grid.SetRow(backBtn, 0);
		Grid.SetColumn(backBtn, 0);
		backBtn.WidthRequest = 35;
		backBtn.HeightRequest = 35;
		backBtn.HorizontalOptions = LayoutOptions.Start;
		backBtn.VerticalOptions=LayoutOptions.CenterAndExpand;
		backBtn.BackgroundColor= Colors.Transparent;

        HeaderText = new Label()
        {
            Text = "Add Invoice",
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        HeaderText.SetDynamicResource(Label.StyleProperty, "labelOTPPageHeading");

        Grid.SetRow(HeaderText, 0);
        Grid.SetColumn(HeaderText, 1);

        leftTitleItems.Children.Add(HeaderText);

        AddInvoiceSubmit = new Button()
		{
			Text = "Submit",
		};
		AddInvoiceSubmit.SetDynamicResource(Button.StyleProperty, "buttonPrimary");
		Grid.SetRow(AddInvoiceSubmit, 0);
        Grid.SetColumn(AddInvoiceSubmit, 2);
		leftTitleItems.Children.Add(AddInvoiceSubmit);

		NavigationPage.SetTitleView(this, leftTitleItems);

		Grid grid = new()
		{
			Margin = new Thickness(24),
			Padding = new Thickness(0, 0, 0, 0),
			RowSpacing = 20
		};

		grid.SetBinding(ContentPage.IsEnabledProperty, new Binding(nameof(AddInvoicePageViewModel.EnablePage)));

		grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        InvoicePicText = new Label()
        {
            VerticalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Center,
			Text = "Invoice Pic"
        };
        InvoicePicText.SetDynamicResource(Label.StyleProperty, "linkGrayLabelMediumStyle");
        grid.Children.Add(InvoicePicText);

        invoicePicAdd = new Image()
        {
            Source = "Addinvoice_add.svg",
            WidthRequest = 30,
			HeightRequest = 30,
			IsVisible = false,
			HorizontalOptions = LayoutOptions.EndAndExpand,
            BackgroundColor=Colors.Transparent,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(invoicePicAdd, 0);
        Grid.SetColumn(invoicePicAdd, 1);

        AddInvoiceMore = new TapGestureRecognizer()
        {
            NumberOfTapsRequired = 1
        };
        AddInvoiceMore.Tapped += uploadInvoice_Tapped;
		invoicePicAdd.GestureRecognizers.Add(AddInvoiceMore);

        grid.Children.Add(invoicePicAdd);

        AddInvoice = new StackLayout()
		{
			BackgroundColor = (Color)Application.Current.Resources["colorDarkPale"],
			Padding = new Thickness(20),
			Orientation = StackOrientation.Vertical,
			VerticalOptions = LayoutOptions.FillAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
		};

        Grid.SetRow(AddInvoice, 1);
        Grid.SetColumn(AddInvoice, 0);
		Grid.SetColumnSpan(AddInvoice, 2);

		grid.Children.Add(AddInvoice);

		Image img1 = new Image()
		{
			Source= "invoice3.png",
			HeightRequest = 40,
			WidthRequest=35
        };

		AddInvoice.Children.Add(img1);

		Frame uploadInvoiceFrame = new Frame()
        {
            HasShadow = false,
			Margin = new Thickness(0,10),
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			CornerRadius = 50,
			Padding = 10
        };
		uploadInvoiceFrame.SetDynamicResource(Microsoft.Maui.Controls.Frame.BorderColorProperty, "primaryColor");
		uploadInvoice = new TapGestureRecognizer()
		{
			NumberOfTapsRequired= 1
		};
		uploadInvoice.Tapped += uploadInvoice_Tapped;
		uploadInvoiceFrame.GestureRecognizers.Add(uploadInvoice);

		Grid.SetRow(uploadInvoiceFrame, 4);
		Grid.SetColumn(uploadInvoiceFrame, 1);

		StackLayout uploadContent = new StackLayout()
		{
			Orientation = StackOrientation.Horizontal,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.CenterAndExpand
		};
		Image plusIcon = new Image()
		{
			Source = "icon_orange_plus.svg",
			HeightRequest=20,
			WidthRequest=20,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			Margin=new Thickness(0,0,6,0)

        };
		uploadContent.Children.Add(plusIcon);

		UploadInvoiceText = new Label()
		{
			VerticalOptions = LayoutOptions.CenterAndExpand,
			Text = "Upload Invoice",
			TextTransform = TextTransform.None,
			FontSize=14,
			FontFamily = "Metropolis-SemiBold"
		};
		UploadInvoiceText.SetDynamicResource(Label.TextColorProperty,"primaryColor");
		UploadInvoiceText.BackgroundColor = (Color)Application.Current.Resources["colorWhite"];
		uploadContent.Children.Add(UploadInvoiceText);

		uploadInvoiceFrame.Content = uploadContent;
		AddInvoice.Children.Add(uploadInvoiceFrame);

        InvoiceFileListGrid = new Grid();
        Grid.SetRow(InvoiceFileListGrid, 1);
        Grid.SetColumn(InvoiceFileListGrid, 0);
        Grid.SetColumnSpan(InvoiceFileListGrid, 2);

        InvoiceFileList = new ListView
        {
            SeparatorVisibility = SeparatorVisibility.None,
            SelectionMode = ListViewSelectionMode.None,
            HasUnevenRows = false,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never
        };
        // A row per invoice file: its name and the cross that removes it (RemoveInvoice_Tapped
        // reads the file name from the image's ClassId).
        InvoiceFileList.ItemTemplate = new DataTemplate(() =>
        {
            Label fileName = new Label { VerticalOptions = LayoutOptions.Center, FontFamily = "Metropolis-Regular" };
            fileName.SetBinding(Label.TextProperty, "fileName");
            Image removeFile = new Image { Source = "icon_cross.svg", WidthRequest = 25, HeightRequest = 25, HorizontalOptions = LayoutOptions.End };
            removeFile.SetBinding(Element.ClassIdProperty, "fileName");
            TapGestureRecognizer removeFileTapped = new TapGestureRecognizer();
            removeFileTapped.Tapped += RemoveInvoice_Tapped;
            removeFile.GestureRecognizers.Add(removeFileTapped);
            return new ViewCell { View = new Grid { Children = { fileName, removeFile } } };
        });
        InvoiceFileListGrid.Children.Add(InvoiceFileList);
        grid.Children.Add(InvoiceFileListGrid);

        StackLayout invoiceNumberSection = new StackLayout()
        {
            Orientation = StackOrientation.Vertical
        };
        Grid.SetRow(invoiceNumberSection, 2);
        Grid.SetColumn(invoiceNumberSection, 0);
        Grid.SetColumnSpan(invoiceNumberSection, 2);

        InNumberText = new()
        {
            Text = "Invoice Number*",
            FontSize = 14,
            FontFamily = "Metropolis-Regular",
        };
		InNumberText.SetDynamicResource(Label.TextColorProperty, "colorDarkGray_2");
        invoiceNumberSection.Children.Add(InNumberText);

        invnumber = new()
        {
            Placeholder = "Enter Number",
            FontSize = 19,
            FontFamily = "Metropolis-Medium"
        };
		invnumber.SetAppThemeColor(Entry.TextColorProperty, (Color)Application.Current.Resources["colorDarkModeBlack"], (Color)Application.Current.Resources["colorWhite"]);
        invoiceNumberSection.Children.Add(invnumber);
        grid.Children.Add(invoiceNumberSection);

        StackLayout invoiceDateSection = new StackLayout()
        {
            Orientation = StackOrientation.Vertical
        };
        Grid.SetRow(invoiceDateSection, 3);
        Grid.SetColumn(invoiceDateSection, 0);
        Grid.SetColumnSpan(invoiceDateSection, 2);

        InDateText = new()
        {
            Text = "Invoice Date*",
            FontSize = 14,
            FontFamily = "Metropolis-Regular",
        };
        InDateText.SetDynamicResource(Label.TextColorProperty, "colorDarkGray_2");
        invoiceDateSection.Children.Add(InDateText);

        invoiceDateEntry = new()
        {
            Placeholder = "Select date",
            BackgroundColor = Colors.Transparent,
            FontSize = 19,
            TextColor = Color.FromArgb("#113564"),
            FontFamily = "Metropolis-SemiBold",
			HorizontalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetColumn(invoiceDateEntry, 0);
        Grid.SetColumnSpan(invoiceDateEntry, 2);

        invoicedate = new()
        {
            IsVisible = false,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            FontFamily= "Metropolis-SemiBold",
            TextColor = Color.FromArgb("#113564"),
        };
        Grid.SetColumn(invoicedate, 0);
        Grid.SetColumnSpan(invoicedate, 2);

        invoicedate.DateSelected += invoicedate_DateSelected;
        invoiceDateEntry.Focused += invoiceDate_Focused;

        Grid invoiceDate = new()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto },
            },
        };

        Image dateIcon = new()
        {
            Source = "icon_calendar.svg",
            WidthRequest = 25,
            HeightRequest = 25,
            HorizontalOptions = LayoutOptions.End,
            Margin=new Thickness(0,0,5,7)
        };
        Grid.SetColumn(dateIcon, 1);
        TapGestureRecognizer dateIconTapped = new TapGestureRecognizer();
        dateIconTapped.Tapped += DatePicker_Tapped;
        dateIcon.GestureRecognizers.Add(dateIconTapped);

        invoiceDate.Children.Add(invoiceDateEntry);
        invoiceDate.Children.Add(invoicedate);
        invoiceDate.Children.Add(dateIcon);

        invoiceDateSection.Children.Add(invoiceDate);
        grid.Children.Add(invoiceDateSection);

        AddProductLabel = new Label()
        {
            Text = "Products",
            TextColor = (Color)Application.Current.Resources["colorDarkGray_2"],
            FontSize = 19,
            FontFamily = "Metropolis-SemiBold",
            HorizontalOptions = LayoutOptions.StartAndExpand
        };
        Grid.SetRow(AddProductLabel, 4);
        Grid.SetColumn(AddProductLabel, 0);
        grid.Children.Add(AddProductLabel);

        AddProductFrame = new Frame()
        {
            HasShadow = false,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            CornerRadius = 50,
            Padding = 10,
        };
        AddProductFrame.SetDynamicResource(Microsoft.Maui.Controls.Frame.BorderColorProperty, "primaryColor");
        Grid.SetRow(AddProductFrame, 4);
        Grid.SetColumn(AddProductFrame, 1);
        AddProduct = new TapGestureRecognizer();
        AddProductFrame.GestureRecognizers.Add(AddProduct);

        StackLayout frameContents = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions=LayoutOptions.CenterAndExpand
        };
       Image addProdIcon = new Image()
       {
            Source="icon_orange_plus.svg",
            HeightRequest=20,
            WidthRequest=20,
            VerticalOptions=LayoutOptions.CenterAndExpand,
            Margin=new Thickness(0,0,6,0)
        };
        frameContents.Children.Add(addProdIcon);

        AddProdText = new Label()
        {
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Text = "Add Products",
            TextTransform = TextTransform.None,
            FontSize=14,
            FontFamily = "Metropolis-SemiBold"
        };
		AddProdText.SetDynamicResource(Label.TextColorProperty, "primaryColor");
		AddProdText.BackgroundColor = (Color)Application.Current.Resources["colorWhite"];

		frameContents.Children.Add(AddProdText);

        AddProductFrame.Content = frameContents;

        grid.Children.Add(AddProductFrame);

        AddItems = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0),
            Padding = new Thickness(0),

            RowDefinitions =
                {
                    new RowDefinition() { Height = GridLength.Auto },
                    new RowDefinition() { Height = GridLength.Auto },
                    new RowDefinition() { Height = GridLength.Auto },
                },
            ColumnDefinitions =
                {
                    new ColumnDefinition() { Width = GridLength.Star },
                    new ColumnDefinition() { Width = GridLength.Star },
                },
        };

        productCount = new Span();
        Label productCountLabel = new Label()
        {
            FontSize = 13,
            TextColor = Color.FromArgb("#505050"),
            FormattedText = new FormattedString()
            {
                Spans =
                        {
                            new Span() { Text = "Total Items: " },
                            productCount
                        }
            }
        };
        productCountLabel.FontFamily = "Metropolis-Regular";

        Grid.SetRow(productCountLabel, 1);
        Grid.SetColumn(productCountLabel, 0);
        AddItems.Children.Add(productCountLabel);

        Label AddItemsLabel = new Label()
        {
            Text = "Items",
            FontSize = 16,
            TextColor = Color.FromArgb("#505050"),
        };
        AddItemsLabel.FontFamily = "Metropolis-SemiBold";
        Grid.SetRow(AddItemsLabel, 0);
        Grid.SetColumn(AddItemsLabel, 0);
        AddItems.Children.Add(AddItemsLabel);

        Frame AddItemFrame = new Frame()
        {
            HasShadow = false,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            CornerRadius = 50,
            Padding = 10,
        };
        AddItemFrame.SetDynamicResource(Microsoft.Maui.Controls.Frame.BorderColorProperty, "primaryColor");
        Grid.SetRow(AddItemFrame, 0);
        Grid.SetRowSpan(AddItemFrame, 2);
        Grid.SetColumn(AddItemFrame, 1);

        AddItem = new TapGestureRecognizer();
        AddItemFrame.GestureRecognizers.Add(AddItem);

        StackLayout addItems = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };

        Image addItemsIcon = new()
        {
            WidthRequest = 25,
            HeightRequest = 25,
            Source = "icon_orange_plus.svg",
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        addItems.Children.Add(addItemsIcon);

        Label labelText = new Label
        {
            Text = "Add items",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            TextTransform = TextTransform.None,
            FontSize = 14,
            FontFamily = "Metropolis-SemiBold",
        };
        labelText.SetDynamicResource(Label.TextColorProperty, "primaryColor");
        labelText.BackgroundColor = (Color)Application.Current.Resources["colorWhite"];

        addItems.Children.Add(labelText);

        AddItemFrame.Content = addItems;

        AddItems.Children.Add(AddItemFrame);

        lstLineItems = new ListView
        {
            SelectionMode = ListViewSelectionMode.None,
            HasUnevenRows = true,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            RowHeight = 5
        };
        // A row per line item: the product, its quantity and value, and the cross that removes it
        // (RemoveProduct_Tapped takes the line item from the image's BindingContext).
        lstLineItems.ItemTemplate = new DataTemplate(() =>
        {
            Label productName = new Label { FontFamily = "Metropolis-SemiBold" };
            productName.SetBinding(Label.TextProperty, "productName");
            Entry quantity = new Entry { Placeholder = "Quantity", Keyboard = Keyboard.Numeric, HorizontalOptions = LayoutOptions.FillAndExpand };
            quantity.SetBinding(Entry.TextProperty, "quantity");
            Entry value = new Entry { Placeholder = "Value", Keyboard = Keyboard.Numeric, HorizontalOptions = LayoutOptions.FillAndExpand };
            value.SetBinding(Entry.TextProperty, "value");
            Image removeProduct = new Image { Source = "icon_cross.svg", WidthRequest = 25, HeightRequest = 25 };
            TapGestureRecognizer removeProductTapped = new TapGestureRecognizer();
            removeProductTapped.Tapped += RemoveProduct_Tapped;
            removeProduct.GestureRecognizers.Add(removeProductTapped);
            return new ViewCell { View = new VerticalStackLayout { productName, new HorizontalStackLayout { quantity, value, removeProduct } } };
        });
        Grid.SetRow(lstLineItems, 2);
        Grid.SetColumn(lstLineItems, 0);
        Grid.SetColumnSpan(lstLineItems, 2);

        AddItems.Children.Add(lstLineItems);

        Grid.SetRow(AddItems, 4);
        Grid.SetColumnSpan(AddItems, 2);
        Grid.SetColumn(AddItems, 0);
        grid.Children.Add(AddItems);

        BoxView separator = new()
        {
            BackgroundColor = Colors.LightGray,
            HeightRequest = 1,
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetRow(separator, 6);
        Grid.SetColumn(separator, 0);
        Grid.SetColumnSpan(separator, 2);
        grid.Children.Add(separator);

        StackLayout totalAmountSection = new StackLayout()
        {
            VerticalOptions = LayoutOptions.Start,
            IsVisible = false
        };
        Grid.SetRow(totalAmountSection, 7);
        Grid.SetColumn(totalAmountSection, 0);
        Grid.SetColumnSpan(totalAmountSection, 2);

        TotAmtText = new()
        {
            Text = "Total Amount",
            FontSize = 14,
            FontFamily = "Metropolis-Regular",
        };
		TotAmtText.SetDynamicResource(Label.TextColorProperty, "colorDarkGray_2");

		totalAmountSection.Children.Add(TotAmtText);

        txtAmt = new()
        {
            Placeholder = "Enter Amount",
            Keyboard = Keyboard.Numeric,
            IsEnabled = true,
            HorizontalOptions = LayoutOptions.FillAndExpand,

        };
        txtAmt.SetDynamicResource(Entry.StyleProperty, "labelOTPPageHeading");
        totalAmountSection.Children.Add(txtAmt);

        grid.Children.Add(totalAmountSection);

        addProductFormContents = new()
        {
            Margin = new Thickness(-3),
            Padding = new Thickness(0),
            HasShadow = false
        };
        addProductFormContents.StyleId = "addProductFormContents";
        Grid.SetRow(addProductFormContents, 8);
        Grid.SetColumn(addProductFormContents, 0);
        Grid.SetColumnSpan(addProductFormContents, 2);
        grid.Children.Add(addProductFormContents);

        this.Content = new ScrollView()
        {
            Content = grid
        };
    }
}
