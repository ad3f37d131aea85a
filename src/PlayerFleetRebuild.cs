// Told when VSGenericPlayerFleet rebuilds the player's fleet.
public delegate void PlayerFleetRebuild();
