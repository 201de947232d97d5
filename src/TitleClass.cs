namespace torvotec
{
    // أقسام المنتدى وروابط RSS الخاصة بها بنفس الترتيب
    // forum.example is a placeholder: the forum's own address goes here.
    public class TitleClass
    {
        private const string Feed = "http://forum.example/external.php?type=RSS2&forumids=";

        public string[] GetTitles()
        {
            return new[] { "القسم العام", "قسم الأخبار", "قسم البرامج", "قسم الألعاب", "قسم الجوال", "قسم الاقتراحات والشكاوى" };
        }

        public string[] GetRssLink()
        {
            return new[] { Feed + 1, Feed + 2, Feed + 3, Feed + 4, Feed + 5, Feed + 6 };
        }
    }
}
