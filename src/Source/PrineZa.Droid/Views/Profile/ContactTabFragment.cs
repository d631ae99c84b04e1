/*
 * Android fragment for viewing and editing a customer profile's email and two phone numbers with
 * their types. It fills its controls from the view model's CustomerProfile on resume and whenever
 * that property changes. Change handlers are detached while the fragment writes values into the
 * controls, then reattached. Afterwards, typed text is written straight onto the profile object,
 * and spinner selections go through the view model's update methods.
 */
using System;
using System.ComponentModel;
using Android.Text;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Platform.Views.Controls;

namespace PrineZa.Droid.Views.Profile
{
    class ContactTabFragment : RBFragment<CustomerProfileViewModel>
    {
        /// <summary>
        /// Each control property calls FindViewById on _view at every access, so _view must already
        /// hold the inflated layout.
        /// </summary>
        public EditText EmailControl
        {
            get { return _view.FindViewById<EditText>(Resource.Id.fragment_profile_tab_txt_primary_email); }
        }

        public Spinner PrimaryPhoneTypeControl
        {
            get { return _view.FindViewById<Spinner>(Resource.Id.fragment_profile_tab_sp_primary_phonenumbertype);}
        }

        public EditText PrimaryPhoneControl
        {
            get { return _view.FindViewById<EditText>(Resource.Id.fragment_profile_tab_txt_primary_phone);}
        }

        public Spinner SecondaryPhoneTypeControl
        {
            get { return _view.FindViewById<Spinner>(Resource.Id.fragment_profile_tab_sp_secondary_phonenumbertype); }
        }

        public EditText SecondaryPhoneControl
        {
            get { return _view.FindViewById<EditText>(Resource.Id.fragment_profile_tab_txt_secondary_phone); }
        }

        public ContactTabFragment() : base(Resource.Layout.fragment_profile_tab_contact)
        {
        }

        /// <summary>
        /// Refilling on resume makes the tab show the current profile when it becomes visible
        /// again.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            PopulateData();
        }

        /// <summary>
        /// Only a change to CustomerProfile triggers a refill; the base class still sees every
        /// property change.
        /// </summary>
        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            base.HandleViewModelChanged(sender, e);
            if(e.PropertyName == "CustomerProfile")
            {
                PopulateData();
            }
        }

        /// <summary>
        /// Must stay paired with UnWireEvents so that each refill leaves exactly one subscription
        /// per handler rather than stacking duplicates.
        /// </summary>
        void WireEvents()
        {
            EmailControl.AfterTextChanged += EmailChanged;
            PrimaryPhoneControl.AfterTextChanged += PrimaryPhoneChanged;
            SecondaryPhoneControl.AfterTextChanged += SecondaryPhoneChanged;

            PrimaryPhoneTypeControl.ItemSelected += PrimaryPhoneTypeControl_ItemSelected;
            SecondaryPhoneTypeControl.ItemSelected += SecondaryPhoneTypeControl_ItemSelected;
        }

        void UnWireEvents()
        {
            EmailControl.AfterTextChanged -= EmailChanged;
            PrimaryPhoneControl.AfterTextChanged -= PrimaryPhoneChanged;
            SecondaryPhoneControl.AfterTextChanged -= SecondaryPhoneChanged;

            PrimaryPhoneTypeControl.ItemSelected -= PrimaryPhoneTypeControl_ItemSelected;
            SecondaryPhoneTypeControl.ItemSelected -= SecondaryPhoneTypeControl_ItemSelected;
        }

        private void SecondaryPhoneTypeControl_ItemSelected(object o, AdapterView.ItemSelectedEventArgs args)
        {
            // A position of -1 means nothing is selected, so there is no item to read.
            if (args.Position == -1) return;
            // Relies on the sender being an RBMaterialSpinner whose inner adapter holds strings;
            // the chosen item's text is what the view model receives.
            var item = ((ArrayAdapter<string>)(o as RBMaterialSpinner).InnerAdapter).GetItem(args.Position);
            if (item != null)
            {
                ViewModel.UpdateSecondaryPhoneType(item);
            }
        }

        private void PrimaryPhoneTypeControl_ItemSelected(object o, AdapterView.ItemSelectedEventArgs args)
        {
            if (args.Position == -1) return;
            var item = ((ArrayAdapter<string>)(o as RBMaterialSpinner).InnerAdapter).GetItem(args.Position);
            if(item != null)
            {
                ViewModel.UpdatePrimaryPhoneType(item);
            }
        }

        /// <summary>
        /// Each text edit overwrites the profile field directly rather than going through a view
        /// model method.
        /// </summary>
        void EmailChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            ViewModel.CustomerProfile.Email = EmailControl.Text;
        }

        void PrimaryPhoneChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            ViewModel.CustomerProfile.PrimaryPhoneNumber = PrimaryPhoneControl.Text;
        }

        void SecondaryPhoneChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            ViewModel.CustomerProfile.SecondaryPhoneNumber = SecondaryPhoneControl.Text;
        }
        
        /// <summary>
        /// When no profile is loaded yet, the controls are left untouched.
        /// </summary>
        void PopulateData()
        {
            if(ViewModel.CustomerProfile != null)
            {
                // Without unwiring first, setting Text below would fire the change handlers and
                // write the same values back into the profile.
                UnWireEvents();
                EmailControl.Text = ViewModel.CustomerProfile.Email;
                
                PrimaryPhoneControl.Text = ViewModel.CustomerProfile.PrimaryPhoneNumber;

                SecondaryPhoneControl.Text = ViewModel.CustomerProfile.SecondaryPhoneNumber;

                SetTextOptionsForSpinner(PrimaryPhoneTypeControl, Resource.Array.phone_types, ViewModel.CustomerProfile.PrimaryPhoneType.ToString());

                // Null is passed explicitly when no secondary type is set, because calling
                // ToString on an empty nullable would give an empty string instead.
                string secondaryCommunicationType = ViewModel.CustomerProfile.SecondaryPhoneType.HasValue
                    ? ViewModel.CustomerProfile.SecondaryPhoneType.ToString()
                    : null;

                SetTextOptionsForSpinner(SecondaryPhoneTypeControl, Resource.Array.phone_types, secondaryCommunicationType);
                // Handlers are reattached only after all values are in place, so later user edits
                // flow back to the profile.
                WireEvents();
            }
        }
    }
}
