/*
 * Lists the latest posts of one forum section and toggles a repeating alert for it. OnCreate reads
 * link, title and pos from the starting intent, loads up to RssPostNum.GetPostCount item elements
 * from the RSS feed at link, and shows their titles; a tap opens ViewActivity with that post's
 * link and title. The AlarmMenu item either stores an alarm row keyed by pos and schedules a
 * half-hourly broadcast to AlarmReceiver, or deletes that row and cancels the broadcast.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

namespace torvotec
{
    // آخر مواضيع القسم
    [Activity(Label = "آخر المواضيع", Theme = "@style/MyTheme")]
    public class RecyclerActivity : AppCompatActivity
    {
        private XElement[] posts = new XElement[0];
        private string link;
        private string title;
        private int pos;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Window.DecorView.LayoutDirection = LayoutDirection.Rtl;
            SetContentView(Resource.Layout.activity_main);

            link = Intent.GetStringExtra("link");
            title = Intent.GetStringExtra("title");
            pos = Intent.GetIntExtra("pos", 0);
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.main_tolbar));
            SupportActionBar.Title = title;

            // Any failure to fetch or parse the feed leaves posts empty, so the list shows no rows
            // and only the toast reports it.
            try
            {
                posts = XDocument.Load(link).Descendants("item").Take(RssPostNum.GetPostCount(this)).ToArray();
            }
            catch (Exception)
            {
                Toast.MakeText(this, "تعذر تحميل المواضيع", ToastLength.Short).Show();
            }

            var list = FindViewById<ListView>(Resource.Id.listView1);
            list.Adapter = new ListAdapter(this, posts.Select(p => (string)p.Element("title")).ToArray());
            list.ItemClick += (sender, e) =>
            {
                var post = new Intent(this, typeof(ViewActivity));
                // e.Position indexes posts directly because the adapter's titles were built from
                // posts in the same order.
                post.PutExtra("sitelink", (string)posts[e.Position].Element("link"));
                post.PutExtra("title", (string)posts[e.Position].Element("title"));
                StartActivity(post);
            };
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.item_menu2, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        // تشغيل أو إيقاف تنبيه القسم
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId != Resource.Id.AlarmMenu)
                return base.OnOptionsItemSelected(item);

            var sql = new SqlAlarm();
            var alarm = sql.GetAlarms().Result.SingleOrDefault(a => a.Pos == pos);
            var check = new Intent(this, typeof(AlarmReceiver)).PutExtra("nid", pos).PutExtra("link", link).PutExtra("sectiontitle", title);
            // Request code pos and the same AlarmReceiver intent make this match the PendingIntent
            // scheduled earlier, so Cancel stops it even from a new activity instance.
            var pi = PendingIntent.GetBroadcast(this, pos, check, PendingIntentFlags.UpdateCurrent);
            var manager = (AlarmManager)GetSystemService(AlarmService);
            if (alarm == null)
            {
                sql.InsertAlarm(new SqlAlarm.AlarmItem { Pos = pos, Link = link, Title = (string)posts.FirstOrDefault()?.Element("title") });
                manager.SetRepeating(AlarmType.Rtc, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + AlarmManager.IntervalHalfHour, AlarmManager.IntervalHalfHour, pi);
            }
            else
            {
                sql.DeleteAlarm(alarm);
                manager.Cancel(pi);
            }
            // alarm still holds the lookup from before the change, so null here means the alert
            // was just switched on.
            Toast.MakeText(this, alarm == null ? "تم تفعيل التنبيه" : "تم إيقاف التنبيه", ToastLength.Short).Show();
            return true;
        }
    }
}
