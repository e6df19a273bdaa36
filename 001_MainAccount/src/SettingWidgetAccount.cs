/*
 * Hosts the account settings screen as a NUI widget and closes it when the user backs out. Program
 * registers SettingWidgetAccount under one widget id and exits the whole application on a back or
 * Escape key press. For each created widget, SettingWidgetAccount makes the window transparent,
 * builds a ViewManager, pushes its page onto the window's default navigator and resizes that page
 * whenever the window is resized. When ViewManager reports that it closed, the widget stops
 * listening for resizes and sends a POP action back to the host through its content info.
 */
using MainAccount.Views;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.Components;
using ButtonStateType = Tizen.NUI.Components.Button.StateType;
using Log = Tizen.Log;

namespace MainAccount
{
    public class Program : NUIWidgetApplication
    {
        /// <summary>
        /// The map passed to the base class ties each widget type to the id it is registered under.
        /// </summary>
        public Program(Dictionary<System.Type, string> widgetSet):base(widgetSet)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // The handler is attached to Window.Instance, not to a widget's window, so it handles
            // keys for the whole application.
            Window.Instance.KeyEvent += OnKeyEvent;
        }

        public void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            // Only key-down counts, so the key-up that follows cannot call Exit a second time;
            // either key name triggers it.
            if (e.Key.State == Key.StateType.Down && (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Escape"))
            {
                Exit();
            }
        }

        static void Main(string[] args)
        {
            Dictionary<System.Type, string> widgetClasses = new Dictionary<System.Type, string>
            {
                { typeof(SettingWidgetAccount), "account@org.tizen.cssetting-account" }
            };

            Program program = new Program(widgetClasses);
            program.Run(args);
        }
        public static readonly string ItemContentNameIcon = "ItemIcon";
        public static readonly string ItemContentNameTitle = "ItemTitle";
        public static readonly string ItemContentNameDescription = "ItemDescription";
    }

    class SettingWidgetAccount : Widget
    {
        Window window;
        /// <summary>
        /// Static, so all instances share the navigator from the most recent OnCreate.
        /// </summary>
        static Navigator navigator;
        ViewManager viewManager;
        
        protected override void OnCreate(string contentInfo, Window window)
        {
            var bundle = Bundle.Decode(contentInfo);
            navigator = window.GetDefaultNavigator();
            this.window = window;
           
            // Transparency lets whatever the page does not cover show through behind the widget.
            window.SetTransparency(true);
            window.BackgroundColor = Color.Transparent;

            viewManager = new ViewManager();
            viewManager.ApplicationClosed += (object sender, System.EventArgs e) =>
            {
                // The page is disposed by now, so a resize before teardown must not update it.
                window.Resized -= OnWindowResized;
                Bundle bundle = new Bundle();
                // The encoded bundle with WIDGET_ACTION set to POP is handed to the host as this
                // widget's new content info.
                bundle.AddItem("WIDGET_ACTION", "POP");
                SetContentInfo(bundle.Encode());
            };
            navigator.Push(viewManager.GetContentPage());
            // Subscribed only after the page is pushed, and removed again in the close handler
            // above.
            window.Resized += OnWindowResized;
        }

        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            Log.Info("TESTAPP", "Resizing");
            // UpdateView resizes the page and the title to the current window size.
            viewManager.UpdateView();
        }

        /// <summary>
        /// Lifecycle overrides add nothing beyond the base behaviour.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnResize(Window window)
        {
            base.OnResize(window);
        }

        protected override void OnUpdate(string contentInfo, int force)
        {
            base.OnUpdate(contentInfo, force);
        }

        protected override void OnTerminate(string contentInfo, TerminationType type)
        {
            base.OnTerminate(contentInfo, type);
        }
    }
}
