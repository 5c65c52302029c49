/*
 * Relaunches the interpreter home screen as a new, cleared task when started as its task's root,
 * and in every case finishes itself.
 */
using Android.App;
using Android.Content;
using Android.OS;
using TORRINOR.Mobile.Android.Screens.Interpreter;

namespace TORRINOR.Mobile.Android.Screens
{
    [Activity(NoHistory = true)]
    public class StarterActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        
            if (IsTaskRoot) // This is the "main" activity of the task
            { 
                Intent newIntent = new Intent(ApplicationContext, typeof(InterpreterHomeScreen));
                newIntent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask); 
                StartActivity(newIntent);
            } 
            // Called in both branches, so this activity never stays on screen.
            Finish();
        }
    }
}
