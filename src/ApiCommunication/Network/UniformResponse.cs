namespace ApiCommunication.Network
{
    /// <summary>
    /// What a communicator makes of the server's answer: the data, or the server's error code and
    /// message (ErrorCode 0 means success).
    /// </summary>
    public class UniformResponse<T>
    {
        public T Data;
        public long ErrorCode;
        public string ErrorMessage;
    }
}
