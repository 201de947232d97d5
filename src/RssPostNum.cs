/*
 * Stores and reads a single integer under the key "num" in the private "splash" shared
 * preferences; GetPostCount returns 0 until PostNumber has run.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace torvotec
{
    public static class RssPostNum
    {
        public static void PostNumber(int num, Context cx)
        {
            var prefs = cx.GetSharedPreferences("splash", FileCreationMode.Private);
            ISharedPreferencesEditor edit = prefs.Edit();
            edit.PutInt("num", num);
            // Apply writes to disk asynchronously, but the in-memory value is visible to
            // GetPostCount at once.
            edit.Apply();
        }
       
        public static int GetPostCount(Context cx)
        {
            var prefs = cx.GetSharedPreferences("splash", FileCreationMode.Private);
            return prefs.GetInt("num", 0);
        }
    }
}
