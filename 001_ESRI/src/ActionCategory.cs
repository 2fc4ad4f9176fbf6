/// <summary>
/// Groups of actions.
/// </summary>
public enum ActionCategory
{
    DEFAULT,
    USER_CONTROL_TASKS_SYNC,
    // Actions that copy uploaded task files into a web application.
    Upload
}
