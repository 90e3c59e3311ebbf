namespace SMS_Server
{
    public enum ActionTypes
    {
        /// <summary>
        /// Each action class returns one of these from ActionType; SMS_Email and Forword2TCP have
        /// no class among these types.
        /// </summary>
        StaticResponse,SMS_Email,Search,Insert,Forword2TCP,Forward2HTTP
    }
}
