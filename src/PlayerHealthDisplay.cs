/*
 * Drives the player's portrait, which slides in during dialog and slides out afterwards unless
 * combat is running. Show and Hide only set a flag; Update moves moveT toward 1 or 0 and lerps
 * between the off-screen and start positions. The sprite reflects missing health, a morph portrait
 * can replace it, and a target object is toggled subject to tutorial flags.
 */
using System;
using UnityEngine;

public class PlayerHealthDisplay : MonoBehaviour
{
	[SerializeField] private GameObject obj;
	[SerializeField] private GameObject target;

	[Space]
	[SerializeField] private float portraitMoveSpeed = .73f;

	[SerializeField] private SpriteRenderer sr;
	[SerializeField] private GameObject morphPortrait;
	[SerializeField] private Sprite[] sprites;

	private Vector3 startPos;
	private Vector3 offScreenPos;

	private CombatManager cm;

	private float moveT; //from 0 to 1

	private bool showPortrait = false;

	void Start()
	{
		startPos = obj.transform.localPosition;
		// Off-screen spot is 1.6 local units right of the start position.
		offScreenPos = startPos + Vector3.right * 1.6f;

		Hide();
		DeactivateTarget();

		//for events
		cm = FindObjectOfType<CombatManager>();
		cm.OnCombatItemHold += HighlightOn;
		cm.OnCombatItemDrop += HighlightOff;


		DialogController dc = FindObjectOfType<DialogController>();

		dc.OnDialogStart += ProcessDialogStart;
		dc.OnDialogEnd += ProcessDialogEnd;

	}

	void ProcessDialogStart(object sender,EventArgs e)
	{
		Show();
    }
    void ProcessDialogEnd(object sender, EventArgs e)
    {
		// While an enemy is set, the portrait stays up after dialog.
		if(cm.enemy == null)
		Hide();
		
    }


	public void UpdateDisplay(PlayerCombatController player)
	{
		//calculate region
		float perc = player.hp / player.maxHP;    // current health percentage
		// With 4 sprites at hp 30 of 100 this gives floor(0.7*4)=2. Full health gives 0, and zero
		// or negative health clamps to the last sprite.
		int index = Mathf.FloorToInt((1 - perc) * sprites.Length);
		index = Mathf.Clamp(index, 0, sprites.Length -1);

		sr.sprite = sprites[index];
	}

	public void SetMorph(){
		sr.enabled = false;
		morphPortrait.SetActive(true);
	}

	public void RemoveMorph(){
		sr.enabled = true;
		morphPortrait.SetActive(false);
	}

	public void Show()
	{
		showPortrait = true;
	}

	public void Hide()
	{
		// The tutorial flag keeps both the portrait and the target in place.
		if (!TutorialScript.keepPortrait)
		{
			showPortrait = false;
			DeactivateTarget();
		}
	}

	void Update()
	{
		//animate portrait
		if (showPortrait)
		{
			// portraitMoveSpeed is the seconds one full slide takes.
			moveT += Time.deltaTime / portraitMoveSpeed;
		}
		else
		{
			moveT -= Time.deltaTime / portraitMoveSpeed;
		}

		moveT = Mathf.Clamp01(moveT);
		obj.transform.localPosition = Vector3.Lerp(offScreenPos, startPos, moveT);
	}

	public void ActivateTarget()
	{
		target.SetActive(true);
	}
	
	public void DeactivateTarget()
	{
		// The target is only hidden after the tutorial beer flag is set.
		if(TutorialScript.drankBeer)
			target.SetActive(false);
	}
	
	void HighlightOn(object sender, EventArgs e)
	{
		
	}

	void HighlightOff(object sender, EventArgs e)
	{
		
	}
}
