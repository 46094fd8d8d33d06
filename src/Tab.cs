/*
 * One tab cell of MWTabHost: a relative layout inflated from the tab layout resource, with a label
 * and an image. Each tab forwards its clicks to the shared MWTabHost, which decides navigation. A
 * tab shows selection by switching its label color between red and off-white. The title can be
 * changed later, as MWTabHost does for the voucher slot.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Views;
using Xamarin.Forms.Platform.Android;

namespace Calritro.App.Android
{
    public class Tab : RelativeLayout
    {
        private TextView mTextView;
        private ImageView mImageView;
        private Context mContext;

        public Tab(Context context,String name)
            : base(context)
        {
            Initialize(context);
            mTextView.Text = name;

            // Only the tab whose title equals the localized home string gets the small logo image;
            // the comparison uses the name exactly as passed in.
            if(name == context.GetString(Resource.String.home))
            {
                mImageView.SetBackgroundResource(Resource.Drawable.logo_small);
            }
        }

        public Tab(Context context, IAttributeSet attrs) 
            : base(context, attrs)
        {
            Initialize(context);
        }

        public Tab(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        void Initialize(Context context)
        {
            mContext = context;
            LayoutInflater inflater = (LayoutInflater) context.GetSystemService(Context.LayoutInflaterService);
            // Inflating with this as the root attaches the layout's views to the tab, so the
            // lookups below search inside it.
            View view = inflater.Inflate(Resource.Layout.TabLayout, this);
            mTextView = view.FindViewById(Resource.Id.TabTxtLabel) as TextView;
            mImageView = view.FindViewById(Resource.Id.TabImage) as ImageView;
            // The handler reaches the host through MWTabHost.SharedInstance, so a host must exist
            // before any tab is clicked.
            Click += (sender, e) => {
                MWTabHost.SharedInstance.TabClick(this);
            };
        }

        public override bool Selected
        {
            set
            {
                // Base state is set first, so the view's selected state and the label color stay
                // in step.
                base.Selected = value;
                if (value)
                {
                    mTextView.SetTextColor(mContext.Resources.GetColor(Resource.Color.mw_color_red));
                }
                else
                {
                    mTextView.SetTextColor(mContext.Resources.GetColor(Resource.Color.mw_color_off_white));
                }
            }
            get
            {
                return base.Selected;
            }
        }

        public string Title
        {
            set 
            {
                mTextView.Text = value;
            }
        }
    }
}
