namespace ALNERIO.Achievo.Views;

/// <summary>
/// A DatePicker that can hold no date: while NullableDate is null it shows PlaceHolder in place of
/// a date. Once the user picks a date, NullableDate takes it and the date is shown again in
/// _originalFormat.
/// </summary>
public class CustomDatePicker : DatePicker
{
    /// <summary>
    /// The display format used once a date is chosen; Format itself holds the placeholder while no
    /// date is set.
    /// </summary>
    public string _originalFormat = null;

    public static readonly BindableProperty PlaceHolderProperty =
        BindableProperty.Create(nameof(PlaceHolder), typeof(string), typeof(CustomDatePicker), string.Empty);

    public string PlaceHolder
    {
        get => (string)GetValue(PlaceHolderProperty);
        set => SetValue(PlaceHolderProperty, value);
    }

    public static readonly BindableProperty NullableDateProperty =
        BindableProperty.Create(nameof(NullableDate), typeof(DateTime?), typeof(CustomDatePicker), null, BindingMode.TwoWay);

    public DateTime? NullableDate
    {
        get => (DateTime?)GetValue(NullableDateProperty);
        set
        {
            SetValue(NullableDateProperty, value);
            UpdateDate();
        }
    }

    public CustomDatePicker()
    {
        // Confirming the date already shown raises no date change, so losing focus with no date
        // set takes the shown date as the choice.
        Unfocused += (sender, e) =>
        {
            if (NullableDate == null && Date.HasValue)
                NullableDate = Date;
        };
    }

    protected override void OnPropertyChanged(string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        if (propertyName == DateProperty.PropertyName && Date.HasValue && NullableDate != Date)
        {
            NullableDate = Date;
        }
    }

    /// <summary>
    /// Shows the placeholder while no date is set, and the original format once one is.
    /// </summary>
    private void UpdateDate()
    {
        if (NullableDate.HasValue)
        {
            if (_originalFormat != null)
                Format = _originalFormat;
        }
        else
        {
            Format = PlaceHolder;
        }
    }
}
