/*
 * Shows the appointment's uploads as a list, taking its view model lazily from the hosting
 * AppointmentInfoScreen. Refresh copies the view model's Uploads into the list, and the adapter
 * binds each item's name and date and highlights the selected one.
 */
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Screens.Fragments;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.UIController.Models.Appointment;
using System;

namespace TORRINOR.Mobile.Android.Screens.Appointment
{
    public class AppointmentInfoUploadsFragment : BaseListFragment<AppointmentSignatureItemModel>, IRefreshable
    {
        AppointmentUploadsViewModel _viewModel;
        
        protected override int LayoutId => Resource.Layout.appointment_uploads_list;

        AppointmentUploadsViewModel ViewModel
        {
            // The first non-null view model found is cached. While the host is not an
            // AppointmentInfoScreen or its chain is still null, the lookup is retried on every
            // access.
            get => _viewModel ?? (_viewModel = (Activity as AppointmentInfoScreen)?.ViewModel?.UploadsViewModel);
            set => _viewModel = value;
        }
        
        public void Refresh()
        {
            if (ViewModel != null)
                SetItems(ViewModel.Uploads);
        }

        protected override BaseListAdapter<AppointmentSignatureItemModel> GetListAdapter()
        {
            return new BaseListAdapter<AppointmentSignatureItemModel> ((item, convertView, parent, position) => {
                
                // Rows are recycled: a layout is inflated only when no reusable view is handed in,
                // and both text fields are rebound every time.
                if (convertView == null) {
                    var inflater = (LayoutInflater)Context.GetSystemService (global::Android.Content.Context.LayoutInflaterService);
                    convertView = inflater.Inflate (Resource.Layout.appointment_info_uploads_list_item, null);

                }

                var tvUploadName = convertView.FindViewById<TextView> (Resource.Id.row_title);
                var tvUploadDate = convertView.FindViewById<TextView> (Resource.Id.row_date);

                tvUploadName.Text = item.Name;
                tvUploadDate.Text = item.DateCreated;
                
                // This is set on every bind, so a recycled row never keeps the highlighted state
                // of the item it showed before.
                tvUploadName.Activated = item.Equals(SelectedItem);
                    
                return convertView;

            });
        }
    }
}
