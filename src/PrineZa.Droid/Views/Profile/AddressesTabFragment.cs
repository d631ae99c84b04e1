/*
 * Edits three addresses of the current move's lump-sum information: home origination, home
 * destination and mailing. Each address is shown as country, state and city spinners plus street
 * and postal-code fields. InitializeView detaches every handler, fills each block from the model
 * through SetupAddress, reattaches the handlers and checks the radio button that matches
 * MailingType. After that, the handlers write user changes straight into the Address objects. Text
 * fields copy their text, a country choice goes through CountryChanged to reload regions, and a
 * state choice reloads cities and clears the city. The mailing block is visible only when the
 * "other" option is chosen in SetMailingAddress.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Platform.Views.Controls;
using SymeFen.App;
using Android.Text;
using System.ComponentModel;
using System.Threading.Tasks;

namespace PrineZa.Droid.Views.Profile {
    class AddressesTabFragment : RBFragment<CustomerProfileViewModel> {
        /// <summary>
        /// Guards InitializeView so it runs at most once per created view. OnCreateView clears it,
        /// so a recreated view is filled again, while a CustomerProfile change after the first run
        /// leaves the fields as they are.
        /// </summary>
        private bool viewInitialized;

        /// <summary>
        /// These properties call FindViewById on every access instead of caching, so they work only
        /// while _view holds the inflated layout.
        /// </summary>
        public Spinner OriginationCountry { get { return _view.FindViewById<Spinner>(Resource.Id.addressesOrigCountry); } }
        public Spinner OriginationState { get { return _view.FindViewById<Spinner>(Resource.Id.addressesOrigState); } }
        public Spinner OriginationCity { get { return _view.FindViewById<Spinner>(Resource.Id.addressesOrigCity); } }
        public EditText OriginationStreet { get { return _view.FindViewById<EditText>(Resource.Id.addressesOrigStreet); } }
        public EditText OriginationZip { get { return _view.FindViewById<EditText>(Resource.Id.addressesOrigZip); } }
        public Spinner DestinationCountry { get { return _view.FindViewById<Spinner>(Resource.Id.addressesDestCountry); } }
        public Spinner DestinationState { get { return _view.FindViewById<Spinner>(Resource.Id.addressesDestState); } }
        public Spinner DestinationCity { get { return _view.FindViewById<Spinner>(Resource.Id.addressesDestCity); } }
        public EditText DestinationStreet { get { return _view.FindViewById<EditText>(Resource.Id.addressesDestStreet); } }
        public EditText DestinationZip { get { return _view.FindViewById<EditText>(Resource.Id.addressesDestZip); } }
        public Spinner MailingCountry { get { return _view.FindViewById<Spinner>(Resource.Id.addressesCountry); } }
        public Spinner MailingState { get { return _view.FindViewById<Spinner>(Resource.Id.addressesState); } }
        public Spinner MailingCity { get { return _view.FindViewById<Spinner>(Resource.Id.addressesCity); } }
        public EditText MailingStreet { get { return _view.FindViewById<EditText>(Resource.Id.addressesStreet); } }
        public EditText MailingZip { get { return _view.FindViewById<EditText>(Resource.Id.addressesZip); } }

        public AddressesTabFragment() : base(Resource.Layout.FAddressesTab) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            // Cleared before the layout is inflated, so OnViewCreated fills the new views even if
            // an earlier view of this fragment was already initialized.
            this.viewInitialized = false;
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);
            InitializeView();
        }

        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e) {
            base.HandleViewModelChanged(sender, e);

            // Only a replaced CustomerProfile triggers setup, and InitializeView still returns at
            // once if this view is already initialized.
            if (e.PropertyName == "CustomerProfile") {
                this.InitializeView();
            }
        }

        /// <summary>
        /// Declared async void, so callers neither wait for it nor receive exceptions raised after
        /// its awaits.
        /// </summary>
        async void InitializeView() {
            if (!this.viewInitialized) {
                // Set before the first await, so a call that arrives while the lookups are pending
                // (for example from HandleViewModelChanged) returns immediately instead of
                // starting a second setup.
                this.viewInitialized = true;
                var lsi = this.ViewModel.CustomerProfile.CurrentMove.LumpSumInformation;

                // Handlers are detached while the spinners and fields are filled, so values
                // written into the widgets are not copied back into the model as user edits, and
                // the country and state handlers do not clear region and city.
                this.UnWireEvents();

                this.ViewModel.IsLoading = true;
                this.ViewModel.LoadingText = this.ViewModel.GetResourceString("lblCountriesLoading");
                // The three addresses load one after another, and each SetupAddress awaits
                // countries, regions and cities in turn, so IsLoading stays true across all nine
                // lookups.
                await this.SetupAddress(lsi.HomeOriginationAddress, OriginationCountry, OriginationState, OriginationCity, OriginationStreet, OriginationZip);
                await this.SetupAddress(lsi.HomeDestinationAddress, DestinationCountry, DestinationState, DestinationCity, DestinationStreet, DestinationZip);
                await this.SetupAddress(lsi.MailingAddress, MailingCountry, MailingState, MailingCity, MailingStreet, MailingZip);
                // Attached only after all three blocks hold the stored values. If a selection
                // event for a stored value reaches a country or state handler later, its Equals
                // check makes it a no-op.
                this.WireEvents();

                // Maps MailingType to the option index that SetMailingAddress uses: Other gives 2,
                // SameAsOrigination gives 0 and SameAsDestination gives 1. Any other value leaves
                // the radio buttons and the mailing block as the layout has them.
                switch (this.ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.MailingType) {
                    case MailingType.Other:
                        this.SetMailingAddress(2);
                        break;
                    case MailingType.SameAsOrigination:
                        this.SetMailingAddress(0);
                        break;
                    case MailingType.SameAsDestination:
                        this.SetMailingAddress(1);
                        break;
                }

                this.ViewModel.IsLoading = false;
            }
        }

        /// <summary>
        /// Click handler for a radio button; each of these three forwards a fixed option index to
        /// SetMailingAddress.
        /// </summary>
        private void SetMailingAddressToOrigination(object sender, EventArgs e) {
            this.SetMailingAddress(0);
        }

        private void SetMailingAddressToDestination(object sender, EventArgs e) {
            this.SetMailingAddress(1);
        }

        private void SetMailingAddressToOther(object sender, EventArgs e) {
            this.SetMailingAddress(2);
        }

        /// <summary>
        /// Removes every handler that WireEvents adds. Removing a C# event handler that was never
        /// attached is harmless. Any exception here is discarded, so InitializeView carries on to
        /// setup.
        /// </summary>
        void UnWireEvents() {
            try {
                this.OriginationCountry.ItemSelected -= OriginationCountryItemSelected;
                this.OriginationState.ItemSelected -= OrigState_ItemSelected;
                this.OriginationCity.ItemSelected -= OriginationCity_ItemSelected;
                this.OriginationStreet.AfterTextChanged -= OriginationStreet_AfterTextChanged;
                this.OriginationZip.AfterTextChanged -= OriginationZip_AfterTextChanged;


                this.DestinationCountry.ItemSelected -= DestinationCountry_ItemSelected;
                this.DestinationState.ItemSelected -= DestState_ItemSelected;
                this.DestinationCity.ItemSelected -= DestinationCity_ItemSelected;
                this.DestinationStreet.AfterTextChanged -= DestinationStreet_AfterTextChanged;
                this.DestinationZip.AfterTextChanged -= DestinationZip_AfterTextChanged;

                this.MailingCountry.ItemSelected -= MailingCountry_ItemSelected;
                this.MailingState.ItemSelected -= MailingState_ItemSelected;
                this.MailingCity.ItemSelected -= MailingCity_ItemSelected;
                this.MailingStreet.AfterTextChanged -= MailingStreet_AfterTextChanged;
                this.MailingZip.AfterTextChanged -= MailingZip_AfterTextChanged;

                this._view.FindViewById<RadioButton>(Resource.Id.addressesMailToOrigin).Click -= SetMailingAddressToOrigination;
                this._view.FindViewById<RadioButton>(Resource.Id.addressesMailToDest).Click -= SetMailingAddressToDestination;
                this._view.FindViewById<RadioButton>(Resource.Id.addressesMailToOther).Click -= SetMailingAddressToOther;
            } catch (Exception) { }
        }

        /// <summary>
        /// Mirror of UnWireEvents. InitializeView always unwires first, so each handler is attached
        /// once per view.
        /// </summary>
        void WireEvents() {
            this.OriginationCountry.ItemSelected += OriginationCountryItemSelected;
            this.OriginationState.ItemSelected += OrigState_ItemSelected;
            this.OriginationCity.ItemSelected += OriginationCity_ItemSelected;
            this.OriginationStreet.AfterTextChanged += OriginationStreet_AfterTextChanged;
            this.OriginationZip.AfterTextChanged += OriginationZip_AfterTextChanged;


            this.DestinationCountry.ItemSelected += DestinationCountry_ItemSelected;
            this.DestinationState.ItemSelected += DestState_ItemSelected;
            this.DestinationCity.ItemSelected += DestinationCity_ItemSelected;
            this.DestinationStreet.AfterTextChanged += DestinationStreet_AfterTextChanged;
            this.DestinationZip.AfterTextChanged += DestinationZip_AfterTextChanged;

            this.MailingCountry.ItemSelected += MailingCountry_ItemSelected;
            this.MailingState.ItemSelected += MailingState_ItemSelected;
            this.MailingCity.ItemSelected += MailingCity_ItemSelected;
            this.MailingStreet.AfterTextChanged += MailingStreet_AfterTextChanged;
            this.MailingZip.AfterTextChanged += MailingZip_AfterTextChanged;

            this._view.FindViewById<RadioButton>(Resource.Id.addressesMailToOrigin).Click += SetMailingAddressToOrigination;
            this._view.FindViewById<RadioButton>(Resource.Id.addressesMailToDest).Click += SetMailingAddressToDestination;
            this._view.FindViewById<RadioButton>(Resource.Id.addressesMailToOther).Click += SetMailingAddressToOther;
        }

        /// <summary>
        /// Each text handler copies the widget's whole text into the matching Address field after
        /// every change, so the model follows every keystroke with no separate save step here.
        /// </summary>
        private void MailingZip_AfterTextChanged(object sender, AfterTextChangedEventArgs e) {
            ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.MailingAddress.PostalCode = MailingZip.Text;
        }

        private void MailingStreet_AfterTextChanged(object sender, AfterTextChangedEventArgs e) {
            ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.MailingAddress.StreetAddress = MailingStreet.Text;
        }

        /// <summary>
        /// A position of -1 means nothing is selected and is ignored. Otherwise the City at
        /// e.Position in the spinner's InnerAdapter becomes the mailing city.
        /// </summary>
        private void MailingCity_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {
            if (e.Position == -1) {
                return;
            }
            var adapter = (ArrayAdapter<City>)(sender as RBMaterialSpinner).InnerAdapter;
            City item = adapter.GetItem(e.Position);

            ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.MailingAddress.City = item;
        }

        /// <summary>
        /// Passes the mailing address with the mailing state and city spinners, so CountryChanged
        /// resets only this block.
        /// </summary>
        private async void MailingCountry_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {
            if (e.Position == -1) {
                return;
            }
            var adapter = (ArrayAdapter<Country>)(sender as RBMaterialSpinner).InnerAdapter;
            Country item = adapter.GetItem(e.Position);

            await CountryChanged(this, Resource.Layout.SImpleTextRow, ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.MailingAddress, item, this.MailingState, this.MailingCity);
        }

        private void DestinationZip_AfterTextChanged(object sender, AfterTextChangedEventArgs e) {
            ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.HomeDestinationAddress.PostalCode = DestinationZip.Text;
        }

        private void DestinationStreet_AfterTextChanged(object sender, AfterTextChangedEventArgs e) {
            ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.HomeDestinationAddress.StreetAddress = DestinationStreet.Text;
        }

        /// <summary>
        /// Same lookup as the mailing city handler, stored into the home destination address.
        /// </summary>
        private void DestinationCity_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {
            if (e.Position == -1) {
                return;
            }
            var adapter = (ArrayAdapter<City>)(sender as RBMaterialSpinner).InnerAdapter;
            City item = adapter.GetItem(e.Position);

            ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.HomeDestinationAddress.City = item;
        }

        /// <summary>
        /// Passes the destination address with its own state and city spinners to CountryChanged.
        /// </summary>
        private async void DestinationCountry_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {
            if (e.Position == -1) {
                return;
            }
            var adapter = (ArrayAdapter<Country>)(sender as RBMaterialSpinner).InnerAdapter;
            Country item = adapter.GetItem(e.Position);

            await CountryChanged(this, Resource.Layout.SImpleTextRow, ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.HomeDestinationAddress, item, this.DestinationState, this.DestinationCity);
        }

        private void OriginationZip_AfterTextChanged(object sender, AfterTextChangedEventArgs e) {
            ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.HomeOriginationAddress.PostalCode = OriginationZip.Text;
        }

        private void OriginationStreet_AfterTextChanged(object sender, AfterTextChangedEventArgs e) {
            ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.HomeOriginationAddress.StreetAddress = OriginationStreet.Text;
        }

        /// <summary>
        /// Same lookup as the mailing city handler, stored into the home origination address.
        /// </summary>
        private void OriginationCity_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {
            if (e.Position == -1) {
                return;
            }
            var adapter = (ArrayAdapter<City>)(sender as RBMaterialSpinner).InnerAdapter;
            City item = adapter.GetItem(e.Position);

            ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.HomeOriginationAddress.City = item;
        }

        /// <summary>
        /// Passes the origination address with its own state and city spinners to CountryChanged.
        /// </summary>
        private async void OriginationCountryItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {
            if (e.Position == -1) {
                return;
            }
            var adapter = (ArrayAdapter<Country>)(sender as RBMaterialSpinner).InnerAdapter;
            Country item = adapter.GetItem(e.Position);

            await CountryChanged(this, Resource.Layout.SImpleTextRow, ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.HomeOriginationAddress, item, this.OriginationState, this.OriginationCity);
        }

        // a new country empties the address's state and city and lists the country's states
        internal static async Task CountryChanged(RBFragment<CustomerProfileViewModel> tab, int row, Address address, Country country, Spinner state, Spinner city) {
            // Choosing the country that is already stored returns early, so a selection event for
            // the current value leaves Region and City untouched.
            if (country.Equals(address.Country)) return;
            // The model changes before the await, so while regions load the address already holds
            // the new country with no region or city.
            address.Country = country;
            address.Region = null;
            address.City = null;
            // Takes the fragment, row layout and spinners as parameters, so any tab built on
            // CustomerProfileViewModel can call it. The city spinner gets an empty adapter because
            // no region is chosen yet.
            state.Adapter = new ArrayAdapter<Region>(tab.Activity, row, await tab.ViewModel.GetRegionsForCountry(country.CountryId, false));
            city.Adapter = new ArrayAdapter<City>(tab.Activity, row, new City[0]);
        }

        /// <summary>
        /// Fills one address block. The region list comes from address.CountryId and the city list
        /// from address.RegionId, that is from the stored address rather than from what the
        /// spinners show.
        /// </summary>
        async Task SetupAddress(Address address, Spinner country, Spinner state, Spinner city, EditText street, EditText zip) {
            var countries = await this.ViewModel.GetCountries(false);
            country.Adapter = new ArrayAdapter<Country>(this.Activity, Resource.Layout.SImpleTextRow, countries);
            // IndexOf returns -1 when the stored value is not in the list, so the +1 maps "not
            // found" to position 0 and a match at index i to position i+1. For example, a stored
            // country at index 3 selects position 4.
            country.SetSelection(countries.IndexOf(address.Country) + 1);

            var regions = await this.ViewModel.GetRegionsForCountry(address.CountryId, false);
            state.Adapter = new ArrayAdapter<Region>(this.Activity, Resource.Layout.SImpleTextRow, regions);
            state.SetSelection(regions.IndexOf(address.Region) + 1);

            var cities = await this.ViewModel.GetCitiesForRegion(address.RegionId, false);
            city.Adapter = new ArrayAdapter<City>(this.Activity, Resource.Layout.SImpleTextRow, cities);
            city.SetSelection(cities.IndexOf(address.City) + 1);

            // Set while the handlers are detached, so assigning Text does not write back through
            // AfterTextChanged.
            street.Text = address.StreetAddress;
            zip.Text = address.PostalCode;
        }

        /// <summary>
        /// Option 0 means same as origination, 1 means same as destination and 2 means other.
        /// Exactly one button ends up checked, the mailing block is visible only for 2, and
        /// MailingType is stored to match. Any other value changes nothing. Setting Checked in code
        /// does not raise Click, so this cannot loop back through the click handlers.
        /// </summary>
        private void SetMailingAddress(int mailingOption) {
            var same_as_origin = _view.FindViewById<RadioButton>(Resource.Id.addressesMailToOrigin);
            var same_as_dest = _view.FindViewById<RadioButton>(Resource.Id.addressesMailToDest);
            var set_other = _view.FindViewById<RadioButton>(Resource.Id.addressesMailToOther);

            switch (mailingOption) {
                case 0: {
                        same_as_origin.Checked = true;
                        same_as_dest.Checked = false;
                        set_other.Checked = false;
                        this.ToggleOtherAddress(false);
                        this.ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.MailingType = MailingType.SameAsOrigination;
                    }
                    break;
                case 1: {
                        same_as_origin.Checked = false;
                        same_as_dest.Checked = true;
                        set_other.Checked = false;
                        this.ToggleOtherAddress(false);
                        this.ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.MailingType = MailingType.SameAsDestination;
                    }
                    break;
                case 2: {
                        same_as_origin.Checked = false;
                        same_as_dest.Checked = false;
                        set_other.Checked = true;
                        this.ToggleOtherAddress(true);
                        this.ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.MailingType = MailingType.Other;
                    }
                    break;
            }
        }

        void ToggleOtherAddress(bool show) {
            // Gone, unlike Invisible, also frees the block's layout space.
            _view.FindViewById<LinearLayout>(Resource.Id.mailing_address).Visibility = show ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Reloads the destination city list for a newly chosen state. Position -1 and the region
        /// already stored are ignored. Cities come from the view model resolved through
        /// App.Locator, not from this.ViewModel.
        /// </summary>
        async void DestState_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {
            if (e.Position == -1) {
                return;
            }
            var spin = sender as RBMaterialSpinner;
            var adapter = (ArrayAdapter<Region>)spin.InnerAdapter;
            var region = adapter.GetItem(e.Position);
            if (region.Equals(ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.HomeDestinationAddress.Region)) return;

            var cities = await App.Locator.GetViewModel<CustomerProfileViewModel>().GetCitiesForRegion(region.RegionId, false);
            this.DestinationCity.Adapter = new ArrayAdapter<City>(Activity, Resource.Layout.SImpleTextRow, cities);

            // Region and City are written only after the cities arrive, so until then the Equals
            // check above still compares against the previous region.
            this.ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.HomeDestinationAddress.Region = region;
            this.ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.HomeDestinationAddress.City = null;
        }

        /// <summary>
        /// Same flow as DestState_ItemSelected for the origination block.
        /// </summary>
        async void OrigState_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {
            if (e.Position == -1) {
                return;
            }
            var spin = sender as RBMaterialSpinner;
            var adapter = (ArrayAdapter<Region>)spin.InnerAdapter;
            var region = adapter.GetItem(e.Position);
            if (region.Equals(ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.HomeOriginationAddress.Region)) return;

            var cities = await App.Locator.GetViewModel<CustomerProfileViewModel>().GetCitiesForRegion(region.RegionId, false);
            this.OriginationCity.Adapter = new ArrayAdapter<City>(Activity, Resource.Layout.SImpleTextRow, cities);

            this.ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.HomeOriginationAddress.Region = region;
            this.ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.HomeOriginationAddress.City = null;
        }

        /// <summary>
        /// Same flow as DestState_ItemSelected for the mailing block.
        /// </summary>
        async void MailingState_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {
            if (e.Position == -1) {
                return;
            }
            var spin = sender as RBMaterialSpinner;
            var adapter = (ArrayAdapter<Region>)spin.InnerAdapter;
            var region = adapter.GetItem(e.Position);
            if (region.Equals(ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.MailingAddress.Region)) return;

            var cities = await App.Locator.GetViewModel<CustomerProfileViewModel>().GetCitiesForRegion(region.RegionId, false);
            this.MailingCity.Adapter = new ArrayAdapter<City>(Activity, Resource.Layout.SImpleTextRow, cities);

            this.ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.MailingAddress.Region = region;
            this.ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.MailingAddress.City = null;
        }
    }
}
