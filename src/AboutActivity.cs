/*
 * Shows the about screen: OnCreate forces a right-to-left layout, lets the window draw behind the
 * system bars, inflates the about layout and installs its toolbar as the action bar.
 */
using Android.Support.V4.App;
using Android.Content;
using Android.Views;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Support.V7.App;

namespace torvotec
{
    [Activity(Label = "حول التطبيق", Theme = "@style/MyTheme")]
    public class AboutActivity : AppCompatActivity
    {
        private Android.Support.V7.Widget.Toolbar myToolBar;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set before SetContentView so the inflated views inherit the right-to-left direction.
            Window.DecorView.LayoutDirection = Android.Views.LayoutDirection.Rtl;
            Window.AddFlags(Android.Views.WindowManagerFlags.DrawsSystemBarBackgrounds);
            SetContentView(Resource.Layout.about);

            myToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(myToolBar);

        }
    }
}
