/*
 * Switches a marker between unlit and lit child objects. It starts unlit, and starts lit when it
 * sits in the starting room outside editor edit mode. It lights once when the root object of
 * something entering its trigger is a player, also playing a 3D sound.
 */
using UnityEngine;


/// <summary>
/// Controls the placeholder object that lights up when the player steps on it.
/// </summary>
public class RespawnAreaBehaviour : MonoBehaviour {

	private bool isactive;

	public GameObject litPart;
	public GameObject unlitPart;


	private void Start()
	{
        unlitPart.SetActive(true);
        litPart.SetActive(false);
        if (!EditorGui.singletonExists || EditorGui.Self.playMode()) {
            if (transform.parent!=null) {
                RoomBehaviour roomData = transform.parent.GetComponentInChildren<RoomBehaviour>();
                if (roomData!=null && roomData.metadata.isStartingRoom){
					isactive = true;
					unlitPart.SetActive(false);
					litPart.SetActive(true);
				}
            }
        }
	}

	void OnTriggerEnter(Collider other)
	{
		// Once lit it never reverts, so later entries do nothing.
		if (isactive)
			return;
		Transform rootObj = SceneManager.GetRootGameObject(other.transform);
		if (rootObj == null)
			return;

		PlayerController player = rootObj.GetComponent<PlayerController>();
		if (player != null)
		{
			unlitPart.SetActive(false);
			litPart.SetActive(true);
			isactive = true;
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "activateFireplace", transform, EvilAudioManager.LoopType.NoLoop);
		}
	}
}
