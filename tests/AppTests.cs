/*
 * Tests that drive the app on a simulated `Phone` from the Android.Host harness: each test boots
 * the app into a fresh temporary storage directory, starts the splash or MainActivity, and then
 * taps, runs the clock or calls the app's dependency services. Results are checked against the
 * native views, the shared `RootPage` and `MWTabHost` singletons, and the system services the
 * harness exposes. These include the clipboard, notifications, alarms, preferences on disk and
 * hand-off intents. Every test must call `Boot` or `StartMain` first, because the static `storage`
 * field and both singletons are replaced on each boot. Test parallelization is switched off so
 * that tests never share that static state.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Net;
using Android.Views;
using Android.Widget;
using AndroidHUD;
using Calritro.App.Android;
using Calritro.App.Core;
using Calritro.App.Core.Interface;
using Calritro.App.Core.Views;
using Xamarin.Forms;
using Xunit;
using Color = Xamarin.Forms.Color;
using Tab = Calritro.App.Android.Tab;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The app as the phone runs it: started by the launcher or by an intent for MainActivity.</summary>
public class AppTests
{
    /// <summary>
    /// Temporary directory from the latest `Boot`. The preferences test looks for files under it,
    /// and the device-id test boots a second time into it.
    /// </summary>
    static string storage;

    /// <summary>
    /// Each call creates a new, empty temporary directory, so one test's files are never seen by
    /// the next.
    /// </summary>
    static void Boot()
    {
        storage = Directory.CreateTempSubdirectory().FullName;
        Phone.Boot(typeof(MainActivity).Assembly, storage);
    }

    /// <summary>
    /// With no intent given, MainActivity is started directly, which skips the splash screen and
    /// its delay.
    /// </summary>
    static void StartMain(Intent intent = null)
    {
        Boot();
        Phone.StartActivity(intent ?? new Intent(Android.App.Application.Context, typeof(MainActivity)));
    }

    /// <summary>
    /// Searches the front activity's view tree and returns the first match. `First` throws if
    /// nothing of type `T` is shown.
    /// </summary>
    static T Find<T>() => Phone.Front.Content.Tree().OfType<T>().First();
    /// <summary>
    /// Tabs come back in tree order, which the tests treat as the tab index order 0 to 4.
    /// </summary>
    static List<Tab> Tabs => Phone.Front.Content.Tree().OfType<Tab>().ToList();
    /// <summary>
    /// `Single` throws unless the tab holds exactly one TextView, so a tab with an extra label
    /// fails loudly here.
    /// </summary>
    static TextView Label(Tab tab) => tab.Tree().OfType<TextView>().Single();
    /// <summary>
    /// The title of the page currently shown in the shared root page, used to see where a tap or
    /// menu click navigated.
    /// </summary>
    static string DetailTitle => RootPage.SharedInstance.Detail.Title;

    /// <summary>
    /// Renders a Forms view by making it the root page's detail page, then returns the first
    /// renderer of type `T` in the native tree. Tests take `.Control` from that renderer to check
    /// the native widget.
    /// </summary>
    static T Show<T>(Xamarin.Forms.View view)
    {
        RootPage.SharedInstance.Detail = new ContentPage { Content = view };
        return Find<T>();
    }

    /// <summary>
    /// Colours are read from the app's resources as packed ints so they can be compared with
    /// `TextView.TextColor` cast to int.
    /// </summary>
    static int Red => Phone.Resources.GetColor(Resource.Color.mw_color_red);
    static int OffWhite => Phone.Resources.GetColor(Resource.Color.mw_color_off_white);

    [Fact]
    public void SplashShowsVersionThenOpensMainActivityAndLeavesTheBackStack()
    {
        // The launcher path needs `Boot` without `StartMain`, so the splash activity comes first.
        Boot();
        Phone.Launch();
        Assert.IsType<SplashActivity>(Phone.Front);
        Assert.Equal("1.0", ((TextView)Phone.Front.FindViewById(Resource.Id.versionName)).Text);
        Assert.Equal(Android.Content.PM.ScreenOrientation.Portrait, Phone.Front.RequestedOrientation);
        // After 1500 ms the splash must still be in front.
        Phone.Run(1500);
        Assert.IsType<SplashActivity>(Phone.Front);
        // Runs up to 3000 ms more, stopping early once MainActivity is in front. `Single` then
        // proves that the splash finished and left the back stack.
        Phone.Run(3000, () => Phone.Front is MainActivity);
        Assert.IsType<MainActivity>(Phone.Activities.Single());
    }

    [Fact]
    public void SplashOnATabletTurnsWithTheSensorInLandscape()
    {
        Boot();
        // 1600 by 2560 pixels at density 2 gives a screen of 800 by 1280 density-independent
        // pixels, which the splash handles with sensor landscape instead of portrait.
        Phone.Metrics.WidthPixels = 1600;
        Phone.Metrics.HeightPixels = 2560;
        Phone.Metrics.Density = 2;
        Phone.Launch();
        Assert.Equal(Android.Content.PM.ScreenOrientation.SensorLandscape, Phone.Front.RequestedOrientation);
    }

    [Fact]
    public void MainScreenShowsRootPageAboveFiveTabsWithHomeSelected()
    {
        StartMain();
        // The pattern match yields null when the renderer's element is not a RootPage, so the
        // assert reports that case instead of throwing a cast error.
        Assert.Equal("Home", Find<RootPageRenderer>().Element is RootPage root ? root.Detail.Title : null);
        Assert.Equal(new[] { "Home", "Products", "History", "Favourites", "Scanner" }, Tabs.Select(t => Label(t).Text));
        // Only the selected first tab is red, and the other four are off-white.
        Assert.Equal(new[] { Red, OffWhite, OffWhite, OffWhite, OffWhite }, Tabs.Select(t => (int)Label(t).TextColor));
        Assert.Equal(Resource.Drawable.logo_small, Tabs[0].Tree().OfType<ImageView>().Single().BackgroundResource);
        // Only the Home tab has a background image. The second tab's ImageView has resource 0,
        // meaning none.
        Assert.Equal(0, Tabs[1].Tree().OfType<ImageView>().Single().BackgroundResource);
    }

    [Fact]
    public void TappingATabShowsItsPageAndMovesTheHighlight()
    {
        StartMain();
        Assert.True(Phone.Tap("Products"));
        Assert.Equal("Products", DetailTitle);
        Assert.Equal(1, MWTabHost.SharedInstance.SelectedIndex);
        // Exactly one tab is selected after the tap, and it is at index 1.
        Assert.Equal(new[] { false, true, false, false, false }, Tabs.Select(t => t.Selected));
        Assert.Equal(OffWhite, (int)Label(Tabs[0]).TextColor);
    }

    [Fact]
    public void TabThreeOpensVouchersOrFavouritesByVoucherVisiblity()
    {
        StartMain();
        MWTabHost.SharedInstance.VoucherVisiblity = true;
        // With vouchers visible, the third tab shows "Voucher" and opens the Vouchers page. After
        // the flag is cleared, the same tab shows and opens Favourites.
        Assert.True(Phone.Tap("Voucher"));
        Assert.Equal("Vouchers", DetailTitle);
        MWTabHost.SharedInstance.VoucherVisiblity = false;
        Assert.True(Phone.Tap("Favourites"));
        Assert.Equal("Favourites", DetailTitle);
    }

    [Fact]
    public void SlidingMenuMovesTheHighlightWithoutNavigatingAgain()
    {
        StartMain();
        var navigations = 0;
        // Counts only changes of the `Detail` property, so the test can prove that a menu click
        // navigates exactly once.
        RootPage.SharedInstance.PropertyChanged += (s, e) => navigations += e.PropertyName == "Detail" ? 1 : 0;
        // Clicks the History entry in the sliding menu, not the tab. The tab highlight must then
        // follow without setting Detail a second time.
        Phone.Front.Content.Tree().OfType<TextView>().First(v => v.Text == "History").PerformClick();
        Assert.Equal("History", DetailTitle);
        Assert.Equal(1, navigations);
        Assert.True(Tabs[2].Selected);
        // The Vouchers menu entry maps to tab index 3.
        Phone.Front.Content.Tree().OfType<TextView>().First(v => v.Text == "Vouchers").PerformClick();
        Assert.Equal(3, MWTabHost.SharedInstance.SelectedIndex);
    }

    [Fact]
    public void OutOfRangeIndexClearsTheHighlight()
    {
        StartMain();
        // Index 7 is past the five tabs. The result is index -1 with no tab selected, not an
        // exception.
        MWTabHost.SharedInstance.SelectedIndexNoAction(7);
        Assert.Equal(-1, MWTabHost.SharedInstance.SelectedIndex);
        Assert.DoesNotContain(Tabs, t => t.Selected);
    }

    [Fact]
    public void ScannerWithoutAppKeyShowsDialogAndKeepsTheHighlight()
    {
        StartMain();
        Phone.Tap("Products");
        // Products is selected first, so the test can show that a refused Scanner tap leaves index
        // 1 highlighted and starts no ScanActivity.
        Assert.True(Phone.Tap("Scanner"));
        Assert.Equal("App key not set", Phone.Dialog.Title);
        Assert.Equal(1, MWTabHost.SharedInstance.SelectedIndex);
        Assert.True(Tabs[1].Selected);
        Assert.DoesNotContain(Phone.Activities, a => a is ScanActivity);
        // Tapping OK dismisses the dialog, and `Phone.Dialog` is null when none is shown.
        Assert.True(Phone.Tap("OK"));
        Assert.Null(Phone.Dialog);
    }

    // Own methods, so that no temporary of the test keeps a popped page alive for the GC.
    static void PushPopup() => Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new PopupPage());
    /// <summary>
    /// Pushes and pops go through the app's main page, so the modal stack being tested is the one
    /// the tab host watches.
    /// </summary>
    static void PopPopup() => Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();

    [Fact]
    public void PopupPageCoversTheTabBarWhileShown()
    {
        StartMain();
        // The overlay over the tab bar is taken as child 1 of the tab host's parent. It is hidden
        // until a popup is pushed.
        var overlay = MWTabHost.SharedInstance.Parent.GetChildAt(1);
        Assert.Equal(ViewStates.Invisible, overlay.Visibility);
        PushPopup();
        Assert.Equal(ViewStates.Visible, overlay.Visibility);
        PopPopup();
        Assert.Equal(ViewStates.Invisible, overlay.Visibility);
        PushPopup();
        // A popup that is still shown must keep the overlay visible even after a full garbage
        // collection and finalizers. `Phone.Run(50)` lets any queued UI work run before the check.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        Phone.Run(50);
        Assert.Equal(ViewStates.Visible, overlay.Visibility);
    }

    [Fact]
    public void EditorGetsBackgroundFontAndSize()
    {
        StartMain();
        // A font size of 20 is expected as a native text size of 60, and later 10 as 30, a factor
        // of three in both cases.
        var editor = Show<ExtendedEditorRenderer>(new ExtendedEditor { Font = Font.OfSize("fonts/DejaVuSansMono.ttf", 20) }).Control;
        Assert.Equal(Resource.Drawable.edit_text_view_background, editor.BackgroundResource);
        Assert.Equal("fonts/DejaVuSansMono.ttf", editor.Typeface.ToString());
        Assert.Equal(60, editor.TextSize);
    }

    [Fact]
    public void EditorFontChangesKeepTypefaceWhenMissingAndDefaultChangesNothing()
    {
        StartMain();
        var element = new ExtendedEditor { Font = Font.OfSize("fonts/DejaVuSansMono.ttf", 20) };
        var editor = Show<ExtendedEditorRenderer>(element).Control;
        // A font file that cannot be found keeps the previous typeface, but its size still
        // applies: 10 gives 30.
        element.Font = Font.OfSize("fonts/missing.ttf", 10);
        Assert.Equal("fonts/DejaVuSansMono.ttf", editor.Typeface.ToString());
        Assert.Equal(30, editor.TextSize);
        // An editor with no font set leaves the native typeface null and the text size 0.
        var plain = Show<ExtendedEditorRenderer>(new ExtendedEditor()).Control;
        Assert.Null(plain.Typeface);
        Assert.Equal(0, plain.TextSize);
    }

    [Fact]
    public void ImageSelectorBackgroundAndSelectedFollowTheElement()
    {
        StartMain();
        var element = new ExtendedImage { BackgroundSelector = "tab", Selected = true };
        var image = Show<ExtendedImageRenderer>(element).Control;
        // The selector name "tab" maps to the `tab_selector` drawable, and later changes to
        // `Selected` reach the native view.
        Assert.Equal(Resource.Drawable.tab_selector, image.BackgroundResource);
        Assert.True(image.Selected);
        element.Selected = false;
        Assert.False(image.Selected);
    }

    [Fact]
    public void ListSeparatorsKeptOrRemoved()
    {
        StartMain();
        var kept = Show<ExtendedListViewRenderer>(new ExtendedListView()).Control;
        Assert.NotNull(kept.Divider);
        Assert.Equal(1, kept.DividerHeight);
        // Turning the separator off removes the divider and sets its height to 0. The default list
        // keeps a divider of height 1.
        var removed = Show<ExtendedListViewRenderer>(new ExtendedListView { IsSeparatorLineVisibile = false }).Control;
        Assert.Null(removed.Divider);
        Assert.Equal(0, removed.DividerHeight);
    }

    [Fact]
    public void StackLayoutGradientFollowsItsColours()
    {
        StartMain();
        var element = new ExtendedStackLayout { TopColor = Color.Red, BottomColor = Color.Blue };
        // The renderer's background is a top-to-bottom gradient. Forms colours become packed ARGB
        // ints, so red is 0xFFFF0000 and blue is 0xFF0000FF.
        var gradient = (GradientDrawable)Show<ExtendedStackLayoutRenderer>(element).Background;
        Assert.Equal(GradientDrawable.Orientation.TopBottom, gradient.GetOrientation());
        Assert.Equal(new[] { unchecked((int)0xFFFF0000), unchecked((int)0xFF0000FF) }, gradient.GetColors());
        // Changing one colour updates the same drawable in place, so the `gradient` reference
        // taken earlier sees lime at index 1.
        element.BottomColor = Color.Lime;
        Assert.Equal(unchecked((int)0xFF00FF00), gradient.GetColors()[1]);
    }

    [Fact]
    public void WebViewCanGoBackFollowsTheNativeHistory()
    {
        StartMain();
        var element = new FormWebView { Source = "https://example.test/1" };
        Show<ExtendedWebViewRenderer>(element);
        // The runs let each page load before `CanGoBackNew` is read: false after the first page,
        // true once a second page is in history.
        Phone.Run(100);
        Assert.False(element.CanGoBackNew);
        element.Source = "https://example.test/2";
        Phone.Run(100);
        Assert.True(element.CanGoBackNew);
    }

    [Fact]
    public void FormattedTextGetsColourBackgroundAndFontSpans()
    {
        StartMain();
        var text = new FormattedString();
        text.Spans.Add(new Span { Text = "Red", ForegroundColor = Color.Red });
        // A span with null text adds no characters and no styling, so the result is "Red" (0 to 3)
        // followed by "Wine" (3 to 7).
        text.Spans.Add(new Span { Text = null });
        text.Spans.Add(new Span { Text = "Wine", BackgroundColor = Color.Blue, FontFamily = "fonts/DejaVuSansMono.ttf", FontSize = 4 });
        var spannable = text.ToTypefaceAttributed(Font.Default, Color.Black, new TextView(Phone.App));
        Assert.Equal("RedWine", spannable.ToString());
        var spans = spannable.Spans.Select(s => (s.What.GetType().Name, s.Start, s.End)).ToList();
        Assert.Equal(new[] { ("ForegroundColorSpan", 0, 3), ("ForegroundColorSpan", 3, 7), ("BackgroundColorSpan", 3, 7), ("TypefaceFontSpan", 3, 7) }, spans);
        // Wine has no foreground colour of its own, so its foreground span uses the default colour
        // passed in, black, which is 0xFF000000.
        Assert.Equal(unchecked((int)0xFF000000), ((Android.Text.Style.ForegroundColorSpan)spannable.Spans[1].What).ForegroundColor);
        // Applying the font span to a fresh paint shows its effect: the DejaVu typeface and a text
        // size of 24 for span size 4.
        var paint = new Android.Text.TextPaint();
        ((Android.Text.Style.MetricAffectingSpan)spannable.Spans[3].What).UpdateDrawState(paint);
        Assert.Equal("fonts/DejaVuSansMono.ttf", paint.Typeface.ToString());
        Assert.Equal(24, paint.TextSize);
    }

    [Fact]
    public void CopiedVoucherCodeIsPlainTextOnTheClipboard()
    {
        StartMain();
        DependencyService.Get<IClip>().CopyText("WINE-42");
        var clip = ((ClipboardManager)Phone.App.GetSystemService(Context.ClipboardService)).PrimaryClip;
        // The clip is checked by its label, MIME type and text together.
        Assert.Equal(("Voucher Code", "text/plain", "WINE-42"), (clip.Label, clip.MimeType, clip.Text));
    }

    [Fact]
    public void LocalNotificationIsPostedAfterTheIntervalAndOpensProducts()
    {
        StartMain();
        // The interval is 1. The notification must not be posted after 300 ms but must appear
        // within the next 2000 ms.
        DependencyService.Get<ILocalNotification>().ScheduleLocalNotification("Sale", "Shiraz", 1, new Dictionary<string, string> { ["PRODUCT_SKU_URI"] = "sku/1" });
        var posted = ((NotificationManager)Phone.App.GetSystemService(Context.NotificationService)).Posted;
        Phone.Run(300);
        Assert.Empty(posted);
        Phone.Run(2000, () => posted.Count > 0);
        var notification = posted.Values.Single();
        Assert.Equal(("Sale", "Shiraz", Resource.Drawable.icon_notification), (notification.ContentTitle, notification.ContentText, notification.SmallIcon));
        Assert.EndsWith("icon_notification_asset.png", notification.LargeIcon.File);
        // Tapping the notification brings MainActivity to the front on the Products page with tab
        // 1 selected.
        Phone.TapNotification(notification);
        Assert.IsType<MainActivity>(Phone.Front);
        Assert.Equal("Products", DetailTitle);
        Assert.True(Tabs[1].Selected);
    }

    [Fact]
    public void OneAlarmPerProductAndNoNotificationWithoutExtras()
    {
        StartMain();
        var alarms = ((AlarmManager)Phone.App.GetSystemService(Context.AlarmService)).Alarms;
        var notifications = DependencyService.Get<ILocalNotification>();
        // Two schedules for the same SKU leave a single alarm holding the newer title. A different
        // SKU adds a second alarm.
        notifications.ScheduleLocalNotification("Old", "a", 60, new Dictionary<string, string> { ["PRODUCT_SKU_URI"] = "sku/1" });
        notifications.ScheduleLocalNotification("New", "b", 60, new Dictionary<string, string> { ["PRODUCT_SKU_URI"] = "sku/1" });
        Assert.Equal("New", alarms.Single().Operation.Intent.GetStringExtra(LocalNotification.EXTRA_TITLE));
        notifications.ScheduleLocalNotification("Other", "c", 60, new Dictionary<string, string> { ["PRODUCT_SKU_URI"] = "sku/2" });
        Assert.Equal(2, alarms.Count);
        // A broadcast with no extras must post no notification.
        new LocalNotificationBroadcastReceiver().OnReceive(Phone.App, new Intent(Phone.App, typeof(LocalNotificationBroadcastReceiver)));
        Assert.Empty(((NotificationManager)Phone.App.GetSystemService(Context.NotificationService)).Posted);
    }

    [Fact]
    public void LocaleOfTheDeviceBecomesTheThreadCulture()
    {
        StartMain();
        // The device locale is changed through Java's default locale, and the thread cultures are
        // saved so the `finally` block can restore them for later tests.
        Java.Util.Locale.Default = new Java.Util.Locale("pt", "BR");
        var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
        try
        {
            Assert.Equal("pt-BR", DependencyService.Get<ILocalize>().GetCurrentCultureInfo().Name);
            DependencyService.Get<ILocalize>().SetLocale();
            Assert.Equal(("pt-BR", "pt-BR"), (CultureInfo.CurrentCulture.Name, CultureInfo.CurrentUICulture.Name));
            // A language tag with a script subtag maps to the culture name "zh-Hant-TW", script
            // included.
            Java.Util.Locale.Default = Java.Util.Locale.ForLanguageTag("zh-Hant-TW");
            Assert.Equal("zh-Hant-TW", DependencyService.Get<ILocalize>().GetCurrentCultureInfo().Name);
        }
        finally
        {
            (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture);
        }
    }

    [Fact]
    public void NetworkIsAvailableOnlyWhenConnected()
    {
        StartMain();
        var network = DependencyService.Get<INetwork>();
        Assert.True(network.isNetworkAvailable());
        // The network counts as available only when connection info exists and reports connected.
        // Both a disconnected network and a null network give false.
        Phone.Network = new NetworkInfo(false);
        Assert.False(network.isNetworkAvailable());
        Phone.Network = null;
        Assert.False(network.isNetworkAvailable());
    }

    [Fact]
    public void PreferencesAreKeptWithDefaultsAndPermanentValuesSurviveClear()
    {
        StartMain();
        // `NewInstance` gives a separate object, so `again` proves the values were stored rather
        // than cached in the first instance.
        var preferences = DependencyService.Get<IPreferences>(DependencyFetchTarget.NewInstance);
        preferences.SetString("name", "Ana");
        preferences.SetInt("age", 30);
        preferences.SetBool("member", true);
        preferences.SetFloat("rating", 4.5f);
        preferences.SetStringPermanent("token", "t-1");
        var again = DependencyService.Get<IPreferences>(DependencyFetchTarget.NewInstance);
        Assert.Equal(("Ana", 30, true, 4.5f), (again.GetString("name"), again.GetInt("age"), again.GetBool("member"), again.GetFloat("rating")));
        // The permanent value "token" is missing from the keys, because it is stored apart from
        // the normal preferences.
        Assert.Equal(new[] { "age", "member", "name", "rating" }, again.GetAllKeys().OrderBy(k => k));
        again.Remove("name");
        Assert.False(again.IsKeyExists("name"));
        again.Clear();
        // After `Clear`, each getter returns its default: null, int.MinValue, false and
        // float.MinValue.
        Assert.Equal((null, int.MinValue, false, float.MinValue), (again.GetString("name"), again.GetInt("age"), again.GetBool("member"), again.GetFloat("rating")));
        Assert.Equal("t-1", again.GetStringPermanent("token"));
        // The permanent value survives `Clear` because it lives in a file named after its key
        // under the storage's sdcard folder.
        Assert.True(File.Exists(Path.Combine(storage, "sdcard", "token")));
        Assert.Equal("none", again.GetStringPermanent("missing", "none"));
    }

    [Fact]
    public void HudShowsTitleThenIsDismissed()
    {
        StartMain();
        DependencyService.Get<IHud>().showHud("Loading");
        // The HUD status holds the shown title, and hiding the HUD sets it back to null.
        Assert.Equal("Loading", AndHUD.Shared.Status);
        DependencyService.Get<IHud>().hideHud();
        Assert.Null(AndHUD.Shared.Status);
    }

    [Fact]
    public void CertificateWithPolicyErrorsIsRefused()
    {
        StartMain();
        // `Validate` sets the process-wide .NET certificate callback, which is then called
        // directly with no certificate or chain.
        DependencyService.Get<IServicePointManager>().Validate();
        var callback = System.Net.ServicePointManager.ServerCertificateValidationCallback;
        Assert.True(callback(this, null, null, SslPolicyErrors.None));
        Assert.False(callback(this, null, null, SslPolicyErrors.RemoteCertificateNameMismatch));
    }

    [Fact]
    public void DeviceInformationComesFromThePhone()
    {
        StartMain();
        var utility = DependencyService.Get<IUtitlity>();
        var id = utility.GetDeviceId();
        // Rebooting into the same storage must give the same device id.
        Phone.Boot(typeof(MainActivity).Assembly, storage);
        Assert.Equal(id, utility.GetDeviceId());
        Assert.Equal(23, utility.SystemVersion());
        Assert.Equal("1.0", utility.GetBuildVersion());
        Assert.Equal(new Size(360, 640), utility.GetScreenSize());
        // The page height is the pixel height less fixed offsets, divided by 3.0: (1920 - 393) / 3
        // = 509 in portrait, and (1080 - 393) / 3 = 229 in landscape.
        Assert.Equal(new Size(360, (1920 - 75 - 168 - 150) / 3.0), utility.GetPageSize());
        Assert.Equal(new Size(640, (1080 - 75 - 168 - 150) / 3.0), utility.GetPageSize(true));
    }

    [Fact]
    public void HandOffsGoToOtherAppsAndFailuresReturnFalse()
    {
        StartMain();
        var utility = DependencyService.Get<IUtitlity>();
        // Spaces are removed from the number in the dial URI. A null number makes `CallPhoneNo`
        // return false instead of throwing.
        Assert.True(utility.CallPhoneNo("+55 11 4000 1234"));
        Assert.Equal((Intent.ActionDial, "tel:+551140001234"), (Phone.HandedOff[0].Action, Phone.HandedOff[0].Data.ToString()));
        Assert.False(utility.CallPhoneNo(null));
        utility.SendMail("shop@example.test", null);
        utility.ShareLink("https://example.test/wine");
        utility.OpenUrl("https://example.test");
        // Mail and share arrive as chooser intents whose inner intent is stored under
        // `ExtraIntent`. HandedOff indexes follow the call order.
        var mail = (Intent)Phone.HandedOff[1].Extras[Intent.ExtraIntent];
        var share = (Intent)Phone.HandedOff[2].Extras[Intent.ExtraIntent];
        Assert.Equal(("text/html", "shop@example.test"), (mail.Type, ((string[])mail.Extras[Intent.ExtraEmail])[0]));
        Assert.Equal(("text/plain", "https://example.test/wine"), (share.Type, share.GetStringExtra(Intent.ExtraText)));
        Assert.Equal((Intent.ActionView, "https://example.test"), (Phone.HandedOff[3].Action, Phone.HandedOff[3].Data.ToString()));
    }

    [Fact]
    public void TextHelpersNormalizeAndTitleCase()
    {
        StartMain();
        var utility = DependencyService.Get<IUtitlity>();
        // Normalization decomposes é into e followed by the combining acute accent U+0301.
        Assert.Equal("Rose\u0301", utility.Normailize("Rosé"));
        Assert.Equal("Jacob's Creek", utility.ToTitleCase("jacob's creek"));
        // Empty input comes back as an empty string.
        Assert.Equal("", utility.ToTitleCase(""));
    }

    [Fact]
    public void VideoPlaysInFullScreenWebViewDestroyedOnLeaving()
    {
        StartMain();
        var utility = DependencyService.Get<IUtitlity>();
        // A blank URL opens nothing, so MainActivity stays in front.
        utility.PlayVideo(" ");
        Assert.IsType<MainActivity>(Phone.Front);
        utility.PlayVideo("https://video.example.test/embed/1");
        var layout = (Android.Widget.RelativeLayout)Phone.Front.FindViewById(Resource.Id.rel_layout);
        var web = (Android.Webkit.WebView)layout.GetChildAt(0);
        Assert.Equal(("https://video.example.test/embed/1", true), (web.Url, web.Settings.JavaScriptEnabled));
        // Leaving with Back empties the layout and destroys the WebView after it has been pointed
        // at about:blank.
        Phone.Back();
        Assert.IsType<MainActivity>(Phone.Front);
        Assert.Equal((0, "about:blank", true), (layout.ChildCount, web.Url, web.IsDestroyed));
    }
}
