/*
 * Drives a country dial-code spinner from a list of country models rather than from the
 * ArrayAdapter's own items. The closed spinner shows only each country's flag, while the drop-down
 * rows show flag and name from a separate layout. Both views keep their text views in a holder
 * stored in the view's Tag, so recycled views skip the lookups.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Domain.Api.Models;
using Java.Lang;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Android.Adapters
{
	public class CountryCodeAdapter : ArrayAdapter<Java.Lang.String>
	{
		private readonly Context _context;
		private readonly IList<CountryDialInfoModel> _countries;

		/// <summary>
		/// The base adapter is built with no items, so the count must come from the country list
		/// for any row to appear.
		/// </summary>
		public override int Count
        {
            get { return _countries.Count; }
        }

		public CountryCodeAdapter(Context context, IList<CountryDialInfoModel> countries) : base(context, Resource.Layout.country_code_selectable_item)
		{
			this._context = context;
			this._countries = countries;
		}

		public override View GetDropDownView(int position, global::Android.Views.View convertView, ViewGroup parent)
		{
			var holder = new ViewHolder();

			if (convertView == null)
			{
				var inflater = (LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService);
				convertView = inflater.Inflate(Resource.Layout.row_country_code, parent, false);
				holder.MFlag = convertView.FindViewById<TextView>(Resource.Id.flag);
				holder.MName = convertView.FindViewById<TextView>(Resource.Id.country_name);
				convertView.Tag = holder;
			}
			else
			{
				holder = (ViewHolder)convertView.Tag;
			}

			holder.MFlag.Text = _countries[position].Flag;
			holder.MName.Text = _countries[position].Name;
			return convertView;
		}

		public override View GetView(int position, global::Android.Views.View convertView, ViewGroup parent)
		{
			var holder = new ViewHolder();

			if (convertView == null)
			{
				var inflater = (LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService);
				convertView = inflater.Inflate(Resource.Layout.country_code_selectable_item, parent, false);
				holder.MFlag = convertView.FindViewById<TextView>(Resource.Id.flag);
				convertView.Tag = holder;
			}
			else
			{
				holder = (ViewHolder)convertView.Tag;
			}

			holder.MFlag.Text = _countries[position].Flag;

			return convertView;
		}

		/// <summary>
		/// Derives from Java.Lang.Object because View.Tag only holds Java objects.
		/// </summary>
		private class ViewHolder : Java.Lang.Object
		{
			public TextView MFlag { get; set; }

			public TextView MName { get; set; }
		}
	}
}
