/*
 * Lists gender values; Unknown is value 0, so it is the default.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
