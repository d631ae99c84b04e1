namespace PrineZa.Droid.Views
{
    // The pages of the drawer's fragments, as their pagers number them

    public enum ValdaZaner_Pages
    {
        MY_SERVICES = 0,
        MY_TASKS = 1,
        MOVE_BUDGET = 2
    }

    public enum Services_Pages
    {
        MY_SERVICES = 0,
        SPECIAL_OFFERS = 1
    }

    public enum Profile_Pages
    {
        MOVING_DETAILS = 0,
        PROFILE = 1,
        BANK = 2
    }
}
