using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Visual feedback on one character: the damage or healing number, blood and the ragdoll push on
/// a hit, arrows stuck in the body, and the power-up effects. Effects are instances of the
/// prefabs below, kept by name; all but the shield go after GameConstants.EffectsLifeTime. The
/// isPlayer flags tell on which side the character stands; the effects look the same on both.
/// </summary>
public class CharacterEffectsController : MonoBehaviour
{
    private const string ShieldEffectName = "Shield";
    private const string AmplifierEffectName = "Amplifier";
    private const string HealingEffectName = "Healing";
    private const string LightningEffectName = "Lightning";

    /// <summary>
    /// Shows the last damage or healing number; it should be a child, since it is hidden by
    /// deactivating its GameObject.
    /// </summary>
    [SerializeField]
    private tk2dTextMesh _damageLabel;

    [SerializeField]
    private ShurikenEffectsController _bloodEffect;

    [SerializeField]
    private RagdollController _ragdoll;

    [SerializeField]
    private Transform _headHolder;

    [SerializeField]
    private Transform _corpusHolder;

    [SerializeField]
    private Transform _legsHolder;

    [SerializeField]
    private GameObject _shieldEffectPrefab;

    [SerializeField]
    private GameObject _amplifierEffectPrefab;

    [SerializeField]
    private GameObject _healingEffectPrefab;

    [SerializeField]
    private GameObject _lightningEffectPrefab;

    private Dictionary<string, GameObject> _effects;

    /// <summary>
    /// Removal time of each effect that does not stay.
    /// </summary>
    private Dictionary<string, float> _effectsEndTime;

    private float _damageLabelEndTime;

    private void Awake()
    {
        _effects = new Dictionary<string, GameObject>();
        _effectsEndTime = new Dictionary<string, float>();
    }

    public void AddArrowHitEffect(ArrowController arrowController, int damage, BodyPart bodyPart, bool isDead)
    {
        // A shield leaves 0 damage: the number shows, the blood does not.
        ShowLabel(damage > 0 ? "-" + damage : "0", Color.red);

        if (damage > 0)
        {
            _bloodEffect.Simulate();
        }

        if (isDead)
        {
            _ragdoll.Smash(bodyPart, arrowController.ArrowInfo.ArrowType, arrowController.transform.position);

            // Only the man with the apple has a death animation (Character plays it in that mode only).
            var character = GetComponent<Character>();
            if (character != null)
            {
                character.PlayAnimationDeath(bodyPart);
            }
        }
    }

    /// <summary>
    /// The arrow stays in the body part it hit and moves with it from now on.
    /// </summary>
    public void StickArrow(ArrowController arrowController, BodyPart bodyPart)
    {
        arrowController.transform.parent = GetBodyPartHolder(bodyPart);
    }

    public void SetAmplifierEffect(bool isPlayer)
    {
        AddEffect(AmplifierEffectName, _amplifierEffectPrefab, false);
    }

    /// <summary>
    /// The shield effect stays until the shield is used up (RemoveFromEffectsDictionary("Shield")).
    /// </summary>
    public void SetShieldEffect(bool isPlayer)
    {
        AddEffect(ShieldEffectName, _shieldEffectPrefab, true);
    }

    public void SetHealingEffect(int value, bool isPlayer)
    {
        AddEffect(HealingEffectName, _healingEffectPrefab, false);
        ShowLabel("+" + value, Color.green);
        AppModel.Instance.GameController.UpdatePlayersHp();
    }

    public void SetShockDamage(int damage, bool isPlayer, bool isDead)
    {
        AddEffect(LightningEffectName, _lightningEffectPrefab, false);
        ShowLabel("-" + damage, Color.red);

        if (isDead)
        {
            _ragdoll.LightningHit();
        }
        AppModel.Instance.GameController.UpdatePlayersHp();
    }

    public void RemoveFromEffectsDictionary(string effectName)
    {
        GameObject effect;
        if (_effects.TryGetValue(effectName, out effect))
        {
            Destroy(effect);
            _effects.Remove(effectName);
        }
        _effectsEndTime.Remove(effectName);
    }

    /// <summary>
    /// An effect of the same name is replaced.
    /// </summary>
    private void AddEffect(string effectName, GameObject prefab, bool isPersistent)
    {
        RemoveFromEffectsDictionary(effectName);

        var effect = Instantiate(prefab, transform.position, Quaternion.identity);
        effect.transform.parent = transform;
        _effects.Add(effectName, effect);

        if (!isPersistent)
        {
            _effectsEndTime.Add(effectName, Time.time + GameConstants.EffectsLifeTime);
        }
    }

    private void ShowLabel(string text, Color color)
    {
        _damageLabel.text = text;
        _damageLabel.color = color;
        _damageLabel.gameObject.SetActive(true);
        _damageLabelEndTime = Time.time + GameConstants.EffectsLifeTime;
    }

    private Transform GetBodyPartHolder(BodyPart bodyPart)
    {
        Transform holder = null;
        switch (bodyPart)
        {
            case BodyPart.Head:
                holder = _headHolder;
                break;
            case BodyPart.Corpus:
                holder = _corpusHolder;
                break;
            case BodyPart.Legs:
                holder = _legsHolder;
                break;
        }
        return holder != null ? holder : transform;
    }

    private void Update()
    {
        foreach (var effectName in new List<string>(_effectsEndTime.Keys))
        {
            if (Time.time >= _effectsEndTime[effectName])
            {
                RemoveFromEffectsDictionary(effectName);
            }
        }

        // The label starts hidden and hides again EffectsLifeTime after it was last shown.
        if (_damageLabel.gameObject.activeSelf && Time.time >= _damageLabelEndTime)
        {
            _damageLabel.gameObject.SetActive(false);
        }
    }
}
