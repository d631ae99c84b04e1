/*
 * Implements MvvmLight's IDialogService with support-library AlertDialogs built on
 * RBActivityBase.CurrentActivity. Every dialog is non-cancelable, so it closes only through its
 * buttons, which run the optional callback. When there is no current activity, nothing is shown
 * and a completed task is returned, with false for the two-button overload. ShowError posts its
 * dialog through RunOnUiThread and returns at once. The ShowMessage overloads call Show directly
 * and return a task that completes only when a button is pressed.
 */
using System;
using Android.App;
using Android.Support.V7.App;

using GalaSoft.MvvmLight.Views;
using SymeFen.Core;
using System.Threading.Tasks;
using Android.Content;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace PrineZa.Droid.Platform.MvvmLight
{
	public class RBDialogService : IDialogService
	{
        public Task ShowError(Exception error, string title, string buttonText, Action afterHideCallback)
		{
			// A null exception becomes a null message, so the dialog shows only the title and the
			// button.
			return ShowError(error != null ? error.Message : null, title, buttonText, afterHideCallback);
		}

        public Task ShowError(string message, string title, string buttonText, Action afterHideCallback)
		{
			if (RBActivityBase.CurrentActivity != null)
			{
				var activity = RBActivityBase.CurrentActivity;
				var dialog = new AlertDialog.Builder(activity);
				dialog.SetTitle(title);
				dialog.SetCancelable(false);
				dialog.SetPositiveButton(buttonText, (a,b) => 
				{
					if (afterHideCallback != null)
						afterHideCallback();
				});
				dialog.SetMessage(message);
				activity.RunOnUiThread(() =>  dialog.Create().Show());
			}
            // This task is already complete, so awaiting ShowError does not wait for the button.
            return Task.FromResult<object>(null);
		}

		public Task ShowMessage(string message, string title)
		{
			return ShowMessage(message, title, "OK", null);
		}

		public Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback)
		{
			if (RBActivityBase.CurrentActivity != null)
			{
                var task = new TaskCompletionSource<object>();
				var dialog = new AlertDialog.Builder(RBActivityBase.CurrentActivity);
				dialog.SetTitle(title);
				dialog.SetCancelable(false);
				dialog.SetPositiveButton(buttonText, (a, b) =>
				{
                    // The task completes before the callback runs.
                    task.TrySetResult(null);
					if (afterHideCallback != null)
						afterHideCallback();
				});
				dialog.SetMessage(message);
				dialog.Create().Show();
                return task.Task;
			}
            return Task.FromResult<object>(null);
		}

        public Task<bool> ShowMessage(string message, string title, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback)
        {
            if (RBActivityBase.CurrentActivity != null)
            {
                // The task resolves to true when the button labelled buttonConfirmText is pressed
                // and to false for buttonCancelText. In both cases the callback first receives the
                // same value.
                var task = new TaskCompletionSource<bool>();
                var dialog = new AlertDialog.Builder(RBActivityBase.CurrentActivity);
                dialog.SetTitle(title);
                dialog.SetCancelable(false);
                dialog.SetPositiveButton(buttonCancelText, (a, b) =>
                {
                    if (afterHideCallback != null)
                        afterHideCallback(false);
                    task.TrySetResult(false);
				});
				dialog.SetNegativeButton(buttonConfirmText, (a, b) =>
                {
                    if (afterHideCallback != null)
                        afterHideCallback(true);
                    task.TrySetResult(true);
                });
                dialog.SetMessage(message);
                dialog.Create().Show();
                return task.Task;
            }
            return Task.FromResult<bool>(false);
        }

        public Task ShowMessageBox(string message, string title)
		{
			return ShowMessage(message, title, "OK", null);
		}
	}
}
