/*
 * Turns a list of BankingDetails into rows of the simplebankinglist layout. Each row shows the
 * formatted account number, marked when primary, and a line combining the account type text with
 * the bank name.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using PrineZa.Core.Models;
using SymeFen;

namespace PrineZa.Droid.Views.Profile.Controls
{
    public class BankListAdapter : BaseAdapter<BankingDetails>
    {
        IEnumerable<BankingDetails> _bankList;
        Activity _context;
        public BankListAdapter(Activity context, List<BankingDetails> bankList)
            : base()
        {
            _bankList = bankList;
            _context = context;
        }

        public override BankingDetails this[int position]
        {
            get
            {
                // The stored sequence is copied to a new list on every access, so an out-of-range
                // position throws from the list indexer.
                return _bankList.ToList()[position];
            }
        }

        public override int Count
        {
            get
            {
                return _bankList.Count();
            }
        }

        /// <summary>
        /// A row's id is simply its position.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
            {
                // A recycled convertView is reused as it is, and a new row is inflated only when
                // none is given; both text fields are overwritten below either way.
                view = _context.LayoutInflater.Inflate(Resource.Layout.simplebankinglist, null);
            }

            var bank = _bankList.ToList()[position];

            var account = bank.AccoutNumberFormatted;

            if (bank.IsPrimary)
            {
                // Primary accounts get a marker appended, giving the formatted number followed by
                // " (Primary Account)".
                account += " (Primary Account)";
            }

            view.FindViewById<TextView>(Resource.Id.txtAccountNumber).Text = account;
            // The AccountType name passes through the SymeFen extension ConvertCamelCaseToSpace,
            // then is joined as "{type} with {bank name}".
            view.FindViewById<TextView>(Resource.Id.txtBankName).Text = string.Format ("{0} with {1}", bank.AccountType.ToString ().ConvertCamelCaseToSpace (), bank.BankName);
            return view;
        }
    }
}
