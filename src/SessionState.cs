/// <summary>
/// How a level session ended.
/// </summary>
public enum SessionState { Complete, Restart, Quit }
