using System;
using Xunit;

namespace PrineZa.Tests
{
    // The move planner's jobs, run on the device by anna.berg (her move is 60 days away, see the backend's seed)
    public class PlannerJobsTests : DeviceTest
    {
        /// <summary>
        /// List id of the planner's task list, used in "row" commands; rows count from 0, and in
        /// milestone style milestones and tasks share one numbering.
        /// </summary>
        const string Tasks = "move_planner_my_tasks_task_list";

        /// <summary>
        /// Signs in with DeviceTest.SignIn's default user and password, so each test begins on
        /// anna.berg's planner.
        /// </summary>
        public PlannerJobsTests()
        {
            SignIn();
        }

        /// <summary>
        /// Gives the yyyy-MM-dd form that the "date" command takes. Store.Prep turns "@+N" strings
        /// in the seed into today plus N days, so offsets from today here can match seeded dates
        /// while the test and the backend are on the same day.
        /// </summary>
        static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");

        /// <summary>
        /// Builds a date the way the screens show it; "MMM" takes the month abbreviation from the
        /// current culture.
        /// </summary>
        static string Shown(int days) => DateTime.Today.AddDays(days).ToString("dd MMM yyyy");

        /// <summary>
        /// "C" formats with the current culture's currency symbol and separators, e.g. Money(8800)
        /// gives "$8,800.00" under en-US.
        /// </summary>
        static string Money(decimal amount) => amount.ToString("C");

        // what the backend keeps, seen after signing out and in again
        string SignInAgain()
        {
            // Logging out from the drawer and signing in again reloads the planner, so the
            // assertions that follow see only what reached the backend, not state left in open
            // screens.
            Run("drawer", "tap nav_users_profile_menu_logout_btn");
            return SignIn();
        }

        [Fact]
        public void TasksAreListedByMilestoneAndTheMilestonePickersFilterThem()
        {
            // The expected text puts Book the movers, due on day 20, under Today, the last
            // milestone before it, and the lease, due on day -5, under Today as well, since no
            // milestone comes earlier.
            var screen = Run("tap move_planner_my_tasks_milestone_style");
            // the lease, due before today, stands under the earliest milestone
            Assert.Contains($"[0] {Shown(0)} | Today\n  [1] [x] | Sign the apartment lease | Due {Shown(-5)}\n  [2] [ ] | Book the movers | Due {Shown(20)}\n  [3] {Shown(25)} | House hunting trip\n  [4] [ ] | Transfer school records", screen);

            // Both pickers are set to their item 1, which the to-date spinner shows as House
            // hunting trip; back in task style only Book the movers is left, so the ticked lease
            // and Transfer school records are filtered out.
            screen = Run("pick move_planer_my_tasks_from_date 1", "pick move_planer_my_tasks_to_date 1", "tap move_planner_my_tasks_task_style");
            Assert.Contains("move_planer_my_tasks_to_date Spinner selected \"House hunting trip\"", screen);
            Assert.Contains(Tasks + " ListView 1 rows\n  [0] [ ] | Book the movers", screen);
        }

        [Fact]
        public void TickingATaskCompleteOrBackIsSaved()
        {
            // In task style row 1 is Book the movers and row 0 the lease, so these taps tick the
            // first and untick the second; the assertions after signing in again check that both
            // changes were saved.
            Run($"row {Tasks} 1", $"row {Tasks} 0");

            var screen = SignInAgain();
            Assert.Contains("[0] [ ] | Sign the apartment lease", screen);
            Assert.Contains("[1] [x] | Book the movers", screen);
        }

        [Fact]
        public void ATaskIsAddedEditedAndDeletedWithTheListFollowing()
        {
            // Saving with an empty name opens a dialog, which the next Run closes with OK before
            // filling in the task.
            Assert.Contains("Please enter a name for the task.", Run("menu task_list_add", "menu task_detail_save"));

            var screen = Run("button OK", "type task_details_task_name Pack the books", "tap task_details_due_date", "date " + Day(25), "menu task_detail_save");
            // Due on day 25, the new task lands at row 2, after Book the movers, due on day 20.
            Assert.Contains($"[2] [ ] | Pack the books | Due {Shown(25)}", screen);

            // due on the house hunting trip, it stands under that milestone
            screen = Run("tap move_planner_my_tasks_milestone_style");
            Assert.Contains($"[3] {Shown(25)} | House hunting trip\n  [4] [ ] | Pack the books", screen);

            // In milestone style a task opens its details through the moreArrow part of its row;
            // the renamed task keeps row 4.
            screen = Run($"row {Tasks} 4 moreArrow", "type task_details_task_name Pack the books and toys", "menu task_detail_save");
            Assert.Contains("[4] [ ] | Pack the books and toys", screen);

            // Deleting asks first; only after Yes does the list lose every row with the task's
            // name.
            Assert.Contains("Do you want to delete this task?", Run($"row {Tasks} 4 moreArrow", "menu task_detail_delete"));
            Assert.DoesNotContain("Pack the books", Run("button Yes"));
        }

        [Fact]
        public void AMilestoneIsAddedEditedAndDeletedWithTheListFollowing()
        {
            Run("tap move_planner_my_tasks_milestone_style");
            // In milestone style the same add and save menu items work on milestones, with their
            // own message for an empty name.
            Assert.Contains("Please enter a name for the milestone.", Run("menu task_list_add", "menu task_detail_save"));

            var screen = Run("button OK", "type milestone_details_milestone_name Movers pack", "tap milestone_details_milestone_date", "date " + Day(58), "menu task_detail_save");
            // Dated day 58, the new milestone takes row 6, and Moving, on the move date 60 days
            // out, follows at row 7.
            Assert.Contains($"[6] {Shown(58)} | Movers pack\n  [7] {Shown(60)} | Moving", screen);

            // Unlike a task, a milestone opens its details when the row itself is tapped, with no
            // moreArrow.
            screen = Run($"row {Tasks} 6", "type milestone_details_milestone_name Movers load", "menu task_detail_save");
            Assert.Contains($"[6] {Shown(58)} | Movers load", screen);

            Assert.Contains("Do you want to delete this milestone?", Run($"row {Tasks} 6", "menu task_detail_delete"));
            Assert.DoesNotContain("Movers load", Run("button Yes"));
        }

        [Fact]
        public void EditingTheMovingMilestoneMovesTheMoveDateAndTodayOpensNothing()
        {
            // Row 0 is the Today milestone; tapping it opens no details, so the screen still shows
            // the task list.
            var screen = Run("tap move_planner_my_tasks_milestone_style", $"row {Tasks} 0");
            Assert.Contains(Tasks + " ListView", screen);

            // Row 6 is the Moving milestone: its name field is disabled and its details have no
            // delete item, so only its date can change.
            screen = Run($"row {Tasks} 6");
            Assert.Contains("milestone_details_milestone_name EditText \"Moving\" hint \"Milestone name\" (disabled)", screen);
            Assert.DoesNotContain("task_detail_delete", screen);

            // Moving it to day 70 both re-dates the milestone in the list and changes the move
            // date shown in the drawer's menu_movedate.
            screen = Run("tap milestone_details_milestone_date", "date " + Day(70), "menu task_detail_save");
            Assert.Contains($"[7] {Shown(70)} | Moving", screen);
            Assert.Contains($"menu_movedate TextView \"{Shown(70)}\"", Run("drawer"));
        }

        [Fact]
        public void ThePlannedAndActualBudgetsShowWhatRemains()
        {
            // Page 2 of the planner is the budget. The three amounts fit together: the remainder
            // 8800 is the total amount 17500 minus the planned cost 8700.
            var screen = Run("page move_planner_pager 2");
            Assert.Contains($"move_planer_move_budget_total_amount TextView \"{Money(17500)}\"", screen);
            Assert.Contains($"move_planner_move_budget_total_cost TextView \"{Money(8700)}\"", screen);
            Assert.Contains($"[2] Temporary Housing: {Money(2400)}", screen);
            Assert.Contains($"Remainder: {Money(8800)}", screen);

            // Page 1 of the budget pager shows actual costs: 13100 remaining is the same 17500
            // minus 4400 spent, and Temporary Housing, listed with 2400 on the planned page, is
            // not shown.
            screen = Run("page move_planner_budget_pager 1");
            Assert.Contains($"move_planner_move_budget_total_cost TextView \"{Money(4400)}\"", screen);
            Assert.Contains($"AmmountRemainingTxt TextView \"{Money(13100)}\"", screen);
            Assert.DoesNotContain("Temporary Housing", screen);
        }

        [Fact]
        public void TheBudgetDetailsOpenARowsItem()
        {
            // The show_ledgend button lists the rows of the current budget page. A planned row for
            // a service opens that service in MainActivity, while a row on the actual page opens
            // the budget item editor.
            var screen = Run("page move_planner_pager 2", "tap move_planer_move_budget_show_ledgend");
            Assert.Contains("BudgetDetailsActivity: Planned Budget", screen);
            Assert.Contains($"[1] Temporary Housing | {Money(2400)}", screen);
            Assert.Contains("MainActivity: Temporary Housing", Run("row budget_details_list 1"));

            screen = Run("back", "page move_planner_budget_pager 1", "tap move_planer_move_budget_show_ledgend");
            Assert.Contains("BudgetDetailsActivity: Actual Budget", screen);
            screen = Run("row budget_details_list 1");
            Assert.Contains("NewBudgetItemActivity: Edit Budget Item", screen);
            Assert.Contains("new_cost_description EditText \"Travel to Austin\"", screen);
        }

        [Fact]
        public void ThePersonalBudgetIsChangedToANumberNotBelowZero()
        {
            // A negative amount and a non-number are each refused with their own dialog, closed
            // with OK before the next try.
            Run("page move_planner_pager 2", "tap move_planer_move_budget_change_personal_budget");
            Assert.Contains("Your personal budget cannot be negative.", Run("type personal_budget_amount -5", "menu task_detail_save"));
            Assert.Contains("Please enter your personal budget as a number.", Run("button OK", "type personal_budget_amount lots", "menu task_detail_save"));

            // Setting 3000 takes the total from 17500 to 18000, and the remainder becomes 18000 −
            // 8700 = 9300, because the planned cost does not change.
            var screen = Run("button OK", "type personal_budget_amount 3000", "menu task_detail_save");
            Assert.Contains($"move_planer_move_budget_personal_budget TextView \"{Money(3000)}\"", screen);
            Assert.Contains($"move_planer_move_budget_total_amount TextView \"{Money(18000)}\"", screen);
            Assert.Contains($"Remainder: {Money(9300)}", screen);

            // Under de-DE the amount is typed with a decimal comma, and the expectation is written
            // out in full as the German currency form.
            screen = RunInGerman("tap move_planer_move_budget_change_personal_budget", "type personal_budget_amount 3000,50", "menu task_detail_save");
            Assert.Contains("move_planer_move_budget_personal_budget TextView \"3.000,50 €\"", screen);
        }

        [Fact]
        public void AnAdditionalBudgetItemIsAddedEditedAndDeletedWithTheTotalsFollowing()
        {
            Run("page move_planner_pager 2");
            // A new budget item without a description is refused even though it has a planned
            // cost.
            Assert.Contains("The Description field is required for a cost.", Run("menu task_list_add", "type new_cost_planned_cost 300", "menu task_detail_save"));
            // An actual cost of 2000000 is above the 1,000,000 limit named in the message.
            var screen = Run("button OK", "type new_cost_description Storage unit", "type new_cost_actual_cost 2000000", "menu task_detail_save");
            Assert.Contains("Actual Cost amount must be between 0 and 1,000,000.", screen);

            // With an actual cost of 250, the planned page shows the item at its planned 300, and
            // the planned total rises from 8700 to 8700 + 300 = 9000.
            screen = Run("button OK", "type new_cost_actual_cost 250", "menu task_detail_save");
            Assert.Contains($"Storage unit: {Money(300)}", screen);
            Assert.Contains($"move_planner_move_budget_total_cost TextView \"{Money(9000)}\"", screen);

            // Row 4 of the details list is the new item; its planned cost, raised to 500, shows on
            // that row.
            screen = Run("tap move_planer_move_budget_show_ledgend", "row budget_details_list 4", "type new_cost_planned_cost 500", "menu task_detail_save");
            Assert.Contains($"[4] Storage unit | {Money(500)}", screen);

            // After deleting the item and going back, the planned total is 8700 again, as before
            // the item was added.
            screen = Run("row budget_details_list 4", "menu task_detail_delete", "button Yes", "back");
            Assert.DoesNotContain("Storage unit", screen);
            Assert.Contains($"move_planner_move_budget_total_cost TextView \"{Money(8700)}\"", screen);
        }

        [Fact]
        public void AServicesFirstDescriptionNoteAndCostAreSaved()
        {
            // Row 1 of My Services is Temporary Housing; a planned cost of 2000000 is over the
            // 1,000,000 limit and is refused.
            var screen = Run("page move_planner_pager 0", "row my_services_service_list 1", "type my_service_details_description Two bedrooms",
                "type my_service_details_notes Need parking", "type my_service_details_planned_cost 2000000", "menu task_detail_save");
            Assert.Contains("Planned Cost amount must be between 0 and 1,000,000.", screen);
            screen = Run("button OK", "type my_service_details_planned_cost 2600", "menu task_detail_save", "back");
            // The list row carries the saved planned cost; after signing in again, the description
            // and notes are read back from the backend.
            Assert.Contains($"[1] Temporary Housing | Choose Supplier | Planned | {Money(2600)}", screen);

            SignInAgain();
            screen = Run("page move_planner_pager 0", "row my_services_service_list 1");
            Assert.Contains("my_service_details_description EditText \"Two bedrooms\"", screen);
            Assert.Contains("my_service_details_notes EditText \"Need parking\"", screen);
        }

        [Fact]
        public void AServiceIsDeletedAfterConfirming()
        {
            // Removing Temporary Housing asks first; after Yes, only Household Moving is left.
            var screen = Run("page move_planner_pager 0", "row my_services_service_list 1", "tap my_service_details_remove_button");
            Assert.Contains("Do you want to remove this service from My Services?", screen);
            screen = Run("button Yes");
            Assert.Contains("my_services_service_list ListView 1 rows\n  [0] Household Moving", screen);
        }

        [Fact]
        public void ASupplierIsContactedAssignedInsteadOfAnotherAndUnassigned()
        {
            // On Household Moving's suppliers tab, row 0 is Lone Star Movers, the assigned
            // supplier, and row 1 is Maple Leaf Relocation. The first press on Maple Leaf's button
            // only asks it to make contact.
            Run("page move_planner_pager 0", "row my_services_service_list 0", "tap my_service_details_suppliers_tab");
            Assert.Contains("Maple Leaf Relocation has been asked to contact you.", Run("row my_services_suppliers_list 1 buttonAssignOrRemove"));

            // A second press on the same button offers to replace Lone Star Movers.
            var screen = Run("button OK", "row my_services_suppliers_list 1 buttonAssignOrRemove");
            Assert.Contains("Do you want Maple Leaf Relocation instead of Lone Star Movers as your supplier for Household Moving?", screen);
            screen = Run("button Yes");
            // After Yes, Maple Leaf's row shows it as the supplier, with contact requested today,
            // Shown(0).
            Assert.Contains($"[1] Maple Leaf Relocation | Rate Supplier | Contact Requested | {Shown(0)} | Change Supplier", screen);

            // A third press offers to unassign it; afterwards the row still shows the contact
            // request, and Household Moving goes back to Choose Supplier.
            Assert.Contains("Maple Leaf Relocation is your supplier for Household Moving. Do you want to remove it?", Run("row my_services_suppliers_list 1 buttonAssignOrRemove"));
            screen = Run("button Yes");
            Assert.Contains("[1] Maple Leaf Relocation | No Ratings | Contact Requested", screen);
            Assert.Contains("[0] Household Moving | Choose Supplier", Run("back"));
        }

        [Fact]
        public void OnlyTheAssignedAndContactedSupplierIsRatedAndALowRatingNeedsAComment()
        {
            Run("page move_planner_pager 0", "row my_services_service_list 0", "tap my_service_details_suppliers_tab");
            // Maple Leaf Relocation is not the assigned supplier, so rating it is refused; Lone
            // Star Movers at row 0 is assigned.
            Assert.Contains("You can rate Maple Leaf Relocation once it is your assigned supplier", Run("row my_services_suppliers_list 1 linearLayoutRateSupplier"));

            // Picker item 1 gives the 2-star rating that the later rows show; at 2 stars or less a
            // comment is required, so the first save is refused.
            var screen = Run("button OK", "row my_services_suppliers_list 0 linearLayoutRateSupplier", "pick my_services_suppliers_rate_suppliers_rating 1", "menu task_detail_save");
            Assert.Contains("Please tell us why in a comment when you rate 2 stars or less.", screen);
            Assert.Contains("Rating Submitted", Run("button OK", "type my_services_suppliers_rate_suppliers_comment Late by a day", "menu task_detail_save"));

            // Closing the Rating Submitted dialog shows the rating on the supplier's row, and back
            // shows it on the service's row.
            Assert.Contains("[0] Lone Star Movers | rating 2", Run("button OK"));
            Assert.Contains("[0] Household Moving | Lone Star Movers | rating 2", Run("back"));
        }

        [Fact]
        public void ASupplierOpensItsDetails()
        {
            // Tapping the supplier's name label, not its buttons, opens SupplierDetailsActivity.
            var screen = Run("page move_planner_pager 0", "row my_services_service_list 0", "tap my_service_details_suppliers_tab", "row my_services_suppliers_list 0 labelSupplierName");
            Assert.Contains("SupplierDetailsActivity: Lone Star Movers", screen);
        }

        [Fact]
        public void RecommendedServicesAreListedByCategoryWishedForAndAddedToMyServices()
        {
            // The add menu on the services page opens the recommended list, where category headers
            // such as Moving & Storage take rows of their own, each followed by its services and
            // their state.
            var screen = Run("page move_planner_pager 0", "menu task_list_add");
            Assert.Contains("[0] Moving & Storage\n  [1] Household Moving | Full-service packing, loading and delivery of your household goods. | In My Services", screen);
            Assert.Contains("[4] Housing", screen);

            // The favourite button toggles the wish list, so a second tap on row 2 puts Storage
            // back to Add to wish list.
            Assert.Contains("[2] Storage | Secure, climate-controlled storage for as long as you need. | On wish list", Run("row recommended_service_list 2 recommended_list_favorite"));
            Assert.Contains("[2] Storage | Secure, climate-controlled storage for as long as you need. | Add to wish list", Run("row recommended_service_list 2 recommended_list_favorite"));

            // The add button puts Storage into My Services and asks about going back; No stays on
            // the list, now marked In My Services, and back shows Storage as row 2 of My Services
            // with no supplier.
            Assert.Contains("Storage has been added to My Services. Do you want to go back to My Services?", Run("row recommended_service_list 2 recommended_list_button"));
            Assert.Contains("[2] Storage | Secure, climate-controlled storage for as long as you need. | In My Services", Run("button No"));
            Assert.Contains("[2] Storage | Choose Supplier", Run("back"));
        }
    }
}
