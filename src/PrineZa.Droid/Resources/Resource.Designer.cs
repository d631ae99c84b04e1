#pragma warning disable 1591

namespace PrineZa.Droid
{
	public partial class Resource
	{
		
		public partial class Array
		{
			
			// aapt resource value: 0x7f100000
			public const int DependantNumbers = 2131755008;
			
			// aapt resource value: 0x7f100001
			public const int accomanied_array = 2131755009;
			
			// aapt resource value: 0x7f100002
			public const int owner_renter_array = 2131755010;
			
			// aapt resource value: 0x7f100003
			public const int phone_types = 2131755011;
			
			// aapt resource value: 0x7f100004
			public const int tax_filing_status_array = 2131755012;
		}
		
		public partial class Color
		{
			
			// aapt resource value: 0x7f0f0000
			public const int AccentMaterial = 2131689472;
			
			// aapt resource value: 0x7f0f0001
			public const int grey = 2131689473;
			
			// aapt resource value: 0x7f0f0002
			public const int mx_orange = 2131689474;
		}
		
		public partial class Drawable
		{
			
			// aapt resource value: 0x7f020100
			public const int Menu = 2130837760;
		}
		
		public partial class Id
		{
			
			// aapt resource value: 0x7f0c0400
			public const int ActualPriceTextViewValue = 2131493888;
			
			// aapt resource value: 0x7f0c0401
			public const int ActualPriceTextViewValueHeader = 2131493889;
			
			// aapt resource value: 0x7f0c0402
			public const int ActualPriceTxt = 2131493890;
			
			// aapt resource value: 0x7f0c0403
			public const int AmmountRemainingTxt = 2131493891;
			
			// aapt resource value: 0x7f0c0404
			public const int ButtonToggle = 2131493892;
			
			// aapt resource value: 0x7f0c0405
			public const int ChangePasswordHeaderTextView = 2131493893;
			
			// aapt resource value: 0x7f0c0406
			public const int ContactTextView = 2131493894;
			
			// aapt resource value: 0x7f0c0407
			public const int CurrentSalaryCurrencyDropDown = 2131493895;
			
			// aapt resource value: 0x7f0c0408
			public const int CurrentSalaryEditText = 2131493896;
			
			// aapt resource value: 0x7f0c0409
			public const int DestCity = 2131493897;
			
			// aapt resource value: 0x7f0c040a
			public const int DestCountry = 2131493898;
			
			// aapt resource value: 0x7f0c040b
			public const int DestState = 2131493899;
			
			// aapt resource value: 0x7f0c040c
			public const int EffectiveDateEditText = 2131493900;
			
			// aapt resource value: 0x7f0c040d
			public const int MainFrame = 2131493901;
			
			// aapt resource value: 0x7f0c040e
			public const int MoveDateEditText = 2131493902;
			
			// aapt resource value: 0x7f0c040f
			public const int MyServiceListView = 2131493903;
			
			// aapt resource value: 0x7f0c0410
			public const int NameTextView = 2131493904;
			
			// aapt resource value: 0x7f0c0411
			public const int NewSalaryCurrencyDropDown = 2131493905;
			
			// aapt resource value: 0x7f0c0412
			public const int NewSalaryEditText = 2131493906;
			
			// aapt resource value: 0x7f0c0413
			public const int NoFinancialDetailTextViewLabel = 2131493907;
			
			// aapt resource value: 0x7f0c0414
			public const int NotificationList = 2131493908;
			
			// aapt resource value: 0x7f0c0415
			public const int NumDeps12to16DropDown = 2131493909;
			
			// aapt resource value: 0x7f0c0416
			public const int NumDeps17to24DropDown = 2131493910;
			
			// aapt resource value: 0x7f0c0417
			public const int OrigCity = 2131493911;
			
			// aapt resource value: 0x7f0c0418
			public const int OrigCountry = 2131493912;
			
			// aapt resource value: 0x7f0c0419
			public const int OrigState = 2131493913;
			
			// aapt resource value: 0x7f0c041a
			public const int PagerSlidingTabStrip = 2131493914;
			
			// aapt resource value: 0x7f0c041b
			public const int PhoneTextView = 2131493915;
			
			// aapt resource value: 0x7f0c041c
			public const int PlannedPriceTextViewValue = 2131493916;
			
			// aapt resource value: 0x7f0c041d
			public const int PlannedPriceTextViewValueHeader = 2131493917;
			
			// aapt resource value: 0x7f0c041e
			public const int ViewPager = 2131493918;
			
			// aapt resource value: 0x7f0c041f
			public const int WishListList = 2131493919;
			
			// aapt resource value: 0x7f0c0420
			public const int addToValdaZaBtn = 2131493920;
			
			// aapt resource value: 0x7f0c0421
			public const int addressesCity = 2131493921;
			
			// aapt resource value: 0x7f0c0422
			public const int addressesCountry = 2131493922;
			
			// aapt resource value: 0x7f0c0423
			public const int addressesDestCity = 2131493923;
			
			// aapt resource value: 0x7f0c0424
			public const int addressesDestCountry = 2131493924;
			
			// aapt resource value: 0x7f0c0425
			public const int addressesDestState = 2131493925;
			
			// aapt resource value: 0x7f0c0426
			public const int addressesDestStreet = 2131493926;
			
			// aapt resource value: 0x7f0c0427
			public const int addressesDestZip = 2131493927;
			
			// aapt resource value: 0x7f0c0428
			public const int addressesMailToDest = 2131493928;
			
			// aapt resource value: 0x7f0c0429
			public const int addressesMailToOrigin = 2131493929;
			
			// aapt resource value: 0x7f0c042a
			public const int addressesMailToOther = 2131493930;
			
			// aapt resource value: 0x7f0c042b
			public const int addressesOrigCity = 2131493931;
			
			// aapt resource value: 0x7f0c042c
			public const int addressesOrigCountry = 2131493932;
			
			// aapt resource value: 0x7f0c042d
			public const int addressesOrigState = 2131493933;
			
			// aapt resource value: 0x7f0c042e
			public const int addressesOrigStreet = 2131493934;
			
			// aapt resource value: 0x7f0c042f
			public const int addressesOrigZip = 2131493935;
			
			// aapt resource value: 0x7f0c0430
			public const int addressesState = 2131493936;
			
			// aapt resource value: 0x7f0c0431
			public const int addressesStreet = 2131493937;
			
			// aapt resource value: 0x7f0c0432
			public const int addressesZip = 2131493938;
			
			// aapt resource value: 0x7f0c0433
			public const int appliedCouponTxt = 2131493939;
			
			// aapt resource value: 0x7f0c0434
			public const int bank_details_street = 2131493940;
			
			// aapt resource value: 0x7f0c0435
			public const int bank_details_zip = 2131493941;
			
			// aapt resource value: 0x7f0c0436
			public const int btnResource = 2131493942;
			
			// aapt resource value: 0x7f0c0437
			public const int btnResourceImg = 2131493943;
			
			// aapt resource value: 0x7f0c0438
			public const int buttonAssignOrRemove = 2131493944;
			
			// aapt resource value: 0x7f0c0439
			public const int buttonChangePassword = 2131493945;
			
			// aapt resource value: 0x7f0c043a
			public const int buttonForgotPassword = 2131493946;
			
			// aapt resource value: 0x7f0c043b
			public const int buttonForgotUsername = 2131493947;
			
			// aapt resource value: 0x7f0c043c
			public const int checkboxTask = 2131493948;
			
			// aapt resource value: 0x7f0c043d
			public const int draw_layout = 2131493949;
			
			// aapt resource value: 0x7f0c043e
			public const int editTextUserConfirmPassword = 2131493950;
			
			// aapt resource value: 0x7f0c043f
			public const int editTextUserEmailAddress = 2131493951;
			
			// aapt resource value: 0x7f0c0440
			public const int editTextUserFUEmailAddress = 2131493952;
			
			// aapt resource value: 0x7f0c0441
			public const int editTextUserNewPassword = 2131493953;
			
			// aapt resource value: 0x7f0c0442
			public const int editTextUserOldPassword = 2131493954;
			
			// aapt resource value: 0x7f0c0443
			public const int editTextUserSLEXUserName = 2131493955;
			
			// aapt resource value: 0x7f0c0444
			public const int explore_location_count = 2131493956;
			
			// aapt resource value: 0x7f0c0445
			public const int explore_location_details = 2131493957;
			
			// aapt resource value: 0x7f0c0446
			public const int explore_location_details_address = 2131493958;
			
			// aapt resource value: 0x7f0c0447
			public const int explore_location_details_hours = 2131493959;
			
			// aapt resource value: 0x7f0c0448
			public const int explore_location_details_name = 2131493960;
			
			// aapt resource value: 0x7f0c0449
			public const int explore_location_details_phone = 2131493961;
			
			// aapt resource value: 0x7f0c044a
			public const int explore_location_details_rating = 2131493962;
			
			// aapt resource value: 0x7f0c044b
			public const int explore_location_details_website = 2131493963;
			
			// aapt resource value: 0x7f0c044c
			public const int explore_location_panel = 2131493964;
			
			// aapt resource value: 0x7f0c044d
			public const int filter = 2131493965;
			
			// aapt resource value: 0x7f0c044e
			public const int filtered_supplier_services_count_header = 2131493966;
			
			// aapt resource value: 0x7f0c044f
			public const int fragment_profile_tab_sp_primary_phonenumbertype = 2131493967;
			
			// aapt resource value: 0x7f0c0450
			public const int fragment_profile_tab_sp_secondary_phonenumbertype = 2131493968;
			
			// aapt resource value: 0x7f0c0451
			public const int fragment_profile_tab_txt_primary_email = 2131493969;
			
			// aapt resource value: 0x7f0c0452
			public const int fragment_profile_tab_txt_primary_phone = 2131493970;
			
			// aapt resource value: 0x7f0c0453
			public const int fragment_profile_tab_txt_secondary_phone = 2131493971;
			
			// aapt resource value: 0x7f0c0454
			public const int hubWishListText = 2131493972;
			
			// aapt resource value: 0x7f0c0455
			public const int imageCtrl = 2131493973;
			
			// aapt resource value: 0x7f0c0456
			public const int imageViewReminder = 2131493974;
			
			// aapt resource value: 0x7f0c0457
			public const int imageViewSupplier = 2131493975;
			
			// aapt resource value: 0x7f0c0458
			public const int in_pt_clientcode = 2131493976;
			
			// aapt resource value: 0x7f0c0459
			public const int in_pt_firstname = 2131493977;
			
			// aapt resource value: 0x7f0c045a
			public const int in_pt_lastname = 2131493978;
			
			// aapt resource value: 0x7f0c045b
			public const int in_pt_middle = 2131493979;
			
			// aapt resource value: 0x7f0c045c
			public const int in_pt_ssn = 2131493980;
			
			// aapt resource value: 0x7f0c045d
			public const int in_vt_ssn = 2131493981;
			
			// aapt resource value: 0x7f0c045e
			public const int labelContactRequested = 2131493982;
			
			// aapt resource value: 0x7f0c045f
			public const int labelContactRequestedDate = 2131493983;
			
			// aapt resource value: 0x7f0c0460
			public const int labelRate = 2131493984;
			
			// aapt resource value: 0x7f0c0461
			public const int labelSupplierName = 2131493985;
			
			// aapt resource value: 0x7f0c0462
			public const int labelTaskDescription = 2131493986;
			
			// aapt resource value: 0x7f0c0463
			public const int labelTaskDueDate = 2131493987;
			
			// aapt resource value: 0x7f0c0464
			public const int linearLayoutRateSupplier = 2131493988;
			
			// aapt resource value: 0x7f0c0465
			public const int mailing_address = 2131493989;
			
			// aapt resource value: 0x7f0c0466
			public const int mapview = 2131493990;
			
			// aapt resource value: 0x7f0c0467
			public const int menu_change_password = 2131493991;
			
			// aapt resource value: 0x7f0c0468
			public const int menu_delete_bank = 2131493992;
			
			// aapt resource value: 0x7f0c0469
			public const int menu_nav_explore = 2131493993;
			
			// aapt resource value: 0x7f0c046a
			public const int menu_nav_help = 2131493994;
			
			// aapt resource value: 0x7f0c046b
			public const int menu_nav_move_planner = 2131493995;
			
			// aapt resource value: 0x7f0c046c
			public const int menu_nav_notifications_img = 2131493996;
			
			// aapt resource value: 0x7f0c046d
			public const int menu_nav_notifications_text = 2131493997;
			
			// aapt resource value: 0x7f0c046e
			public const int menu_nav_offers = 2131493998;
			
			// aapt resource value: 0x7f0c046f
			public const int menu_nav_services = 2131493999;
			
			// aapt resource value: 0x7f0c0470
			public const int menu_nav_wishlist_img = 2131494000;
			
			// aapt resource value: 0x7f0c0471
			public const int menu_nav_wishlist_text = 2131494001;
			
			// aapt resource value: 0x7f0c0472
			public const int menu_profile = 2131494002;
			
			// aapt resource value: 0x7f0c0473
			public const int menu_save_bank = 2131494003;
			
			// aapt resource value: 0x7f0c0474
			public const int menu_save_profile = 2131494004;
			
			// aapt resource value: 0x7f0c0475
			public const int menu_submit_ticket = 2131494005;
			
			// aapt resource value: 0x7f0c0476
			public const int message = 2131494006;
			
			// aapt resource value: 0x7f0c0477
			public const int moreArrow = 2131494007;
			
			// aapt resource value: 0x7f0c0478
			public const int moveAndDatePager = 2131494008;
			
			// aapt resource value: 0x7f0c0479
			public const int move_planner_move_budget_total_cost = 2131494009;
			
			// aapt resource value: 0x7f0c047a
			public const int myProfilePager = 2131494010;
			
			// aapt resource value: 0x7f0c047b
			public const int myProfileTabs = 2131494011;
			
			// aapt resource value: 0x7f0c047c
			public const int my_service_details_details = 2131494012;
			
			// aapt resource value: 0x7f0c047d
			public const int my_service_details_details_tab = 2131494013;
			
			// aapt resource value: 0x7f0c047e
			public const int my_service_details_summary = 2131494014;
			
			// aapt resource value: 0x7f0c047f
			public const int my_service_details_suppliers_tab = 2131494015;
			
			// aapt resource value: 0x7f0c0480
			public const int nav_users_profile_menu_change_password_btn = 2131494016;
			
			// aapt resource value: 0x7f0c0481
			public const int nav_users_profile_menu_logout_btn = 2131494017;
			
			// aapt resource value: 0x7f0c0482
			public const int notificationContent = 2131494018;
			
			// aapt resource value: 0x7f0c0483
			public const int notificationRead = 2131494019;
			
			// aapt resource value: 0x7f0c0484
			public const int notificationTime = 2131494020;
			
			// aapt resource value: 0x7f0c0485
			public const int notificationTitle = 2131494021;
			
			// aapt resource value: 0x7f0c0486
			public const int pagerslidingtabProfile = 2131494022;
			
			// aapt resource value: 0x7f0c0487
			public const int pagertab = 2131494023;
			
			// aapt resource value: 0x7f0c0488
			public const int ratingBar = 2131494024;
			
			// aapt resource value: 0x7f0c0489
			public const int service_category = 2131494025;
			
			// aapt resource value: 0x7f0c048a
			public const int sp_pt_accompanied = 2131494026;
			
			// aapt resource value: 0x7f0c048b
			public const int sp_pt_owner_renter = 2131494027;
			
			// aapt resource value: 0x7f0c048c
			public const int sp_pt_taxfilingstatus = 2131494028;
			
			// aapt resource value: 0x7f0c048d
			public const int special_offer_details_expires = 2131494029;
			
			// aapt resource value: 0x7f0c048e
			public const int supplierServiceDescTxt = 2131494030;
			
			// aapt resource value: 0x7f0c048f
			public const int supplierServiceNameTxt = 2131494031;
			
			// aapt resource value: 0x7f0c0490
			public const int supplierServiceWishListChk = 2131494032;
			
			// aapt resource value: 0x7f0c0491
			public const int suppliercouponTxt = 2131494033;
			
			// aapt resource value: 0x7f0c0492
			public const int supportTicketCategory = 2131494034;
			
			// aapt resource value: 0x7f0c0493
			public const int swipeRefresher = 2131494035;
			
			// aapt resource value: 0x7f0c0494
			public const int swipeRefresherEmpty = 2131494036;
			
			// aapt resource value: 0x7f0c0495
			public const int task_detail_delete = 2131494037;
			
			// aapt resource value: 0x7f0c0496
			public const int task_detail_save = 2131494038;
			
			// aapt resource value: 0x7f0c0497
			public const int task_list_add = 2131494039;
			
			// aapt resource value: 0x7f0c0498
			public const int terms_and_conditions = 2131494040;
			
			// aapt resource value: 0x7f0c0499
			public const int til_vt_ssn = 2131494041;
			
			// aapt resource value: 0x7f0c049a
			public const int txt1 = 2131494042;
			
			// aapt resource value: 0x7f0c049b
			public const int txtAccountNumber = 2131494043;
			
			// aapt resource value: 0x7f0c049c
			public const int txtBankName = 2131494044;
			
			// aapt resource value: 0x7f0c049d
			public const int user_acceptance_accept = 2131494045;
			
			// aapt resource value: 0x7f0c049e
			public const int user_acceptance_cancel = 2131494046;
			
			// aapt resource value: 0x7f0c049f
			public const int user_acceptance_decline = 2131494047;
			
			// aapt resource value: 0x7f0c04a0
			public const int user_acceptance_done = 2131494048;
			
			// aapt resource value: 0x7f0c04a1
			public const int viewPagerProfile = 2131494049;
			
			// aapt resource value: 0x7f0c04a2
			public const int viewpager = 2131494050;
			
			// aapt resource value: 0x7f0c04a3
			public const int webview = 2131494051;
		}
		
		public partial class Layout
		{
			
			// aapt resource value: 0x7f040100
			public const int ChangePasswordScreen = 2130968832;
			
			// aapt resource value: 0x7f040101
			public const int FAddressesTab = 2130968833;
			
			// aapt resource value: 0x7f040102
			public const int FProfile = 2130968834;
			
			// aapt resource value: 0x7f040103
			public const int ForgotPasswordScreen = 2130968835;
			
			// aapt resource value: 0x7f040104
			public const int ForgotUsernameScreen = 2130968836;
			
			// aapt resource value: 0x7f040105
			public const int Help = 2130968837;
			
			// aapt resource value: 0x7f040106
			public const int MyServiceListRowCell = 2130968838;
			
			// aapt resource value: 0x7f040107
			public const int MyTaskListRowCell = 2130968839;
			
			// aapt resource value: 0x7f040108
			public const int SImpleTextRow = 2130968840;
			
			// aapt resource value: 0x7f040109
			public const int SupplierForAssignListRowCell = 2130968841;
			
			// aapt resource value: 0x7f04010a
			public const int activity_moving_details = 2130968842;
			
			// aapt resource value: 0x7f04010b
			public const int check_image_dialog = 2130968843;
			
			// aapt resource value: 0x7f04010c
			public const int customersupport_tab = 2130968844;
			
			// aapt resource value: 0x7f04010d
			public const int faq_tab = 2130968845;
			
			// aapt resource value: 0x7f04010e
			public const int fragment_notifications = 2130968846;
			
			// aapt resource value: 0x7f04010f
			public const int fragment_placeholder = 2130968847;
			
			// aapt resource value: 0x7f040110
			public const int fragment_profile = 2130968848;
			
			// aapt resource value: 0x7f040111
			public const int fragment_profile_tab_contact = 2130968849;
			
			// aapt resource value: 0x7f040112
			public const int fragment_ptabpersonal = 2130968850;
			
			// aapt resource value: 0x7f040113
			public const int fragment_wishlist = 2130968851;
			
			// aapt resource value: 0x7f040114
			public const int layout_spinner_item = 2130968852;
			
			// aapt resource value: 0x7f040115
			public const int location = 2130968853;
			
			// aapt resource value: 0x7f040116
			public const int nav_layout = 2130968854;
			
			// aapt resource value: 0x7f040117
			public const int neighborhood_container = 2130968855;
			
			// aapt resource value: 0x7f040118
			public const int neighborhood_tab = 2130968856;
			
			// aapt resource value: 0x7f040119
			public const int services_services_tab_view = 2130968857;
			
			// aapt resource value: 0x7f04011a
			public const int services_view = 2130968858;
			
			// aapt resource value: 0x7f04011b
			public const int simple_spinner_item = 2130968859;
			
			// aapt resource value: 0x7f04011c
			public const int simplebankinglist = 2130968860;
			
			// aapt resource value: 0x7f04011d
			public const int simplenotificationitem = 2130968861;
			
			// aapt resource value: 0x7f04011e
			public const int simpleservicelist = 2130968862;
			
			// aapt resource value: 0x7f04011f
			public const int spinner_item = 2130968863;
			
			// aapt resource value: 0x7f040120
			public const int spinner_textview = 2130968864;
			
			// aapt resource value: 0x7f040121
			public const int tab_lump_sum_information = 2130968865;
			
			// aapt resource value: 0x7f040122
			public const int tab_move_date = 2130968866;
		}
		
		public partial class Menu
		{
			
			// aapt resource value: 0x7f0e0100
			public const int bank_details_menu = 2131624192;
			
			// aapt resource value: 0x7f0e0101
			public const int customersupport = 2131624193;
			
			// aapt resource value: 0x7f0e0102
			public const int profilemenu = 2131624194;
		}
		
		public partial class Mipmap
		{
			
			// aapt resource value: 0x7f030100
			public const int ic_fb_back = 2130903296;
		}
	}
}
