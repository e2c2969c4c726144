/*
 * Provides a game list with a single entry for a promotions game page to bind to. The list is
 * built once in the constructor.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.PromotionsModel;

namespace ALNERIO.Achievo.ViewModels
{
    public class PromotionsGamePageViewModel
    {
        /// <summary>
        /// The class does not implement change notification, so only changes made inside the
        /// existing collection reach a bound view. Assigning a new collection here does not.
        /// </summary>
        public ObservableCollection<Game> Games { get; set; }

        public PromotionsGamePageViewModel()
        {
            Games = new ObservableCollection<Game>
            {
               new Game()
               {
                   // The description is a series of string literals joined with "+". The compiler
                   // folds them into one constant string.
                   Title = "Spin & Win",
                   Description = "Lorem Ipsum is simply dummy text of the printing and typesetting industry. " +
                                 "Lorem Ipsum has been the industry's standard dummy text ever since the 1500s, " +
                                 "when an unknown printer took a galley of type and scrambled it to make a type specimen book. " +
                                 "It has survived not only five centuries, but also the leap into electronic typesetting, " +
                                 "remaining essentially unchanged. It was popularised in the 1960s with the release of Letraset " +
                                 "sheets containing Lorem Ipsum passages, and more recently with desktop publishing software like " +
                                 "Aldus PageMaker including versions of Lorem Ipsum.",
                   ButtonText = "Play Now",
                   ThumbnailImage = "console.png"
               }
            };
        }
    }
}
