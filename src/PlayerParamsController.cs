/*
 * Each time it is enabled, rebuilds a stats panel for the local player: gold, level, experience,
 * hit points, bow damage range, critical chance and armour. Each label is committed after its text
 * is set so tk2d rebuilds the mesh.
 */
using UnityEngine;

public class PlayerParamsController : MonoBehaviour
{
	[SerializeField] private tk2dTextMesh _hp;
	[SerializeField] private tk2dTextMesh _exp;
	[SerializeField] private tk2dTextMesh _lvl;
	[SerializeField] private tk2dTextMesh _damage;
	[SerializeField] private tk2dTextMesh _criticalChance;
	[SerializeField] private tk2dTextMesh _gold;
	[SerializeField] private tk2dTextMesh _defence;

	private void OnEnable()
	{
		_gold.text	  = "Gold " + AppModel.Instance.PlayerInfo.Gold.ToString();
		_gold.Commit();

		_lvl.text	  = "Level " + AppModel.Instance.PlayerInfo.Lvl;
		_lvl.Commit();

		// Shown as current experience over the amount needed for the next level, for example
		// "Expirience 40 / 100".
		_exp.text	  = "Expirience " + AppModel.Instance.PlayerInfo.Experience.ToString() + " / " + AppModel.Instance.PlayerInfo.ExpToNextLvl;
		_exp.Commit();

	    _hp.text = "HitPoint " + AppModel.Instance.PlayerInfo.HitPoints;
		_hp.Commit();
		
		_damage.text  = "Damage " + AppModel.Instance.PlayerInfo.Bow.MinDamage + " - " + AppModel.Instance.PlayerInfo.Bow.MaxDamage;
		_damage.Commit();

	    _criticalChance.text = "Critical chance " + AppModel.Instance.PlayerInfo.Bow.CriticalDamageChance;
		_criticalChance.Commit();
		
	    // Defence lists head, body and legs values in that order, for example "Defence 3/5/2".
	    _defence.text = "Defence " + AppModel.Instance.PlayerInfo.Armour.HeadDefence + "/" + AppModel.Instance.PlayerInfo.Armour.BodyDefence + "/" + AppModel.Instance.PlayerInfo.Armour.LegsDefence;
		_defence.Commit();
	}

	/// <summary>
	/// The displayed values do not change here. They refresh only the next time the panel is
	/// enabled.
	/// </summary>
	private void OnClickCheat()
	{
		AppModel.Instance.PlayerInfo.CheatLvl();
	}
}
