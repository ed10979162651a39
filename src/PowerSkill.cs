/*
 * Holds enemy-affecting skills behind a singleton. Wall spawns a wall prefab in the given lanes,
 * and Slow lowers StageManager's enemyTimeScale and sets a countdown that Update drains, restoring
 * full speed at zero.
 */
using UnityEngine;

public class PowerSkill : MonoBehaviour
{
	public enum SkillType { WALL, CHAIN, SLOW }
		
	private static PowerSkill instance = null;
	
	/// <summary>
	/// Creates a host object on first access when none exists; Awake also assigns instance, so the
	/// component that woke most recently is the one returned.
	/// </summary>
	public static PowerSkill Instance
	{
		get
		{
			if (instance == null)
			{
				var go = new GameObject();
				instance = go.AddComponent<PowerSkill>();
				go.name = "singleton_powerskill";
			}
			return instance;
		}
	}
	
	private float slowTimer;
	
	private StageManager stageManager;	
	
	private void Awake()
	{
		instance = this;
	}
	
	private void Start()
	{
		stageManager = StageManager.Instance;
	}
	
	public void reset()
	{
		slowTimer = 0f;
	}

	#region SKILLS
	
	/// <summary>
	/// Lane indices at or past the end of the emitter array are skipped; pos defaults to NaN, which
	/// places the wall at y 4.7.
	/// </summary>
	public static void Wall(float modifier, int[] lane, float pos = float.NaN)
	{
		var sm = StageManager.Instance;
		for (int i = 0; i < lane.Length; i++)
		{
			if (lane[i] >= sm.enemyEmitter.Length) continue;

			var pEmitterTransform = sm.enemyEmitter[lane[i]];
			float yPos = float.IsNaN(pos) ? 4.7f : pos;
			
			var go = MojoHelper.Instance.createGameObjectPrefab("Prefabs/ParticleEffects/Skills/Wall", sm.stageParent);
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			go.transform.position = new Vector3(pEmitterTransform.position.x, yPos, 0f);
			
			var wall = go.GetComponent<Wall>();
			if (wall != null) wall.init(modifier);
		}
	}
	
	/// <summary>
	/// A new call overwrites the remaining time instead of adding to it.
	/// </summary>
	public static void Slow(float duration, float modifier = 0.5f)
	{
		PowerSkill.Instance.slowTimer = duration;
		StageManager.Instance.enemyTimeScale = modifier;
	}
	
	public bool isSlowActivated()
	{
		return (slowTimer > 0f) ? true : false;
	}
	
	private void Update()
	{
		if (slowTimer > 0)
		{
			// The countdown pauses while enemies' forward movement is frozen.
			if (!stageManager.enemyForwardMovementFreeze)
			{
				slowTimer -= Time.deltaTime;
				if (slowTimer <= 0f)
				{
					slowTimer = 0f;
					stageManager.enemyTimeScale = 1f;
				}
			}
		}
	}
	
	#endregion
}
