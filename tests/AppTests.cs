/*
 * Runs the app on the console phone of the stubs: the constructor boots a fresh device for each
 * test, screens are opened with Device.Open or driven with Device.Do commands, and the text from
 * Device.Screen is compared. One temporary file is the section's RSS feed; Feed rewrites it, so
 * later loads and alarm checks read the newest titles. Alarm rows are polled for up to five
 * seconds by Stored rather than read once.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using torvotec;
using Xunit;

public class AppTests
{
    readonly string feed = Path.GetTempFileName();

    static AppTests()
    {
        ThreadPool.SetMinThreads(8, 8);
        // Personal resolves to HOME on Unix, so the folder Boot creates lands in a fresh temporary
        // directory.
        Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
    }

    public AppTests() => Device.Boot();

    string Feed(params string[] titles)
    {
        File.WriteAllText(feed, "<rss>" + string.Concat(titles.Select(t => $"<item><title>{t}</title><link>http://forum.example/{t}</link></item>")) + "</rss>");
        return feed;
    }

    /// <summary>
    /// pos 9 is the key Stored looks up and the notification id the alert test expects.
    /// </summary>
    static void Section(string link) => Device.Open(new Intent(Device.App, typeof(RecyclerActivity)).PutExtra("link", link).PutExtra("title", "قسم").PutExtra("pos", 9));

    static bool Stored(Func<SqlAlarm.AlarmItem, bool> row) => SpinWait.SpinUntil(() => row(new SqlAlarm().GetAlarms().Result.SingleOrDefault(a => a.Pos == 9)), 5000);

    [Fact]
    public void SectionsListOpensTappedSection()
    {
        var titles = new TitleClass().GetTitles();
        Assert.StartsWith("== اقسام المنتدى ==\n" + string.Concat(titles.Select((t, i) => $"{i + 1}. {t}\n")) + "[m 1]", Device.Screen());
        Assert.Equal(30, RssPostNum.GetPostCount(Device.App));
        RssPostNum.PostNumber(5, Device.App);
        Device.Open(new Intent(Device.App, typeof(MainActivity)));
        Device.Do("3");
        var intent = Device.Top.Intent;
        // Tapping row 3 passes zero-based index 2 as pos, with the third section's link and title.
        Assert.Equal((5, typeof(RecyclerActivity), new TitleClass().GetRssLink()[2], titles[2], 2),
            (RssPostNum.GetPostCount(Device.App), intent.Type, intent.GetStringExtra("link"), intent.GetStringExtra("title"), intent.GetIntExtra("pos", 0)));
    }

    [Fact]
    public void AboutMenuOpensAbout()
    {
        Device.Do("m 1");
        Assert.Equal("== حول التطبيق ==\n\n", Device.Screen());
    }

    [Fact]
    public void RateMenuFallsBackToBrowser()
    {
        Device.Do("m 2");
        Assert.EndsWith("browser: http://play.google.com/store/apps/details?id=com.sylalix.torvotec\n\n", Device.Screen());
    }

    [Fact]
    public void SectionListsNewestPostsOrToastsOnBadFeed()
    {
        RssPostNum.PostNumber(2, Device.App);
        Section(Feed("أ", "ب", "ج"));
        Assert.StartsWith("== قسم ==\n1. أ\n2. ب\n[m 1]", Device.Screen());
        // Appending x names no file, so the load fails and the screen shows only the toolbar, the
        // menu line and a toast.
        Section(feed + "x");
        Assert.Matches("^== قسم ==\n.*\ntoast: ", Device.Screen());
    }

    [Fact]
    public void TappedPostOpensInWebView()
    {
        Section(Feed("أ", "ب"));
        Device.Do("2");
        Assert.Equal("== ب ==\nweb: http://forum.example/ب\n\n", Device.Screen());
    }

    [Fact]
    public void AlertPostsEachNewTopicOnce()
    {
        Section(Feed("أ"));
        Device.Do("m 1");
        Assert.True(Stored(a => a?.Title == "أ"));
        Device.Do("alarm");
        Feed("ب", "أ");
        Device.Do("wifi");
        // With Wi-Fi off the alarm gives no notification, even though the newest title has
        // changed.
        Device.Do("alarm");
        Assert.Empty(Device.Notes);
        Device.Do("wifi");
        Device.Do("alarm");
        Assert.Contains("[n 9] موضوع جديد في قسم: قسم / بعنوان: ب", Device.Screen());
        Assert.True(Stored(a => a.Title == "ب"));
        Device.Do("n 9");
        Assert.StartsWith("== ب ==\nweb: http://forum.example/ب", Device.Screen());
        // Opening the notification removed it, and firing again with the same newest title adds
        // none.
        Device.Do("alarm");
        Assert.Empty(Device.Notes);

        Device.Do("back");
        Device.Do("m 1");
        Assert.Empty(Device.Alarms);
        Assert.True(Stored(a => a == null));
    }
}
