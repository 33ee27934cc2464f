/// <summary>
/// Parameterless callback type for a full-screen exit closing; the following delegate receives a
/// purchased SKU id string.
/// </summary>
public delegate void OnFullSCreenExitClosedListener();

public delegate void OnPurcasePackageSuccess(string skuId);
