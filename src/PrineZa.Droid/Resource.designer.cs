#pragma warning disable 1591

namespace PrineZa.Droid
{
	public partial class Resource
	{
		
		public partial class Layout
		{
			
			// aapt resource value: 0x7f040000
			public const int abc_action_bar_title_item = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int abc_action_bar_up_container = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int abc_action_bar_view_list_nav_layout = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int abc_action_menu_item_layout = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int abc_action_menu_layout = 2130968580;
			
			// aapt resource value: 0x7f040005
			public const int abc_action_mode_bar = 2130968581;
			
			// aapt resource value: 0x7f040006
			public const int abc_action_mode_close_item_material = 2130968582;
			
			// aapt resource value: 0x7f040007
			public const int abc_activity_chooser_view = 2130968583;
			
			// aapt resource value: 0x7f040008
			public const int abc_activity_chooser_view_list_item = 2130968584;
			
			// aapt resource value: 0x7f040009
			public const int abc_alert_dialog_material = 2130968585;
			
			// aapt resource value: 0x7f04000a
			public const int abc_dialog_title_material = 2130968586;
			
			// aapt resource value: 0x7f04000b
			public const int abc_expanded_menu_layout = 2130968587;
			
			// aapt resource value: 0x7f04000c
			public const int abc_list_menu_item_checkbox = 2130968588;
			
			// aapt resource value: 0x7f04000d
			public const int abc_list_menu_item_icon = 2130968589;
			
			// aapt resource value: 0x7f04000e
			public const int abc_list_menu_item_layout = 2130968590;
			
			// aapt resource value: 0x7f04000f
			public const int abc_list_menu_item_radio = 2130968591;
			
			// aapt resource value: 0x7f040010
			public const int abc_popup_menu_item_layout = 2130968592;
			
			// aapt resource value: 0x7f040011
			public const int abc_screen_content_include = 2130968593;
			
			// aapt resource value: 0x7f040012
			public const int abc_screen_simple = 2130968594;
			
			// aapt resource value: 0x7f040013
			public const int abc_screen_simple_overlay_action_mode = 2130968595;
			
			// aapt resource value: 0x7f040014
			public const int abc_screen_toolbar = 2130968596;
			
			// aapt resource value: 0x7f040015
			public const int abc_search_dropdown_item_icons_2line = 2130968597;
			
			// aapt resource value: 0x7f040016
			public const int abc_search_view = 2130968598;
			
			// aapt resource value: 0x7f040017
			public const int abc_select_dialog_material = 2130968599;
			
			// aapt resource value: 0x7f040018
			public const int abc_simple_dropdown_hint = 2130968600;
			
			// aapt resource value: 0x7f040019
			public const int BudgetItemListItem = 2130968601;
			
			// aapt resource value: 0x7f04001a
			public const int ChangePassword = 2130968602;
			
			// aapt resource value: 0x7f04001b
			public const int design_navigation_item = 2130968603;
			
			// aapt resource value: 0x7f04001c
			public const int design_navigation_item_header = 2130968604;
			
			// aapt resource value: 0x7f04001d
			public const int design_navigation_item_separator = 2130968605;
			
			// aapt resource value: 0x7f04001e
			public const int design_navigation_item_subheader = 2130968606;
			
			// aapt resource value: 0x7f04001f
			public const int design_navigation_menu = 2130968607;
			
			// aapt resource value: 0x7f040020
			public const int DetailsDetailsTab = 2130968608;
			
			// aapt resource value: 0x7f040021
			public const int DetailsServicesTab = 2130968609;
			
			// aapt resource value: 0x7f040022
			public const int DetailsSpecialOffersTab = 2130968610;
			
			// aapt resource value: 0x7f040023
			public const int ExploreLocationFragment = 2130968611;
			
			// aapt resource value: 0x7f040024
			public const int ExploreLocationListFragment = 2130968612;
			
			// aapt resource value: 0x7f040025
			public const int ExploreLocationLocationFragment = 2130968613;
			
			// aapt resource value: 0x7f040026
			public const int ExploreLocationNeighborhoodFragment = 2130968614;
			
			// aapt resource value: 0x7f040027
			public const int ExploreLocationNeighborhoodTabsFragmement = 2130968615;
			
			// aapt resource value: 0x7f040028
			public const int ForgotPassword = 2130968616;
			
			// aapt resource value: 0x7f040029
			public const int ForgotUsername = 2130968617;
			
			// aapt resource value: 0x7f04002a
			public const int header = 2130968618;
			
			// aapt resource value: 0x7f04002b
			public const int HelpCustomerSuportFragment = 2130968619;
			
			// aapt resource value: 0x7f04002c
			public const int HelpFaqFragment = 2130968620;
			
			// aapt resource value: 0x7f04002d
			public const int HelpFragment = 2130968621;
			
			// aapt resource value: 0x7f04002e
			public const int layout_snackbar = 2130968622;
			
			// aapt resource value: 0x7f04002f
			public const int layout_snackbar_include = 2130968623;
			
			// aapt resource value: 0x7f040030
			public const int layout_tab_icon = 2130968624;
			
			// aapt resource value: 0x7f040031
			public const int layout_tab_text = 2130968625;
			
			// aapt resource value: 0x7f040032
			public const int Login = 2130968626;
			
			// aapt resource value: 0x7f040033
			public const int LumpSumTabFragment = 2130968627;
			
			// aapt resource value: 0x7f040034
			public const int Main = 2130968628;
			
			// aapt resource value: 0x7f040035
			public const int ValdaZanerActualBudgetFragment = 2130968629;
			
			// aapt resource value: 0x7f040036
			public const int ValdaZanerFragment = 2130968630;
			
			// aapt resource value: 0x7f040037
			public const int ValdaZanerMoveBudgetBudgetDetails = 2130968631;
			
			// aapt resource value: 0x7f040038
			public const int ValdaZanerMoveBudgetNewBudgetItem = 2130968632;
			
			// aapt resource value: 0x7f040039
			public const int ValdaZanerMoveBudgetPersonalBudget = 2130968633;
			
			// aapt resource value: 0x7f04003a
			public const int ValdaZanerMoveBudgetServiceListFragment = 2130968634;
			
			// aapt resource value: 0x7f04003b
			public const int ValdaZanerMoveBudgetServiceListItem = 2130968635;
			
			// aapt resource value: 0x7f04003c
			public const int ValdaZanerMoveBudgetTabFragment = 2130968636;
			
			// aapt resource value: 0x7f04003d
			public const int ValdaZanerMyServicesRecommendedLayout = 2130968637;
			
			// aapt resource value: 0x7f04003e
			public const int ValdaZanerMyServicesRecommendedListHeader = 2130968638;
			
			// aapt resource value: 0x7f04003f
			public const int ValdaZanerMyServicesRecommendedListItem = 2130968639;
			
			// aapt resource value: 0x7f040040
			public const int ValdaZanerMyServicesTabFragment = 2130968640;
			
			// aapt resource value: 0x7f040041
			public const int ValdaZanerMyTaksMilestoneDetails = 2130968641;
			
			// aapt resource value: 0x7f040042
			public const int ValdaZanerMyTasksTabFragment = 2130968642;
			
			// aapt resource value: 0x7f040043
			public const int ValdaZanerMyTasksTaskDetails = 2130968643;
			
			// aapt resource value: 0x7f040044
			public const int ValdaZanerMyTasksTaskListFragment = 2130968644;
			
			// aapt resource value: 0x7f040045
			public const int MyServiceDetailsDetailsTabLayout = 2130968645;
			
			// aapt resource value: 0x7f040046
			public const int MyServicesServiceItemDetailsLayout = 2130968646;
			
			// aapt resource value: 0x7f040047
			public const int MyServicesServiceListItemLayout = 2130968647;
			
			// aapt resource value: 0x7f040048
			public const int MyServicesSupplierListItemLayout = 2130968648;
			
			// aapt resource value: 0x7f040049
			public const int MyServicesSuppliersRateSuppliers = 2130968649;
			
			// aapt resource value: 0x7f04004a
			public const int MyServicesSuppliersTabLayout = 2130968650;
			
			// aapt resource value: 0x7f04004b
			public const int NavigationNavigationListItemLayout = 2130968651;
			
			// aapt resource value: 0x7f04004c
			public const int NavigationNotificationLayout = 2130968652;
			
			// aapt resource value: 0x7f04004d
			public const int NavigationWishListLayout = 2130968653;
			
			// aapt resource value: 0x7f04004e
			public const int notification_media_action = 2130968654;
			
			// aapt resource value: 0x7f04004f
			public const int notification_media_cancel_action = 2130968655;
			
			// aapt resource value: 0x7f040050
			public const int notification_template_big_media = 2130968656;
			
			// aapt resource value: 0x7f040051
			public const int notification_template_big_media_narrow = 2130968657;
			
			// aapt resource value: 0x7f040052
			public const int notification_template_lines = 2130968658;
			
			// aapt resource value: 0x7f040053
			public const int notification_template_media = 2130968659;
			
			// aapt resource value: 0x7f040054
			public const int notification_template_part_chronometer = 2130968660;
			
			// aapt resource value: 0x7f040055
			public const int notification_template_part_time = 2130968661;
			
			// aapt resource value: 0x7f040056
			public const int orange_small_spinner = 2130968662;
			
			// aapt resource value: 0x7f040057
			public const int PlaceholderLayout = 2130968663;
			
			// aapt resource value: 0x7f040058
			public const int ProfileLayout = 2130968664;
			
			// aapt resource value: 0x7f040059
			public const int ProfileMovingDetailsAddressesFragment = 2130968665;
			
			// aapt resource value: 0x7f04005a
			public const int ProfileMovingDetailsFragment = 2130968666;
			
			// aapt resource value: 0x7f04005b
			public const int ProfileMovingDetailsMoveDateFragment = 2130968667;
			
			// aapt resource value: 0x7f04005c
			public const int ProfileMyProfileBankingDetailsActivity = 2130968668;
			
			// aapt resource value: 0x7f04005d
			public const int ProfileMyProfileBankingDetailsBankListItem = 2130968669;
			
			// aapt resource value: 0x7f04005e
			public const int ProfileMyProfileBankingDetailsFragment = 2130968670;
			
			// aapt resource value: 0x7f04005f
			public const int ProfileMyProfileCheckImage = 2130968671;
			
			// aapt resource value: 0x7f040060
			public const int ProfileMyProfileContactFragment = 2130968672;
			
			// aapt resource value: 0x7f040061
			public const int ProfileMyProfileFragment = 2130968673;
			
			// aapt resource value: 0x7f040062
			public const int ProfileMyProfilePersonalFragment = 2130968674;
			
			// aapt resource value: 0x7f040063
			public const int psts_tab = 2130968675;
			
			// aapt resource value: 0x7f040064
			public const int SymefenSpinnerDropDownItem = 2130968676;
			
			// aapt resource value: 0x7f040065
			public const int select_dialog_item_material = 2130968677;
			
			// aapt resource value: 0x7f040066
			public const int select_dialog_multichoice_material = 2130968678;
			
			// aapt resource value: 0x7f040067
			public const int select_dialog_singlechoice_material = 2130968679;
			
			// aapt resource value: 0x7f040068
			public const int ServicesFragmentLayout = 2130968680;
			
			// aapt resource value: 0x7f040069
			public const int SpecialOfferDetails = 2130968681;
			
			// aapt resource value: 0x7f04006a
			public const int SpecialOffersFragment = 2130968682;
			
			// aapt resource value: 0x7f04006b
			public const int SpecialOffersListItem = 2130968683;
			
			// aapt resource value: 0x7f04006c
			public const int SupplierDetails = 2130968684;
			
			// aapt resource value: 0x7f04006d
			public const int support_simple_spinner_dropdown_item = 2130968685;
			
			// aapt resource value: 0x7f04006e
			public const int TaskListItemLayout = 2130968686;
			
			// aapt resource value: 0x7f04006f
			public const int TaskListItemLayoutEmpty = 2130968687;
			
			// aapt resource value: 0x7f040070
			public const int TaskListMilestoneItemLayout = 2130968688;
			
			// aapt resource value: 0x7f040071
			public const int UserAcceptanceDetailsLayout = 2130968689;
			
			// aapt resource value: 0x7f040072
			public const int UserAcceptanceItemLayout = 2130968690;
			
			// aapt resource value: 0x7f040073
			public const int UserAcceptanceLayout = 2130968691;
			
			// aapt resource value: 0x7f040074
			public const int WebView = 2130968692;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public partial class Menu
		{
			
			// aapt resource value: 0x7f0e0000
			public const int help_menu = 2131623936;
			
			// aapt resource value: 0x7f0e0001
			public const int nav_menu = 2131623937;
			
			// aapt resource value: 0x7f0e0002
			public const int task_detail_menu = 2131623938;
			
			// aapt resource value: 0x7f0e0003
			public const int task_list_menu = 2131623939;
			
			// aapt resource value: 0x7f0e0004
			public const int user_acceptance_menu = 2131623940;
			
			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu()
			{
			}
		}
		
		public partial class Mipmap
		{
			
			// aapt resource value: 0x7f030000
			public const int ic_launcher = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int ic_launcher_background = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int ic_launcher_foreground = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int ic_launcher_round = 2130903043;
			
			static Mipmap()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap()
			{
			}
		}
		
		public partial class String
		{
			
			// aapt resource value: 0x7f060036
			public const int ApplicationName = 2131099702;
			
			// aapt resource value: 0x7f060035
			public const int Hello = 2131099701;
			
			// aapt resource value: 0x7f060022
			public const int abc_action_bar_home_description = 2131099682;
			
			// aapt resource value: 0x7f06002f
			public const int abc_action_bar_home_description_format = 2131099695;
			
			// aapt resource value: 0x7f060030
			public const int abc_action_bar_home_subtitle_description_format = 2131099696;
			
			// aapt resource value: 0x7f060023
			public const int abc_action_bar_up_description = 2131099683;
			
			// aapt resource value: 0x7f060024
			public const int abc_action_menu_overflow_description = 2131099684;
			
			// aapt resource value: 0x7f060025
			public const int abc_action_mode_done = 2131099685;
			
			// aapt resource value: 0x7f060026
			public const int abc_activity_chooser_view_see_all = 2131099686;
			
			// aapt resource value: 0x7f060027
			public const int abc_activitychooserview_choose_application = 2131099687;
			
			// aapt resource value: 0x7f060031
			public const int abc_search_hint = 2131099697;
			
			// aapt resource value: 0x7f060028
			public const int abc_searchview_description_clear = 2131099688;
			
			// aapt resource value: 0x7f060029
			public const int abc_searchview_description_query = 2131099689;
			
			// aapt resource value: 0x7f06002a
			public const int abc_searchview_description_search = 2131099690;
			
			// aapt resource value: 0x7f06002b
			public const int abc_searchview_description_submit = 2131099691;
			
			// aapt resource value: 0x7f06002c
			public const int abc_searchview_description_voice = 2131099692;
			
			// aapt resource value: 0x7f06002d
			public const int abc_shareactionprovider_share_with = 2131099693;
			
			// aapt resource value: 0x7f06002e
			public const int abc_shareactionprovider_share_with_application = 2131099694;
			
			// aapt resource value: 0x7f060032
			public const int abc_toolbar_collapse_description = 2131099698;
			
			// aapt resource value: 0x7f060037
			public const int app_name = 2131099703;
			
			// aapt resource value: 0x7f060034
			public const int appbar_scrolling_view_behavior = 2131099700;
			
			// aapt resource value: 0x7f060001
			public const int auth_google_play_services_client_facebook_display_name = 2131099649;
			
			// aapt resource value: 0x7f060000
			public const int auth_google_play_services_client_google_display_name = 2131099648;
			
			// aapt resource value: 0x7f060004
			public const int common_android_wear_notification_needs_update_text = 2131099652;
			
			// aapt resource value: 0x7f060011
			public const int common_android_wear_update_text = 2131099665;
			
			// aapt resource value: 0x7f06000f
			public const int common_android_wear_update_title = 2131099663;
			
			// aapt resource value: 0x7f06001d
			public const int common_google_play_services_api_unavailable_text = 2131099677;
			
			// aapt resource value: 0x7f06000d
			public const int common_google_play_services_enable_button = 2131099661;
			
			// aapt resource value: 0x7f06000c
			public const int common_google_play_services_enable_text = 2131099660;
			
			// aapt resource value: 0x7f06000b
			public const int common_google_play_services_enable_title = 2131099659;
			
			// aapt resource value: 0x7f060006
			public const int common_google_play_services_error_notification_requested_by_msg = 2131099654;
			
			// aapt resource value: 0x7f06000a
			public const int common_google_play_services_install_button = 2131099658;
			
			// aapt resource value: 0x7f060008
			public const int common_google_play_services_install_text_phone = 2131099656;
			
			// aapt resource value: 0x7f060009
			public const int common_google_play_services_install_text_tablet = 2131099657;
			
			// aapt resource value: 0x7f060007
			public const int common_google_play_services_install_title = 2131099655;
			
			// aapt resource value: 0x7f060017
			public const int common_google_play_services_invalid_account_text = 2131099671;
			
			// aapt resource value: 0x7f060016
			public const int common_google_play_services_invalid_account_title = 2131099670;
			
			// aapt resource value: 0x7f060005
			public const int common_google_play_services_needs_enabling_title = 2131099653;
			
			// aapt resource value: 0x7f060015
			public const int common_google_play_services_network_error_text = 2131099669;
			
			// aapt resource value: 0x7f060014
			public const int common_google_play_services_network_error_title = 2131099668;
			
			// aapt resource value: 0x7f060003
			public const int common_google_play_services_notification_needs_update_title = 2131099651;
			
			// aapt resource value: 0x7f060002
			public const int common_google_play_services_notification_ticker = 2131099650;
			
			// aapt resource value: 0x7f06001f
			public const int common_google_play_services_sign_in_failed_text = 2131099679;
			
			// aapt resource value: 0x7f06001e
			public const int common_google_play_services_sign_in_failed_title = 2131099678;
			
			// aapt resource value: 0x7f060018
			public const int common_google_play_services_unknown_issue = 2131099672;
			
			// aapt resource value: 0x7f06001a
			public const int common_google_play_services_unsupported_text = 2131099674;
			
			// aapt resource value: 0x7f060019
			public const int common_google_play_services_unsupported_title = 2131099673;
			
			// aapt resource value: 0x7f06001b
			public const int common_google_play_services_update_button = 2131099675;
			
			// aapt resource value: 0x7f060010
			public const int common_google_play_services_update_text = 2131099664;
			
			// aapt resource value: 0x7f06000e
			public const int common_google_play_services_update_title = 2131099662;
			
			// aapt resource value: 0x7f060013
			public const int common_google_play_services_updating_text = 2131099667;
			
			// aapt resource value: 0x7f060012
			public const int common_google_play_services_updating_title = 2131099666;
			
			// aapt resource value: 0x7f06001c
			public const int common_open_on_phone = 2131099676;
			
			// aapt resource value: 0x7f060020
			public const int common_signin_button_text = 2131099680;
			
			// aapt resource value: 0x7f060021
			public const int common_signin_button_text_long = 2131099681;
			
			// aapt resource value: 0x7f06004b
			public const int drawer_close = 2131099723;
			
			// aapt resource value: 0x7f06004a
			public const int drawer_open = 2131099722;
			
			// aapt resource value: 0x7f060041
			public const int forgot_password_email = 2131099713;
			
			// aapt resource value: 0x7f060042
			public const int forgot_password_footer = 2131099714;
			
			// aapt resource value: 0x7f060043
			public const int forgot_password_submit = 2131099715;
			
			// aapt resource value: 0x7f060040
			public const int forgot_password_username = 2131099712;
			
			// aapt resource value: 0x7f06003d
			public const int forgot_username_email = 2131099709;
			
			// aapt resource value: 0x7f06003e
			public const int forgot_username_footer = 2131099710;
			
			// aapt resource value: 0x7f06003f
			public const int forgot_username_submit = 2131099711;
			
			// aapt resource value: 0x7f06003b
			public const int login_forgot_password = 2131099707;
			
			// aapt resource value: 0x7f060039
			public const int login_forgot_username = 2131099705;
			
			// aapt resource value: 0x7f06003c
			public const int login_login = 2131099708;
			
			// aapt resource value: 0x7f06003a
			public const int login_password = 2131099706;
			
			// aapt resource value: 0x7f060038
			public const int login_username = 2131099704;
			
			// aapt resource value: 0x7f060045
			public const int menu_explore_location = 2131099717;
			
			// aapt resource value: 0x7f060048
			public const int menu_help = 2131099720;
			
			// aapt resource value: 0x7f060049
			public const int menu_logout = 2131099721;
			
			// aapt resource value: 0x7f060044
			public const int menu_move_planner = 2131099716;
			
			// aapt resource value: 0x7f060046
			public const int menu_services = 2131099718;
			
			// aapt resource value: 0x7f060047
			public const int menu_special_offers = 2131099719;
			
			// aapt resource value: 0x7f060033
			public const int status_bar_notification_info_overflow = 2131099699;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
	}
}
#pragma warning restore 1591
