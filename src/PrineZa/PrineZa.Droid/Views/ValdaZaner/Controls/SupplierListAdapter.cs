/*
 * An Android list adapter that turns each SupplierForAssign into a row with a logo, a name, an
 * assign/remove button, a rating area and contact-request labels. GetView inflates a row only when
 * no recycled view is passed in, and it wires the click handlers at that moment only. Every call
 * then writes the current position into view tags, so a clicked control always resolves to the
 * supplier the row shows now. Both the click commands and the rating choice go through the
 * MyServiceItemViewModel from the locator. A rated service item's rating takes precedence over a
 * supplier's own rating when the supplier ids match.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using PrineZa.Core.ViewModels;
using PrineZa.Core.Models;

namespace PrineZa.Droid.Views.ValdaZaner.Controls
{
    public class SupplierListAdapter : BaseAdapter<SupplierForAssign>
    {
        /// <summary>
        /// Holds the list given to the constructor but typed as a sequence, so the indexer and
        /// Count reach it through LINQ.
        /// </summary>
        IEnumerable<SupplierForAssign> _suppliers;
        Activity _context;

        public SupplierListAdapter(Activity context, List<SupplierForAssign> suppliers)
        {
            _suppliers = suppliers;
            _context = context;
        }

        /// <summary>
        /// Each access copies the sequence with ToList and then indexes the copy. A position
        /// outside 0..Count-1 throws ArgumentOutOfRangeException.
        /// </summary>
        public override SupplierForAssign this[int position]
        //  Required by BaseAdapter
        {
            get { return _suppliers.ToList()[position]; }
        }

        public override int Count
        //  Required by BaseAdapter
        {
            get { return _suppliers.Count(); }
        }

        /// <summary>
        /// The id is just the position, so an id names a different supplier once the list order
        /// changes.
        /// </summary>
        public override long GetItemId(int position)
        //  Required by BaseAdapter… returns the selected item’s position
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        //  Required by BaseAdapter… returns the row view
        {
            View view = convertView;

            SupplierForAssign supplier = _suppliers.ToList()[position];
            // The view model is fetched on every call, but the handlers below capture the instance
            // from the call that inflated the row.
            var vm = SymeFen.App.Locator.GetViewModel<MyServiceItemViewModel>();

            if (view == null) // no view to re-use, create new
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.SupplierForAssignListRowCell, null);

                // Handlers are attached only to freshly inflated rows, so each control gets
                // exactly one handler. Attaching them on every call would stack duplicate handlers
                // on recycled views.
                Button button = view.FindViewById<Button>(Resource.Id.buttonAssignOrRemove);
                button.Click += (sender, e) => 
                {
                    Button b = (Button)sender;
                    // The tag is keyed by the control's own resource id and is rewritten near the
                    // end of every GetView call. The click therefore reads the position the row
                    // currently shows, not the one it was inflated for.
                    int index = (int)b.GetTag(Resource.Id.buttonAssignOrRemove);
                    vm.SupplierForAssignedButtonTapped.Execute(this [index]);
                };

                TextView textView = view.FindViewById<TextView>(Resource.Id.labelSupplierName);
                textView.Click += (sender, e) => 
                {
                    TextView b = (TextView)sender;
                    int index = (int)b.GetTag(Resource.Id.labelSupplierName);
                    vm.SupplierItemTappedCommand.Execute(this[index]);
                };

                LinearLayout linearLayout = view.FindViewById<LinearLayout>(Resource.Id.linearLayoutRateSupplier);
                linearLayout.Click += (sender, e) => 
                {
                    LinearLayout b = (LinearLayout)sender;
                    int index = (int)b.GetTag(Resource.Id.linearLayoutRateSupplier);
                    vm.RateSupplierForAssignCommand.Execute(this [index]);
                };
            }

            // The service item's rating is used only when it is rated, has a non-null Rating and
            // belongs to this supplier. For example, an item rated 4 for supplier 7 gives supplier
            // 7's row four stars. Supplier 9's row, with RatingAvailable false and IsAssigned
            // true, shows "Rate Supplier" instead.
            if (vm.MyServiceItem != null && vm.MyServiceItem.IsRated)
            {
                if (vm.MyServiceItem.Rating != null && vm.MyServiceItem.SupplierIdValue == supplier.SupplierId)
                {
                    // Both visibilities are set on every path because a recycled view keeps
                    // whatever state its previous row left.
                    view.FindViewById<RatingBar>(Resource.Id.ratingBar).Visibility = ViewStates.Visible;
                    view.FindViewById<TextView>(Resource.Id.labelRate).Visibility = ViewStates.Gone;
                    // The cast from a nullable value is reached only after the null check above;
                    // casting a null would throw.
                    view.FindViewById<RatingBar>(Resource.Id.ratingBar).Rating = (float)vm.MyServiceItem.Rating;
                }
                else
                {
                    // The fallback uses the supplier's own rating. Stars appear only when
                    // RatingAvailable is true and Rating is non-null. Otherwise the label reads
                    // "Rate Supplier" for an assigned supplier and "No Ratings" for an unassigned
                    // one.
                    if (supplier.RatingAvailable)
                    {
                        if (supplier.Rating != null)
                        {
                            view.FindViewById<RatingBar>(Resource.Id.ratingBar).Visibility = ViewStates.Visible;
                            view.FindViewById<TextView>(Resource.Id.labelRate).Visibility = ViewStates.Gone;
                            view.FindViewById<RatingBar>(Resource.Id.ratingBar).Rating = (float)supplier.Rating;
                        }
                        else
                        {
                            view.FindViewById<RatingBar>(Resource.Id.ratingBar).Visibility = ViewStates.Gone;
                            view.FindViewById<TextView>(Resource.Id.labelRate).Visibility = ViewStates.Visible;
                            if (supplier.IsAssigned)
                            {
                                view.FindViewById<TextView>(Resource.Id.labelRate).Text = "Rate Supplier";
                            }
                            else
                            {
                                view.FindViewById<TextView>(Resource.Id.labelRate).Text = "No Ratings";
                            }
                        }
                    }else{
                        view.FindViewById<RatingBar>(Resource.Id.ratingBar).Visibility = ViewStates.Gone;
                        view.FindViewById<TextView>(Resource.Id.labelRate).Visibility = ViewStates.Visible;
                        if (supplier.IsAssigned)
                        {
                            view.FindViewById<TextView>(Resource.Id.labelRate).Text = "Rate Supplier";
                        }
                        else
                        {
                            view.FindViewById<TextView>(Resource.Id.labelRate).Text = "No Ratings";
                        }
                    }
                }
            }
            else{
                
                // These are the same supplier-rating rules as the fallback above, applied when the
                // service item is missing or unrated.
                if (supplier.RatingAvailable)
                {
                    if (supplier.Rating != null)
                    {
                        view.FindViewById<RatingBar>(Resource.Id.ratingBar).Visibility = ViewStates.Visible;
                        view.FindViewById<TextView>(Resource.Id.labelRate).Visibility = ViewStates.Gone;
                        view.FindViewById<RatingBar>(Resource.Id.ratingBar).Rating = (float)supplier.Rating;
                    }
                    else
                    {
                        view.FindViewById<RatingBar>(Resource.Id.ratingBar).Visibility = ViewStates.Gone;
                        view.FindViewById<TextView>(Resource.Id.labelRate).Visibility = ViewStates.Visible;
                        if (supplier.IsAssigned)
                        {
                            view.FindViewById<TextView>(Resource.Id.labelRate).Text = "Rate Supplier";
                        }
                        else
                        {
                            view.FindViewById<TextView>(Resource.Id.labelRate).Text = "No Ratings";
                        }
                    }
                }else{
                    view.FindViewById<RatingBar>(Resource.Id.ratingBar).Visibility = ViewStates.Gone;
                    view.FindViewById<TextView>(Resource.Id.labelRate).Visibility = ViewStates.Visible;
                    if (supplier.IsAssigned)
                    {
                        view.FindViewById<TextView>(Resource.Id.labelRate).Text = "Rate Supplier";
                    }
                    else
                    {
                        view.FindViewById<TextView>(Resource.Id.labelRate).Text = "No Ratings";
                    }
                }
            }
                

            view.FindViewById<TextView>(Resource.Id.labelSupplierName).Text = supplier.Name;
           
            // The logo is decoded from its file path on every GetView call, with no caching
            // between calls.
            Bitmap imageBitmap = BitmapFactory.DecodeFile(supplier.LogoImageFileLocation);
            view.FindViewById<ImageView>(Resource.Id.imageViewSupplier).SetImageBitmap(imageBitmap);

           
            // A Button is a TextView, so the base type is enough to set the caption from
            // TextForButton.
            TextView buttonAssignOrRemove = view.FindViewById<Button>(Resource.Id.buttonAssignOrRemove);
            buttonAssignOrRemove.Text = supplier.TextForButton;
            // These tags run for new and recycled views alike and feed the click handlers'
            // position lookups.
            view.FindViewById<Button>(Resource.Id.buttonAssignOrRemove).SetTag(Resource.Id.buttonAssignOrRemove, position);
            view.FindViewById<TextView>(Resource.Id.labelSupplierName).SetTag(Resource.Id.labelSupplierName, position);
            view.FindViewById<LinearLayout>(Resource.Id.linearLayoutRateSupplier).SetTag(Resource.Id.linearLayoutRateSupplier, position);


            // When a contact-request date exists, both labels are shown and the date is formatted
            // as a two-digit day, abbreviated month name and four-digit year in the current
            // culture.
            if (supplier.ContactRequestedDate != null)
            {
                view.FindViewById<TextView>(Resource.Id.labelContactRequested).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.labelContactRequested).Text = "Contact Requested";
                view.FindViewById<TextView>(Resource.Id.labelContactRequestedDate).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.labelContactRequestedDate).Text = supplier.ContactRequestedDate.Value.ToString("dd MMM yyyy");
            }else{
                // Both labels are hidden explicitly, so a recycled row doesn't keep the previous
                // supplier's request date.
                view.FindViewById<TextView>(Resource.Id.labelContactRequested).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.labelContactRequestedDate).Visibility = ViewStates.Gone;
            }
           
            return view;
        }
    }
}
