/*
 * Shows one post: the toolbar takes the title extra and the WebView loads the sitelink extra, both
 * put on the intent by RecyclerActivity when a post is tapped, and the layout is mirrored
 * right-to-left.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Webkit;

namespace torvotec
{
    // يعرض الموضوع
    [Activity(Label = "الموضوع", Theme = "@style/MyTheme")]
    public class ViewActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Window.DecorView.LayoutDirection = LayoutDirection.Rtl;
            SetContentView(Resource.Layout.activity_view);

            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            SupportActionBar.Title = Intent.GetStringExtra("title");
            FindViewById<WebView>(Resource.Id.webView1).LoadUrl(Intent.GetStringExtra("sitelink"));
        }
    }
}
