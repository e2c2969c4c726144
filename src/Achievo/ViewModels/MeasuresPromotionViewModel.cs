/*
 * Declares a ReactiveUI view model with an empty constructor and no properties or commands, so it
 * raises no change notifications of its own.
 */
using System.Runtime.CompilerServices;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.ThresholdAwards;
using ALNERIO.Achievo.Views;
using Microsoft.Maui.Controls;
using Mopups.Pages;
using ReactiveUI;
using Mopups.Services;
using MvvmHelpers.Commands;
using Mopups;


namespace ALNERIO.Achievo.ViewModels
{
    public class MeasuresPromotionViewModel : ReactiveObject
    {
        public MeasuresPromotionViewModel()
        {
        }
    }
}
