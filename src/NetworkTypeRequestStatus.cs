/*
 * Three request states; Default is zero, so it is the field default.
 */
namespace SystemView
{
    public enum NetworkTypeRequestStatus
    {
        Default,
        Started,
        Ended
    }
}
