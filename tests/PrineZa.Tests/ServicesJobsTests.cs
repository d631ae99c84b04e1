/*
 * Checks the drawer, services list, special offers, supplier pages, wish list and notifications by
 * issuing Run commands and matching the returned screen text. Open signs in and opens a drawer
 * item, returning that page's text. Supplier expects an existing session and reaches a supplier's
 * pager through the first offer's supplier link. Several tests change a count shown in the drawer,
 * then reopen the drawer to check that it followed the change.
 */
using System;
using Xunit;

namespace PrineZa.Tests
{
    public class ServicesJobsTests : DeviceTest
    {
        /// <summary>
        /// Returns the opened page's text so that callers can assert on it straight away.
        /// </summary>
        string Open(string item)
        {
            SignIn();
            return Run("drawer", item);
        }

        // Lone Star Movers: its profile page, then the tab
        string Supplier(int page) => Run("drawer", "menu menu_nav_offers", "row special_offers_list 0 special_offer_list_supplier", "page supplier_details_pager " + page);

        #region Drawer

        [Fact]
        public void TheDrawerShowsTheUsersNameTotalRemainingAndMoveDate()
        {
            SignIn();
            var drawer = Run("drawer");
            Assert.Contains("profile_name TextView \"Anna Berg\"", drawer);
            Assert.Contains("17,500.00", drawer);
            Assert.Contains("13,100.00", drawer);
            // The move date is expected 60 days from today in day, abbreviated month, year form,
            // so the assertion follows the current date.
            Assert.Contains("menu_movedate TextView \"" + DateTime.Today.AddDays(60).ToString("dd MMM yyyy") + "\"", drawer);
        }

        [Fact]
        public void TheWishListAndNotificationCountsFollowChanges()
        {
            SignIn();
            // The wish-list count starts at 2. Ticking a service raises it to 3, and marking one
            // of the three new notifications read leaves 2.
            Assert.Contains("menu_nav_wishlist_text TextView \"2\"", Run("drawer"));
            Run("menu menu_nav_services", "row MyServiceListView 0 supplierServiceWishListChk", "drawer", "tap menu_nav_notifications_img", "row NotificationList 0 notificationRead");
            var drawer = Run("drawer");
            Assert.Contains("menu_nav_wishlist_text TextView \"3\"", drawer);
            Assert.Contains("menu_nav_notifications_text TextView \"2\"", drawer);
        }

        [Fact]
        public void EachDrawerItemShowsItsPageWithItsTitle()
        {
            SignIn();
            // Each pair holds a drawer command and the title its page must begin with. The drawer
            // is reopened for every item.
            foreach (var (item, title) in new[] { ("menu menu_nav_services", "Services"), ("menu menu_nav_offers", "Special Offers"), ("tap menu_nav_wishlist_img", "My Wish List"),
                ("tap menu_nav_notifications_img", "Notifications"), ("menu menu_nav_help", "Help"), ("menu menu_nav_explore", "Explore Location"), ("menu menu_nav_move_planner", "Move Planner") })
            {
                Assert.StartsWith($"== MainActivity: {title} ==", Run("drawer", item));
            }
        }

        [Fact]
        public void BackReturnsThroughThePageStack()
        {
            Open("menu menu_nav_services");
            Run("drawer", "menu menu_nav_offers", "drawer", "tap menu_nav_wishlist_img");
            // Back walks the visited pages in reverse, naming each page's index and title. From
            // the first page it goes to Move Planner.
            Assert.Contains("page 1 \"Special Offers\"", Run("back"));
            Assert.Contains("page 0 \"Services\"", Run("back"));
            Assert.StartsWith("== MainActivity: Move Planner ==", Run("back"));
        }

        [Fact]
        public void BackAfterLeavingExploreWithItsListOpenIsNotSwallowed()
        {
            Open("menu menu_nav_explore");
            // The explore list is left open when the wish list is opened. Back must still return
            // to the explore page rather than being used up by that list.
            Run("tap explore_location_drag_view", "drawer", "tap menu_nav_wishlist_img");
            Assert.StartsWith("== MainActivity: Explore Location ==", Run("back"));
        }

        #endregion

        #region Services

        [Fact]
        public void ServicesAreFilteredByCategory()
        {
            Open("menu menu_nav_services");
            // Category 2 narrows the list to two housing services, and category 0 shows all eight.
            var housing = Run("pick service_category 2");
            Assert.Contains("Selected Category (2)", housing);
            Assert.Contains("[0] Home Finding", housing);
            Assert.Contains("[1] Temporary Housing", housing);
            Assert.Contains("Selected Category (8)", Run("pick service_category 0"));
        }

        [Fact]
        public void AServiceIsFoundByItsNameDescriptionOrTagAndAnUnknownTextFindsNone()
        {
            Open("menu menu_nav_services");
            // "shipping" matches a service name, "agent" matches only a description, "Education"
            // matches a tag on two services, and "zzz" matches nothing, giving a count of 0.
            Assert.Contains("1 rows\n  [0] Car Shipping", Run("type filter shipping", "tap search_button"));
            Assert.Contains("1 rows\n  [0] Home Finding", Run("type filter agent", "tap search_button"));
            var tag = Run("type filter Education", "tap search_button");
            Assert.Contains("[0] Language Lessons", tag);
            Assert.Contains("[1] School Search", tag);
            Assert.Contains("Selected Category (0)", Run("type filter zzz", "tap search_button"));
        }

        [Fact]
        public void AServiceIsAddedToAndRemovedFromTheWishList()
        {
            Open("menu menu_nav_services");
            // The row's checkbox toggles the wish list. A second toggle removes the service from
            // the wish-list page as well.
            Assert.Contains("[0] Car Shipping | Door-to-door transport of your car. | [x] Wish List", Run("row MyServiceListView 0 supplierServiceWishListChk"));
            Assert.Contains("Car Shipping", Run("drawer", "tap menu_nav_wishlist_img"));
            Assert.Contains("[0] Car Shipping | Door-to-door transport of your car. | [ ] Wish List", Run("back", "row MyServiceListView 0 supplierServiceWishListChk"));
            Assert.DoesNotContain("Car Shipping", Run("drawer", "tap menu_nav_wishlist_img"));
        }

        [Fact]
        public void AServiceAddedToMyServicesOffersToGoThere()
        {
            Open("menu menu_nav_services");
            // Adding a service offers two buttons. Go To My Services opens the planner on My
            // Services, where the service still needs a supplier.
            Assert.Contains("Car Shipping has been added to My Services.\nbuttons: [Keep Browsing] [Go To My Services]", Run("row MyServiceListView 0 addToValdaZaBtn"));
            var planner = Run("button Go To My Services");
            Assert.Contains("[My Services] | My Tasks", planner);
            Assert.Contains("Car Shipping | Choose Supplier", planner);
        }

        [Fact]
        public void AServiceAddedToMyServicesNoLongerOffersToBeAdded()
        {
            Open("menu menu_nav_services");
            // Keep Browsing stays on the list, where the row now reads In My Services instead of
            // offering the add.
            Assert.Contains("[0] Car Shipping | Door-to-door transport of your car. | In My Services", Run("row MyServiceListView 0 addToValdaZaBtn", "button Keep Browsing"));
        }

        [Fact]
        public void TheCategoryFilterStaysWhenTheWishListChanges()
        {
            Open("menu menu_nav_services");
            // Toggling the wish list on a filtered list must keep the filter, so row 0 is still
            // the first housing service.
            var after = Run("pick service_category 2", "row MyServiceListView 0 supplierServiceWishListChk");
            Assert.Contains("selected \"Housing\"", after);
            Assert.Contains("[0] Home Finding | An agent who finds the home to buy or rent. | [x] Wish List", after);
            Assert.Contains("Selected Category (2)", after);
        }

        [Fact]
        public void ServicesAndOffersAreShownAgainAfterSigningOutAndIn()
        {
            Open("menu menu_nav_services");
            Run("drawer", "tap nav_users_profile_menu_logout_btn");
            SignIn();
            // After a new session the lists are full again, with eight services and four offers.
            Assert.Contains("MyServiceListView ListView 8 rows", Run("drawer", "menu menu_nav_services"));
            Assert.Contains("special_offers_list ListView 4 rows", Run("drawer", "menu menu_nav_offers"));
        }

        #endregion

        #region Special offers and suppliers

        [Fact]
        public void SpecialOffersAreFilteredByCategoryAndBySupplier()
        {
            Open("menu menu_nav_offers");
            // Category and supplier filters combine. Category 1 with supplier 2 matches nothing,
            // and category 0 then leaves that supplier's single offer.
            var moving = Run("pick special_offers_category_filter 1");
            Assert.Contains("special_offers_list ListView 2 rows", moving);
            Assert.DoesNotContain("Free travel crate", moving);
            Assert.Contains("No special offers match.", Run("pick special_offers_supplier_filter 2"));
            Assert.Contains("1 rows\n  [0] Free travel crate | Maple Leaf Relocation", Run("pick special_offers_category_filter 0"));
        }

        [Fact]
        public void AnOfferOpensItsDetailsAndFromThereItsSupplier()
        {
            Open("menu menu_nav_offers");
            // Row 2 opens the offer details, and that page's supplier link opens the supplier's
            // own activity.
            var offer = Run("row special_offers_list 2");
            Assert.Contains("== SpecialOfferDetailsActivity: Special Offer ==", offer);
            Assert.Contains("special_offer_details_name TextView \"Free travel crate\"", offer);
            Assert.StartsWith("== SupplierDetailsActivity: Maple Leaf Relocation ==", Run("tap special_offer_details_supplier"));
        }

        [Fact]
        public void ASupplierShowsItsProfilePageServicesAndDeals()
        {
            SignIn();
            // Supplier pager pages are 0 for the profile, 1 for services and 2 for deals.
            var details = Supplier(0);
            Assert.Contains("== SupplierDetailsActivity: Lone Star Movers ==", details);
            Assert.Contains("Family-owned movers serving Texas", details);
            var services = Run("page supplier_details_pager 1");
            Assert.Contains("[0] Household Moving", services);
            Assert.Contains("[1] Storage", services);
            var deals = Run("page supplier_details_pager 2");
            Assert.Contains("[0] 10% off full-service packing", deals);
            Assert.Contains("[1] First month of storage free", deals);
        }

        [Fact]
        public void ASuppliersServiceGoesToTheWishListAndToMyServices()
        {
            SignIn();
            Supplier(1);
            // A supplier's service rows carry the same wish-list box and add button as the main
            // services list. No closes the prompt, and the row then reads In My Services.
            Assert.Contains("[1] Storage | Secure, climate-controlled storage for as long as you need. | [x] Wish List", Run("row details_services_tab_list 1 supplierServiceWishListChk"));
            Assert.Contains("Storage has been added to My Services.", Run("row details_services_tab_list 1 addToValdaZaBtn"));
            Assert.Contains("[1] Storage | Secure, climate-controlled storage for as long as you need. | In My Services", Run("button No"));
        }

        [Fact]
        public void ASuppliersDealOpensItsDetailsWithoutLeadingBackToTheSupplier()
        {
            SignIn();
            Supplier(2);
            var deal = Run("row details_special_offers_tab_list 1");
            Assert.Contains("special_offer_details_name TextView \"First month of storage free\"", deal);
            // From a deal reached through a supplier, the supplier link leaves the offer details
            // on screen instead of opening the supplier again.
            Assert.StartsWith("== SpecialOfferDetailsActivity", Run("tap special_offer_details_supplier"));
        }

        [Fact]
        public void AServicesSiteIsHandedToTheDevice()
        {
            SignIn();
            Supplier(1);
            // Tapping a supplier's service row hands that service's site to the device, and the
            // output records the URL opened.
            Assert.Contains("opened URL https://services.example.com/household-moving", Run("row details_services_tab_list 0"));
        }

        #endregion

        #region Wish list and notifications

        [Fact]
        public void TheWishListIsListed()
        {
            var list = Open("tap menu_nav_wishlist_img");
            Assert.Contains("WishListList ListView 2 rows", list);
            Assert.Contains("[0] Pet Relocation", list);
            Assert.Contains("[1] School Search", list);
        }

        [Fact]
        public void AWishListItemIsRemoved()
        {
            Open("tap menu_nav_wishlist_img");
            // Tapping row 0 removes it, and reopening the wish list from the drawer shows the
            // removal was kept.
            Assert.Contains("1 rows\n  [0] School Search", Run("row WishListList 0"));
            Assert.Contains("1 rows\n  [0] School Search", Run("drawer", "tap menu_nav_wishlist_img"));
        }

        [Fact]
        public void AWishListItemGoesToMyServices()
        {
            Open("tap menu_nav_wishlist_img");
            // The add button on a wish-list row takes the service off the wish list and puts it on
            // the planner's first page.
            Assert.DoesNotContain("Pet Relocation", Run("row WishListList 0 addToValdaZaBtn"));
            Assert.Contains("Pet Relocation | Choose Supplier", Run("drawer", "menu menu_nav_move_planner", "page move_planner_pager 0"));
        }

        [Fact]
        public void TheNewNotificationsAreListed()
        {
            var list = Open("tap menu_nav_notifications_img");
            Assert.Contains("NotificationList ListView 3 rows", list);
            Assert.Contains("[0] Reminder: book the movers", list);
            // Only new notifications are listed, so one existing message is absent.
            Assert.DoesNotContain("Welcome to PrineZa", list);
        }

        [Fact]
        public void ANotificationMarkedReadLeavesAndTheCountFollows()
        {
            Open("tap menu_nav_notifications_img");
            // Marking row 1 read removes it from the list and lowers the drawer count from 3 to 2.
            var list = Run("row NotificationList 1 notificationRead");
            Assert.Contains("NotificationList ListView 2 rows", list);
            Assert.DoesNotContain("New special offer", list);
            Assert.Contains("menu_nav_notifications_text TextView \"2\"", Run("drawer"));
        }

        [Fact]
        public void TappingANotificationOpensMyTasks()
        {
            Open("tap menu_nav_notifications_img");
            // Tapping a notification itself, rather than its read box, opens the planner with My
            // Tasks selected.
            var planner = Run("row NotificationList 0");
            Assert.StartsWith("== MainActivity: Move Planner ==", planner);
            Assert.Contains("My Services | [My Tasks] | Move Budget", planner);
        }

        #endregion
    }
}
