// Stands in for the device's window handler: no native window, only the MauiContext that views
// find through their parents, whose animation manager runs animations (the side menu's slide) on
// the UI thread.
using Microsoft.Maui.Animations;
using Microsoft.Maui.Handlers;

namespace StandIn.Host
{
    sealed class WindowHandler : ElementHandler<IWindow, object>
    {
        public WindowHandler(IServiceProvider services, UiThread ui)
            : base(new PropertyMapper<IWindow, WindowHandler>())
        {
            var animations = new AnimationManager(new UiTicker(ui));
            SetMauiContext(new MauiContext(new Services(services, animations)));
        }

        protected override object CreatePlatformElement() => new object();

        sealed class Services : IServiceProvider
        {
            readonly IServiceProvider inner;
            readonly IAnimationManager animations;

            public Services(IServiceProvider inner, IAnimationManager animations)
            {
                this.inner = inner;
                this.animations = animations;
            }

            public object GetService(Type serviceType) =>
                serviceType == typeof(IAnimationManager) ? animations : inner.GetService(serviceType);
        }

        /// <summary>Frames at MaxFps from the UI thread's timer.</summary>
        sealed class UiTicker : ITicker
        {
            readonly IDispatcherTimer timer;

            public UiTicker(UiThread ui)
            {
                timer = ui.CreateTimer();
                timer.Tick += (s, e) => Fire?.Invoke();
            }

            public bool IsRunning => timer.IsRunning;

            public bool SystemEnabled => true;

            public Action Fire { get; set; }

            public int MaxFps { get; set; } = 60;

            public void Start()
            {
                timer.Interval = TimeSpan.FromMilliseconds(1000.0 / MaxFps);
                timer.Start();
            }

            public void Stop() => timer.Stop();
        }
    }
}
