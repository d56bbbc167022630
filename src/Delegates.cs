/// <summary>
/// Two delegate types, each taking any number of untyped arguments.
/// </summary>
public delegate void RegisterCallBack(params object[] args);

public delegate void RegisterEvent(params object[] args);
