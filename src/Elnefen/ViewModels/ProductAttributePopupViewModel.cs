/*
 * A popup view model holds the product attributes a user edits before saving: label and print
 * settings, digit counts, identifiers, process steps and the pieces of a serial number, all as
 * reactive properties the view binds to. Commands act on that shared state. Save completes a
 * TaskCompletionSource passed in as the command parameter with a ProductQuantityChangedDTO built
 * from the current values. The serial commands write StartSerial into SerialNumberFormField and
 * rebuild SerialNumber from SerialNumberFormFields and SerialNumberFormat. The generate command
 * then also asks the local database of the injected GetSerialNumberViewModel for the number.
 * Product, SerialNumberFormat and both form-field properties are dereferenced without null checks,
 * so they must be set before those commands run.
 */
using ALNERIO.Achievo.Models;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.ViewModels {
    public class ProductAttributePopupViewModel : BaseViewModel
    {
        /// <summary>
        /// Only read by the generate command, which takes the production line ID from it.
        /// </summary>
        private Product1? _product;
        public Product1? Product { get => _product; set => this.RaiseAndSetIfChanged(ref _product, value); }

        private string? _labelPrint = null;
        public string LabelPrint { get => _labelPrint; set => this.RaiseAndSetIfChanged(ref _labelPrint, value); }

        private PrintSettings? _printSettings = null;
        public PrintSettings? PrintSettings { get => _printSettings; set => this.RaiseAndSetIfChanged(ref _printSettings, value); }

        /// <summary>
        /// Kept as double, but Save truncates each digit count with an int cast, so 5.7 is sent as
        /// 5.
        /// </summary>
        private double _digitsCount = 5d;
        public double DigitsCount { get => _digitsCount; set => this.RaiseAndSetIfChanged(ref _digitsCount, value); }

        private double _hourDigitsCount = 5d;
        public double HourDigitsCount { get => _hourDigitsCount; set => this.RaiseAndSetIfChanged(ref _hourDigitsCount, value); }

        private double _minuteDigitsCount = 5d;
        public double MinuteDigitsCount { get => _minuteDigitsCount; set => this.RaiseAndSetIfChanged(ref _minuteDigitsCount, value); }

        private double _secondDigitsCount = 5d;
        public double SecondDigitsCount { get => _secondDigitsCount; set => this.RaiseAndSetIfChanged(ref _secondDigitsCount, value); }

        private string? _externalIdentifier;
        public string? ExternalIdentifier { get => _externalIdentifier; set => this.RaiseAndSetIfChanged(ref _externalIdentifier, value); }

        private string? _lastProductSerial;
        public string? LastProductSerial { get => _lastProductSerial; set => this.RaiseAndSetIfChanged(ref _lastProductSerial, value); }
                
        /// <summary>
        /// Passed to Save as CompletitionSteps; the DTO receives this same collection instance.
        /// </summary>
        private ObservableCollection<Operation> _processSteps = new ObservableCollection<Operation>();
        public ObservableCollection<Operation> ProcessSteps { get => _processSteps; set => this.RaiseAndSetIfChanged(ref _processSteps, value); }

        private ObservableCollection<Operation> _processStepsForFavour = new ObservableCollection<Operation>();
        public ObservableCollection<Operation> ProcessStepsForFavour { get => _processStepsForFavour; set => this.RaiseAndSetIfChanged(ref _processStepsForFavour, value); }

        private bool _isCompensationRating = false;
        public bool IsCompensationRating { get => _isCompensationRating; set => this.RaiseAndSetIfChanged(ref _isCompensationRating, value); }

        private DateTime? _dueDate = null;
        public DateTime? DueDate { get => _dueDate; set => this.RaiseAndSetIfChanged(ref _dueDate, value); }

        private int? _usage = null;
                
        public int? Usage { get => _usage; set => this.RaiseAndSetIfChanged(ref _usage, value); }

        public IObservable<bool> DoPrintLabel { get; private set; }

        private SerialNumberFormat? _serialNumberFormat = null;
        public SerialNumberFormat? SerialNumberFormat { get => _serialNumberFormat; set => this.RaiseAndSetIfChanged(ref _serialNumberFormat, value); }

        /// <summary>
        /// The increase and decrease command keeps this at or above zero, and both serial commands
        /// write it as plain decimal text into SerialNumberFormField.
        /// </summary>
        private long _startSerial = 0;
        public long StartSerial { get => _startSerial; set => this.RaiseAndSetIfChanged(ref _startSerial, value); }

        public IObservable<bool> DoGenerateSerialNumber { get; private set; }

        /// <summary>
        /// Preview text rebuilt by both serial commands and sent unchanged to the local database
        /// and to Save.
        /// </summary>
        private string _serialNumber = "";
        public string SerialNumber { get => _serialNumber; set => this.RaiseAndSetIfChanged(ref _serialNumber, value); }

        /// <summary>
        /// Set to true as soon as the generate command runs, whatever the outcome, and nothing in
        /// this class sets it back to false.
        /// </summary>
        private bool _generateSerialNumber = false;
        public bool GenerateSerialNumber { get => _generateSerialNumber; set => this.RaiseAndSetIfChanged(ref _generateSerialNumber, value); }

        /// <summary>
        /// Turned into a dictionary keyed by Name on every use, so two fields with the same Name
        /// make ToDictionary throw.
        /// </summary>
        private ObservableCollection<FormField> _serialNumberFormFields;
        public ObservableCollection<FormField> SerialNumberFormFields { get => _serialNumberFormFields; set => this.RaiseAndSetIfChanged(ref _serialNumberFormFields, value); }

        /// <summary>
        /// Receives StartSerial as its Value; the new number appears in SerialNumber only if this
        /// is one of the instances in SerialNumberFormFields.
        /// </summary>
        private FormField? _serialNumberFormField;
        public FormField? SerialNumberFormField { get => _serialNumberFormField; set => this.RaiseAndSetIfChanged(ref _serialNumberFormField, value); }
        
        /// <summary>
        /// Invoked after every PopAllAsync in Close, Cancel and Save, so the owner learns the popup
        /// has gone.
        /// </summary>
        public Action? Closing { get; set; }

        /// <summary>
        /// Callbacks for the generate command: error when the returned result carries an exception,
        /// success otherwise.
        /// </summary>
        public Action? GenerateSerialNumberError { get; set; }
        public Action? GenerateSerialNumberSuccess { get; set; }

        public IReactiveCommand Close;
        public IReactiveCommand Cancel;
        public IReactiveCommand ReprintPackingCommand;
        /// <summary>
        /// Takes an object parameter; only a TaskCompletionSource&lt;ProductQuantityChangedDTO?&gt;
        /// receives a result, but the popups are closed in every case.
        /// </summary>
        public IReactiveCommand<object, Task> Save;
        public IReactiveCommand GenerateSerialNumberCommand;
        public IReactiveCommand IncreaseDecreaseStartSerial;
        
        public ProductAttributePopupViewModel(PrintLabelViewModel printLabel, GetSerialNumberViewModel getSerialNumberParam, REST REST)
        {
            // Any exception during setup goes to ExceptionHandling.TrackError and is not rethrown,
            // so the commands after the failing one stay null.
            try
            {
                #region Command se cerere repriunt eticheta
                ReprintPackingCommand = ReactiveCommand.Create(async () =>
                {

                    // Checks run in order: label name, at least one digit, print settings. The
                    // first one that fails shows its alert and stops the command.
                    if (String.IsNullOrWhiteSpace(LabelPrint))
                    {
                        DialogService.ShowAlert(AppResources.TitleInformationText, AppResources.DialogLabelNameMissing);
                        return;
                    }
                    if (DigitsCount < 1)
                    {
                        DialogService.ShowAlert(AppResources.TitleInformationText, AppResources.DialogDigitsCountLapel);
                        return;
                    }
                    if (PrintSettings == null)
                    {
                        DialogService.ShowAlert(AppResources.TitleInformationText, AppResources.DialogPrintSettingProblem);
                        return;
                    }
                });
                #endregion

                #region Close popup
                // PopAllAsync removes every popup on the Mopups stack, not only this one; Cancel
                // below does the same.
                Close = ReactiveCommand.CreateFromTask(
                    async () => {
                        await Mopups.Services.MopupService.Instance.PopAllAsync();
                        Closing?.Invoke();
                    });
                #endregion

                #region Cancel
                Cancel = ReactiveCommand.CreateFromTask(
                    async () => {
                        await Mopups.Services.MopupService.Instance.PopAllAsync();
                        Closing?.Invoke();
                    });
                #endregion

                #region Command cerere nr de serie nou
                GenerateSerialNumberCommand = ReactiveCommand.Create(async () =>
                {
                    // StartSerial is written into the field first so the dictionary built on the
                    // next line already holds the new value.
                    SerialNumberFormField.Value = $"{StartSerial}";
                    
                    SerialNumber = FormatHelper.GenerateFormattedString(SerialNumberFormFields.ToDictionary(x => x.Name, x => x.Value), SerialNumberFormat.Format);

                    GenerateSerialNumber = true;

                    // The DTO carries the formatted string and the raw field values as JSON.
                    // LineID becomes null when the product has no production line, but Product
                    // itself must not be null.
                    var generateSerialNumberQueryDTO = new GenerateSerialNumberQueryDTO()
                    {
                        SerialNumber = SerialNumber,
                        SerialNumberFormat = SerialNumberFormat.Format,
                        LineID = Product.ProductionLine?.ID,
                        SN = FormatHelper.GenerateSerialNumberValuesJsonString(SerialNumberFormFields.ToDictionary(x => x.Name, x => x.Value))
                    };

                    // GenerateSerialNumber was already set to true above, so it stays true even
                    // when this request fails.
                    var result = await getSerialNumberParam.SerialNumberLocallDb.GenerateSerialNumber(generateSerialNumberQueryDTO);
                    if (result.Exception != null)
                    {
                        GenerateSerialNumberError?.Invoke();
                    }
                    else
                    {
                        GenerateSerialNumberSuccess?.Invoke();
                    }
                });
                #endregion

                #region Cerere Save 
                Save = ReactiveCommand.Create<object, Task>(async (item) =>
                {
                    if (item is TaskCompletionSource<ProductQuantityChangedDTO?> r)
                    {
                        if (r != null)
                        {
                            // An ExternalIdentifier is wrapped in a one-element array built with
                            // the number 1, while null stays null. The other values are copied
                            // from the current properties, and Format holds the JSON of the serial
                            // field values.
                            r.SetResult(new ProductQuantityChangedDTO()
                            {                               
                                ExternalIdentifiers = ExternalIdentifier == null ? null : new SerialNumberModel[1] { new SerialNumberModel(ExternalIdentifier, 1) },
                                LabelPrint = LabelPrint,
                                PrintSettings = PrintSettings,
                                DigitsCount = (int)DigitsCount,
                                HourDigitsCount = (int)HourDigitsCount,
                                MinuteDigitsCount = (int)MinuteDigitsCount,
                                SecondDigitsCount = (int)SecondDigitsCount,
                                LastProductSerial = LastProductSerial,
                                CompletitionSteps = ProcessSteps,
                                IsCompensationRating = IsCompensationRating,
                                DueDate = DueDate,
                                Usage = Usage,
                                SerialNumber = SerialNumber,
                                GenerateSerialNumber = GenerateSerialNumber,
                                Format = FormatHelper.GenerateSerialNumberValuesJsonString(SerialNumberFormFields.ToDictionary(x => x.Name, x => x.Value)),
                            });
                            
                        }

                    }
                    
                    // Runs for any parameter, so a call without a TaskCompletionSource closes the
                    // popups without producing a result.
                    await Mopups.Services.MopupService.Instance.PopAllAsync();
                    Closing?.Invoke();
                    
                });
                #endregion

                #region Comanda crestere/descrestere start serial
                IncreaseDecreaseStartSerial = ReactiveCommand.Create((string parameter) =>
                {
                    // Only "minus" and "plus" change the value; any other string leaves
                    // StartSerial as it is but still rebuilds the preview.
                    if (parameter == "minus")
                    {
                        StartSerial--;
                    }
                    else if (parameter == "plus")
                    {
                        StartSerial++;
                    }
                    
                    // For example, StartSerial 0 with "minus" becomes -1 and is reset to 0 here.
                    if (StartSerial < 0)
                    {
                        StartSerial = 0;
                    }

                    // Rebuilds the preview the same way as the generate command, but makes no
                    // database request and does not set GenerateSerialNumber.
                    SerialNumberFormField.Value = $"{StartSerial}";
                    SerialNumber = FormatHelper.GenerateFormattedString(SerialNumberFormFields.ToDictionary(x => x.Name, x => x.Value), SerialNumberFormat.Format);
                });
                #endregion

            }
            catch (Exception exception)
            {
                ExceptionHandling.TrackError(exception);
            }            
        }
    }
}
