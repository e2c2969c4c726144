/*
 * Shows web content in a reactive page, choosing its title and colors from the name passed in. The
 * constructor builds the view model from the guid and name, then binds the web source and back
 * command each time the page activates. After each load, script is injected into the page. Any
 * link the user follows is cancelled and opened outside the app.
 */
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using ReactiveUI;
using ReactiveUI.Maui;

namespace ALNERIO.Achievo.Views;

[XamlCompilation( XamlCompilationOptions.Compile )]
public partial class AboutUSContentPage : ReactiveContentPage<AboutUSContentPageViewModel>
{
    public AboutUSContentPage( string guid, string name) {
        this.InitializeComponent();

        // Splitting on the pipe makes the text before the first pipe usable as the title: "Help|x"
        // gives "Help", and a name with no pipe gives itself.
        string[] parts = name.Split( "|" );
        
        // Matching is case-insensitive through ToLower. A name that also contains "t&c" has this
        // title replaced on the next line.
        PageTitle.Text = name.ToLower().Contains( "about" ) ? "About Northwind Metals" : PageTitle.Text = parts[ 0 ];
        PageTitle.Text = name.ToLower().Contains( "t&c" ) ? "Terms and Conditions" : PageTitle.Text;
        
        BackgroundColor = name.ToLower().Contains( "about" )
            ? Color.FromArgb( "#ffffff" )
            : Colors.White;
        
        contentgrid.BackgroundColor = name.ToLower().Contains( "about" )
            ? Color.FromArgb( "#ffffff" )
            : Colors.White;
        
        AboutWeb.BackgroundColor = name.ToLower().Contains( "about" )
            ? Color.FromArgb( "#ffffff" )
            : Colors.White;

        // The view model is set after InitializeComponent so the activation bindings have both
        // controls and a view model to connect.
        this.ViewModel = new AboutUSContentPageViewModel( guid, name );
        
        // The bindings are disposed on deactivation, so returning to the page binds afresh instead
        // of stacking bindings.
        this.WhenActivated( disposable => {
            try {
                this.OneWayBind( ViewModel, x => x.Source, x => x.AboutWeb.Source )
                    .DisposeWith( disposable );
            
                this.OneWayBind( ViewModel, x => x.TheBackBtnCommand, x => x.BackBtn.Command )
                    .DisposeWith( disposable );
            }
            catch ( Exception ) {
            }
        } );
    }

    async void AboutWeb_Navigated(object sender, WebNavigatedEventArgs e) {
        try {
            // This runs after every navigation, because each load replaces the body.
            await AboutWeb.EvaluateJavaScriptAsync( "document.body.innerHTML +='<div id=\"aboutUsPage\"></div>';" );
            await AboutWeb.EvaluateJavaScriptAsync( AppConstants.Web.ActivationWebHtml );
        } catch (Exception exc) {
            Console.WriteLine( exc );
        }
    }
    
    void AboutWeb_Navigating(object sender, WebNavigatingEventArgs e) {
        // Only a real URL is diverted, so empty and about:blank loads still show in the web view.
        if ( !string.IsNullOrEmpty( e.Url ) && e.Url != "about:blank" ) {
            e.Cancel = true;

            // The launch runs off the handler, so the cancelled navigation returns at once.
            Task.Run( async () => { await Launcher.OpenAsync( e.Url ); } );
        }
    }
}
