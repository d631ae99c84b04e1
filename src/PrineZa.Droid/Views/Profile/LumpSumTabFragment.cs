/*
 * Binds a lump-sum tab to the current move's LumpSumInformation in the profile view model. The tab
 * has two work addresses (origin and destination), each picked with country, state and city
 * spinners, plus two salary fields and four drop-downs for currencies and dependant counts.
 * OnCreateView fills the drop-downs and starts SetupAddress for both addresses. SetupAddress loads
 * countries, then regions, then cities, bringing each result back to the UI thread. The shared
 * _addressesSetUp counter lets WireEvents attach handlers only after both address chains have set
 * their initial selections. From then on, handlers write each choice straight into the model.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;

using SymeFen.App;
using GalaSoft.MvvmLight.Ioc;

using PrineZa.Core;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;

using PrineZa.Droid.Platform;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Platform.Views.Controls;

using Android.Text;
using System.Collections.Generic;
using PrineZa.Extensions.Telvolia;
using Android.Views.InputMethods;

namespace PrineZa.Droid.Views.Profile
{
    internal class LumpSumTabFragment : RBFragment<CustomerProfileViewModel>
    {
        /// <summary>
        /// Counts address chains that have finished filling their city spinner. It is reset to 0 in
        /// OnCreateView, and when SetupAddress brings it to 2, WireEvents runs.
        /// </summary>
        int _addressesSetUp;

        public LumpSumTabFragment() : base(Resource.Layout.tab_lump_sum_information)
        {
        }

        public override void OnStart()
        {
            base.OnStart();


            // Runs here and again in OnResume, so the salary fields are reloaded from the model
            // each time the fragment starts or comes back to the foreground.
            InitializeSalaryEditTexts();
        }

        public override void OnResume()
        {
            base.OnResume();

            InitializeSalaryEditTexts();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The lookups below all go through _view, so they come after the base call.
            View ret = base.OnCreateView(inflater, container, savedInstanceState);

            LumpSumInformation info = ViewModel.CustomerProfile.CurrentMove.LumpSumInformation;
            List<string> CurrencyOptions = ViewModel.Currencies;
            // Starting from 0 means that each created view wires its handlers once, after both of
            // its addresses are ready.
            _addressesSetUp = 0;
            
            SetupAddress(info.WorkOriginationAddress,
                            _view.FindViewById<Spinner>(Resource.Id.OrigCountry),
                            _view.FindViewById<Spinner>(Resource.Id.OrigState),
                            _view.FindViewById<Spinner>(Resource.Id.OrigCity));

            SetupAddress(info.WorkDestinationAddress,
                            _view.FindViewById<Spinner>(Resource.Id.DestCountry),
                            _view.FindViewById<Spinner>(Resource.Id.DestState),
                            _view.FindViewById<Spinner>(Resource.Id.DestCity));

            var newSalaryEditText = _view.FindViewById<EditText>(Resource.Id.NewSalaryEditText);
            // When the field loses focus, its text is replaced by the value the model holds. The
            // user then sees what UpdatedNewAnnualSalary made of the typed text rather than the
            // raw input.
            newSalaryEditText.FocusChange += delegate (Object o, View.FocusChangeEventArgs e)
            {
                if (!e.HasFocus)
                {
                    newSalaryEditText.Text = ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.NewAnnualSalaryValue;
                }
            };

            var currentSalaryEditText = _view.FindViewById<EditText>(Resource.Id.CurrentSalaryEditText);
            currentSalaryEditText.FocusChange += delegate (Object o, View.FocusChangeEventArgs e)
            {
                if (!e.HasFocus)
                {
                    currentSalaryEditText.Text = ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.CurrentAnnualSalaryValue;
                }
            };
            
            // Dependant counts are passed as text, which is how the DependantNumbers entries are
            // held; the ItemSelected handlers parse the text back to an int.
            SetTextOptionsForSpinner(_view, Resource.Id.CurrentSalaryCurrencyDropDown, CurrencyOptions, info.CurrentAnnualSalaryCurrency);
            SetTextOptionsForSpinner(_view, Resource.Id.NewSalaryCurrencyDropDown, CurrencyOptions, info.NewAnnualSalaryCurrency);
            SetTextOptionsForSpinner(_view, Resource.Id.NumDeps12to16DropDown, Resource.Array.DependantNumbers, info.NumberOfDependantsAge12.ToString());
            SetTextOptionsForSpinner(_view, Resource.Id.NumDeps17to24DropDown, Resource.Array.DependantNumbers, info.NumberOfDependantsAge17.ToString());

            // Puts initial focus on the origin country spinner rather than on a salary field.
            _view.FindViewById<Spinner>(Resource.Id.OrigCountry).RequestFocus();

            return ret;
        }

        /// <summary>
        /// Copies both salary values from the model into their fields and then clears their focus.
        /// It looks the fields up through View, not _view. Any exception, such as a null in the
        /// View or model chain, is swallowed, and the fields are left as they were.
        /// </summary>
        private void InitializeSalaryEditTexts()
        {
            try
            {
                var newSalaryTextView = View.FindViewById<EditText>(Resource.Id.NewSalaryEditText);
                newSalaryTextView.Text = ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.NewAnnualSalaryValue;

                var currentSalaryTextView = View.FindViewById<EditText>(Resource.Id.CurrentSalaryEditText);
                currentSalaryTextView.Text = ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.CurrentAnnualSalaryValue;

                newSalaryTextView.ClearFocus();
                currentSalaryTextView.ClearFocus();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Attaches every selection and text handler. Each spinner handler returns early on
        /// position -1 (no selection). Country handlers pass the address and its state and city
        /// spinners to AddressesTabFragment.CountryChanged. State handlers store the region and
        /// reload the city list, and city, currency and dependant handlers store the chosen item in
        /// LumpSumInformation.
        /// </summary>
        private void WireEvents()
        {
            _view.FindViewById<RBMaterialSpinner>(Resource.Id.OrigCountry).ItemSelected += async (o, e) =>
            {
                if (e.Position == -1)
                    return;

                var spinner = o as RBMaterialSpinner;
                var adapter = spinner.InnerAdapter as ArrayAdapter<Country>;

                var item = adapter.GetItem(e.Position);
                await AddressesTabFragment.CountryChanged(this, Resource.Layout.spinner_textview, ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.WorkOriginationAddress, item,
                    _view.FindViewById<Spinner>(Resource.Id.OrigState), _view.FindViewById<Spinner>(Resource.Id.OrigCity));
            };

            _view.FindViewById<Spinner>(Resource.Id.OrigState).ItemSelected += async (o, e) =>
            {

                if (e.Position == -1)
                    return;

                var spinner = o as RBMaterialSpinner;
                var adapter = spinner.InnerAdapter as ArrayAdapter<Region>;

                var item = adapter.GetItem(e.Position);
                // The city is cleared because the previous city belonged to the old region. The
                // city spinner is then refilled with the new region's cities.
                ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.WorkOriginationAddress.Region = item;
                ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.WorkOriginationAddress.City = null;

                var cities = await ViewModel.GetCitiesForRegion(item.RegionId, false);
                _view.FindViewById<Spinner>(Resource.Id.OrigCity).Adapter = new ArrayAdapter<City>(Activity, Resource.Layout.spinner_textview, cities);
            };

            _view.FindViewById<Spinner>(Resource.Id.OrigCity).ItemSelected += (o, e) =>
            {
                if (e.Position == -1)
                    return;

                var spinner = o as RBMaterialSpinner;
                var adapter = spinner.InnerAdapter as ArrayAdapter<City>;

                var item = adapter.GetItem(e.Position);
                ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.WorkOriginationAddress.City = item;
            };

            _view.FindViewById<RBMaterialSpinner>(Resource.Id.DestCountry).ItemSelected += async (o, e) =>
            {
                if (e.Position == -1)
                    return;

                var spinner = o as RBMaterialSpinner;
                var adapter = spinner.InnerAdapter as ArrayAdapter<Country>;

                var item = adapter.GetItem(e.Position);
                await AddressesTabFragment.CountryChanged(this, Resource.Layout.spinner_textview, ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.WorkDestinationAddress, item,
                    _view.FindViewById<Spinner>(Resource.Id.DestState), _view.FindViewById<Spinner>(Resource.Id.DestCity));
            };

            _view.FindViewById<Spinner>(Resource.Id.DestState).ItemSelected += async (o, e) =>
            {
                if (e.Position == -1)
                    return;

                var spinner = o as RBMaterialSpinner;
                var adapter = spinner.InnerAdapter as ArrayAdapter<Region>;

                var item = adapter.GetItem(e.Position);
                ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.WorkDestinationAddress.Region = item;
                ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.WorkDestinationAddress.City = null;

                var cities = await ViewModel.GetCitiesForRegion(item.RegionId, false);
                _view.FindViewById<Spinner>(Resource.Id.DestCity).Adapter = new ArrayAdapter<City>(Activity, Resource.Layout.spinner_textview, cities);
            };

            _view.FindViewById<Spinner>(Resource.Id.DestCity).ItemSelected += (o, e) =>
            {
                if (e.Position == -1)
                    return;

                var spinner = o as RBMaterialSpinner;
                var adapter = spinner.InnerAdapter as ArrayAdapter<City>;

                var item = adapter.GetItem(e.Position);
                ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.WorkDestinationAddress.City = item;
            };

            // Every edit to either salary field is pushed to the view model as it happens.
            _view.FindViewById<EditText>(Resource.Id.CurrentSalaryEditText).AfterTextChanged += CurrentSalary_AfterTextChanged;
            _view.FindViewById<EditText>(Resource.Id.NewSalaryEditText).AfterTextChanged += NewSalary_AfterTextChanged;
            _view.FindViewById<Spinner>(Resource.Id.CurrentSalaryCurrencyDropDown).ItemSelected += (o, e) =>
            {
                if (e.Position == -1)
                    return;

                var spinner = o as RBMaterialSpinner;
                var adapter = spinner.InnerAdapter as ArrayAdapter<string>;

                var item = adapter.GetItem(e.Position);
                ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.CurrentAnnualSalaryCurrency = item;
            };

            _view.FindViewById<Spinner>(Resource.Id.NewSalaryCurrencyDropDown).ItemSelected += (o, e) =>
            {
                if (e.Position == -1)
                    return;

                var spinner = o as RBMaterialSpinner;
                var adapter = spinner.InnerAdapter as ArrayAdapter<string>;

                var item = adapter.GetItem(e.Position);
                ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.NewAnnualSalaryCurrency = item;
            };

            _view.FindViewById<Spinner>(Resource.Id.NumDeps12to16DropDown).ItemSelected += (o, e) =>
            {
                if (e.Position == -1)
                    return;

                var spinner = o as RBMaterialSpinner;
                var adapter = spinner.InnerAdapter as ArrayAdapter<string>;

                var item = adapter.GetItem(e.Position);
                var numDeps = ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.NumberOfDependantsAge12;
                // The out parameter overwrites the value read from the model. For item "3" the
                // count becomes 3, but text that is not an integer makes TryParse yield 0, so 0 is
                // stored.
                int.TryParse(item, out numDeps);
                ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.NumberOfDependantsAge12 = numDeps;
            };

            _view.FindViewById<Spinner>(Resource.Id.NumDeps17to24DropDown).ItemSelected += (o, e) =>
            {
                if (e.Position == -1)
                    return;

                var spinner = o as RBMaterialSpinner;
                var adapter = spinner.InnerAdapter as ArrayAdapter<string>;

                var item = adapter.GetItem(e.Position);

                // Same parsing as the 12-to-16 drop-down: a non-numeric entry stores 0.
                var numDeps = ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.NumberOfDependantsAge17;
                int.TryParse(item, out numDeps);
                ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.NumberOfDependantsAge17 = numDeps;
            };
        }

        /// <summary>
        /// Reads the text from the field itself rather than from the event args and hands it to the
        /// view model. The focus-change handler later shows whatever the model kept.
        /// </summary>
        private void CurrentSalary_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            var editText = View.FindViewById<EditText>(Resource.Id.CurrentSalaryEditText);
            ViewModel.UpdatedCurrentAnnualSalary(editText.Text);
        }

        private void NewSalary_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            var editText = View.FindViewById<EditText>(Resource.Id.NewSalaryEditText);
            ViewModel.UpdatedNewAnnualSalary(editText.Text);
        }

        /// <summary>
        /// Fills one address's three spinners in sequence: countries, then regions for
        /// address.CountryId, then cities for address.RegionId. Each step starts only after the
        /// previous spinner has been set. After the city spinner is set, it bumps the shared
        /// counter toward wiring.
        /// </summary>
        public void SetupAddress(Address address, Spinner country, Spinner state, Spinner city)
        {
            ViewModel.GetCountries(false).ContinueWith((countriesTask) =>
            {
                // A null list becomes an empty one. If the fetch faulted, reading Result throws
                // inside the continuation, so the later steps and the counter increment do not
                // run.
                var countries = countriesTask.Result ?? new List<Country>();
                // ContinueWith is given no scheduler, so the continuation may run off the UI
                // thread. Adapter and selection changes are therefore posted back with
                // RunOnUiThread.
                Activity.RunOnUiThread(() =>
                {
                    country.Adapter = new ArrayAdapter<Country>(Activity, Resource.Layout.spinner_textview, countries);
                    // IndexOf returns -1 when the stored country is not in the list, which gives
                    // selection 0, the hint. A country at index 2 gives selection 3.
                    country.SetSelection(countries.IndexOf(address.Country) + 1); // +1 because first item in the list is hint. 0 index is hint

                    // Regions are looked up from the stored address's CountryId, not from the
                    // spinner's current selection.
                    ViewModel.GetRegionsForCountry(address.CountryId, false).ContinueWith(regionsTask =>
                    {
                        var regions = regionsTask.Result ?? new List<Region>();
                        Activity.RunOnUiThread(() =>
                        {
                            state.Adapter = new ArrayAdapter<Region>(Activity, Resource.Layout.spinner_textview, regions);
                            state.SetSelection(regions.IndexOf(address.Region) + 1); // +1 because first item in the list is hint. 0 index is hint

                            ViewModel.GetCitiesForRegion(address.RegionId, false).ContinueWith(citiesTask =>
                            {
                                var cities = citiesTask.Result ?? new List<City>();
                                Activity.RunOnUiThread(() =>
                                {
                                    city.Adapter = new ArrayAdapter<City>(Activity, Resource.Layout.spinner_textview, cities);
                                    // The +1 works as in the country step: an unknown city, or a
                                    // null one, lands on the hint.
                                    city.SetSelection(cities.IndexOf(address.City) + 1); // +1 because first item in the list is hint. 0 index is hint

                                    // the handlers are wired once, when both the origin and the destination are set up
                                    if (++_addressesSetUp == 2)
                                    {
                                        WireEvents();
                                    }
                                });
                            });
                        });
                        
                    });
                });
            });
        }

        /// <summary>
        /// Reloads the destination city spinner for the chosen region without changing the stored
        /// address. It returns if the spinner's inner adapter is missing or empty. The local
        /// ViewModel resolved from Locator hides the fragment's property.
        /// </summary>
        private async void DestState_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var adapter = (sender as RBMaterialSpinner).InnerAdapter as ArrayAdapter<Region>;

            if (adapter == null || adapter.Count == 0)
                return;

            var selectedItem = adapter.GetItem(e.Position);
            var ViewModel = Locator.GetViewModel<CustomerProfileViewModel>();
            var cities = await ViewModel.GetCitiesForRegion(selectedItem.RegionId, false);
            // The await here may resume off the UI thread, so the adapter change is posted with
            // RunOnUiThread.
            Activity.RunOnUiThread(() =>
            {
                _view.FindViewById<Spinner>(Resource.Id.DestCity).Adapter = new ArrayAdapter<City>(Activity, Resource.Layout.spinner_textview, cities);
            });
        }

        /// <summary>
        /// Mirrors DestState_ItemSelected for the origin city spinner. It uses the same Locator
        /// lookup and leaves the stored address unchanged.
        /// </summary>
        private async void OrigState_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var adapter = (sender as RBMaterialSpinner).InnerAdapter as ArrayAdapter<Region>;

            if (adapter == null || adapter.Count == 0)
                return;

            var selectedItem = adapter.GetItem(e.Position);
            var ViewModel = Locator.GetViewModel<CustomerProfileViewModel>();
            var cities = await ViewModel.GetCitiesForRegion(selectedItem.RegionId, false);
            Activity.RunOnUiThread(() =>
            {
                var origCities = _view.FindViewById<Spinner>(Resource.Id.OrigCity);
                origCities.Adapter = new ArrayAdapter<City>(Activity, Resource.Layout.spinner_textview, cities);
            });
            
        }
    }
}
