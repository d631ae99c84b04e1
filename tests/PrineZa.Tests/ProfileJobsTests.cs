/*
 * Drives the app's profile, bank-details, help and explore-location screens through scripted
 * commands and checks the text each Run call returns. The helpers sign in and open a profile tab.
 * Each command then acts on whatever screen the previous one left, so the order of commands within
 * a test matters. Most tests edit fields, save through SaveAndSignInAgain and reopen the screen in
 * a new session, so any assertion after that point checks what was stored, not what the form still
 * held. CityLookups counts city requests in the phone's log file, which lets a test check that a
 * state pick fetched its cities.
 */
using System.IO;
using Xunit;

namespace PrineZa.Tests
{
    public class ProfileJobsTests : DeviceTest
    {
        /// <summary>
        /// Expected save confirmation. SaveAndSignInAgain asserts it before signing out, so a
        /// refused save stops the test at that point rather than at a later field check.
        /// </summary>
        const string Saved = "Your profile has been saved.";

        // anna.berg's profile, My Profile tab N
        string MyProfile(int tab)
        {
            // Signing in first gives every test that uses this helper a fresh session. The tab
            // index is appended to the pager command, so tab 3 sends "page myProfilePager 3".
            SignIn();
            return Run("drawer", "tap menu_profile", "page myProfilePager " + tab);
        }

        // Moving Details tab N: 0 move date, 1 addresses
        string MovingDetails(int tab)
        {
            SignIn();
            // The outer profile pager is set to its first page before the inner move-and-date
            // pager is paged. With tab 1 the last command becomes "page moveAndDatePager 1".
            return Run("drawer", "tap menu_profile", "page viewPagerProfile 0", "page moveAndDatePager " + tab);
        }

        // how many times the app has looked up the cities of region N
        int CityLookups(int region) => File.ReadAllText(Phone.LogFile).Split($"Uri= api/geo/Regions/{region}/cities\n").Length - 1;

        /// <summary>
        /// Saves, dismisses the confirmation with OK, signs out from the drawer and signs in again,
        /// returning SignIn's text. The save message is asserted on the save command's own output,
        /// before OK is pressed.
        /// </summary>
        string SaveAndSignInAgain()
        {
            Assert.Contains(Saved, Run("menu menu_save_profile"));
            Run("button OK", "drawer", "tap nav_users_profile_menu_logout_btn");
            return SignIn();
        }

        #region Profile

        [Fact]
        public void TheMoveAndEffectiveDatesAreSetThroughThePickerAndSaved()
        {
            // The tab's text and the tap's text are concatenated so that a single assertion finds
            // the picker marker the tap should produce.
            Assert.Contains("-- date picker:", MovingDetails(0) + Run("tap MoveDateEditText"));
            // Dates are entered as year-month-day. The later assertions read them back as day,
            // abbreviated month and year.
            Run("date 2027-03-01", "tap EffectiveDateEditText", "date 2027-03-08");
            SaveAndSignInAgain();
            // Only the outer pager is paged here. The move-date fields appear without a
            // moveAndDatePager command, which shows that the inner pager opens on tab 0.
            var dates = Run("drawer", "tap menu_profile", "page viewPagerProfile 0");
            Assert.Contains("MoveDateEditText EditText \"01 Mar 2027\"", dates);
            Assert.Contains("EffectiveDateEditText EditText \"08 Mar 2027\"", dates);
        }

        [Fact]
        public void AddressesCascadeAndTheMailingChoiceShowsOrHidesTheMailingAddress()
        {
            // Before a mailing choice is made, the mailing-address country field is absent from
            // the addresses tab.
            Assert.DoesNotContain("addressesCountry", MovingDetails(1));
            // Picking an origin country offers that country's states with none selected, and the
            // city list stays empty until a state is picked.
            var origin = Run("pick addressesOrigCountry 0");
            Assert.Contains("addressesOrigState RBMaterialSpinner selected none of [British Columbia, Ontario]", origin);
            Assert.Contains("addressesOrigCity RBMaterialSpinner selected none of []", origin);
            // Picking a state fills the city list with that state's cities, still with none
            // selected.
            Assert.Contains("selected none of [Ottawa, Toronto]", Run("pick addressesOrigState 1"));
            Run("pick addressesOrigCity 1", "type addressesOrigStreet 100 Queen St W", "type addressesOrigZip M5H 2N2");

            // Choosing another mailing address reveals the mailing fields, with the country
            // already set rather than empty.
            Assert.Contains("addressesCountry RBMaterialSpinner selected \"United States\"", Run("tap addressesMailToOther"));
            Assert.Contains("selected none of [Munich]", Run("pick addressesCountry 1", "pick addressesState 0"));
            Run("pick addressesCity 0", "type addressesStreet 1 Marienplatz", "type addressesZip 80331");
            // Switching back to the origin hides the mailing fields. The next tap shows them
            // again, and the restart checks below find the state, city and street that were
            // entered earlier, so hiding the fields does not discard them.
            Assert.DoesNotContain("addressesCountry", Run("tap addressesMailToOrigin"));
            Run("tap addressesMailToOther");

            SaveAndSignInAgain();
            // The addresses are read in a new session, so each value below comes from the saved
            // profile.
            var addresses = Run("drawer", "tap menu_profile", "page viewPagerProfile 0", "page moveAndDatePager 1");
            Assert.Contains("addressesOrigCity RBMaterialSpinner selected \"Toronto\"", addresses);
            Assert.Contains("addressesOrigStreet EditText \"100 Queen St W\"", addresses);
            // "[x]" marks the checked radio button, so the mailing choice itself is also stored.
            Assert.Contains("addressesMailToOther RadioButton [x]", addresses);
            Assert.Contains("addressesState RBMaterialSpinner selected \"Bavaria\"", addresses);
            Assert.Contains("addressesCity RBMaterialSpinner selected \"Munich\"", addresses);
            Assert.Contains("addressesStreet EditText \"1 Marienplatz\"", addresses);
        }

        [Fact]
        public void PersonalAndContactDetailsAreSavedOnceTheSsnIsVerified()
        {
            // The tax number is masked to its last four digits until ButtonToggle reveals it, and
            // the verify field starts empty, showing only its hint.
            Assert.Contains("in_pt_ssn EditText \"****6789\"", MyProfile(0));
            var shown = Run("tap ButtonToggle");
            Assert.Contains("in_pt_ssn EditText \"123456789\"", shown);
            Assert.Contains("in_vt_ssn EditText \"\" hint \"Verify SSN\"", shown);
            // The verify value differs from the new number in its last digit, so the save below
            // must be refused. "type in_pt_middle" with no text empties the middle name.
            Run("type in_pt_ssn 987654321", "type in_vt_ssn 987654320", "type in_pt_firstname Annie", "type in_pt_middle",
                "pick sp_pt_taxfilingstatus 2", "pick sp_pt_accompanied 0", "pick sp_pt_owner_renter 1");
            // The mismatch blocks the save even though the other edits on the tab are valid.
            Assert.Contains("The SSN and its verification do not match.", Run("menu menu_save_profile"));
            // The verify field is corrected before moving to the contact tab, so the next save
            // carries the personal-tab edits together with the contact edits.
            Run("button OK", "type in_vt_ssn 987654321", "page myProfilePager 1", "type fragment_profile_tab_txt_primary_email annie.berg@example.com",
                "pick fragment_profile_tab_sp_primary_phonenumbertype 1", "type fragment_profile_tab_txt_secondary_phone 512-555-0199");

            // After signing in again, the drawer heading shows the new first name, which proves
            // the personal tab was saved.
            Assert.Contains("profile_name TextView \"Annie Berg\"", SaveAndSignInAgain() + Run("drawer"));
            var personal = Run("tap menu_profile");
            // The emptied middle name comes back empty instead of reverting to its old value.
            Assert.Contains("in_pt_middle EditText \"\"", personal);
            Assert.Contains("in_pt_ssn EditText \"****4321\"", personal);
            Assert.Contains("sp_pt_taxfilingstatus RBMaterialSpinner selected \"Single\"", personal);
            Assert.Contains("sp_pt_accompanied RBMaterialSpinner selected \"None\"", personal);
            Assert.Contains("sp_pt_owner_renter RBMaterialSpinner selected \"Renter\"", personal);
            // Two toggles in a row check that the reveal can be undone and that it returns to the
            // four-digit mask of the new number.
            Assert.Contains("in_pt_ssn EditText \"987654321\"", Run("tap ButtonToggle"));
            Assert.Contains("in_pt_ssn EditText \"****4321\"", Run("tap ButtonToggle"));
            var contact = Run("page myProfilePager 1");
            Assert.Contains("EditText \"annie.berg@example.com\"", contact);
            Assert.Contains("primary_phonenumbertype RBMaterialSpinner selected \"Office\"", contact);
            Assert.Contains("secondary_phone EditText \"512-555-0199\"", contact);
            // Every .txt file under the app's data directory is scanned. The full new number must
            // never follow an "Ssn" label with only non-word characters in between. For example,
            // text such as Ssn":"987654321 would match and fail the test.
            foreach (var log in Directory.GetFiles(Phone.DataDir, "*.txt", SearchOption.AllDirectories))
            {
                Assert.DoesNotMatch(@"Ssn\W+987654321", File.ReadAllText(log));
            }
        }

        [Fact]
        public void LumpSumWorkAddressesSalariesAndDependantsAreSaved()
        {
            var lumpSum = MyProfile(2);
            Assert.Contains("OrigCity RBMaterialSpinner selected \"Chicago\"", lumpSum);
            Assert.Contains("CurrentSalaryEditText EditText \"98,000.00\"", lumpSum);
            // The count is taken before the state pick so that the next assertion can require
            // exactly one new lookup for region 1. If the log held 3 such lines before the pick,
            // it must hold 4 after it.
            var texasLookups = CityLookups(1);
            Assert.Contains("selected none of [Austin, Houston, Round Rock]", Run("pick OrigState 2"));
            Assert.Equal(texasLookups + 1, CityLookups(1));
            // Changing the destination country resets the state, which then shows its hint, and
            // empties the city list. The two spinners appear as consecutive lines.
            Assert.Contains("DestState RBMaterialSpinner selected none of [Bavaria, Berlin] hint \"State\"\nDestCity RBMaterialSpinner selected none of []", Run("pick DestCountry 1"));
            // Salaries are typed without separators and read back with thousands grouping and two
            // decimals, so 101500 comes back as 101,500.00.
            Run("pick OrigCity 1", "pick DestState 0", "pick DestCity 0", "type CurrentSalaryEditText 101500", "pick CurrentSalaryCurrencyDropDown 1",
                "pick NewSalaryCurrencyDropDown 2", "pick NumDeps12to16DropDown 0", "pick NumDeps17to24DropDown 2", "type NewSalaryEditText 120000.50");

            // the rebuilt tabs leave the salary's focus behind
            Assert.Contains("hint \"Verify SSN\"", Run("menu menu_save_profile", "button OK", "page myProfilePager 0", "tap ButtonToggle"));
            // The save and OK were already sent in the command above, so only the sign-out and
            // sign-in remain. SaveAndSignInAgain would save a second time.
            Run("drawer", "tap nav_users_profile_menu_logout_btn");
            SignIn();
            lumpSum = Run("drawer", "tap menu_profile", "page myProfilePager 2");
            Assert.Contains("OrigCity RBMaterialSpinner selected \"Houston\"", lumpSum);
            Assert.Contains("DestCity RBMaterialSpinner selected \"Munich\"", lumpSum);
            Assert.Contains("CurrentSalaryEditText EditText \"101,500.00\"", lumpSum);
            Assert.Contains("CurrentSalaryCurrencyDropDown RBMaterialSpinner selected \"CAD\"", lumpSum);
            Assert.Contains("NewSalaryEditText EditText \"120,000.50\"", lumpSum);
            Assert.Contains("NewSalaryCurrencyDropDown RBMaterialSpinner selected \"EUR\"", lumpSum);
            Assert.Contains("NumDeps12to16DropDown RBMaterialSpinner selected \"0\"", lumpSum);
            Assert.Contains("NumDeps17to24DropDown RBMaterialSpinner selected \"2\"", lumpSum);
        }

        [Fact]
        public void AFailedSaveShowsTheError()
        {
            // Api is disposed after the profile has loaded, so the remaining steps run with no
            // server to reach.
            MyProfile(0);
            Api.Dispose();
            // With Api disposed, paging to the lump-sum tab must not crash the app.
            Assert.DoesNotContain("app crashed", Run("page myProfilePager 2"));
            // OK dismisses the dialog left by the page change. An edit followed by a save must
            // then report the failure instead of the saved message.
            Assert.Contains("Your profile could not be saved:", Run("button OK", "page myProfilePager 1", "type fragment_profile_tab_txt_primary_email anna@example.com", "menu menu_save_profile"));
        }

        #endregion

        #region Bank details

        [Fact]
        public void BankAccountsAreListedEditedAddedAndDeleted()
        {
            // Rows are read by index, and the primary account is flagged in its row text, which
            // also shows the account number's last four digits.
            var banks = MyProfile(3);
            Assert.Contains("[0] **** 6789 (Primary Account) | Checking with Lakeshore Bank", banks);
            Assert.Contains("[1] **** 1234 | Savings with Capital Savings", banks);

            // Opening a row shows that account's details, with its city spinner set.
            Assert.Contains("bank_details_city RBMaterialSpinner selected \"Austin\"", Run("row profile_banking_details_bank_list 1"));
            // An eight-digit routing number fails the nine-digit rule on save. The next command's
            // OK dismisses that message.
            Assert.Contains("should be 9 digits in length", Run("type bank_details_routing_number 11100002", "menu menu_save_bank"));
            // Saving with a nine-digit routing number and the primary box ticked returns to the
            // list with row 1 flagged as primary.
            Assert.Contains("[1] **** 1234 (Primary Account) | Savings with Capital Savings",
                Run("button OK", "type bank_details_routing_number 111000025", "tap bank_details_primary_account", "menu menu_save_bank"));

            // The add button opens the same details activity, with the title line naming the
            // new-bank mode.
            Assert.StartsWith("== BankingDetailsActivity: Add New Bank ==", Run("tap profile_banking_details_add_bank"));
            Run("type bank_details_bank_name Isar Bank", "type bank_details_account_name Anna Berg", "pick bank_details_account_type 1",
                "type bank_details_routing_number 026009593", "type bank_details_account_number 123");
            // A three-digit account number is below the 4-to-17 range.
            Assert.Contains("valid Account Number between 4 and 17 characters", Run("menu menu_save_bank"));
            // Fields are checked one at a time. Once the account number passes, the missing bank
            // address is reported next.
            Assert.Contains("Please provide the street, city, state, country and zip code", Run("button OK", "type bank_details_account_number 4455667788", "menu menu_save_bank"));
            // Picking a country offers its states with none selected, as for the profile
            // addresses.
            Assert.Contains("bank_details_state RBMaterialSpinner selected none of [Bavaria, Berlin]", Run("button OK", "pick bank_details__country 1"));
            Run("pick bank_details_state 0", "pick bank_details_city 0", "type bank_details_street 1 Marienplatz", "type bank_details_zip 80331");
            // The new account is appended as row 2, shown by the last four digits of its account
            // number.
            Assert.Contains("[2] **** 7788 | Savings with Isar Bank", Run("menu menu_save_bank"));

            // Deleting row 0 asks for confirmation, and Yes leaves two rows.
            Assert.Contains("Do you want to delete this bank account?", Run("row profile_banking_details_bank_list 0", "menu menu_delete_bank"));
            Assert.Contains("2 rows", Run("button Yes"));

            SaveAndSignInAgain();
            banks = Run("drawer", "tap menu_profile", "page myProfilePager 3");
            // After the restart, the deleted account is gone and the former row 1 is first and
            // still primary. The added account keeps its city.
            Assert.Contains("[0] **** 1234 (Primary Account) | Savings with Capital Savings", banks);
            Assert.Contains("[1] **** 7788 | Savings with Isar Bank", banks);
            Assert.Contains("bank_details_city RBMaterialSpinner selected \"Munich\"", Run("row profile_banking_details_bank_list 1"));
        }

        [Fact]
        public void TheChequeImageHelpOpensAndCloses()
        {
            MyProfile(3);
            // The bank name is edited before the help link is opened, so the check after menu home
            // shows the edit survived opening and closing the cheque image.
            Run("row profile_banking_details_bank_list 0", "type bank_details_bank_name Lakeshore Bank NA");
            Assert.Contains("imageCtrl ImageView", Run("tap bank_details_help_link"));
            Assert.Contains("bank_details_bank_name EditText \"Lakeshore Bank NA\"", Run("menu home"));
            // The help dialog is opened a second time and closed with back instead of home, which
            // must also return to the details activity.
            Assert.StartsWith("== CheckImageDialog", Run("tap bank_details_help_link"));
            Assert.StartsWith("== BankingDetailsActivity", Run("back"));
        }

        #endregion

        #region Help

        [Fact]
        public void TheFaqPageIsShown()
        {
            SignIn();
            var faq = Run("drawer", "menu menu_nav_help", "page viewpager 1");
            // The FAQ is rendered as HTML in a WebView loaded at about:blank, so the check reads
            // the HTML text itself.
            Assert.Contains("webview WebView url about:blank html \"<html><head><title>FAQ</title></head><body><h1>Frequently asked questions</h1>", faq);
            Assert.Contains("payment is made to account #1 within 10 business days", faq);
        }

        [Fact]
        public void SupportTicketsNeedACategoryAndAMessage()
        {
            SignIn();
            Run("drawer", "menu menu_nav_help");
            // With a message but no category, the category is reported first.
            Assert.Contains("Please choose a category.", Run("type message Where do I upload my lease?", "menu menu_submit_ticket"));
            // "type message" with no text clears the message, so a category alone is refused too.
            Assert.Contains("Please write your message.", Run("button OK", "pick supportTicketCategory 1", "type message", "menu menu_submit_ticket"));
            Assert.Contains("Your request #", Run("button OK", "type message When is my lump sum paid?", "menu menu_submit_ticket"));
            // After a successful submission, dismissing the confirmation resets both the category
            // and the message.
            var cleared = Run("button OK");
            Assert.Contains("supportTicketCategory RBMaterialSpinner selected none", cleared);
            Assert.Contains("message EditText \"\"", cleared);
            // A second ticket in another category goes through on the cleared form.
            Assert.Contains("has been sent", Run("pick supportTicketCategory 0", "type message I cannot sign in on my tablet.", "menu menu_submit_ticket"));
        }

        #endregion

        #region Explore location

        [Fact]
        public void PlacesAroundTheDestinationAreShownOnTheMapAndInTheList()
        {
            SignIn();
            var restaurants = Run("drawer", "menu menu_nav_explore");
            // Restaurants are the first tab. Markers are listed in order, a place from another
            // city in the data is absent, and the list stays collapsed until the drag view is
            // tapped.
            Assert.Contains("markers: \"Congress Avenue Kitchen\", \"Barton Springs Taqueria\"", restaurants);
            Assert.DoesNotContain("Round Rock Diner", restaurants);
            Assert.DoesNotContain("explore_location_list", restaurants);

            var list = Run("tap explore_location_drag_view");
            Assert.Contains("[1] Barton Springs Taqueria", list);
            // Opening the list hides the tab strip. The leading newline restricts the match to a
            // line that begins with "tabs".
            Assert.DoesNotContain("\ntabs PagerSlidingTabStrip", list);
            // Tapping a list row marks its map marker as showing info and fills the details panel
            // with the phone number, opening hours and website.
            var details = Run("row explore_location_list 1");
            Assert.Contains("\"Barton Springs Taqueria\" [info shown]", details);
            Assert.Contains("explore_location_details_phone TextView \"(512) 555-0102\"", details);
            Assert.Contains("Monday: 7:00 AM", details);
            Assert.Contains("explore_location_details_website TextView \"https://bs-taqueria.example.com\"", details);

            // Back collapses the list instead of leaving the page.
            var collapsed = Run("back");
            Assert.StartsWith("== MainActivity: Explore Location", collapsed);
            Assert.DoesNotContain("explore_location_list", collapsed);
            // Tapping a marker opens the same details panel directly, with the formatted address.
            Assert.Contains("explore_location_details_address TextView \"500 Congress Ave, Austin, TX 78701, USA\"", Run("marker Congress Avenue Kitchen"));

            // Tab 3 lists hospitals, and the count text names both the number and the type.
            var hospitals = Run("page viewpager 3");
            Assert.Contains("markers: \"Hill Country Hospital\", \"Riverside Medical Center\"", hospitals);
            Assert.Contains("explore_location_count TextView \"2 Hospitals nearby\"", hospitals);
            Assert.Contains("[0] Hill Country Hospital", Run("tap explore_location_drag_view"));
            // A second tap on the drag view collapses the list again, so back now leaves the
            // explore page.
            Assert.DoesNotContain("explore_location_list", Run("tap explore_location_drag_view"));
            Assert.StartsWith("== MainActivity: Move Planner", Run("back"));
            Run("drawer", "tap nav_users_profile_menu_logout_btn");
            // After signing out and in again, the restaurant markers come back for the new
            // session.
            Assert.Contains("markers: \"Congress Avenue Kitchen\"", SignIn() + Run("drawer", "menu menu_nav_explore"));
            // The hospital tab is checked again through RunInGerman and must list the same two
            // names in the same order.
            Assert.Contains("markers: \"Hill Country Hospital\", \"Riverside Medical Center\"", RunInGerman("page viewpager 3"));
        }

        [Fact]
        public void EachNeighbourhoodTabLoadsItsReport()
        {
            SignIn();
            Run("drawer", "menu menu_nav_explore", "page explore_location_pager 1");
            // Report names are listed in tab order. Each tab's URL must carry its report name plus
            // the destination's state code, city, zip and street, with spaces encoded as "+".
            var reports = new[] { "HomeValues2", "Demographics2", "Economy2", "SchoolsEducation", "Environment", "Commute" };
            for (var tab = 0; tab < reports.Length; tab++)
            {
                Assert.Contains($"url http://www.rdesk.com/communityinfo/CommunityReports.aspx?ReportName={reports[tab]}&StateCode=TX&City=Austin&ZipCode=78704&Street=2101+S+Lamar+Blvd",
                    Run("page viewpager " + tab));
            }
            // Picking a new destination city and saving must change the city in the report URL. A
            // two-word city appears with "+" in place of the space.
            Run("drawer", "tap menu_profile", "page viewPagerProfile 0", "page moveAndDatePager 1", "pick addressesDestCity 2", "menu menu_save_profile", "button OK");
            Assert.Contains("&City=Round+Rock&", Run("drawer", "menu menu_nav_explore"));
            // a new state with no city picked keeps no city of the old state
            Run("drawer", "tap menu_profile", "page viewPagerProfile 0", "page moveAndDatePager 1", "pick addressesDestState 0", "menu menu_save_profile", "button OK");
            // The state code in the URL follows the newly saved state.
            Assert.Contains("&StateCode=CA&City=&", Run("drawer", "menu menu_nav_explore"));
        }

        #endregion
    }
}
