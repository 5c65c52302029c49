/*
 * Binds each menu entry to a row of the menu list layout, reusing a recycled row view when the
 * list supplies one.
 */
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace TORRINOR.Mobile.Android.Screens
{
    internal class MenuAdapter : ArrayAdapter<MenuItem>
    {
        public MenuAdapter(Context context, MenuItem[] items) : base(context, Resource.Layout.UI_MenuListItem, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = GetItem(position);

            if (convertView == null)
            {
                LayoutInflater inflater = (LayoutInflater) Context.GetSystemService(Context.LayoutInflaterService);
                // Inflated without a parent, so the layout root's layout parameters are not
                // applied.
                convertView = inflater.Inflate(Resource.Layout.UI_MenuListItem, null);
            }

            // Every widget is set on each call, because a recycled row still shows the values of
            // the item it last displayed.
            var ivItem = convertView.FindViewById<AppCompatImageView>(Resource.Id.img_selector);
            ivItem.Selected = item.Selected;

            var tvTitle = convertView.FindViewById<AppCompatTextView>(Resource.Id.text);
            tvTitle.Text = item.Title;

            var ivIcon = convertView.FindViewById<AppCompatImageView>(Resource.Id.image);
            ivIcon.SetBackgroundResource(item.IconResId);
            
            var tvBadge = convertView.FindViewById<AppCompatTextView>(Resource.Id.tv_badge);           
            tvBadge.Text = item.Badge;
            // A null or empty badge collapses the badge view so it takes no space; any text makes
            // it visible.
            if (string.IsNullOrEmpty(item.Badge))
            {
                tvBadge.Visibility = ViewStates.Gone;
            }
            else
            {
                tvBadge.Visibility = ViewStates.Visible;
            }

            return convertView;
        }
    }
}
