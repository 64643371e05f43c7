// Stand-in for the Fusillade package (not served here): the request priority the app uses to
// choose between its user-initiated and background API channels.
namespace Fusillade
{
    public enum Priority
    {
        UserInitiated,
        Background
    }
}
