/*
 * Backs the help page: it loads support ticket categories, submits a new ticket with the chosen
 * category and comment, and fetches the FAQ as HTML, each through TicketService. Every command
 * sets a loading state that a finally block clears. A failed call shows a dialog error built from
 * this view model's message table with the server's message. CategoryItems and FAQHtml are plain
 * properties whose setters raise no change notice.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Models;
using PrineZa.Core.Services.Api;
using SymeFen.Analytics;
using SymeFen.Core;
using SymeFen.Core.ViewModels;

namespace PrineZa.Core.ViewModels
{
    public class HelpViewModel : ViewModelBase
    {
        public HelpViewModel(AnalyticsService analytics)
            : base(analytics)
        {
        }

        public List<SupportTicketCategory> CategoryItems { get; private set; }

        public SupportTicketCategory CategorySelected { get; set; }

        public string TicketComment { get; set; }

        public string FAQHtml { get; private set; }

        #region Commands

        private RelayCommand _LoadCategoriesCommand;
        public RelayCommand LoadCategoriesCommand
        {
            get
            {
                // Each command is created once, on the first read of its property.
                return _LoadCategoriesCommand ?? (_LoadCategoriesCommand = new RelayCommand(async () =>
                {
                    Analytics.Checkpoint("LoadCategoriesCommand");
                    IsLoading = true;
                    LoadingText = GetResourceString("lblLoading");
                    try
                    {
                        var result = await SimpleIoc.Default.GetInstance<TicketService>().GetCategories();
                        if (result.Error != null)
                        {
                            ShowDialogError(1, result.Error as ApiException);
                            return;
                        }
                        // Replaces the list only on success; after an error the earlier categories
                        // remain.
                        CategoryItems = result.Results.ToList();
                    }
                    finally
                    {
                        IsLoading = false;
                    }
                }));
            }
        }

        private RelayCommand _SubmitNewSupportTicketCommand;
        public RelayCommand SubmitNewSupportTicketCommand
        {
            get
            {
                return _SubmitNewSupportTicketCommand ?? (_SubmitNewSupportTicketCommand = new RelayCommand(async () =>
                {
                    Analytics.Checkpoint("SubmitNewSupportTicketCommand");
                    // The category is checked before the comment, so when both are missing only
                    // message 2 appears; neither check calls the server.
                    if (CategorySelected == null)
                    {
                        await ShowOk(2);
                        return;
                    }
                    // Text made only of whitespace counts as no comment.
                    if (string.IsNullOrWhiteSpace(TicketComment))
                    {
                        await ShowOk(3);
                        return;
                    }

                    IsLoading = true;
                    LoadingText = GetResourceString("lblSubmitting");
                    try
                    {
                        var result = await SimpleIoc.Default.GetInstance<TicketService>().SubmitTicket(CategorySelected, TicketComment);
                        if (result.Error != null)
                        {
                            ShowDialogError(4, result.Error as ApiException);
                            return;
                        }
                        // Cleared only after a successful submit, so a failed one keeps the text
                        // for another try; TicketComment raises no change notice of its own.
                        TicketComment = null;
                        // Loading ends before the confirmation dialog is awaited; the finally
                        // block clears it again on the error path.
                        IsLoading = false;
                        // Passes the new ticket's id as text along with message 5.
                        await ShowOk(5, result.Result.TicketId.ToString());
                    }
                    finally
                    {
                        IsLoading = false;
                    }
                }));
            }
        }

        private RelayCommand _GetFaqCommand;
        public RelayCommand GetFaqCommand
        {
            get
            {
                return _GetFaqCommand ?? (_GetFaqCommand = new RelayCommand(async () =>
                {
                    Analytics.Checkpoint("GetFaqCommand");
                    IsLoading = true;
                    LoadingText = GetResourceString("lblLoading");
                    try
                    {
                        var result = await SimpleIoc.Default.GetInstance<TicketService>().GetFaqData();
                        if (result.Error != null)
                        {
                            // On error, FAQHtml keeps its earlier value.
                            ShowDialogError(6, result.Error as ApiException);
                            return;
                        }
                        FAQHtml = result.Result;
                    }
                    finally
                    {
                        IsLoading = false;
                    }
                }));
            }
        }

        #endregion
    }
}
