/*
 * Opens and closes a chest through the "Opened" animator bool and plays its sound. Each open
 * schedules a close two seconds later, and repeated calls while it is open push that close back.
 * Sounds play only when sound effects are on, and the chest material follows the town level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class InventoryManager : MonoBehaviour {

	public static InventoryManager info;
	public MeshRenderer[] chest;
	public Material[] chestMats;
	private Animator anim;
	private Coroutine ClosingR;
	private bool opened;
	private List<Transform> objs;
	private List<int> objsDes;
	public Transform[] destinations, destinationsMine;
	public AudioClip[] audioClips;
	private AudioSource audios;

	void Awake () {
		info = this;
		audios = GetComponent<AudioSource> ();
		anim = transform.GetChild (0).GetComponent<Animator> ();
	}

	public void PlayAudio(int num, float pitch, float delay){
		if (!GameManagerMy.info.sfxOn)
			return;
		
		audios.clip = audioClips [num];
		audios.pitch = pitch;
		audios.PlayDelayed (delay);
	}

	public void CheckChestOpened(){
		// If the chest is already open and a close is pending, restarting the coroutine gives
		// another full 2 seconds open.
		if (!anim.GetBool ("Opened")) {
			anim.SetBool ("Opened", true);
			opened = true;
			PlayAudio (1, 1f, 0.2f);
			ClosingR = StartCoroutine (ClosingChest ());
		} else if (ClosingR != null) {
			StopCoroutine (ClosingR);
			ClosingR = StartCoroutine (ClosingChest ());
		}
	}

	IEnumerator ClosingChest(){
		yield return new WaitForSeconds (2f);
		anim.SetBool ("Opened", false);
		opened = false;
		// The close reuses clip 1 at a lower pitch (0.9) than the open (1.0).
		PlayAudio (1, 0.9f, 0.2f);
		ClosingR = null;
	}

	public void SetChestMaterial(){
		// Clamps town level into the material range, e.g. level 7 with 5 materials uses index 4
		// and a negative level uses 0.
		int temp = Mathf.Clamp (Gameinfo.info.currentTownLevel, 0, chestMats.Length - 1);
		for (int i = 0; i < chest.Length; i++) {
			chest [i].material = chestMats [temp];	
		}
	}

}
