/*
 * Forwards the incoming callback intent's data URI to WebAuthenticatorIntermediateActivityFixed,
 * then finishes itself so it leaves nothing behind on the back stack.
 */
using Android.App;
using Android.Content;

namespace TORRINOR.Mobile.Android.Interop
{
    public abstract class WebAuthenticatorCallbackActivityFixed : Activity
    {
        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var intent = new Intent(this, typeof(WebAuthenticatorIntermediateActivityFixed));
            intent.SetData(Intent.Data);
            // With ClearTop and SingleTop, an existing intermediate activity gets the intent in
            // place instead of a new copy being created.
            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);

            StartActivity(intent);
            Finish();
        }
    }
}
