/*
 * Teaches hold-to-move in two stages, first with the left prompt and then with the right. Holding
 * either button for more than half a second runs CompleteMove. The first completion switches from
 * the left prompt to the right prompt and disables the right button's collider. The second hides
 * the right prompt, briefly disables the left button, then re-enables both buttons, starts enemy
 * respawning, enables the point manager and deactivates this object.
 */
using System.Collections;
using UnityEngine;

public class Tutorial_1 : MonoBehaviour
{
	public tk2dButton btn_Left;

	public tk2dButton btn_Right;

	public GameObject go_Right;

	public GameObject go_Left;

	public GameObject go_LeftHand;

	private float timer;

	private float droptime;

	private void OnEnable()
	{
		this.btn_Left.ButtonDownEvent += this.ClickedLeftMove;
		this.btn_Left.ButtonUpEvent += this.ClickedLeftMoveEnd;
		this.btn_Right.ButtonDownEvent += this.ClickedRightMove;
		this.btn_Right.ButtonUpEvent += this.ClickedRightMoveEnd;
		iTween.RotateTo(this.go_LeftHand, iTween.Hash("z", 0.5f, "time", 0.5f, "easeType", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
		this.go_Right.SetActive(false);
		this.go_Left.SetActive(true);
	}

	private void Update()
	{
		// A timer of 0 means no button is being held.
		if (this.timer != 0f)
		{
			if (Time.time - this.timer > 0.5f)
			{
				base.StartCoroutine(this.CompleteMove());
			}
			else
			{
				// While a button is held for under half a second, droptime accumulates
				// fixedDeltaTime. Releasing a button does not reset it, so the next press starts
				// earlier. With droptime 0.2, for example, a press at t = 10 sets the timer to
				// 9.8, and completion comes after t = 10.3.
				this.droptime += Time.fixedDeltaTime;
			}
		}
	}

	private void ClickedRightMove(tk2dButton source)
	{
		this.timer = Time.time - this.droptime;
	}

	private void ClickedRightMoveEnd(tk2dButton source)
	{
		this.timer = 0f;
	}

	private IEnumerator CompleteMove()
	{
		// The left prompt being visible marks the first stage. Clearing both timer and droptime
		// makes the second stage need a fresh half-second hold.
		if (this.go_Left.activeSelf)
		{
			this.btn_Right.GetComponent<Collider>().enabled = false;
			this.go_Right.SetActive(true);
			this.go_Left.SetActive(false);
			this.timer = 0f;
			this.droptime = 0f;
			yield break;
		}
		if (this.go_Right.activeSelf)
		{
			this.btn_Left.GetComponent<Collider>().enabled = false;
			this.go_Right.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			this.btn_Left.GetComponent<Collider>().enabled = true;
			this.btn_Right.GetComponent<Collider>().enabled = true;
			GameInterface.inst.managerEnemyRespawner.StartRespawn();
			GameInterface.inst.managerPoint.enabled = true;
			base.gameObject.SetActive(false);
		}
		yield break;
	}

	private void ClickedLeftMove(tk2dButton source)
	{
		this.timer = Time.time - this.droptime;
	}

	private void ClickedLeftMoveEnd(tk2dButton source)
	{
		this.timer = 0f;
	}
}
