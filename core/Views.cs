using System;
using Xamarin.Forms;

namespace Calritro.App.Core.Views
{
    /// <summary>
    /// The native tab bar, as RootPage drives it.
    /// </summary>
    public interface ITab
    {
        int SelectedIndex { get; set; }
        void SelectedIndexNoAction(int value);
        bool VoucherVisiblity { get; set; }
    }

    /// <summary>
    /// The menu (Master) beside every page; choosing an item navigates and moves the tab highlight.
    /// </summary>
    public class SlidingMenu : ContentPage
    {
        public Button MenuHome { get; } = new Button { Text = "Home" };
        public Button MenuProduct { get; } = new Button { Text = "Products" };
        public Button MenuHistory { get; } = new Button { Text = "History" };
        public Button MenuWishList { get; } = new Button { Text = "Favourites" };
        public Button MenuVoucher { get; } = new Button { Text = "Vouchers" };
        public Button MenuScanner { get; } = new Button { Text = "Scanner" };

        public SlidingMenu()
        {
            Title = "Menu";
            var items = new StackLayout();
            foreach (var item in new[] { MenuHome, MenuProduct, MenuHistory, MenuWishList, MenuVoucher, MenuScanner })
            {
                item.Clicked += (sender, e) => RootPage.SharedInstance.NavigateTo(item, true);
                items.Children.Add(item);
            }
            Content = items;
        }
    }

    public class RootPage : MasterDetailPage
    {
        ITab mTab;

        public RootPage()
        {
            SharedInstance = this;
            Master = SlidingMenu = new SlidingMenu();
            NavigateTo(SlidingMenu.MenuHome, false);
        }

        public static RootPage SharedInstance { get; private set; }
        public SlidingMenu SlidingMenu { get; }

        /// <summary>
        /// Set by the platform; runs in place of a page when the scanner is chosen.
        /// </summary>
        public Action ScannerClick { get; set; }

        public void SetTabNaviation(ITab tab)
        {
            mTab = tab;
        }

        /// <summary>
        /// Shows the item's page; with updateTab the tab highlight follows (Home 0, Products 1,
        /// History 2, Favourites and Vouchers 3) without navigating again.
        /// </summary>
        public void NavigateTo(Button item, bool updateTab)
        {
            if (item == SlidingMenu.MenuScanner)
            {
                ScannerClick?.Invoke();
                return;
            }

            Detail = new ContentPage { Title = item.Text };
            IsPresented = false;
            if (updateTab)
            {
                var pages = new[] { SlidingMenu.MenuHome, SlidingMenu.MenuProduct, SlidingMenu.MenuHistory, SlidingMenu.MenuWishList, SlidingMenu.MenuVoucher };
                mTab?.SelectedIndexNoAction(Math.Min(Array.IndexOf(pages, item), 3));
            }
        }
    }
}
