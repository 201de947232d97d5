/*
 * Shows the app's launcher screen: a right-to-left list of titles from TitleClass, under a toolbar
 * that serves as the action bar. Tapping a row starts RecyclerActivity with that row's link, title
 * and position, all taken by the same index from TitleClass. During creation, a post count of zero
 * from RssPostNum leads to a call of PostNumber with 30. The options menu opens AboutActivity or
 * sends the user to the app's store page.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Content;
using Android.Views;
using Android.Net;
using Android.Runtime;

namespace torvotec
{
    [Activity(Label = "torvotec", MainLauncher = true, Icon = "@mipmap/logo", Theme = "@style/MyTheme")]
    public class MainActivity : AppCompatActivity
    {
        /// <summary>
        /// One instance serves both OnCreate and OnItemClick, so the adapter's rows and the extras
        /// sent on a tap come from the same source.
        /// </summary>
        private readonly TitleClass TClass = new TitleClass();
        private Android.Support.V7.Widget.Toolbar Main_Toolbar;
        private ListView List_View;
        private ListAdapter List_Adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Lays the whole window out right to left; the flag lets the window paint the system
            // bar backgrounds itself.
            Window.DecorView.LayoutDirection = LayoutDirection.Rtl;
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);

            SetContentView(Resource.Layout.activity_main);

            Main_Toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.main_tolbar);

            SetSupportActionBar(Main_Toolbar);

            SupportActionBar.Title = "اقسام المنتدى";


            // The write happens only when the stored count is zero, so a count that is already set
            // stays as it is.
            if (RssPostNum.GetPostCount(ApplicationContext) == 0)
            {

                RssPostNum.PostNumber(30, ApplicationContext);

            }
            List_View = FindViewById<ListView>(Resource.Id.listView1);

            List_Adapter = new ListAdapter(this, TClass.GetTitles());
            List_View.Adapter = List_Adapter;
            List_View.ItemClick += OnItemClick;
        }

        private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var activity2 = new Intent(this, typeof(RecyclerActivity));
            // The tapped position indexes both lists, so they must match the titles given to the
            // adapter in length and order; for example, tapping row 2 sends link 2 and title 2.
            activity2.PutExtra("link", TClass.GetRssLink()[e.Position]);

            activity2.PutExtra("title", TClass.GetTitles()[e.Position]);
            activity2.PutExtra("pos", e.Position);
            StartActivity(activity2);
        }


        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.item_menu1, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.AboutMenu)
            {

                StartActivity(new Intent(this, typeof(AboutActivity)));
                return true;
            }

            if (item.ItemId == Resource.Id.RateMenu)
            {
                RateApp();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
        private void RateApp()
        {
            string package = Application.Context.PackageName;
            try
            {
                var uri = Android.Net.Uri.Parse("market://details?id=" + package);

                var intent = new Intent(Intent.ActionView, uri);

                // NewTask is needed because the activity is started through the application
                // context, not through this activity.
                intent.AddFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(intent);

            }
            catch (ActivityNotFoundException)
            {
                // Reached when no app handles the market scheme; the same store page is then
                // opened by its web address.
                var uri = Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + package);

                var intent = new Intent(Intent.ActionView, uri);
                intent.AddFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(intent);
            }
        }

    }
}
