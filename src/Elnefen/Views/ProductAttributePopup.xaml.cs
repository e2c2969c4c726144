using Mopups.Pages;
using System.Collections.ObjectModel;
using Color = Microsoft.Maui.Graphics.Color;

namespace ALNERIO.Achievo.Views
{
    public partial class ProductAttributePopup : PopupPage
    {
        ObservableCollection<dynamic> AvailableAttributes = new ObservableCollection<dynamic>();

        private DataTemplate CreateProductTypeTemplate()
        {
            // The factory runs once per item, so each entry gets its own Label.
            return new DataTemplate(() =>
            {
                var label = new Label();
                // The path is resolved against each item at runtime, so items need this nested
                // member.
                label.SetBinding(Label.TextProperty, "attributes.productType");
                label.Style = FindStyle("labelDarkGraySemiBold");
                // These locally set values take precedence over the style's matching setters.
                label.FontSize = 12d;
                label.FontAutoScalingEnabled = true;
                label.HorizontalOptions = LayoutOptions.Center;
                label.VerticalOptions = LayoutOptions.Center;
                label.TextColor = Colors.Black;
                return label;
            });
        }

        private Style FindStyle(string key)
        {
            // The page's own resources win over application-wide ones; returns null when neither
            // has the key or the value isn't a Style.
            if (Resources.TryGetValue(key, out var value) || (Application.Current?.Resources.TryGetValue(key, out value) ?? false))
                return value as Style;
            return null;
        }

#if ELNEFEN_ORIGINAL
        private void lblAttribute_BindingContextChanged(object sender, EventArgs e)
        {
            var label = sender as Label;
            if (label == null)
                return;
            try
            {
                string text = label.Text;
                if (text != null)
                {
                    // Codes are compared lower-cased, so their casing doesn't matter; unmatched
                    // codes keep their text.
                    switch (text.ToLower())
                    {
                        case "musttexture":
                            // When no accepted parameter has this code, FirstOrDefault yields null
                            // and the label text is cleared.
                            lblAttribute.Text = Helpers.Constants._AcceptableParms.Where(t => t.Code == "Must Texturizing").FirstOrDefault()?.Description;
                            break;
                        case "produkttypisvegan":
                        case "producttypeisvegan":
                            lblAttribute.Text = Helpers.Constants._AcceptableParms.Where(t => t.Code == "Is Vegan").FirstOrDefault()?.Description;
                            break;
                        case "producttypevegetarian":
                            lblAttribute.Text = Helpers.Constants._AcceptableParms.Where(t => t.Code == "Is Vegetarian").FirstOrDefault()?.Description;
                            break;
                        case "producttypehalal":
                            lblAttribute.Text = Helpers.Constants._AcceptableParms.Where(t => t.Code == "Is Halal").FirstOrDefault()?.Description;
                            break;
                        case "producttypedairy":
                            lblAttribute.Text = Helpers.Constants._AcceptableParms.Where(t => t.Code == "Is Dairy").FirstOrDefault()?.Description;
                            break;
                        case "producttypeisbeef":
                            lblAttribute.Text = Helpers.Constants._AcceptableParms.Where(t => t.Code == "Is Beef").FirstOrDefault()?.Description;
                            break;
                    
                    }
                }


            }
            catch (Exception ex)
            {

            }
        }
#endif


        
    }


}
