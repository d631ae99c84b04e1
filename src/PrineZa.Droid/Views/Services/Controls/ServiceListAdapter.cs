using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using PrineZa.Core.Models;

namespace PrineZa.Droid.Views.Services.Controls
{
    public class ServiceListAdapter : BaseAdapter<SupplierService>
    {
        readonly Activity _context;
        readonly List<SupplierService> _services;

        public ServiceListAdapter(Activity context, List<SupplierService> services)
        {
            _context = context;
            _services = services;
        }

        public override SupplierService this[int position] => _services[position];

        public override int Count => _services.Count;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return convertView ?? _context.LayoutInflater.Inflate(Resource.Layout.simpleservicelist, null);
        }
    }
}
