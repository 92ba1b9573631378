/// <summary>
/// Lets objects pass an integer event code together with the sending object.
/// </summary>
public interface IMonoBehaviour
{
    void HandlerEvent(int event_type, IMonoBehaviour sender);
}
