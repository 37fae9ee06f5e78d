/*
 * Builds one dependency-injection container, holding a typed HTTP client for the API service and
 * transient view models, and hands instances out of it through Resolve.
 */
using BelmeMex.Services;
using BelmeMex.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace BelmeMex
{
    public static class Startup
    {
        static IServiceProvider serviceProvider;
        public static void ConfigureServices()
        {
            var serviceCollection = new ServiceCollection();


            serviceCollection.AddHttpClient<IApiService, ApiService>(c =>
            {
                c.BaseAddress = new Uri(Utilities.ApiUrl);
                c.DefaultRequestHeaders.Add("Accept", "application/json");
            });
            serviceCollection.AddTransient<LoginViewModel>();
            serviceCollection.AddTransient<DevicesConfigViewModel>();

            serviceProvider = serviceCollection.BuildServiceProvider();

        }
        /// <summary>
        /// Works only after ConfigureServices has run, because until then serviceProvider is null;
        /// an unregistered T yields null from GetService.
        /// </summary>
        public static T Resolve<T>()
        {
            return serviceProvider.GetService<T>();
        }
    }
}
