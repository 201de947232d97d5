/*
 * Supplies a fixed string array to a list view, one row per string: each row is the row layout
 * with its rowText set to that string, a recycled convertView is reused with only its text
 * replaced, and an item's id is its position.
 */
using Android.App;
using Android.Views;
using Android.Widget;

namespace torvotec
{
    // يعرض كل عنوان في صف
    public class ListAdapter : BaseAdapter<string>
    {
        private readonly Activity context;
        private readonly string[] items;

        public ListAdapter(Activity context, string[] items)
        {
            this.context = context;
            this.items = items;
        }

        public override string this[int position] => items[position];

        public override int Count => items.Length;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.row, null);
            view.FindViewById<TextView>(Resource.Id.rowText).Text = items[position];
            return view;
        }
    }
}
