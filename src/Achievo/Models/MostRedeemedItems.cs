/*
 * Display item for a redeemed product; the empty ImageURL default goes through ImageSource's
 * implicit conversion from string.
 */
using ReactiveUI;
using Microsoft.Maui.Controls;

namespace ALNERIO.Achievo.Models
{
    public class MostRedeemedItems : ReactiveObject
    {
        public ImageSource ImageURL { get; set; } = "";
        public string Name { get; set; } = "";
        public int Points { get; set; }

    }

}
