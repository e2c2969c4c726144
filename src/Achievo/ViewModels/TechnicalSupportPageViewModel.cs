using ALNERIO.Achievo.Views;
using ReactiveUI;
using System;
using System.Reactive;
using System.Reactive.Linq;
#if MOBILE
using Microsoft.Maui.Controls;
#endif

namespace ALNERIO.Achievo.ViewModels
{
	public class TechnicalSupportPageViewModel: ReactiveObject
	{
        public IObservable<Unit> GoBacktoPreviousPage()
        {
#if MOBILE
            // Opening the menu
            NavigationPage mainpage = new NavigationPage(new ProfileMenuPage());
            Microsoft.Maui.Controls.Application.Current!.MainPage = mainpage;
#endif
            return Observable.Return(Unit.Default);
        }
    }
}
