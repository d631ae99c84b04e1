/*
 * Lists the policies in UserAcceptancePolicyViewModel.Policies, each marked "Accepted" or "To
 * accept". Tapping a row runs UserPolicyClickedCommand with that policy, and the done and cancel
 * menu items run DoneClickedCommand and CancelClickedCommand. The adapter is rebuilt in OnResume,
 * so returning from another screen shows any change in acceptance. PolicyListAdapter keeps the
 * list it was given and reads it each time a row is drawn.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Login
{
    [Activity(Label = "Policies", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class UserAcceptanceActivity : RBLoadingNavigationActivity<UserAcceptancePolicyViewModel>
    {
        public UserAcceptanceActivity() : base(Resource.Layout.UserAcceptanceLayout) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The position indexes Policies directly, which matches the rows because the adapter
            // is built from the same list.
            FindViewById<ListView>(Resource.Id.user_acceptance_list).ItemClick += (a, e) =>
                ViewModel.UserPolicyClickedCommand.Execute(ViewModel.Policies[e.Position]);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // A new adapter on each resume reloads the acceptance flags, which another screen may
            // have changed in the meantime.
            FindViewById<ListView>(Resource.Id.user_acceptance_list).Adapter = new PolicyListAdapter(this, ViewModel.Policies);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.user_acceptance_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.user_acceptance_done)
            {
                ViewModel.DoneClickedCommand.Execute(null);
            }
            else if (item.ItemId == Resource.Id.user_acceptance_cancel)
            {
                ViewModel.CancelClickedCommand.Execute(null);
            }
            // Every item, done and cancel included, is still passed to the base class, whose
            // result is returned.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Turns a list of UserPolicyAcceptance into rows holding a title and a status word.
        /// </summary>
        class PolicyListAdapter : BaseAdapter<UserPolicyAcceptance>
        {
            readonly Activity _context;
            readonly IList<UserPolicyAcceptance> _policies;

            public PolicyListAdapter(Activity context, IList<UserPolicyAcceptance> policies)
            {
                _context = context;
                _policies = policies;
            }

            public override UserPolicyAcceptance this[int position] => _policies[position];

            public override int Count => _policies.Count;

            /// <summary>
            /// The position doubles as the id because the items carry none here.
            /// </summary>
            public override long GetItemId(int position) => position;

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // Reuses a recycled row when the list offers one; otherwise it inflates a new row
                // with no parent.
                var view = convertView ?? _context.LayoutInflater.Inflate(Resource.Layout.UserAcceptanceItemLayout, null);
                var policy = this[position];
                view.FindViewById<TextView>(Resource.Id.user_acceptance_text).Text = policy.PolicyTitle;
                // Only the Accepted flag is shown here, as a status word.
                view.FindViewById<TextView>(Resource.Id.user_acceptance_date).Text = policy.Accepted ? "Accepted" : "To accept";
                return view;
            }
        }
    }
}
