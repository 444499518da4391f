// Replacement for the Unity framework's application status machine (IApplicationStatus,
// ApplicationStatusManager) and LoadState, written from their callers.
public abstract class IApplicationStatus
{
    public abstract void OnEnterStatus();

    public abstract void OnExitStatus();

    public abstract void OnUpdate();
}

public static class ApplicationStatusManager
{
    private static IApplicationStatus s_status;

    /// <summary>
    /// Exits the current status and enters a new T.
    /// </summary>
    public static void EnterStatus<T>() where T : IApplicationStatus, new()
    {
        if (s_status != null)
        {
            s_status.OnExitStatus();
        }
        FrameworkTicker.Ensure();
        s_status = new T();
        s_status.OnEnterStatus();
    }

    internal static void Tick()
    {
        if (s_status != null)
        {
            s_status.OnUpdate();
        }
    }
}

public class LoadState
{
    public float progress;
    public bool isDone;
}
