using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.Generic;
using System.Linq;
using CoreLib = SymeFen.Core;
using System.Threading.Tasks;
using PrineZa.Core.Services.Api;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using SymeFen.Analytics;

namespace PrineZa.Core.ViewModels
{
    public class NotificationsViewModel : SymeFen.Core.ViewModels.MenuViewModelBase
    {
        public const string NotificationItemsPropertyName = "NotificationItems";

        public NotificationsViewModel(AnalyticsService analytics)
            : base(analytics)
        {
        }

        #region Fields

        private List<Notification> _NotificationItems = null;


        private RelayCommand _LoadNotificationItemsCommand;
        private RelayCommand _RefreshNotificationItemsCommand;
        private RelayCommand<Notification> _NotificationItemTappedCommand;
        private RelayCommand<Notification> _SetNotificationToReadClickedCommand;

        #endregion

        #region Observable Properties

        public override void ViewWillAppear(string pageName)
        {
            base.ViewWillAppear(pageName);
        }

        /// <summary>
        /// Gets the NotificationItems.
        /// </summary>
        public List<Notification> NotificationItems
        {
            get
            {
                return _NotificationItems;
            }

            set
            {
                Set(() => this.NotificationItems, ref _NotificationItems, value);
            }
        }

        #endregion

        #region Commands

        public RelayCommand LoadNotificationItemsCommand
        {
            get
            {
                return _LoadNotificationItemsCommand
                    ?? (_LoadNotificationItemsCommand = new RelayCommand(
                    async () =>
                    {
                        Analytics.Checkpoint("LoadNotificationItemsCommand", null);
                        await LoadNotificationsInternal(true);
                    }));
            }
        }

        public RelayCommand RefreshNotificationItemsCommand
        {
            get
            {
                return _RefreshNotificationItemsCommand
                    ?? (_RefreshNotificationItemsCommand = new RelayCommand(
                    async () =>
                    {
                        Analytics.Checkpoint("RefreshNotificationItemsCommand", null);
                        await LoadNotificationsInternal(false);
                    }));
            }
        }

        public RelayCommand<Notification> NotificationItemTappedCommand
        {
            get
            {
                return _NotificationItemTappedCommand
                    ?? (_NotificationItemTappedCommand = new RelayCommand<Notification>(
                    async (item) =>
                    {
                        Analytics.Checkpoint("NotificationItemTappedCommand", null);

                        var vm = SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>();
                        vm.IsMyTasksVisible = true;
                        vm.IsMoveBudgetVisible = false;
                        vm.IsMyServicesVisible = false;

                        LoadingText = GetResourceString("lblMarkAsRead");
                        IsLoading = true;
                        try
                        {
                            var result = await SimpleIoc.Default.GetInstance<NotificationService>().MarkAsRead(item);

                            if (result.Error != null)
                            {
                                ShowDialogError(2, result.Error as SymeFen.Core.ApiException);
                                return;
                            }
                            else
                            {
                                NotificationItems.Remove(item);
                                AppSettings.NotificationsCount = NotificationItems.Count;
                                RaisePropertyChanged(NotificationItemsPropertyName);
                                NavigationService.NavigateTo("MyValdaZanerView", true);
                            }

                            
                        }
                        finally
                        {
                            IsLoading = false;
                        }
                    }));
            }
        }

        public RelayCommand<Notification> SetNotificationToReadClickedCommand
        {
            get
            {
                return _SetNotificationToReadClickedCommand
                    ?? (_SetNotificationToReadClickedCommand = new RelayCommand<Notification>(
                    async (item) =>
                    {
                        Analytics.Checkpoint("SetNotificationToReadClickedCommand", null);

                        

                        LoadingText = GetResourceString("lblMarkAsRead");
                        IsLoading = true;
                        try
                        {
                            var result = await SimpleIoc.Default.GetInstance<NotificationService>().MarkAsRead(item);
                            if (result.Error != null)
                            {
                                ShowDialogError(2, result.Error as SymeFen.Core.ApiException);
                                return;
                            }
                            else
                            {
                                NotificationItems.Remove(item);
                                AppSettings.NotificationsCount = NotificationItems.Count;
                                RaisePropertyChanged(NotificationItemsPropertyName);
                            }
                        }
                        finally
                        {
                            IsLoading = false;
                        }
                    }));
            }
        }
        #endregion

        #region Commands Implementation

        private async Task LoadNotificationsInternal(bool showLoading)
        {
            if (showLoading)
            {
                LoadingText = GetResourceString("lblLoading");
                IsLoading = true;
            }
            try
            {
                var result = await SimpleIoc.Default.GetInstance<NotificationService>().GetCurrentList();

                if (result.Error != null)
                {
                    if (NotificationItems == null)
                        NotificationItems = new List<Notification>();
                    else
                        this.RaisePropertyChanged(NotificationItemsPropertyName);

                    ShowDialogError(1, result.Error as SymeFen.Core.ApiException);
                }
                else
                {
                    NotificationItems = result.Results.ToList();
                }

                await SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().LoadTasksAndMilestonesCommandInternal();
            }
            finally
            {
                if (showLoading)
                    IsLoading = false;
            }
        }

        private async void MarkNotificationAsRead(Notification item)
        {
            

            Analytics.Checkpoint("SetNotificationToReadClickedCommand", null);

           

            LoadingText = GetResourceString("lblMarkAsRead");
            IsLoading = true;
            try
            {
                var result = await SimpleIoc.Default.GetInstance<NotificationService>().MarkAsRead(item);
                if (result.Error != null)
                {
                    ShowDialogError(2, result.Error as SymeFen.Core.ApiException);
                    return;
                }
                else
                {
                    NotificationItems.Remove(item);
                    AppSettings.NotificationsCount = NotificationItems.Count;
                    RaisePropertyChanged(NotificationItemsPropertyName);
                }
            }
            finally
            {
                IsLoading = false;
            }


        }
        #endregion
    }
}
