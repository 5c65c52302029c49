using System;
using System.Threading.Tasks;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Drawables;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.Common.Photo;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using File = System.IO.File;
#if !DEBUG
using TORRINOR.Mobile.Android.Services;
#endif
using Uri = Android.Net.Uri;

namespace TORRINOR.Mobile.Android.Screens.Base
{
    public class SettingsScreenBase<TViewModel> : CallStateScreenBase<TViewModel>
        where TViewModel : SettingsViewModelBase
    {
        public override string Tag => nameof(SettingsScreenBase<TViewModel>);

        private bool _dataUpdated;
        protected static string LoadedImagePath { get; set; }
        protected float RingBorderWidth { get; set; }
        protected string ReplacedImagePath { get; set; }
        protected virtual AppCompatImageView AvatarImageView => null;
        private static Bitmap _cachedBitmap;

        protected virtual void UpdateListFragments() { }
        protected virtual void UpdateUIState() { }

        protected virtual async void RefreshState()
        {
            if (_cachedBitmap != null)
            {
                SetUserImage(_cachedBitmap);
            }

            UpdateListFragments();

            if (IsDeactivated)
                return;

            UpdateUIState();

            await ViewModel.Load();

            if (IsDeactivated)
                return;

            if (ValidationHelper.CheckOrShowError(null, RefreshState, false))
            {
                UpdateUIState();
                LoadAvatar();
            }
        }

        private void SetUserImage(Bitmap bitmap)
        {
            var drawable = AvatarImageView?.Drawable as BitmapDrawable;
            var oldBitmap = drawable?.Bitmap;
            if (oldBitmap != bitmap)
            {
                AvatarImageView?.SetImageBitmap(bitmap);
            }
        }

        protected async void LoadAvatar()
        {
            var uri = ReplacedImagePath ?? ViewModel?.PicturePath ?? ViewModel?.ImageUrl;
            if (AvatarImageView != null && uri != null && uri != LoadedImagePath)
            {
                LoadedImagePath = uri;

                var loadFromFile = uri != ViewModel?.ImageUrl;

                await ImageHelper.ConfigureImageService(!loadFromFile);

                if (IsDeactivated)
                    return;

                var width = AvatarImageView.Width;
                var height = AvatarImageView.Height;
                SelfDisposingBitmapDrawable drawable;
                if (loadFromFile)
                    drawable = await ImageHelper.LoadCircularFromFile(uri, width, height, RingBorderWidth);
                else
                    drawable = await ImageHelper.LoadCircularFromUrl(uri, width, height, RingBorderWidth, null);

                if (IsDeactivated)
                    return;

                if (drawable != null && (ReplacedImagePath == null || uri == ReplacedImagePath))
                {
                    _cachedBitmap = drawable.Bitmap;
                    SetUserImage(_cachedBitmap);
                }
            }
        }

        protected void ClearCachedImages(string localImageFilePath)
        {
            ReplacedImagePath = null;
            LoadedImagePath = null;
            _cachedBitmap?.Recycle();
            _cachedBitmap = null;
            if (!string.IsNullOrEmpty(localImageFilePath) && File.Exists(localImageFilePath))
            {
                File.Delete(localImageFilePath);
            }
        }

        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }

        protected override void OnPause()
        {
            _dataUpdated = false;
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            UpdateState();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            AvatarImageView?.SetImageBitmap(null);
            LoadedImagePath = null;
        }

        protected virtual void CloseScreen()
        {
            CloseScreen(Resource.Animation.hold, Resource.Animation.slide_out_right);
        }


        protected void UpdateState()
        {
            if (_dataUpdated)
                return;

            _dataUpdated = true;

            RefreshState();
        }

        protected async void SaveSettings()
        {
            if (ReplacedImagePath != null && ViewModel != null)
                ViewModel.PicturePath = ReplacedImagePath;

            await ViewModel.SaveAccountInfo();

            if (IsDeactivated)
                return;

            if (ValidationHelper.CheckOrShowError(null, SaveSettings, false))
            {
                UpdateState();

                Toast.MakeText(this, Resource.String.torrinor_settings_saved_successfully, ToastLength.Long).Show();
            }
        }

        protected async void SendLogs()
        {
            int? logsCount = await ViewModel.SendLogs();

            if (IsDeactivated)
                return;

            if (ValidationHelper.CheckOrShowError(null, SendLogs, false))
            {
                OkDialogModel
                    .GetOrCreate("LogsSendingSuccessed")
                    .Show(GetString(Resource.String.torrinor_settings_logs_sending_success_title), string.Format(GetString(Resource.String.torrinor_settings_logs_sending_success_message), logsCount), null);
            }
        }

        protected async void SignOut()
        {
            string localImageFilePath = ViewModel?.PicturePath;
            await ViewModel.SignOut();

            if(IsDeactivated)
            {
                ClearCachedImages(localImageFilePath);
            }
            else if (ValidationHelper.CheckOrShowError(null, SignOut, false))
            {
                ClearCachedImages(localImageFilePath);
                CloseScreen(Resource.Animation.slide_in_right, Resource.Animation.hold);
            }
        }

        protected void OnAvatarClick(object sender, EventArgs e)
        {
            PhotoGrab.ShootOrPickPhoto(true).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    Toast.MakeText(this, task.Exception?.InnerException?.Message, ToastLength.Long).Show();
                    return;
                }

                var path = task.Result;
                if (!string.IsNullOrEmpty(path))
                {
                    if (!string.IsNullOrEmpty(ViewModel.PicturePath))
                    {
                        FileHelper.DeleteFile(ViewModel.PicturePath);
                    }
                    var mediaService = IoCHelper.Resolve<IMediaService>();
                    var thumb = mediaService.ResizedSquaredImage(path, 200) as Bitmap;
                    path = mediaService.SaveNativeImageObject(thumb, null);
                    ReplacedImagePath = path;
                    ViewModel.PicturePath = path;
                    thumb?.Recycle();
                    thumb?.TryDispose();

                    GC.Collect();

                    if (AvatarImageView != null)
                    {
                        AvatarImageView.Enabled = false;
                        LoadAvatar();
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
