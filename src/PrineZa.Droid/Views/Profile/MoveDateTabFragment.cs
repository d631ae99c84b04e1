/*
 * Shows and edits the move date and effective start date of the current move in the view model's
 * customer profile, using two text fields. The fields are filled from the view model when the view
 * is created and again whenever the CustomerProfile property changes. Tapping a field opens a date
 * picker seeded from that field's text. The picked date is written back to the view model and
 * shown in the field in "dd MMM yyyy" form.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;

using GalaSoft.MvvmLight.Ioc;

using PrineZa.Core;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using System.ComponentModel;
using PrineZa.Droid.Platform.Views;
using PrineZa.Extensions.Telvolia;

namespace PrineZa.Droid.Views.Profile
{
    internal class MoveDateTabFragment : RBFragment<CustomerProfileViewModel>
    {
        public EditText MoveDateControl;
        public EditText EffectiveDateControl;

        protected EditText _dateBeingEdited;

        public MoveDateTabFragment() : base(Resource.Layout.tab_move_date)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var ret = base.OnCreateView(inflater, container, savedInstanceState);

            // Both controls are looked up here, before OnViewCreated calls InitializeView, which
            // writes to them.
            MoveDateControl = ret.FindViewById<EditText>(Resource.Id.MoveDateEditText);
            EffectiveDateControl = ret.FindViewById<EditText>(Resource.Id.EffectiveDateEditText);
            // Each field gets its own handler, so each picker writes only its own date.
            MoveDateControl.Click += MoveDateControl_Click;
            EffectiveDateControl.Click += EffectiveDateControl_Click;

            return ret;
        }


        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            InitializeView();
        }

        void EffectiveDateControl_Click(object sender, EventArgs e)
        {
            // Start from the previously set date, otherwise today
            DateTime currentDate = DateTime.Now;
            // TryParse reads back the "dd MMM yyyy" text written by InitializeView or the date-set
            // handler. On empty or unparseable text it leaves currentDate at its default value, so
            // today is assigned again.
            if (!DateTime.TryParse(EffectiveDateControl.Text, out currentDate))
            {
                currentDate = DateTime.Now;
            }
            // Android's date picker counts months from zero, so March (Month 3) is passed as 2.
            var dateDialog = new DatePickerDialog(Activity, HandleEffectiveDateDateSet, currentDate.Year, currentDate.Month - 1, currentDate.Day);
            dateDialog.Show();
        }

        void MoveDateControl_Click(object sender, EventArgs e)
        {
            // Start from the previously set date, otherwise today
            DateTime currentDate = DateTime.Now;
            if (!DateTime.TryParse(MoveDateControl.Text, out currentDate))
            {
                currentDate = DateTime.Now;
            }
            var dateDialog = new DatePickerDialog(Activity, HandleMoveDateDateSet, currentDate.Year, currentDate.Month - 1, currentDate.Day);
            dateDialog.Show();
        }

        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to CustomerProfile refreshes the fields, so changes to other view
            // model properties leave them as they are.
            if (e.PropertyName == "CustomerProfile")
            {
                InitializeView();
            }
        }

        /// <summary>
        /// Adds the ViewModel data to the display view controls (labels and such)
        /// </summary>
        private void InitializeView()
        {
            // A date with no value shows an empty field, and a tap on that field then opens the
            // picker at today.
            if (ViewModel.CustomerProfile.CurrentMove.MoveDate.HasValue)
            {
                MoveDateControl.Text = ViewModel.CustomerProfile.CurrentMove.MoveDate.Value.ToString("dd MMM yyyy");
            }
            else
            {
                MoveDateControl.Text = "";
            }

            if (ViewModel.CustomerProfile.CurrentMove.EffectiveStartDate.HasValue)
            {
                EffectiveDateControl.Text = ViewModel.CustomerProfile.CurrentMove.EffectiveStartDate.Value.ToString("dd MMM yyyy");
            }
            else
            {
                EffectiveDateControl.Text = "";
            }
        }

        void HandleEffectiveDateDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Date selcted by the picker does not concer time so we need to adjust the time that the date should be at 12am local
            ViewModel.CustomerProfile.CurrentMove.EffectiveStartDate = e.Date.ToTwelveAMLocal();
            // The field is set from the picked date in the same format InitializeView uses, so a
            // later tap parses it back to this date.
            EffectiveDateControl.Text = e.Date.ToString("dd MMM yyyy");
        }

        void HandleMoveDateDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Date selcted by the picker does not concer time so we need to adjust the time that the date should be at 12am local
            ViewModel.CustomerProfile.CurrentMove.MoveDate = e.Date.ToTwelveAMLocal();
            MoveDateControl.Text = e.Date.ToString("dd MMM yyyy");
        }
    }
}
