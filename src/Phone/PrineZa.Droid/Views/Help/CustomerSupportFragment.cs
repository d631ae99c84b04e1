/*
 * Collects a support ticket from a category spinner and a message box, both backed by a
 * HelpViewModel. When the category list is missing, SetBinding asks the view model to load it and
 * stops; once the list exists, HandleLoadedData fills the spinner. Each spinner selection is
 * pushed into the view model by the handler attached in OnViewCreated. The submit menu item copies
 * the message into the view model and runs its submit command.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Platform.Views.Controls;

namespace PrineZa.Droid.Views.Help
{
	class CustomerSupportFragment : RBFragment<HelpViewModel>
	{
		/// <summary>
		/// Looked up from _view on every access instead of being cached, so it always reads the
		/// currently inflated layout.
		/// </summary>
		public EditText MessageControl { 
			get {
				return this._view.FindViewById<EditText> (Resource.Id.message);
			}
		}

		public Spinner CategoryControl { 
			get {
				return this._view.FindViewById<Spinner> (Resource.Id.supportTicketCategory);
			}
		}

		public CustomerSupportFragment () : base (Resource.Layout.customersupport_tab)
		{
		}

		/// <summary>
		/// Either starts the category load and stops, or, once CategoryItems is set, fills the
		/// controls through HandleLoadedData.
		/// </summary>
		public override void SetBinding ( View v )
		{
			// add checks here because this is called every time fragment visiblity changes
			if (ViewModel.CategoryItems == null) {
				if (!ViewModel.IsLoading) // a second load could end inside this fragment's own creation, while it is being replaced
					ViewModel.LoadCategoriesCommand.Execute (null);
				return; // return because this method is called again once Items are updated in the viewmodel
			}

			HandleLoadedData ();
		}

		public override void OnCreateOptionsMenu ( IMenu menu, MenuInflater inflater )
		{
			inflater.Inflate (Resource.Menu.customersupport, menu);
			base.OnCreateOptionsMenu (menu, inflater);
		}

		public override void OnCreate ( Bundle savedInstanceState )
		{   
			base.OnCreate (savedInstanceState);
		}

		public override void OnViewCreated ( View view, Bundle savedInstanceState )
		{
			base.OnViewCreated (view, savedInstanceState);

			// Spinner positions map directly to adapter positions, so position 2 takes the third
			// category, while a negative position (nothing selected) clears the chosen category.
			this.CategoryControl.ItemSelected += ( object o, AdapterView.ItemSelectedEventArgs e ) => {
			
				if (e.Position > -1) {
					// The item is read through the spinner's InnerAdapter, cast to the category
					// ArrayAdapter type that HandleLoadedData assigns.
					var c = ((ArrayAdapter<Core.Models.SupportTicketCategory>)((RBMaterialSpinner)o).InnerAdapter).GetItem (e.Position);
					ViewModel.CategorySelected = c;
				} else {
					ViewModel.CategorySelected = null;
				}

			};


		}

		public override bool OnOptionsItemSelected ( IMenuItem item )
		{
			if (item.ItemId == Resource.Id.menu_submit_ticket) {
				// The text box is only read here, so its text is copied into the view model just
				// before the submit command runs.
				ViewModel.TicketComment = this.MessageControl.Text;
				ViewModel.SubmitNewSupportTicketCommand.Execute (null);
			}

			return base.OnOptionsItemSelected (item);
		}

		public override void HandleLoadedData ()
		{
			// A new adapter replaces the old list on every fill, and the message is blanked so
			// each fill starts an empty ticket.
			this.CategoryControl.Adapter = new ArrayAdapter<Core.Models.SupportTicketCategory> (this.Activity, Resource.Layout.simple_spinner_item, ViewModel.CategoryItems);

			this.MessageControl.Text = "";
		}
	}
}
