/*
 * Pairs a RequestTypes value with string data, and maps each request type to its name, with an
 * empty string for members it has no case for.
 */
namespace FlexTime.Client {
  public class ClientRequest {
    public RequestTypes RequestType;
    public string RequestData = "";

    /// <summary>
    /// Leaves RequestType at the enum's zero value and RequestData empty until assigned.
    /// </summary>
    public ClientRequest() { }

    public ClientRequest(RequestTypes type, string data) {
      this.RequestType = type;
      this.RequestData = data;
    }

    public static string RequestTypeToString(RequestTypes type) {
      string result = "";
      switch (type) {
        case RequestTypes.None:
          result = "None";
          break;
        case RequestTypes.Save:
          result = "Save";
          break;
        case RequestTypes.WeekSchedule:
          result = "WeekSchedule";
          break;
        case RequestTypes.Help:
          result = "Help";
          break;
        case RequestTypes.Close:
          result = "Close";
          break;
        case RequestTypes.GotoPage:
          result = "GotoPage";
          break;
      }
      return result;
    }

  }
}
