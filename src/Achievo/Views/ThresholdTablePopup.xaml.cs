/*
 * Shows a popup table of threshold tiers for one promotion. The constructor stores the promotion
 * id and SKU name, then starts an unawaited load that fetches the promotion, deserializes its JSON
 * body into a list of ThresholdSku, and binds that list to the table. The column headers depend on
 * the shared AppConstants.Threshold.promotionMetricsOn setting.
 */
using Mopups.Services;
using Mopups.Pages;
using Mopups.Animations;
using Newtonsoft.Json;
using System.Net;
using ALNERIO.Achievo.Constants;
using static ALNERIO.Achievo.Models.ThresholdAwards;
using ALNERIO.Achievo.Models;

namespace ALNERIO.Achievo.Views;

public partial class ThresholdTablePopup : PopupPage
{
    public string promotionId { get; set; }
    public string skuName { get; set; }
    public ThresholdTablePopup(string id,string Name)
    {
        InitializeComponent ();
        promotionId = id;
        skuName = Name;
        // Runs after InitializeComponent because the load writes to named XAML controls; the
        // constructor returns before the data arrives.
        pointsStructureTable();
    }
    async void pointsStructureTable()
    {
        try
        {
            var response = await App.redemptionService.GetThresoldPromotion(promotionId);
            if (response != null)
            {
                // Only a 200 response fills the popup; a null response or any other status leaves
                // every control unchanged.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    List<ThresholdSku> getThresoldPromotion = JsonConvert.DeserializeObject<List<ThresholdSku>>(response.Content);
                    DescriptionText.Text = skuName;
                    // A null metric leaves the headers alone. The match is case-insensitive, so
                    // "Quantity" gives the Qty labels and any other value gives the Value labels.
                    if (AppConstants.Threshold.promotionMetricsOn != null)
                    {
                        if (AppConstants.Threshold.promotionMetricsOn.ToLower() == "quantity")
                        {
                            //Taking Quantity
                            MinText.Text = "Min Qty";
                            MaxText.Text = "Max Qty";
                        }
                        else
                        {
                            //Youll be taking values
                            MinText.Text = "Min Value";
                            MaxText.Text = "Max Value";
                        }
                    }
                    pointsStructure.ItemsSource = getThresoldPromotion;
                }
            }
        }
        catch (Exception ex)
        {
            // Failures are only logged, and the popup stays open with whatever was already set.
            Console.WriteLine(ex);
        }
    }

    private void GestureRecognizerTapped_Tapped(object sender, EventArgs e)
    {

    }
}
