using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Platform.Views.Controls;
using SymeFen;

namespace PrineZa.Droid.Views.Profile
{
    /// <summary>
    /// Rotation and size changes are handled in place, so OnCreate and its awaited country, region
    /// and city loads do not rerun when the device turns.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class BankingDetailsActivity : RBLoadingNavigationActivity<BankDetailItemViewModel>
    {
        public BankingDetailsActivity() : base(Resource.Layout.ProfileMyProfileBankingDetailsActivity) { }

        /// <summary>
        /// Item and BankAddress go through ViewModel on every access, so BankDetailItem and its
        /// BankAddress must be set before OnCreate runs.
        /// </summary>
        BankingDetails Item => ViewModel.BankDetailItem;

        Address BankAddress => Item.BankAddress;

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Each edit writes back to Item on every text change, so the save command reads the
            // current text without touching the views.
            BindText(Resource.Id.bank_details_bank_name, Item.BankName, text => Item.BankName = text);
            BindText(Resource.Id.bank_details_account_name, Item.AccountHolderName, text => Item.AccountHolderName = text);
            BindText(Resource.Id.bank_details_routing_number, Item.RoutingNumber, text => Item.RoutingNumber = text);
            BindText(Resource.Id.bank_details_account_number, Item.AccountNumber, text => Item.AccountNumber = text);
            BindText(Resource.Id.bank_details_street, BankAddress.StreetAddress, text => BankAddress.StreetAddress = text);
            BindText(Resource.Id.bank_details_zip, BankAddress.PostalCode, text => BankAddress.PostalCode = text);

            var primary = FindViewById<CheckBox>(Resource.Id.bank_details_primary_account);
            primary.Checked = Item.IsPrimary;
            // Click, not a checked-change event, so setting Checked above does not write back to
            // Item.
            primary.Click += (s, e) => Item.IsPrimary = primary.Checked;

            FindViewById<TextView>(Resource.Id.bank_details_help_link).Click += (s, e) => ViewModel.ShowCheckImageHelpCommand.Execute(null);

            FillSpinner(Resource.Id.bank_details_account_type, ViewModel.AccountTypes, Item.AccountType.ToString().ConvertCamelCaseToSpace());
            FillSpinner(Resource.Id.bank_details_account_owner, ViewModel.AccountOwners, Item.AccountOwner.ToString().ConvertCamelCaseToSpace());
            // Handlers are attached before the spinners are filled. When a fill selects the stored
            // country or region, the picked handler sees an equal value and returns, so the saved
            // region and city survive.
            OnPicked<string>(Resource.Id.bank_details_account_type, ViewModel.UpdateAccountType);
            OnPicked<string>(Resource.Id.bank_details_account_owner, ViewModel.UpdateAccountOwner);
            OnPicked<Country>(Resource.Id.bank_details__country, CountryPicked);
            OnPicked<Region>(Resource.Id.bank_details_state, RegionPicked);
            OnPicked<City>(Resource.Id.bank_details_city, city => BankAddress.City = city);

            FillSpinner(Resource.Id.bank_details__country, await ViewModel.GetCountries(), BankAddress.Country);
            // Fill in cascade order: regions only once a country is known, and cities only once a
            // region is known.
            if (BankAddress.Country != null)
                FillSpinner(Resource.Id.bank_details_state, await ViewModel.GetRegionsForCountry(BankAddress.CountryId), BankAddress.Region);
            if (BankAddress.Region != null)
                FillSpinner(Resource.Id.bank_details_city, await ViewModel.GetCitiesForRegion(BankAddress.RegionId), BankAddress.City);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.bank_details_menu, menu);
            // A new item has nothing stored to delete, so the delete entry is hidden.
            menu.FindItem(Resource.Id.menu_delete_bank).SetVisible(!Item.IsNew);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_save_bank)
            {
                ViewModel.SaveBankDetailItemCommand.Execute(null);
            }
            else if (item.ItemId == Resource.Id.menu_delete_bank)
            {
                ViewModel.DeleteBankDetailItemCommand.Execute(null);
            }
            return base.OnOptionsItemSelected(item);
        }

        async void CountryPicked(Country country)
        {
            // Picking the same country again returns early so region and city are not cleared.
            if (country.Equals(BankAddress.Country))
                return;
            BankAddress.Country = country;
            BankAddress.Region = null;
            BankAddress.City = null;
            // Empty the city list before awaiting the region list, so no cities from the old
            // region stay selectable while it loads.
            FillSpinner<City>(Resource.Id.bank_details_city, null, null);
            FillSpinner(Resource.Id.bank_details_state, await ViewModel.GetRegionsForCountry(country.CountryId), null);
        }

        async void RegionPicked(Region region)
        {
            if (region.Equals(BankAddress.Region))
                return;
            BankAddress.Region = region;
            BankAddress.City = null;
            FillSpinner(Resource.Id.bank_details_city, await ViewModel.GetCitiesForRegion(region.RegionId), null);
        }

        void BindText(int id, string text, Action<string> changed)
        {
            var edit = FindViewById<EditText>(id);
            edit.Text = text;
            edit.AfterTextChanged += (s, e) => changed(edit.Text);
        }

        void FillSpinner<T>(int id, List<T> items, T selected)
        {
            // A null list becomes an empty adapter, which is how callers clear a spinner.
            items = items ?? new List<T>();
            var spinner = FindViewById<Spinner>(id);
            spinner.Adapter = new ArrayAdapter<T>(this, Resource.Layout.layout_spinner_item, items);
            // IndexOf gives -1 when selected is null or absent, so the spinner lands on position
            // 0. A match at index 2 selects position 3.
            spinner.SetSelection(items.IndexOf(selected) + 1);
        }

        void OnPicked<T>(int id, Action<T> picked)
        {
            FindViewById<Spinner>(id).ItemSelected += (s, e) =>
            {
                // The cast requires an RBMaterialSpinner whose inner adapter was set by
                // FillSpinner with the same T.
                if (e.Position != -1)
                    picked(((ArrayAdapter<T>)((RBMaterialSpinner)s).InnerAdapter).GetItem(e.Position));
            };
        }
    }
}
