/*
 * Abstract base for a game mode: subclasses supply per-frame update, init phases, scene and level
 * lists, minimum players, player-prefab creation and death handling, while end, focus and
 * save-on-pause hooks have defaults.
 */
using UnityEngine;

public abstract class Gameplay
{
    public NetworkGame.Mode networkMode;
    public bool gameStarted = false;

	public abstract void update();
	public abstract void onPreInitGame();
	public abstract void onInitGame();
	public abstract string getScene();
    public abstract void playerDead(PlayerController player, CharacterController trueDealer);
	public abstract string[] getLevelList();
    public abstract int minPlayerNumber();
	public abstract System.Collections.Generic.List<PlayerController> instantiatePlayerPrefabs(bool arenaMode = false);

	public virtual void onEndGame() { }
    public virtual void onFocus(bool focus) { }
    public virtual bool isSaveOnPause() { return false; }
}
