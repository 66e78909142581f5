using System;
using Acr.UserDialogs;
using CommunityToolkit.Maui;
using FFImageLoading.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.LifecycleEvents;
using Microsoft.Maui.Platform;
using NewRelic.MAUI.Plugin;
using Plugin.Firebase.Auth;
using Plugin.Firebase.Bundled.Platforms.Android;
using Plugin.Firebase.Bundled.Shared;
using Plugin.Firebase.CloudMessaging;
using RalriVio.Helpers;
using RalriVio.Controls;
using RalriVio.Effects;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Controls.Hosting;
using RalriVio.Platforms.Android.Helpers;
using Android.App;
using Android.OS;
using RalriVio.Platforms.Android.Services;
using static Android.Graphics.ImageDecoder;
using RalriVio.Interfaces;

namespace RalriVio
{
    public static class MauiProgram
    {
        static MauiAppBuilder RegisterFirebaseServices(this MauiAppBuilder builder)
        {
            builder.ConfigureLifecycleEvents(events =>
            {
                events.AddAndroid(android => android.OnCreate((activity, _) =>
                {
                    Firebase.FirebaseApp.InitializeApp(activity);
                    Plugin.Firebase.Bundled.Platforms.Android.CrossFirebase.Initialize(activity, CreateCrossFirebaseSettings(), null, null);
                }));
            });

            builder.Services.AddSingleton<IFirebaseAuth>(_ => CrossFirebaseAuth.Current);
            return builder;
        }

        private static CrossFirebaseSettings CreateCrossFirebaseSettings()
        {
            return new CrossFirebaseSettings(false, true, true, false, false, false, false, false, false, null);
        }

        public static MauiAppBuilder RegisterAppServices(this MauiAppBuilder mauiAppBuilder)
        {
            mauiAppBuilder.Services.AddSingleton<IImageCompressionService, ImageCompression>();
            mauiAppBuilder.Services.AddSingleton<IPopupService, RalriVio.Helpers.PopupService>();
            mauiAppBuilder.Services.AddSingleton<IOpenFileByName, OpenFileByName>();
            mauiAppBuilder.Services.AddSingleton<IUtility, AndroidUtility>();
            return mauiAppBuilder;
        }

        public static void UseResolver(this IServiceProvider serviceProvider)
        {
            Resolver.RegisterServiceProvider(serviceProvider);
        }

        static void StartNewRelic()
        {
            NewRelic.MAUI.Plugin.CrossNewRelic.Current.HandleUncaughtException(true);
            if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
            {
                NewRelic.MAUI.Plugin.CrossNewRelic.Current.Start("YOUR_NEW_RELIC_ANDROID_APP_TOKEN");
            }
            else if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform == Microsoft.Maui.Devices.DevicePlatform.iOS)
            {
                NewRelic.MAUI.Plugin.CrossNewRelic.Current.Start("YOUR_NEW_RELIC_IOS_APP_TOKEN");
            }
        }

        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .ConfigureFonts(fonts =>
                {
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                    fonts.AddFont("inter_black.ttf", "InterBlack");
                    fonts.AddFont("inter_bold.ttf", "InterBold");
                    fonts.AddFont("inter_extra_bold.ttf", "InterExtraBold");
                    fonts.AddFont("inter_extra_light.ttf", "InterExtraLight");
                    fonts.AddFont("inter_light.ttf", "InterLight");
                    fonts.AddFont("inter_medium.ttf", "InterMedium");
                    fonts.AddFont("inter_regular.ttf", "InterRegular");
                    fonts.AddFont("inter_sem_bold.ttf", "InterSemBold");
                    fonts.AddFont("inter_thin.ttf", "InterThin");
                    fonts.AddFont("fa-solid-900.ttf", "FontAwsome");
                    fonts.AddFont("fa-regular-400.ttf", "FontAwsomeRegular");
                })
                .ConfigureMauiHandlers(handlers =>
                {
#if ANDROID
                    Microsoft.Maui.Handlers.PickerHandler.Mapper.AppendToMapping("CustomTextColor", (handler, view) =>
                    {
                        var pickerFAB = view as BindablePicker;
                        if (pickerFAB != null)
                        {
                            var nativePicker = handler.PlatformView;
                            if (nativePicker != null)
                            {
                                var textColor = pickerFAB.UseWhiteTextColor ? Colors.White : Colors.Black;
                                nativePicker.SetTextColor(textColor.ToPlatform());
                            }
                        }
                    });
                    _ = handlers.AddHandler<CustomTimePicker, CustomTimePickerHandler>();
                    _ = handlers.AddCompatibilityRenderer(typeof(WebView), typeof(MltWebViewRenderer));

                    _ = handlers.AddHandler(typeof(RalriVio.Controls.CheckBox), typeof(CustomCheckboxRenderer));
                    _ = handlers.AddHandler(typeof(BindablePicker), typeof(RalriVio.Platforms.Android.CustomRenderers.BindablePickerRenderer));
#endif

                })
                .ConfigureLifecycleEvents(events =>
                {
#if ANDROID
                    events.AddAndroid(android => android.OnApplicationCreate(app =>
                    {
                        UserDialogs.Init(app);

                    }));
#endif

                })

                .ConfigureEffects(effects =>
                {
                effects.Add<RoundCornersEffect, RoundCornersHandler>();

                })
                .ConfigureEssentials(essentials => essentials.UseVersionTracking())
                .RegisterFirebaseServices()
                .RegisterAppServices()
                .ConfigureLifecycleEvents(AppLifecycle =>
                {
#if ANDROID
                    AppLifecycle.AddAndroid(android => android.OnCreate((activity, savedInstanceState) =>
                    {
                        MauiProgram.StartNewRelic();

                    }));
#endif
                }); 
#if DEBUG
            builder.Logging.AddDebug();
#endif

            var app = builder.Build();
            app.Services.UseResolver();
            return app;
        }
    }
    public static class Resolver
    {
        public static IServiceProvider _serviceProvider;

        public static IServiceProvider ServiceProvider => _serviceProvider ?? throw new Exception("Service provider has not been initialzed");
        public static void RegisterServiceProvider(IServiceProvider serviceProvider)
        {
            _serviceProvider =  serviceProvider;
        }

        public static T Resolve<T>()
        {
            return (T)ServiceProvider.GetRequiredService(typeof(T));
        }
    }
}
