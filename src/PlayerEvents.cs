/// <summary>
/// Parameterless callback type for when the master player is instantiating.
/// </summary>
internal delegate void PlayerMasterInstantiating();
