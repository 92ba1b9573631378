/// <summary>
/// Declares two parameterless callbacks, ProcessOK and ProcessCancel, for implementers to supply.
/// </summary>
public interface IGUIEvent
{
    void ProcessOK();
    void ProcessCancel();
}
