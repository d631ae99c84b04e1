/*
 * Exercises the planner and change-password view models directly, with no device. A shared fixture
 * gives the planner milestones on days 10, 20 and 30 and tasks due on days 5, 15, 25 and 35, the
 * first and third completed. The tests check task filtering, grouping under milestones, the To
 * options offered after a From milestone, budget ordering and arithmetic, and how password error
 * messages are classified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using SymeFen.Analytics;
using Xunit;

namespace PrineZa.Tests
{
    // Rules of the view models that need no screen
    public class ViewModelRulesTests
    {
        /// <summary>
        /// Every milestone and due date is an offset from this one day, so the day counts in the
        /// tests compare the way they read.
        /// </summary>
        static readonly DateTime Today = DateTime.Today;

        /// <summary>
        /// Builds a fresh planner on each call, so a test that adds tasks leaves the others
        /// untouched.
        /// </summary>
        static MyValdaZanerViewModel Planner()
        {
            var planner = new MyValdaZanerViewModel(new AnalyticsService());
            planner.UserTasks = new UserTasks
            {
                Milestones = new List<Milestone>
                {
                    new Milestone { MilestoneId = 1, Name = "Packing", Date = Today.AddDays(10) },
                    new Milestone { MilestoneId = 2, Name = "Moving", Date = Today.AddDays(20) },
                    new Milestone { MilestoneId = 3, Name = "Settled", Date = Today.AddDays(30) }
                },
                Tasks = new List<MyTask>
                {
                    new MyTask { MyTaskId = 1, Name = "Book movers", DueDate = Today.AddDays(5), IsCompleted = true },
                    new MyTask { MyTaskId = 2, Name = "Pack books", DueDate = Today.AddDays(15) },
                    new MyTask { MyTaskId = 3, Name = "Unpack", DueDate = Today.AddDays(25), IsCompleted = true },
                    new MyTask { MyTaskId = 4, Name = "Register car", DueDate = Today.AddDays(35) }
                }
            };
            return planner;
        }

        static int[] Ids(IEnumerable<MyTask> tasks) => tasks.Select(t => t.MyTaskId).ToArray();

        [Fact]
        public void TasksAreFilteredByTheMilestoneRangeAndByCompletion()
        {
            var planner = Planner();
            Assert.Equal(new[] { 1, 2, 3, 4 }, Ids(planner.GetAllTaskItems()));

            // From is set first because the To options are computed from the chosen From
            // milestone.
            planner.FromDateForTasks = planner.FromMoveOptions.Single(o => o.Name == "Packing");
            planner.ToDateForTasks = planner.GetToMoveOptions(planner.FromDateForTasks).Single(o => o.Name == "Settled");
            // Packing to Settled spans days 10 to 30: tasks 2 (day 15) and 3 (day 25) remain,
            // while 1 (day 5) and 4 (day 35) fall outside.
            Assert.Equal(new[] { 2, 3 }, Ids(planner.GetAllTaskItems()));
            Assert.Equal(new[] { 3 }, Ids(planner.GetCompleteTaskItems()));
            Assert.Equal(new[] { 2 }, Ids(planner.GetIncompleteTaskItems()));
        }

        [Fact]
        public void CompletedAndIncompleteTasksStandUnderTheirMilestonesAsAllTasksDo()
        {
            var planner = Planner();
            planner.UserTasks.Tasks.Add(new MyTask { MyTaskId = 5, Name = "Pack kitchen", DueDate = Today.AddDays(20) });

            // the completed task before the earliest milestone stands under it, the incomplete one due on "Moving" under that
            Assert.Equal(new[] { 1 }, Ids(planner.GetCompletedTaskMilestoneItems().Values.First()));
            // Task 2, due on day 15 between Packing and Moving, is absent from this second group;
            // the assertion reads groups by position, so it depends on their milestone order.
            Assert.Equal(new[] { 5 }, Ids(planner.GetIncompletedTaskMilestoneItems().Values.ElementAt(1)));
        }

        [Fact]
        public void TheToOptionsStartWithABlankThenTheMilestonesAfterTheFromOne()
        {
            var planner = Planner();
            var from = planner.FromMoveOptions;
            Assert.Equal(new[] { "", "Packing", "Moving", "Settled" }, from.Select(o => o.Name));

            // From Moving at index 2 only the later Settled follows the blank; the blank From at
            // index 0 leaves every milestone.
            Assert.Equal(new[] { "", "Settled" }, planner.GetToMoveOptions(from[2]).Select(o => o.Name));
            Assert.Equal(new[] { "", "Packing", "Moving", "Settled" }, planner.GetToMoveOptions(from[0]).Select(o => o.Name));
            // The blank option's date lies over a thousand years ahead, past any due date.
            Assert.True(planner.GetToMoveOptions(from[0])[0].Date > Today.AddYears(1000));
        }

        [Fact]
        public void BudgetItemsHoldTheServicesAndTheAdditionalBudgetsSortedByNameOrSupplier()
        {
            var planner = Planner();
            planner.CurrentValdaZa = new ValdaZa
            {
                LumpSumAmount = 1000,
                MyServices = new List<MyService>
                {
                    new MyService { SupplierServiceId = 7, SupplierName = "Zenith Movers", Budget = new MyServiceBudget { Name = "Movers", PlannedPrice = 500 } },
                    new MyService { SupplierServiceId = 8, Budget = new MyServiceBudget { Name = "Cleaning", PlannedPrice = 100 } }
                },
                AdditionalBudgets = new List<AdditionalMoveBudget> { new AdditionalMoveBudget { Name = "Deposit", PlannedPrice = 250, SupplierNameValue = "Bank" } }
            };

            // Services and additional budgets merge into one list; with the second argument true
            // it is ordered by name.
            Assert.Equal(new[] { "Cleaning", "Deposit", "Movers" }, planner.GetBudgetItems(true, true).Select(b => b.Name));
            // With false the order follows supplier: Bank's Deposit first, Zenith Movers' Movers
            // last.
            Assert.Equal(new[] { "Deposit", "Cleaning", "Movers" }, planner.GetBudgetItems(true, false).Select(b => b.Name));
            var movers = planner.GetBudgetItems(true, true).Last();
            Assert.Equal(7, movers.SupplierServiceId);
            // 500 planned out of the 1000 lump sum gives 0.5.
            Assert.Equal(0.5, movers.PlannedPercentageValue);
            // 1000 minus the planned 500, 100 and 250 leaves 150.
            Assert.Equal(150m, planner.CurrentValdaZa.RemainingPlannedAmount);
        }

        [Theory]
        [InlineData("The password does not meet all requirements of the password policy.", true)]
        [InlineData("Your password should not match one of your last 5 passwords.", true)]
        [InlineData("Incorrect password.", false)]
        [InlineData(null, false)]
        public void PasswordPolicyErrorsAreRecognised(string message, bool isPolicyError)
        {
            // Both policy messages are recognised, while an ordinary error or a null message
            // yields false rather than an exception.
            Assert.Equal(isPolicyError, ChangePasswordViewModel.ErrorIsPasswordPolicyError(message));
        }
    }
}
