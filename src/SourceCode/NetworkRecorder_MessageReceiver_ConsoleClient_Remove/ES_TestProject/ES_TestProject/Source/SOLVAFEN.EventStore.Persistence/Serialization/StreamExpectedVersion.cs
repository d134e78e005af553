namespace ES_TestProject
{
    /// <summary>
    /// Special values, which could be used instead of explicit revision number.
    /// </summary>
    public class StreamExpectedVersion
    {
        /// <summary>
        /// No matter what is the revision of stream now, it will passed the check. Writes the Events/Message to the stream unconditionally.
        /// </summary>
        public const int Any = -2;

        /// <summary>
        /// Stream should be created. Failed if stream already exists.
        /// </summary>
        public const int NoStream = -1;

        /// <summary>
        /// Throws <see cref="EventStore.ClientAPI.Exceptions.WrongExpectedVersionException"/>
        /// </summary>
        public const int Invalid = -3;
    }
}
