/*
 * Holds the state of a screen where the user rates the supplier assigned to one of their services,
 * and saves that rating. Assigning MyService or SupplierForAssign re-derives Rating from the
 * service's stored rating, so a starting value is filled in only once both are set and refer to
 * the same supplier. SaveRatingTappedCommand checks the rating and comment and sends them through
 * MyServicesService. It then merges the server's answer into the service item held by
 * MyValdaZanerViewModel, hands that item to MyServiceItemViewModel and navigates back.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Models;
using PrineZa.Core.Services.Api;
using SymeFen.Analytics;
using SymeFen.Core;
using SymeFen.Core.ViewModels;
using System;
using System.Linq;


namespace PrineZa.Core.ViewModels
{
    public class RateSupplierViewModel : ViewModelBase
    {
        public const string SupplierForAssignPropertyName = "SupplierForAssign";
        private SupplierForAssign _SupplierForAssign=null;
        public SupplierForAssign SupplierForAssign
        {
            get
            {
                return _SupplierForAssign;
            }
            set
            {
                Set(() => 
                    SupplierForAssign, 
                    ref _SupplierForAssign, 
                    value);
                
                    // This runs on every assignment, even when Set saw no change, so Rating is
                    // re-derived whichever of the two objects is assigned last.
                    SetRatingAfterObjectsChanged();
            }
        }

        public const string CommentPropertyName = "Comment";
        private string _Comment;
        public string Comment
        {
            get
            {
                return _Comment;
            }
            set
            {
                Set(() => 
                    Comment, 
                    ref _Comment, 
                    value);
            }
        }
        public const string RatingPropertyName = "Rating";
        private double _Rating=0;
        public double Rating
        {
            get
            {
                return _Rating;
            }
            set
            {
                Set(() =>
                    Rating, 
                    ref _Rating, 
                    value);
            }
        }

        public const string MyServicePropertyName = "MyService";
        private MyService _MyService=null;
        public MyService MyService
        {
            get
            {
                return _MyService;
            }
            set
            {
                Set(() =>
                    MyService,
                    ref _MyService,
                    value);

                SetRatingAfterObjectsChanged();
            }
        }

        public RateSupplierViewModel(AnalyticsService analytics)
            : base(analytics)
        {

        }

        public override void ViewWillAppear(string pageName)
        {
            base.ViewWillAppear(pageName);


        }


        public override void ResetViewModel()
        {
            base.ResetViewModel();

         


        }

   

        RelayCommand _SaveRatingTappedCommand;
        public RelayCommand SaveRatingTappedCommand
        {
            get
            {
                // The command is built on first read and cached, so every binding shares one
                // instance.
                return _SaveRatingTappedCommand
                    ?? (_SaveRatingTappedCommand = new RelayCommand(
                    async () =>
                    {
                        Analytics.Checkpoint("SaveRatingTappedCommand");

                        // A low rating must come with a comment. With Rating 2 and a null or empty
                        // Comment nothing is saved and ShowOk(2) is awaited instead, while Rating
                        // 2.5, or any non-empty comment, goes on to save.
                        if (Rating <= 2 && (string.IsNullOrEmpty(Comment)))
                        {
                            await ShowOk(2);
                        }
                        else
                        {
                            IsLoading = true;
                            LoadingText = GetResourceString("lblSavingRating");
                            // The finally clears IsLoading on success, on an API error and when an
                            // exception is thrown.
                            try
                            {
                                var myServiceSvc = SimpleIoc.Default.GetInstance<MyServicesService>();
                                var result = await myServiceSvc.UpdateRatingForAssign(MyService, SupplierForAssign, Rating, Comment);

                                if (result.Error != null)
                                {
                                    ShowDialogError(1, result.Error as ApiException);
                                }
                                else
                                {
                                    // First throws if the current ValdaZa has no service with the
                                    // returned id. Assigning MyService re-runs
                                    // SetRatingAfterObjectsChanged against the listed item before
                                    // Merge copies the server result into it, so the object
                                    // updated is the one MyValdaZanerViewModel holds.
                                    MyService = SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().CurrentValdaZa.MyServices.First(m => m.MyServiceId == result.Result.MyServiceId);
                                    MyService.Merge(result.Result);

                                    var myServiceItemViewModel = SimpleIoc.Default.GetInstance<MyServiceItemViewModel>();
                                    // Both view models now reference the same merged instance.
                                    myServiceItemViewModel.MyServiceItem = MyService;

                                    await ShowOk ("Your rating is under review and will be posted shortly","Rating Submitted");

                                    NavigationService.GoBack();
                                }
                            }
                            finally
                            {
                                IsLoading = false;
                            }
                        }
                    }));
            }
        }


        /// <summary>
        /// Copies the service's stored rating into Rating only when both objects are set, the
        /// service is flagged rated, a rating value exists and its supplier id equals the assigned
        /// supplier's id. For example, a service rated 4 for supplier 7 gives Rating 4 when
        /// SupplierForAssign has id 7, but 0 when it has id 9.
        /// </summary>
        private void SetRatingAfterObjectsChanged ()
        {
            if (MyService != null && SupplierForAssign != null)
            {
                if (MyService.IsRated)
                {
                    if (MyService.Rating.HasValue && MyService.SupplierIdValue == SupplierForAssign.SupplierId)
                    {
                        Rating = MyService.Rating.Value;
                        return;
                    }
                }
            }

            Rating = 0;
		}
    }
}
