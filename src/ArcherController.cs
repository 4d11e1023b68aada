/*
 * Drives an archer's bow animation and the arrow object through one shot. Charge parks the arrow
 * on the bow and marks the archer charged. Aiming turns the mouse drag into PointToLook and
 * remembers where the arrow sits. Fire or OpponentShot then releases the arrow toward PointToLook
 * and clears the charged flag, and TimesUpAnimation also clears it without shooting. Charge has to
 * run first, because it stores the arrow that the other methods move.
 */
using System;
using UnityEngine;

public class ArcherController : CharacterAnimationController
{
	public Vector3 PointToLook
	{
		get;
		private set;
	}

	private const float DeltaArrowZ = 0.1f;
	private const float DeltaArrowPosX = -1.3f;
	private const float DeltaArrowPosY = 0.45f;

	[SerializeField] private GameObject _baseArrow;
	[SerializeField] private Transform _bowHolder;
	[SerializeField] private Transform _chestHolder;
	[SerializeField] private Transform _lRuka;

	public Transform AimingHolder;

	private bool _isCharged;
	private GameObject _arrow;
	private Vector3 _lastArrowPos;

	/// <summary>
	/// The direction is 1 for the player and -1 for the opponent, and it mirrors both the X offset
	/// and the depth. The player's arrow sits 1.3 left of the bow holder at Z 0.1, and the
	/// opponent's sits 1.3 right at Z -0.1.
	/// </summary>
	public void Charge(GameObject arrow, bool isPlayer)
	{
		if (_isCharged)
		{
			return;
		}

		arrow.SetActive(false);
		_baseArrow.SetActive(true);

		var direction = isPlayer ? 1 : -1;

		_arrow = arrow;
		_arrow.transform.position = new Vector3(
			_bowHolder.position.x + DeltaArrowPosX * direction,
			_bowHolder.position.y + DeltaArrowPosY,
			DeltaArrowZ * direction
		);
		_arrow.transform.parent = _bowHolder;
		_arrow.transform.rotation = _baseArrow.transform.rotation;
		Animator.Play("Charge");
		_isCharged = true;
	}

	/// <summary>
	/// This is true only while animator layer 0 is in the state named Aiming, and Aiming returns
	/// early otherwise.
	/// </summary>
	public bool CanAiming => Animator.GetCurrentAnimatorStateInfo(0).IsName("Aiming");

	public void OpponentShot(ArrowInfo arrowInfo, Action onShotCallback)
	{
		if (_baseArrow.activeSelf)
		{
			_baseArrow.SetActive(false);
			_arrow.SetActive(true);
		}

		_arrow.transform.parent = null;

		const float deltaArrowPositionX = -1;

		// The arrow starts one unit left of the opponent's X, with its height and depth taken from
		// the received ArrowInfo.
		var arrowPos = new Vector3(
			AppModel.Instance.GameController.Opponent.transform.position.x + deltaArrowPositionX,
			arrowInfo.StartPosition.y,
			arrowInfo.StartPosition.z
		);

		_arrow.transform.position = arrowPos;
		_arrow.transform.LookAt(new Vector3(PointToLook.x, PointToLook.y, 0));

		onShotCallback?.Invoke();

		WaitingOpponentShot();

		_isCharged = false;
	}

	public void Aiming(Vector3 startAimingPos, float power)
	{
		if (!CanAiming)
		{
			return;
		}

		if (_baseArrow.activeSelf)
		{
			_baseArrow.SetActive(false);
			_arrow.SetActive(true);
		}

		_arrow.transform.right = _lRuka.transform.right;
		_arrow.transform.forward = -_lRuka.transform.up;

		// The drag in screen pixels offsets the target from the grandparent's position. Start
		// (500,300) and mouse (400,250) give deltaX 100 and deltaY -50, so the target lies 100
		// right of and 50 above that position.
		var pos = transform.parent.transform.parent.transform.position;
		var deltaX = startAimingPos.x - Input.mousePosition.x;
		var deltaY = Input.mousePosition.y - startAimingPos.y;

		PointToLook = new Vector3(pos.x + deltaX, pos.y - deltaY, DeltaArrowZ);


		_chestHolder.RotateAround(_chestHolder.transform.position, Vector3.back, AimingHolder.rotation.eulerAngles.x);

		// The position is remembered only while the target lies right of the archer, and Fire
		// launches from the last such position.
		if (PointToLook.x > transform.position.x)
		{
			_lastArrowPos = _arrow.transform.position;
		}
	}

	public void Fire(Action onShotCallback)
	{
		_arrow.transform.parent = null;
		// The launch happens in the Z 0 plane, and the remembered Z is passed separately as the
		// trail depth.
		_arrow.transform.position = new Vector3(_lastArrowPos.x, _lastArrowPos.y, 0);
		_arrow.transform.LookAt(new Vector3(PointToLook.x, PointToLook.y, 0));
		_arrow.GetComponent<ArrowController>().ZTrailPos = _lastArrowPos.z;

		onShotCallback?.Invoke();

		if (AppModel.Instance.GameController.GameType == LevelType.HitTheApple)
		{
			Animator.Play("Default");
		}
		else
		{
			WaitingOpponentShot();
		}

		_isCharged = false;
	}

	public void PlayDefaultAnimation()
	{
		Animator.Play("Default");
	}

	public void TimesUpAnimation()
	{
		if (AppModel.Instance.GameController.GameType == LevelType.HitTheApple)
		{
			Animator.Play("Default");
		}
		else
		{
			WaitingOpponentShot();
		}

		_isCharged = false;
	}

	public override void Hit(BodyPart bodyPart)
	{
		// Body parts other than these three leave the animation unchanged.
		switch (bodyPart)
		{
			case BodyPart.Head:
				Animator.Play("HitHead");
				break;
			case BodyPart.Corpus:
				Animator.Play("HitBody");
				break;
			case BodyPart.Legs:
				Animator.Play("HitLegs");
				break;
		}
	}

	public void Falldown(bool isDead)
	{
		// The bool is in place before Fall_down starts.
		Animator.SetBool("IsDead", isDead);
		Animator.Play("Fall_down");
	}

	public void WaitingOpponentShot()
	{
		Animator.Play("Waiting");
	}

	public override void Death(BodyPart bodyPart)
	{
	}
}
