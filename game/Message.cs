using SimpleJSON;

/// <summary>
/// A message from the native host, sent as the JSON object
/// {"what":4497,"arg1":0,"arg2":0,"extra":"1765432100000"}. A missing arg is 0, a missing extra
/// null.
/// </summary>
public class Message
{
    public int what;
    public int arg1;
    public int arg2;
    public string extra;

    public static Message Obtain(string msgStr)
    {
        JSONNode json = JSON.Parse(msgStr);
        Message msg = new Message();
        msg.what = json["what"].AsInt;
        msg.arg1 = json["arg1"].AsInt;
        msg.arg2 = json["arg2"].AsInt;
        msg.extra = json["extra"];
        return msg;
    }
}
