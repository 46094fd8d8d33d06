/*
 * Native Android tab bar: a horizontal layout holding five equally weighted Tab views that drive
 * navigation of the shared RootPage. A tap on a Tab calls TabClick, which sets SelectedIndex. The
 * setter moves the highlight and asks RootPage to open the matching menu page, while
 * SelectedIndexNoAction moves only the highlight. The last host created is exposed as a static
 * shared instance, which each Tab uses to report clicks. VoucherVisiblity switches the fourth tab
 * between favourites and voucher, changing both its title and its target page.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Views;
using Calritro.App.Core;
using Calritro.App.Core.Views;

namespace Calritro.App.Android
{
    public class MWTabHost : LinearLayout,ITab
    {
        /// <summary>
        /// Number of child tabs. It is also the WeightSum and the upper bound for valid indexes, so
        /// it must match the AddTab calls in Initialize.
        /// </summary>
        private const int TOTAL_TABS = 5;
        /// <summary>
        /// Set on every construction, so a later host replaces an earlier one for all Tab click
        /// handlers.
        /// </summary>
        private static MWTabHost mSharedInstance;

        /// <summary>
        /// Index of the highlighted tab, or -1 for none. It starts at 0, matching the first tab
        /// being marked selected in Initialize.
        /// </summary>
        int mSelectedIndex;
        /// <summary>
        /// When true, the fourth tab shows the voucher title and opens the voucher page instead of
        /// the wish list.
        /// </summary>
        bool mVoucherVisiblity;

        public MWTabHost(Context context)
            : base(context)
        {
            Initialize(context);
        }

        public MWTabHost(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize(context);
        }

        public MWTabHost(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        public static MWTabHost SharedInstance
        {
            get
            {
                return mSharedInstance;
            }
        }

        void Initialize(Context context)
        {
            // Assigned before any tab exists, because Tab click handlers reach the host only
            // through SharedInstance.
            mSharedInstance = this;
            // Each tab has weight 1 out of a sum of 5, so each takes one fifth of the width.
            WeightSum = TOTAL_TABS;
            AddTab(context, context.GetString(Resource.String.home));
            AddTab(context, context.GetString(Resource.String.products));
            AddTab(context, context.GetString(Resource.String.history));
            AddTab(context, context.GetString(Resource.String.favourites));
            AddTab(context, context.GetString(Resource.String.scanner));
            // Registering with RootPage lets shared code drive this bar through ITab. The first
            // tab is then highlighted directly, without navigating.
            RootPage.SharedInstance.SetTabNaviation(this);
            (GetChildAt(0) as Tab).Selected = true;
        }

        void AddTab(Context context,String name)
        {
            // Zero width with weight 1 lets the weight alone decide the width, so tabs stay equal
            // whatever their title length.
            LayoutParams param = new LayoutParams(0, LayoutParams.MatchParent);
            param.Weight = 1;

            Tab tab = new Tab(context,name);
            tab.LayoutParameters = param;
            AddView(tab);
        }

        public void TabClick(Tab tab)
        {
            SelectedIndex = IndexOfChild(tab);    
        }

        public int SelectedIndex 
        {
            set { 
                // The scanner tab (index 4) only opens the scanner page and returns early, so the
                // highlight and mSelectedIndex stay on the previous tab.
                if(value == TOTAL_TABS-1)
                {
                    RootPage.SharedInstance.NavigateTo(RootPage.SharedInstance.SlidingMenu.MenuScanner,false);
                    return;
                }
                // The old highlight is cleared before the new value is checked, so an out-of-range
                // value leaves no tab selected.
                if (mSelectedIndex >= 0)
                {
                    Tab tab = GetChildAt(mSelectedIndex) as Tab;
                    tab.Selected = false;
                }
                if(value  >= 0 && value < TOTAL_TABS)
                {
                    // Index 0, and any value without its own case, goes to the home page via
                    // default. Example: from tab 2, tapping tab 1 unhighlights tab 2, navigates to
                    // products, then highlights tab 1.
                    switch(value)
                    {
                        case 1:
                            RootPage.SharedInstance.NavigateTo(RootPage.SharedInstance.SlidingMenu.MenuProduct,false);
                            break;
                        case 2:
                            RootPage.SharedInstance.NavigateTo(RootPage.SharedInstance.SlidingMenu.MenuHistory,false);
                            break;
                        case 3:
                            if(mVoucherVisiblity)
                            {
                                RootPage.SharedInstance.NavigateTo(RootPage.SharedInstance.SlidingMenu.MenuVoucher,false);
                            }
                            else
                            {
                                RootPage.SharedInstance.NavigateTo(RootPage.SharedInstance.SlidingMenu.MenuWishList,false);
                            }
                            break;
                        default:
                            RootPage.SharedInstance.NavigateTo(RootPage.SharedInstance.SlidingMenu.MenuHome, false);
                            break;
                    }
                    mSelectedIndex = value;
                    Tab tab = GetChildAt(mSelectedIndex) as Tab;
                    tab.Selected = true;
                }
                else
                {
                    mSelectedIndex = -1;
                }
            }
            get
            {
                return mSelectedIndex;
            }
        }

        /// <summary>
        /// Same highlight bookkeeping as the SelectedIndex setter, but with no navigation and no
        /// scanner exception, so index 4 here does highlight the scanner tab.
        /// </summary>
        public void SelectedIndexNoAction(int value)
        {
            if (mSelectedIndex >= 0)
            {
                Tab tab = GetChildAt(mSelectedIndex) as Tab;
                tab.Selected = false;
            }
            if (value >= 0 && value < TOTAL_TABS)
            {
                mSelectedIndex = value;
                Tab tab = GetChildAt(mSelectedIndex) as Tab;
                tab.Selected = true;
            }
            else
            {
                mSelectedIndex = -1;
            }
        }
      
        public bool VoucherVisiblity
        {
            set{
                // Returning on an unchanged value skips reloading the title string.
                if(mVoucherVisiblity == value)
                {
                    return;
                }

                mVoucherVisiblity = value;
                // Index 3 is the favourites/voucher slot. Its title changes here, and
                // SelectedIndex reads mVoucherVisiblity to choose the page when that tab is
                // tapped.
                Tab targetTab = (GetChildAt(3) as Tab);
                if(value)
                {
                    targetTab.Title = Xamarin.Forms.Forms.Context.GetString(Resource.String.voucher);
                }
                else
                {
                    targetTab.Title = Xamarin.Forms.Forms.Context.GetString(Resource.String.favourites);
                }
            }
            get{
                return mVoucherVisiblity;
            }
        }
    }
}
