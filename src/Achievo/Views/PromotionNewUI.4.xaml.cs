using BarcodeScanner.Mobile;
using BarcodeScanner.Mobile.Maui;
using BarcodeScanner.Mobile.Maui.Controls;
using ALNERIO.Achievo.ViewModels;
using Android.Hardware;
using Google.Android.Material.FloatingActionButton;
using ReactiveUI;
using ALNERIO.Achievo.Service;
using static Android.Media.TV.TvContract;
using Android.Graphics.Drawables;

namespace ALNERIO.Achievo.Views;

public partial class PromotionNewUI : ReactiveContentPage<PromotionNewUIViewModel>
{
}
