namespace Development.Logging
{
    public enum LogLevel
    {
        /// <summary>
        /// Only for debug and testing purposes.
        /// </summary>
        Debug,

        /// <summary>
        /// Information not related to error and warnings.
        /// </summary>
        Info,

        /// <summary>
        /// Warning has no harmful effect yet could cause problems later on.
        /// </summary>
        Warning,

        /// <summary>
        /// Error with harmful in game effect.
        /// </summary>
        Error,

        /// <summary>
        /// An error when system or service does not work as expected and causes
        /// not execution an authorized action.
        /// </summary>
        ServiceNetworkError,

        /// <summary>
        /// Cheating suspected error.
        /// </summary>
        CheatingError,
        ToDo,
        DevelopmentInfo,
        EditorInfo
    }
}
