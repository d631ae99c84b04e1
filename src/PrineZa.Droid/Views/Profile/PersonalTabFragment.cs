/*
 * Binds the personal tab of the customer profile: name fields, client name, a masked SSN with a
 * show/hide toggle and a confirmation field, and three spinners for the current move's lump-sum
 * details. LoadData runs on every resume and on each "CustomerProfile" change. It detaches all
 * handlers, copies profile values into the controls, then reattaches them. While attached, each
 * text handler writes its field straight back into CustomerProfile, and each spinner handler
 * passes the chosen string to a view model update method.
 */
using System;
using Android.Text;
using Android.Views;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using SymeFen;

namespace PrineZa.Droid.Views.Profile
{
    class PersonalTabFragment : RBFragment<CustomerProfileViewModel>
    {
        /// <summary>
        /// False means the SSN is masked and its field cannot take focus; it is reset to false for
        /// every new view.
        /// </summary>
        private bool _showSSN;
        public PersonalTabFragment()
            : base(Resource.Layout.fragment_ptabpersonal)
        {
        }
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            //tweak to work on ICS
            _view.FindViewById<Button>(Resource.Id.ButtonToggle).SetAllCaps(false);

            _showSSN = false;
            return view;
        }

        private void UnWireEvents()
        {
            // Any exception while detaching is caught and ignored, so LoadData still goes on to
            // fill the fields and call WireEvents.
            try
            {
                _view.FindViewById<Button>(Resource.Id.ButtonToggle).Click -= ShowSSNClicked;

                _view.FindViewById<EditText>(Resource.Id.in_vt_ssn).AfterTextChanged -= VerifyAfterTextChanged;
                _view.FindViewById<EditText>(Resource.Id.in_pt_ssn).AfterTextChanged -= SSNAfterTextChanged;
                _view.FindViewById<EditText>(Resource.Id.in_pt_lastname).AfterTextChanged -= LastNameAfterTextChanged;
                _view.FindViewById<EditText>(Resource.Id.in_pt_middle).AfterTextChanged -= MiddleInnitialAfterTextChanged;
                _view.FindViewById<EditText>(Resource.Id.in_pt_firstname).AfterTextChanged -= FirstNameAfterTextChanged;

                _view.FindViewById<Spinner>(Resource.Id.sp_pt_taxfilingstatus).ItemSelected -= TaxFilingStatusItemSelected;
                _view.FindViewById<Spinner>(Resource.Id.sp_pt_accompanied).ItemSelected -= WhosAccompanyingItemSelected;
                _view.FindViewById<Spinner>(Resource.Id.sp_pt_owner_renter).ItemSelected -= HomeownerOrRenterITemSelected;
            }
            catch (Exception)
            {
            }
        }


        private void WireEvents()
        {
            _view.FindViewById<Button>(Resource.Id.ButtonToggle).Click += ShowSSNClicked;

            _view.FindViewById<EditText>(Resource.Id.in_vt_ssn).AfterTextChanged += VerifyAfterTextChanged;
            _view.FindViewById<EditText>(Resource.Id.in_pt_ssn).AfterTextChanged += SSNAfterTextChanged;
            _view.FindViewById<EditText>(Resource.Id.in_pt_lastname).AfterTextChanged += LastNameAfterTextChanged;
            _view.FindViewById<EditText>(Resource.Id.in_pt_middle).AfterTextChanged += MiddleInnitialAfterTextChanged;
            _view.FindViewById<EditText>(Resource.Id.in_pt_firstname).AfterTextChanged += FirstNameAfterTextChanged;

            _view.FindViewById<Spinner>(Resource.Id.sp_pt_taxfilingstatus).ItemSelected += TaxFilingStatusItemSelected;
            _view.FindViewById<Spinner>(Resource.Id.sp_pt_accompanied).ItemSelected += WhosAccompanyingItemSelected;
            _view.FindViewById<Spinner>(Resource.Id.sp_pt_owner_renter).ItemSelected += HomeownerOrRenterITemSelected;
        }

        private void HomeownerOrRenterITemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // A position of -1 means nothing is selected, and nothing is sent to the view model.
            if (e.Position == -1)
                return;

            var spinner = sender as Platform.Views.Controls.RBMaterialSpinner;
            // The options are read from the RBMaterialSpinner's InnerAdapter as strings, so the
            // sender must be that control type.
            var adapter = (ArrayAdapter<string>)spinner.InnerAdapter;

            var val = adapter.GetItem(e.Position);
            ViewModel.UpdateHomeownerStatus(val);
        }

        private void WhosAccompanyingItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (e.Position == -1)
                return;

            var spinner = sender as Platform.Views.Controls.RBMaterialSpinner;
            var adapter = (ArrayAdapter<string>)spinner.InnerAdapter;

            // The selected text itself, not its index, is what the view model receives.
            var val = adapter.GetItem(e.Position);

            ViewModel.UpdateAccompanyMove(val);
        }

        private void TaxFilingStatusItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (e.Position == -1)
                return;

            var spinner = sender as Platform.Views.Controls.RBMaterialSpinner;
            var adapter = (ArrayAdapter<string>)spinner.InnerAdapter;

            var val = adapter.GetItem(e.Position);
            ViewModel.UpdateTaxFilignType(val);
        }

        private void FirstNameAfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // The text is read back from the control rather than from the event args, and the
            // whole value is copied on every edit.
            ViewModel.CustomerProfile.FirstName = _view.FindViewById<EditText>(Resource.Id.in_pt_firstname).Text;
        }

        private void MiddleInnitialAfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            ViewModel.CustomerProfile.MiddleName = _view.FindViewById<EditText>(Resource.Id.in_pt_middle).Text;
        }

        private void LastNameAfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            ViewModel.CustomerProfile.LastName = _view.FindViewById<EditText>(Resource.Id.in_pt_lastname).Text;
        }

        private void SSNAfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            var ssn = _view.FindViewById<EditText>(Resource.Id.in_pt_ssn).Text;

            // Masked text is never saved. LoadData fills the field with "****" plus SsnLastFour,
            // for example "****1234", which starts with "**" and is skipped, so only a fully typed
            // number replaces Ssn.
            if (!ssn.StartsWith("**"))
                ViewModel.CustomerProfile.Ssn = ssn;
        }

        private void VerifyAfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // The confirmation field's text is copied to ValidateSsn on each edit.
            ViewModel.CustomerProfile.ValidateSsn = _view.FindViewById<EditText>(Resource.Id.in_vt_ssn).Text;
        }

        private void ShowSSNClicked(object sender, EventArgs e)
        {
            // Each click flips between showing and hiding, and only while shown can the field take
            // focus and be edited.
            _showSSN = !_showSSN;
            _view.FindViewById<EditText>(Resource.Id.in_pt_ssn).Focusable = _showSSN;
            _view.FindViewById<EditText>(Resource.Id.in_pt_ssn).FocusableInTouchMode = _showSSN;

            // Handlers are attached at this point, so this assignment also runs
            // SSNAfterTextChanged. The full number is written back to Ssn unchanged, while the
            // masked text is ignored.
            _view.FindViewById<EditText>(Resource.Id.in_pt_ssn).Text = _showSSN ? ViewModel.CustomerProfile.Ssn : string.Format("****{0}", ViewModel.CustomerProfile.SsnLastFour);

            _view.FindViewById<Button>(Resource.Id.ButtonToggle).SetAllCaps(false);
            _view.FindViewById<Button>(Resource.Id.ButtonToggle).Text = _showSSN ? "Hide SSN" : "Show SSN";

            if (_showSSN)
            {
                _view.FindViewById<EditText>(Resource.Id.in_pt_ssn).RequestFocus();
                _view.FindViewById<EditText>(Resource.Id.in_pt_ssn).RequestFocusFromTouch();

                // Showing the number reveals the confirmation field and sets ShouldValidateSsn,
                // and hiding it again leaves both as they are.
                _view.FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.til_vt_ssn).Visibility = ViewStates.Visible;
                ViewModel.CustomerProfile.ShouldValidateSsn = true;
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // Fields are refilled on every resume, so edits not yet saved in CustomerProfile are
            // replaced by its current values.
            LoadData();
        }

        public override void HandleViewModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.HandleViewModelChanged(sender, e);

            // Other property names only reach the base handler.
            if (e.PropertyName == "CustomerProfile")
            {
                LoadData();
            }
        }

        private void LoadData()
        {
            // Handlers come off first so the text assignments below do not echo back into
            // CustomerProfile through the AfterTextChanged handlers.
            UnWireEvents();

            if (ViewModel.CustomerProfile != null)
            {
                _view.FindViewById<EditText>(Resource.Id.in_pt_firstname).Text = ViewModel.CustomerProfile.FirstName;
                _view.FindViewById<EditText>(Resource.Id.in_pt_middle).Text = ViewModel.CustomerProfile.MiddleName;
                _view.FindViewById<EditText>(Resource.Id.in_pt_lastname).Text = ViewModel.CustomerProfile.LastName;

                _view.FindViewById<TextView>(Resource.Id.in_pt_clientcode).Text = ViewModel.CustomerProfile.ClientName;

                // The field always starts masked here, whatever _showSSN is, and only its
                // focusability follows the flag.
                _view.FindViewById<EditText>(Resource.Id.in_pt_ssn).Text = string.Format("****{0}", ViewModel.CustomerProfile.SsnLastFour);
                _view.FindViewById<EditText>(Resource.Id.in_pt_ssn).Focusable = _showSSN;
                _view.FindViewById<EditText>(Resource.Id.in_pt_ssn).FocusableInTouchMode = _showSSN;
                // This assumes CurrentMove and its LumpSumInformation are present whenever
                // CustomerProfile is.
                var info = ViewModel.CustomerProfile.CurrentMove.LumpSumInformation;

                // Each enum value's name goes through ConvertCamelCaseToSpace before it is passed,
                // with the spinner id and its string-array resource, to SetTextOptionsForSpinner.
                SetTextOptionsForSpinner(_view, Resource.Id.sp_pt_taxfilingstatus, Resource.Array.tax_filing_status_array, info.TaxFilingStatus.ToString().ConvertCamelCaseToSpace());
                SetTextOptionsForSpinner(_view, Resource.Id.sp_pt_accompanied, Resource.Array.accomanied_array, info.AccompanyingPartner.ToString().ConvertCamelCaseToSpace());
                SetTextOptionsForSpinner(_view, Resource.Id.sp_pt_owner_renter, Resource.Array.owner_renter_array, info.Homeowner.ToString().ConvertCamelCaseToSpace());
            }

            // This runs even when CustomerProfile is null, so handlers are attached whether or not
            // the fields were filled.
            WireEvents();
        }
    }
}
