/*
 * Lets Function hold mixed action classes, each reporting its type and ID.
 */
namespace SMS_Server
{
    public partial interface Incoming_Action
    {
        ActionTypes ActionType();
        long ActionID();
    }

}
