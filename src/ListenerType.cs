/// <summary>
/// Callback types for a pack purchase and the last round flag.
/// </summary>
internal delegate void OnBuyPack();
internal delegate void OnLastRound(bool isLastRound);
