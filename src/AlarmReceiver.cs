/*
 * Handles a scheduled broadcast for one stored alarm by reading the feed's first item while Wi-Fi
 * is connected and comparing its title with the title saved for that alarm in SqlAlarm. When the
 * title differs, it stores the new title and posts a notification that opens ViewActivity on the
 * article link. The "nid" extra serves as the row's Pos, the PendingIntent request code and the
 * notification id, so each alarm replaces only its own notification.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
namespace torvotec
{
    [BroadcastReceiver(Enabled = true, Exported = false, Name = "com.sylalix.torvotec.AlarmReceiver")]

    public class AlarmReceiver : BroadcastReceiver
    {
        private string newtitle;
        private string title;
        private string articlelink;
        private string sectiontitle;
        SqlAlarm sql;
        private PendingIntent pi;
        private NotificationManager nMngr;
        private int nid;
        private Context cx;

        public override void OnReceive(Context context, Intent intent)
        {
            cx = context;
            // A missing "nid" extra defaults to 0, which is then matched against Pos.
            nid = intent.GetIntExtra("nid", 0);
            sql = new SqlAlarm();
            string link = intent.GetStringExtra("link");

            // العنوان القديم
            title = sql.GetAlarms().Result.SingleOrDefault(a => a.Pos == nid).Title;
            sectiontitle = intent.GetStringExtra("sectiontitle");
            // Any failure while loading or parsing the feed ends the check silently and leaves the
            // stored title unchanged.
            try
            {
                newtitle = GetFirstTitle(link);
                articlelink = GetFirstLink(link);
            }
            catch (Exception)
            {
                return;
            }

            // An empty title means no Wi-Fi or no topic, so nothing is stored or shown; an equal
            // title means the section has no new topic.
            if (newtitle == "" || newtitle == title)
                return;

            Intent openIntent = new Intent(context, typeof(ViewActivity));
            
            openIntent.PutExtra("sitelink", articlelink);
            openIntent.PutExtra("title", newtitle);
            openIntent.AddFlags(ActivityFlags.NewTask);

            // Using nid as the request code with UpdateCurrent keeps one PendingIntent per alarm
            // and refreshes its extras with the latest article.
            pi = PendingIntent.GetActivity(context, nid, openIntent, PendingIntentFlags.UpdateCurrent);


            // تعديل العنوان في الداتا الخاصة بالإشعار
            var alarm = sql.GetAlarms().Result.SingleOrDefault(a => a.Pos == nid);

            // Saving the new title before notifying makes the next broadcast treat this topic as
            // already seen; UpdateAlarm waits for the write to finish.
            alarm.Title = newtitle;
            sql.UpdateAlarm(alarm);
            // The sound is addressed as an android.resource URI built from the package name and
            // the raw resource id.
            string soundUri = "android.resource://" + context.PackageName + "/" + Resource.Raw.notisound;

            Notification notification = new NotificationCompat.Builder(context)
                .SetContentTitle("موضوع جديد في قسم: " + sectiontitle)
               .SetContentText("بعنوان: " + newtitle)
            .SetSound(Android.Net.Uri.Parse(soundUri))
               .SetSmallIcon(Resource.Mipmap.Icon)
               .SetContentIntent(pi)
               .SetAutoCancel(true)
               .Build();



            // Instantiate the manager:
            nMngr = context.GetSystemService(Context.NotificationService) as NotificationManager;

            // Post the Notification:
            nMngr.Notify(nid, notification);



        }


        // معالج يكتب أول عنوان في الرابط المحدد
        private string GetFirstTitle(string link)
        {
            if (IsWifiOn())
            {

                // GetFirstTitle and GetFirstLink each load the feed, so one check downloads it
                // twice; a feed with no item gives an empty title.
                XDocument xDoc = XDocument.Load(link);
                return xDoc.Descendants("item").FirstOrDefault()?.Element("title").Value ?? "";
            }
            return "";
        }
        /// <summary>
        /// Returns true only when the Wi-Fi radio is enabled and the active network is connected or
        /// connecting.
        /// </summary>
        public bool IsWifiOn()
        {
            var connManager = cx.GetSystemService(Context.ConnectivityService) as ConnectivityManager;
            NetworkInfo networkInfo = connManager.ActiveNetworkInfo;

            var wifiManager = cx.GetSystemService(Context.WifiService) as WifiManager;
            if (wifiManager.IsWifiEnabled && networkInfo != null && networkInfo.IsConnectedOrConnecting)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        // معالج يكتب أول رابط في الرابط المحدد
        private string GetFirstLink(string link)
        {
            if (IsWifiOn())
            {

                XDocument xDoc = XDocument.Load(link);
                // A feed with no item gives null here, which is not used because the empty title
                // from GetFirstTitle already ends OnReceive.
                return xDoc.Descendants("item").FirstOrDefault()?.Element("link").Value;
            }
            return "";


        }

    }
}
