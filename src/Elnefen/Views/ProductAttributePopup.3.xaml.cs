/*
 * Code-behind of the product attribute popup page: PrintLabelView binds to the print label view
 * model and the page itself binds to the attribute view model. Handlers on two pickers build new
 * PrintSettings from the chosen printer or format and copy the result into the attribute view
 * model, so Save sends the current choice. Each picker fades out while it updates and fades back
 * in afterwards. A helper builds a label template bound to an item's external identifier, using a
 * style looked up first in the page's resources and then in the application's.
 */
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Views;

public partial class ProductAttributePopup : Mopups.Pages.PopupPage
{
    
    public ProductAttributePopup(ProductAttributePopupViewModel vm, PrintLabelViewModel printLabelViewModel, GetSerialNumberViewModel getSerialNumberViewModel)
    {
        try
        {
            InitializeComponent();
            
            // Shows the custom printer menu in the shared print label view model before it is
            // bound below.
            printLabelViewModel.IsCustomPrinterMenuVisible = true;
            // Starts the attribute view model with whatever print setting is already current.
            vm.PrintSettings = printLabelViewModel.CurrentPrintSetting;

            PrintLabelView.BindingContext = printLabelViewModel;
            BindingContext = vm;

            #region Combobox update
            // Two handlers share this event and run in the order they were added: this one drops
            // focus, then the next one applies the printer choice.
            CustomPrintersPicker.SelectedIndexChanged += (s, e) =>
            {
                CustomPrintersPicker.Unfocus();
            };

            CustomPrintersPicker.SelectedIndexChanged += async (s, e) =>
            {
                await CustomPrintersPicker.FadeTo(0);
                if (CustomPrintersPicker.SelectedItem != null)
                {
                    var customPrinter = CustomPrintersPicker.SelectedItem as CustomPrinter;

                    var printSettings = new PrintSettings
                    {
                        PrinterSerial = customPrinter.Serial,
                        FormatName = printLabelViewModel.CurrentPrintSetting == null || String.IsNullOrEmpty(printLabelViewModel.CurrentPrintSetting.FormatName) ? null : printLabelViewModel.CurrentPrintSetting.FormatName,
                    };

                    printLabelViewModel.CurrentPrintSetting = printSettings;
                    printLabelViewModel.CurrentPrinterName = customPrinter.Name;
                    printLabelViewModel.CurrentPrinterSerial = customPrinter.Serial;
                    // Reload runs on the thread pool and is not awaited, so the picker fades back
                    // in before the reload finishes.
                    Task.Run(async () => await printLabelViewModel.Reload());
                }
                await CustomPrintersPicker.FadeTo(1);
            };

            CustomPrintFormatsPicker.SelectedIndexChanged += async (s, e) =>
            {
                // Synced before the change too, so the early returns below still leave the
                // attribute view model with the current setting.
                vm.PrintSettings = printLabelViewModel.CurrentPrintSetting;
                await CustomPrintFormatsPicker.FadeTo(0);

                if (CustomPrintFormatsPicker.SelectedItem is PrintFormatOption spof)
                {
                    if (spof.IsDefault)
                    {
                        // A default format needs a known printer serial; without one nothing
                        // changes.
                        if (printLabelViewModel.CurrentPrinterSerial == null)
                        {
                            await CustomPrintFormatsPicker.FadeTo(1);
                            return;
                        }

                        var printSettings = new PrintSettings
                        {
                            PrinterSerial = printLabelViewModel.CurrentPrinterSerial,
                            FormatName = null,
                        };

                        printLabelViewModel.CurrentPrintSetting = printSettings;
                    }
                    else
                    {
                        // Without a custom printer matching the current serial nothing changes and
                        // the handler returns early.
                        var printer = printLabelViewModel.CustomPrinters?.FirstOrDefault(x => x.Serial == printLabelViewModel.CurrentPrinterSerial);
                        if (printer == null)
                        {
                            await CustomPrintFormatsPicker.FadeTo(1);
                            return;
                        }

                        // Formats are matched by Name against the option's FormatName on the
                        // printer found above.
                        var pf = printer.PrintFormats!.FirstOrDefault(x => x.Name == spof.FormatName);
                        if (pf == null)
                        {
                            // Shown when the chosen format is not among that printer's formats;
                            // the setting stays unchanged.
                            DialogService.ShowAlert(AppResources.TitleInformationText, AppResources.TitleInformationText);
                            await CustomPrintFormatsPicker.FadeTo(1);
                            return;
                        }

                        var printSettings = new PrintSettings
                        {
                            FormatName = pf.Name,
                            PrinterSerial = printLabelViewModel.CurrentPrinterSerial,
                        };

                        printLabelViewModel.CurrentPrintSetting = printSettings;
                    }
                }
                // Also reached when the selected item is not a PrintFormatOption, in which case it
                // just copies the unchanged setting.
                vm.PrintSettings = printLabelViewModel.CurrentPrintSetting;
                await CustomPrintFormatsPicker.FadeTo(1);                
            };
            #endregion
        }
        catch (Exception exception)
        {
            ExceptionHandling.TrackError(exception);
        }       
    }

    #region External identifier template
    /// <summary>
    /// Each item gets a new Label whose text is bound to the nested path
    /// attributes.externalIdentifier on that item's binding context.
    /// </summary>
    private DataTemplate CreateExternalIdentifierTemplate() => new DataTemplate(() =>
    {
        var label = new Label
        {
            Style = FindStyle("labelDarkGraySemiBold"),
            FontSize = 12d,
            FontAutoScalingEnabled = true,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            TextColor = Colors.Black,
        };
        label.SetBinding(Label.TextProperty, "attributes.externalIdentifier");
        return label;
    });

    private Style? FindStyle(string key)
    {
        // Page resources take precedence over application resources. The result is null if neither
        // holds the key, if no Application exists, or if the value is not a Style.
        if (Resources.TryGetValue(key, out var value) || Application.Current?.Resources.TryGetValue(key, out value) == true)
        {
            return value as Style;
        }
        return null;
    }
    #endregion
}
