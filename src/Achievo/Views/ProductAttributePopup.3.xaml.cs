namespace ALNERIO.Achievo.Views;

public partial class ProductAttributePopup
{
}
