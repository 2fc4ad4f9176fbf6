/// <summary>
/// Synchronous or asynchronous execution; Synchronous is the default value, 0.
/// </summary>
public enum ExecutionTypeEnum
{
    Synchronous,
    Asynchronous
}
