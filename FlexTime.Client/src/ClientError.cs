namespace FlexTime.Client
{
    public class ClientError
    {
        public ErrorTypes ErrorType;
        public string ErrorData = "";

        #region Constructors ------------------------------------

        public ClientError()
        {
        }

        public ClientError(ErrorTypes type, string data)
        {
            ErrorType = type;
            ErrorData = data;
        }

        #endregion

        #region Functions ---------------------------------------

        public static string ErrorTypeToString(ErrorTypes type)
        {
            string tmpStr = "";

            switch (type)
            {
                case ErrorTypes.None:
                    tmpStr = "None";
                    break;
                case ErrorTypes.General:
                    tmpStr = "General";
                    break;
                case ErrorTypes.Connection:
                    tmpStr = "Connection";
                    break;
            }

            return tmpStr;
        }

        #endregion
    }
}
