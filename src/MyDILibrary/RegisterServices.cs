/*
 * Configure adds a fixed set of view model types to a dependency injection service collection, all
 * registered as transient. It also keeps the passed collection in a static field. The
 * registrations take effect only if Configure runs before a service provider is built from that
 * collection.
 */
using Microsoft.Extensions.DependencyInjection;

namespace MyDILibrary
{
    public class RegisterServices
    {
        /// <summary>
        /// This field is shared by every caller and is overwritten on each call to Configure.
        /// </summary>
        private static ServiceCollection _services;
        public static void Configure(IServiceCollection services, ServiceProvider provider)
        {
            // The cast requires the concrete ServiceCollection type, so any other
            // IServiceCollection implementation throws InvalidCastException before anything is
            // registered.
            _services = (ServiceCollection)services;
            //view models
            services.AddTransient<ResidenceSurveyViewModel>();
            services.AddTransient<LeadsViewModel>();
            services.AddTransient<CelebrationsViewModel>();
            services.AddTransient<AllOrdersViewModel>();

            services.AddTransient<MyTargetViewModel>();
            services.AddTransient<CheckLogsViewModel>();

            services.AddTransient<SaleableQtyPositionsViewModel>();

            services.AddTransient<NewOrdersViewModel>();

            services.AddTransient<OrdersViewModel>();
            services.AddTransient<OrderBookingViewModel>();
            services.AddTransient<ScanPageViewModel>();
            services.AddTransient<SelectDistributorViewModel>();
            services.AddTransient<DashboardViewModel>();
            services.AddTransient<DistributorViewModel>();
            services.AddTransient<NotificationViewModel>();
            services.AddTransient<TerritoryViewModel>();

            services.AddTransient<LOIViewModel>();

            services.AddTransient<BCCodeUploadViewModel>();
            services.AddTransient<IncentivePlansViewModel>();
            services.AddTransient<CapitalLoadingtViewModel>();
            services.AddTransient<MarketingPlanViewModel>();
            services.AddTransient<ContractorViewModel>();
            services.AddTransient<InfluenceCampaignViewModel>();
            services.AddTransient<RewardsViewModel>();
            services.AddTransient<MilestoneViewModel>();
            services.AddTransient<PointTransferViewModel>();

            services.AddTransient<SubscriptionTypeViewModel>();

        }

    }
}
