/*
 * Adds bindable properties to stock Editor, Image, ListView and StackLayout, adds a WebView that
 * reports each navigation through a settable callback, declares an empty PopupPage type, and
 * declares the Application that makes RootPage its main page. Each extra property is a static
 * BindableProperty with a wrapper that calls GetValue and SetValue, so code, XAML and bindings all
 * write to the same store. None of these classes reads its own extra properties.
 */
using System;
using Xamarin.Forms;

namespace Calritro.App.Core
{
    public class ExtendedEditor : Editor
    {
        /// <summary>
        /// Defaults to Font.Default, so an editor whose Font was never set reports that value and
        /// not null.
        /// </summary>
        public static readonly BindableProperty FontProperty =
            BindableProperty.Create(nameof(Font), typeof(Font), typeof(ExtendedEditor), Font.Default);

        public Font Font
        {
            get { return (Font)GetValue(FontProperty); }
            set { SetValue(FontProperty, value); }
        }
    }

    public class ExtendedImage : Image
    {
        public static readonly BindableProperty BackgroundSelectorProperty =
            BindableProperty.Create(nameof(BackgroundSelector), typeof(string), typeof(ExtendedImage), null);
        public static readonly BindableProperty SelectedProperty =
            BindableProperty.Create(nameof(Selected), typeof(bool), typeof(ExtendedImage), false);

        public string BackgroundSelector
        {
            get { return (string)GetValue(BackgroundSelectorProperty); }
            set { SetValue(BackgroundSelectorProperty, value); }
        }

        public bool Selected
        {
            get { return (bool)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }
    }

    public class ExtendedListView : ListView
    {
        /// <summary>
        /// Defaults to true, so separators count as visible until this is set to false.
        /// </summary>
        public static readonly BindableProperty IsSeparatorLineVisibileProperty =
            BindableProperty.Create(nameof(IsSeparatorLineVisibile), typeof(bool), typeof(ExtendedListView), true);

        public bool IsSeparatorLineVisibile
        {
            get { return (bool)GetValue(IsSeparatorLineVisibileProperty); }
            set { SetValue(IsSeparatorLineVisibileProperty, value); }
        }
    }

    public class ExtendedStackLayout : StackLayout
    {
        /// <summary>
        /// Both colours default to white, so an unset pair is white to white.
        /// </summary>
        public static readonly BindableProperty TopColorProperty =
            BindableProperty.Create(nameof(TopColor), typeof(Color), typeof(ExtendedStackLayout), Color.White);
        public static readonly BindableProperty BottomColorProperty =
            BindableProperty.Create(nameof(BottomColor), typeof(Color), typeof(ExtendedStackLayout), Color.White);

        public Color TopColor
        {
            get { return (Color)GetValue(TopColorProperty); }
            set { SetValue(TopColorProperty, value); }
        }

        public Color BottomColor
        {
            get { return (Color)GetValue(BottomColorProperty); }
            set { SetValue(BottomColorProperty, value); }
        }
    }

    /// <summary>
    /// The native renderer sets UpdateGoBackAction; it runs after each navigation to refresh CanGoBackNew.
    /// </summary>
    public class FormWebView : WebView
    {
        public FormWebView()
        {
            // Subscribed in the constructor, so a navigation that happens before
            // UpdateGoBackAction is assigned is skipped by the ?. call.
            Navigated += (sender, e) => UpdateGoBackAction?.Invoke();
        }

        public Action UpdateGoBackAction { get; set; }
        /// <summary>
        /// A plain property, not a bindable one, so writing it raises no change notification.
        /// </summary>
        public bool CanGoBackNew { get; set; }
    }

    public class PopupPage : ContentPage
    {
    }

    public class App : Application
    {
        public App()
        {
            // RootPage's constructor stores itself in RootPage.SharedInstance and shows the Home
            // page, so SharedInstance stays null until this line runs.
            MainPage = new Views.RootPage();
        }
    }
}
