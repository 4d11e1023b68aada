/*
 * Holds one fighter's hit points, arrow cooldowns and power-up state, and resolves incoming arrows
 * against its head, corpus and legs colliders. Bow actions are passed on when the animation
 * controller is an ArcherController and ignored otherwise. An arrow enters through HitProcess,
 * which drops same-side arrows and picks the first body part the arrow overlaps. HitByArrow then
 * applies damage, shield, freezing, statistics and HP updates. Initialize must run first, since it
 * sets the HP and creates the cooldown dictionary. Side is decided by comparing Position with the
 * game controller's PlayerPosition.
 */
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
	[SerializeField] private Collider _headCollider;
	[SerializeField] private Collider _corpusCollider;
	[SerializeField] private Collider _legsCollider;

	[SerializeField] private CharacterAnimationController _animationController;
	[SerializeField] private CharacterEffectsController _characterEffectsController;

	/// <summary>
	/// Set once the first power-up is consumed, and nothing in this class clears it, so each
	/// instance uses at most one item.
	/// </summary>
	private bool _isBattleItemUsed;
	/// <summary>
	/// This is the last arrow given to HitProcess. It is stored before the side filter, so it may
	/// be an arrow this fighter ignored. ShowDamage and SetParentArrow read it.
	/// </summary>
	private ArrowController _currentArrowController;

	/// <summary>
	/// Both properties give false or null when the animation controller is not an ArcherController.
	/// </summary>
	public bool CanAiming => _animationController is ArcherController && (_animationController as ArcherController).CanAiming;
	public Transform AimingHolder => !(_animationController is ArcherController) ? null : (_animationController as ArcherController).AimingHolder;

	public int MaxHitPoints { get; private set; }
	public int HitPoints { get; set; }

	public GameSide Position { get; private set; }

	public bool ArrowGetAmplifierDamage
	{
		get; private set;
	}
	public bool ShieldOn
	{
		get; private set;
	}

	public Dictionary<ArrowType, int> ArrowsCooldown { get; private set; }
	public bool IsFrozen { get; set; }

	public void SetHp(int hp)
	{
		HitPoints = hp;
		// HitPoints is stored unclamped, and the death call happens only when the new value is
		// exactly 0.
		if (IsDead)
		{
			_animationController.Death(BodyPart.Corpus);
		}
	}

	//***МЕТОДЫ АКТИВНОГО ИГРОКА***
	public void ShotArrow(System.Action onShotCallback)
	{
		if (!(_animationController is ArcherController))
		{
			return;
		}

		(_animationController as ArcherController).Fire(onShotCallback);
		// This line is reached only for archers, and the amplifier flag is cleared once the arrow
		// is released.
		ArrowGetAmplifierDamage = false;
	}

	//***МЕТОДЫ ПАССИВНОГО ИГРОКА***
	public void OpponentShot(ArrowInfo arrowInfo, System.Action onShotCallback)
	{
		if (!(_animationController is ArcherController))
		{
			return;
		}

		(_animationController as ArcherController).OpponentShot(arrowInfo, onShotCallback);
		ArrowGetAmplifierDamage = false;
	}

	//***МЕТОДЫ МЕТАНИЯ СТРЕЛ***
	public void DefaultAnimation()
	{
		if (!(_animationController is ArcherController))
		{
			return;
		}

		(_animationController as ArcherController).TimesUpAnimation();
	}

	public void Aiming(Vector3 startPosition, float power)
	{
		if (!(_animationController is ArcherController))
		{
			return;
		}

		(_animationController as ArcherController).Aiming(startPosition, power);
	}

	public void Charge(GameObject arrow, bool isPlayer)
	{
		if (!(_animationController is ArcherController))
		{
			return;
		}

		(_animationController as ArcherController).Charge(arrow, isPlayer);
	}

	//***ОБЩИЕ МЕТОДЫ***
	private void ResetArrowsCooldown()
	{
		ArrowsCooldown = new Dictionary<ArrowType, int>()
		{
			{ ArrowType.SimpleArrow, 0 },
			{ ArrowType.FireArrow, 0 },
			{ ArrowType.FrostArrow, 0 },
			{ ArrowType.PoisonArrow, 0},
			{ ArrowType.TripleArrow, 0}
		};

		AppModel.Instance.ControllersManager.AttackController.UpdateArrowsUi();
	}

	/// <summary>
	/// The used type gets its full cooldown, then every listed type, that one included, drops by
	/// one and stops at 0. If GetArrowCooldownByType returned 3, the used type ends at 2 and a type
	/// at 1 ends at 0. The loop casts indices 0 to count-1 to ArrowType.
	/// </summary>
	public void SetArrowCooldown(ArrowType arrowType)
	{
		if (ArrowsCooldown.ContainsKey(arrowType))
		{
			ArrowsCooldown[arrowType] = GameConstants.GetArrowCooldownByType(arrowType);
		}

		for (var i = 0; i < System.Enum.GetNames(typeof(ArrowType)).Length; i++)
		{
			var typeKey = (ArrowType)i;

			if (ArrowsCooldown.ContainsKey(typeKey))
			{
				ArrowsCooldown[typeKey] = Mathf.Max(0, ArrowsCooldown[typeKey] - 1);
			}
		}
	}

	public void Initialize(int maxHp, GameSide position = GameSide.Right)
	{
		MaxHitPoints = maxHp;
		HitPoints = maxHp;
		Position = position;
		ResetArrowsCooldown();
	}

	/// <summary>
	/// Applies the player's selected power-up once per instance, and the item leaves the inventory
	/// first. Healing, amplifier and shield go to the game controller's Player and lightning to its
	/// Opponent, not necessarily to this instance. In multiplayer the same effect is also sent
	/// through MultiplayerController.
	/// </summary>
	public void UsedItem()
	{
		var usedItem = AppModel.Instance.PlayerInfo.PowerUp;
		Debug.Log(usedItem);

		if (usedItem == PowerUp.None)
		{
			return;
		}

		if (_isBattleItemUsed)
		{
			return;
		}

		AppModel.Instance.PlayerInfo.RemoveItemFromInventory(usedItem);

		var isMultiplayerGame = AppModel.Instance.GameController.GameType == LevelType.Multiplayer;

		switch (usedItem)
		{
			case PowerUp.Heal_40:
				AppModel.Instance.GameController.Player.Healing(40);
				if (isMultiplayerGame)
				{
					AppModel.Instance.MultiplayerController.PlayerHealing(40);
				}
				break;
			case PowerUp.Heal_80:
				AppModel.Instance.GameController.Player.Healing(80);
				if (isMultiplayerGame)
				{
					AppModel.Instance.MultiplayerController.PlayerHealing(80);
				}
				break;
			case PowerUp.Heal_120:
				AppModel.Instance.GameController.Player.Healing(120);
				if (isMultiplayerGame)
				{
					AppModel.Instance.MultiplayerController.PlayerHealing(120);
				}
				break;
			case PowerUp.Heal_160:
				AppModel.Instance.GameController.Player.Healing(160);
				if (isMultiplayerGame)
				{
					AppModel.Instance.MultiplayerController.PlayerHealing(160);
				}
				break;
			case PowerUp.Lightning_30:
				AppModel.Instance.GameController.Opponent.LightningDamage(30);
				if (isMultiplayerGame)
				{
					AppModel.Instance.MultiplayerController.LightningHitOpponent(30);
				}
				break;
			case PowerUp.Lightning_60:
				AppModel.Instance.GameController.Opponent.LightningDamage(60);
				if (isMultiplayerGame)
				{
					AppModel.Instance.MultiplayerController.LightningHitOpponent(60);
				}
				break;
			case PowerUp.Lightning_90:
				AppModel.Instance.GameController.Opponent.LightningDamage(90);
				if (isMultiplayerGame)
				{
					AppModel.Instance.MultiplayerController.LightningHitOpponent(90);
				}
				break;
			case PowerUp.Lightning_120:
				AppModel.Instance.GameController.Opponent.LightningDamage(120);
				if (isMultiplayerGame)
				{
					AppModel.Instance.MultiplayerController.LightningHitOpponent(120);
				}
				break;
			case PowerUp.AmplifierDamage:
				AppModel.Instance.GameController.Player.AmplifierDamage();
				if (isMultiplayerGame)
				{
					AppModel.Instance.MultiplayerController.AmplifierDamage();
				}
				break;
			case PowerUp.Shield:
				AppModel.Instance.GameController.Player.Shield();
				if (isMultiplayerGame)
				{
					AppModel.Instance.MultiplayerController.Shield();
				}
				break;
		}

		_isBattleItemUsed = true;
	}

	/// <summary>
	/// Death is exact zero; damage paths clamp with Mathf.Max so HP never goes negative, and
	/// Healing stops at MaxHitPoints.
	/// </summary>
	public bool IsDead => HitPoints == 0;

	public void AmplifierDamage()
	{
		ArrowGetAmplifierDamage = true;
		// The flag given to the effects controller tells whether this instance is on the player's
		// side.
		_characterEffectsController.SetAmplifierEffect(Position == AppModel.Instance.GameController.PlayerPosition);
	}

	public void Shield()
	{
		ShieldOn = true;
		_characterEffectsController.SetShieldEffect(Position == AppModel.Instance.GameController.PlayerPosition);
	}

	public void Healing(int valueHealing)
	{
		// Healing stops at MaxHitPoints, so 40 healing at 90 of 100 leaves 100.
		HitPoints = Mathf.Min(MaxHitPoints, HitPoints + valueHealing);

		_characterEffectsController.SetHealingEffect(valueHealing, Position == AppModel.Instance.GameController.PlayerPosition);
	}

	public void LightningDamage(int valueLightning)
	{
		// Damage floors at 0, so 30 lightning at 20 HP leaves 0 and the effect receives IsDead
		// true.
		HitPoints = Mathf.Max(0, HitPoints - valueLightning);

		_characterEffectsController.SetShockDamage(valueLightning, Position == AppModel.Instance.GameController.PlayerPosition, IsDead);
	}

	private void CheckPosition()
	{
		// Standing at or past either X limit from the level generator kills the fighter by setting
		// HitPoints to 0 directly.
		if (transform.position.x >= AppModel.Instance.ControllersManager.LevelGeneratorController.MaxX ||
		    transform.position.x <= AppModel.Instance.ControllersManager.LevelGeneratorController.MinX)
		{
			HitPoints = 0;
		}
	}

	private void HitByArrow(ArrowController arrowController, BodyPart bodyPart)
	{
		if (arrowController.IsHitMan)
		{
			return;
		}

		var hpDamage = DamageCalculator.CalculateArrowDamage(
			AppModel.Instance.GameController.GameType,
			arrowController.ArrowInfo,
			bodyPart,
			Position == AppModel.Instance.GameController.PlayerPosition
		);

		// A shield absorbs one whole hit and is then removed, but the hit is still counted and
		// stuck, and a frost arrow still freezes.
		if (ShieldOn)
		{
			hpDamage = 0;
			DisableShield();
		}

		switch (AppModel.Instance.GameController.GameType)
		{
			// The first argument is true when the hit fighter is not the player's, and the second
			// marks head shots.
			case LevelType.Multiplayer:
				AppModel.Instance.MultiplayerController.AddHitToStatistic(Position != AppModel.Instance.GameController.PlayerPosition, bodyPart == BodyPart.Head);
				break;
			case LevelType.AiOpponent:
				AppModel.Instance.GameController.BattleAiStatistic.AddHitToStatistic(Position != AppModel.Instance.GameController.PlayerPosition, bodyPart == BodyPart.Head);
				break;
		}

		// Only the non-player fighter loses HP here. For the player's fighter in AI games the
		// damage goes to UpdatePlayerHp below instead.
		if (Position != AppModel.Instance.GameController.PlayerPosition)
		{
			HitPoints = Mathf.Max(0, HitPoints - hpDamage);

			//*Для мультиплеера*
			if (AppModel.Instance.GameController.GameType == LevelType.Multiplayer)
			{
				AppModel.Instance.MultiplayerController.SendOpponentDamage(hpDamage, bodyPart);
			}

			_characterEffectsController.AddArrowHitEffect(arrowController, hpDamage, bodyPart, IsDead);
		}

		_characterEffectsController.StickArrow(arrowController, bodyPart);

		if (arrowController.ArrowInfo.ArrowType == ArrowType.FrostArrow)
		{
			IsFrozen = true;
		}

		// This check runs after damage, so an out-of-bounds position overrides the remaining HP
		// before the HP update below.
		CheckPosition();

		//***Для одиночной игры***
		if (AppModel.Instance.GameController.GameType == LevelType.AiOpponent &&
		    Position == AppModel.Instance.GameController.PlayerPosition)
		{
			// The player's fighter in AI games reports its damage and body part here, and every
			// other case refreshes the opponent HP.
			AppModel.Instance.GameController.UpdatePlayerHp(hpDamage, bodyPart);
		}
		else
		{
			AppModel.Instance.GameController.UpdateOpponentHp();
		}

		// Reactions play only for the non-player fighter still above 0 HP, so Falldown here always
		// gets IsDead false. Fire arrows knock the fighter down, and other arrows play the
		// body-part hit.
		if (Position != AppModel.Instance.GameController.PlayerPosition && HitPoints > 0)
		{
			if (_animationController is ArcherController && arrowController.ArrowInfo.ArrowType == ArrowType.FireArrow)
			{
				(_animationController as ArcherController).Falldown(IsDead);
			}
			else
			{
				PlayAnimationHit(bodyPart);
			}
		}

		// The arrow is marked last, after all effects. The IsHitMan checks at the top of this
		// method and of HitProcess return early for an arrow reporting a hit.
		arrowController.HitMan();
	}

	//***МЕТОДЫ ДЛЯ ОБНОВЛЕНИЯ АНИМАЦИИ***
	public void PlayAnimationDeath(BodyPart bodyPart)
	{
		// The death animation plays only in HitTheApple games, while PlayAnimationHit is skipped
		// in exactly those games.
		if (AppModel.Instance.GameController.GameType != LevelType.HitTheApple)
		{
			return;
		}

		_animationController.Death(bodyPart);
	}

	public void PlayAnimationHit(BodyPart bodyPart)
	{
		if (AppModel.Instance.GameController.GameType == LevelType.HitTheApple)
		{
			return;
		}

		_animationController.Hit(bodyPart);
	}

	public void PlayAnimationFireArrow()
	{
		(_animationController as ArcherController).Falldown(IsDead);
	}

	public void ShowDamage(int damage, BodyPart bodyPart, bool isDead)
	{
		// This method and SetParentArrow only log and return until HitProcess has stored an arrow.
		if (_currentArrowController == null)
		{
			Debug.Log("NullArrowController1");
			return;
		}

		_characterEffectsController.AddArrowHitEffect(_currentArrowController, damage, bodyPart, isDead);
	}

	public void SetParentArrow(BodyPart bodyPart)
	{
		if (_currentArrowController == null)
		{
			Debug.Log("NullArrowController2");
			return;
		}

		Debug.Log("1" + _currentArrowController.CurrentParent);
	}

	private void DisableShield()
	{
		ShieldOn = false;
		_characterEffectsController.RemoveFromEffectsDictionary("Shield");
	}

	public void HitProcess(ArrowController arrowController)
	{
		if (arrowController.IsHitMan)
		{
			return;
		}

		_currentArrowController = arrowController;

		// The player's fighter ignores player arrows and the opponent ignores opponent arrows, so
		// only cross-side hits continue.
		if (Position == AppModel.Instance.GameController.PlayerPosition && arrowController.ArrowInfo.IsPlayerArrow)
		{
			return;
		}

		if (Position != AppModel.Instance.GameController.PlayerPosition && !arrowController.ArrowInfo.IsPlayerArrow)
		{
			return;
		}

		//***Проверяем, какую часть тела задела стрела
		if (IntersectsBodyPart(BodyPart.Head, arrowController.ArrowCollider))
		{
			// Head is tested before corpus and corpus before legs, so an arrow overlapping several
			// colliders counts once, as the first match. The sound call passes SimpleArrow
			// whatever the arrow's type.
			HitByArrow(arrowController, BodyPart.Head);
			AppModel.Instance.ControllersManager.SoundController.PlaySound(Sound.HeadShot, ArrowType.SimpleArrow);
		}
		else if (IntersectsBodyPart(BodyPart.Corpus, arrowController.ArrowCollider))
		{
			HitByArrow(arrowController, BodyPart.Corpus);
			AppModel.Instance.ControllersManager.SoundController.PlaySound(Sound.BodyShot, ArrowType.SimpleArrow);
		}
		else if (IntersectsBodyPart(BodyPart.Legs, arrowController.ArrowCollider))
		{
			HitByArrow(arrowController, BodyPart.Legs);
			AppModel.Instance.ControllersManager.SoundController.PlaySound(Sound.LegsShot, ArrowType.SimpleArrow);
		}

	}

	private bool IntersectsBodyPart(BodyPart part, Collider arrowCollider)
	{
		// The test compares world-space axis-aligned bounding boxes, so a tilted arrow can overlap
		// a box its shape does not touch.
		switch (part)
		{
			case BodyPart.Head:
				return arrowCollider.bounds.Intersects(_headCollider.bounds);
			case BodyPart.Corpus:
				return arrowCollider.bounds.Intersects(_corpusCollider.bounds);
			case BodyPart.Legs:
				return arrowCollider.bounds.Intersects(_legsCollider.bounds);
			default:
				return false;
		}
	}
}
