namespace SMS_Server
{
    public enum ActionTypes
    {
        /// <summary>
        /// Each action class returns one of these from ActionType.
        /// </summary>
        StaticResponse,SMS_Email,Search,Insert,Forword2TCP,Forward2HTTP
    }
}
