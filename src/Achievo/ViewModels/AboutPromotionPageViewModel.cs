/*
 * View model for a promotions page whose Title and Content properties notify bindings when set,
 * alongside a collection that the constructor fills with one fixed About entry. Bindings learn of
 * changes to Title and Content through OnPropertyChanged. Assigning a new collection to
 * AboutPromotion raises no notification, so a view bound to it keeps the collection it first read.
 */
using static ALNERIO.Achievo.Models.PromotionsModel;
using System.ComponentModel;

namespace ALNERIO.Achievo.ViewModels
{

    public class AboutPromotionPageViewModel: INotifyPropertyChanged
    {
        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                // The name passed must match the property name exactly for bindings to refresh,
                // and the event fires even when the new value equals the old one.
                OnPropertyChanged("Title");
            }
        }

        private string _content;

        public string Content
        {
            get { return _content; }
            set
            {
                _content = value;
                OnPropertyChanged("Content");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising when no handler is attached, so setting a
            // property before any binding exists does not throw.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        public System.Collections.ObjectModel.ObservableCollection<Models.PromotionsModel.About> AboutPromotion { get; set; }

        public AboutPromotionPageViewModel()
        {
            // The collection starts with exactly one About entry. Its Title and Content are
            // separate from this view model's own Title and Content, which stay null until set.
            AboutPromotion = new System.Collections.ObjectModel.ObservableCollection<Models.PromotionsModel.About>() { 
                new Models.PromotionsModel.About(){ Title = "About Promotions", Content = "Lorem Ipsum is simply dummy text of the printing and typesetting industry. Lorem Ipsum has been the industry's standard dummy text ever since the 1500s, when an unknown printer took a galley of type and scrambled it to make a type specimen book. It has survived not only five centuries, but also the leap into electronic typesetting, remaining essentially unchanged. It was popularised in the 1960s with the release of Letraset sheets containing Lorem Ipsum passages, and more recently with desktop publishing software like Aldus PageMaker including versions of Lorem Ipsum." }
            };
        }
    }
}
