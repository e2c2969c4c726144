/*
 * Holds one contest carousel slide: four titles, two values, a percentage, HTML content, a
 * Microcharts chart and an image.
 */
using Microcharts;
using System.ComponentModel;

namespace ALNERIO.Achievo.Models {
    /// <summary>
    /// PropertyChanged is exposed through INotifyPropertyChanged, so bindings subscribe to it.
    /// Only ImageSource raises it; the other properties do not
    /// notify.
    /// </summary>
    public class ContestCarousel : INotifyPropertyChanged {

        public string Id { get; set; }
        public string Title1 { get; set; }
        public string Title2 { get; set; }
        public string Title3 { get; set; }
        public string Title4 { get; set; }
        public string ViewAll { get; set; } = "";
		/// <summary>
		/// Public backing property for ImageSource; assigning it directly skips the change
		/// notification.
		/// </summary>
		public Microsoft.Maui.Controls.ImageSource _imageSource { get; set; }
        public 	Microsoft.Maui.Controls.ImageSource ImageSource {
			get { return _imageSource; }
			set { _imageSource = value;
				OnPropertyChanged("ImageSource");
			}
		}
        public string htmlContent { get; set; }
        public global::Microcharts.Chart chartEntries { get; set; }
        public string Value1 { get; set; }
        public string Value2 { get; set; }
        public string Percentage { get; set; }
        public bool DefaultValue { get; set; }
        public bool ShowContent { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string property)
		{
			// The event is raised only when at least one handler is attached.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(property));
		}

	}
}
