// Made by the Xamarin build from Resources/; here written once and kept in step with those files.
namespace torvotec
{
    public partial class Resource
    {
        public partial class Id { public const int toolbar = 1, main_tolbar = 2, listView1 = 3, rowText = 4, webView1 = 5, AboutMenu = 6, RateMenu = 7, AlarmMenu = 8; }
        public partial class Layout { public const int about = 1, activity_main = 2, activity_view = 3, row = 4; }
        public partial class Menu { public const int item_menu1 = 1, item_menu2 = 2; }
        public partial class Mipmap { public const int Icon = 1, logo = 2; }
        public partial class Raw { public const int notisound = 1; }
    }
}
