/*
 * Keeps reusable pools of enemy objects, one per GameElement colour, plus one pool of
 * floating-text objects, so gameplay can reuse objects instead of creating and destroying them.
 * Awake publishes the singleton, and Start must run before anything is spawned, because Start
 * creates every dictionary and fills it with deactivated copies. A spawn call takes the first
 * entry whose isActive flag is false, or grows the pool by one object. A despawn call finds the
 * entry by the object's instance ID, clears the flag, hides the object and parks it at a distant
 * position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GamePooler : MonoBehaviour
{
	/// <summary>
	/// Every pooled object is parented here, and enemyParent is also passed to
	/// createGameObjectPrefab for each template and for each object added when a pool grows.
	/// </summary>
	[Header("Parent")]
	public Transform enemyParent;

	/// <summary>
	/// Assigned in Awake and never cleared, so if several GamePoolers exist, the one whose Awake
	/// ran last is the one returned.
	/// </summary>
	private static GamePooler instance = null;

	// MONSTER
	private Dictionary<int, EnemyPoolerObject> monsterPoolRed;
	private Dictionary<int, EnemyPoolerObject> monsterPoolGreen;
	private Dictionary<int, EnemyPoolerObject> monsterPoolBlue;

	/// <summary>
	/// Each pool maps a GameObject instance ID to its entry. Spawn and despawn both find entries by
	/// that key, and the entry's isActive flag, not the GameObject's own active state, decides
	/// whether spawn may reuse it.
	/// </summary>
	private Dictionary<int, EnemyPoolerObject> monsterPoolBombRed;
	private Dictionary<int, EnemyPoolerObject> monsterPoolBombGreen;
	private Dictionary<int, EnemyPoolerObject> monsterPoolBombBlue;

	private Dictionary<int, EnemyPoolerObject> monsterPoolUndef;
	private Dictionary<int, EnemyPoolerObject> monsterPoolWhite;

	// FLOATY TEXT
	private Dictionary<int, FloatyTextPoolerObject> floatyTextPool;

	/// <summary>
	/// Parking spot for idle objects, (99999, 99999, 0). Every pooled object is moved here when
	/// created and again on despawn.
	/// </summary>
	private Vector3 poolObjInitialPos;

	// ###############################################################
	// ###############################################################
	// ###############################################################

	public static GamePooler Instance
	{
		// Returns null until this component's Awake has run.
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Unity runs Awake for the scene's objects before any Start, so other scripts can read
	/// Instance in their Start. The pools, however, still do not exist until this component's own
	/// Start has run.
	/// </summary>
	private void Awake()
	{
		instance = this;
	}

	void Start()
	{
		poolObjInitialPos = new Vector3(99999, 99999);

		monsterPoolRed = new Dictionary<int, EnemyPoolerObject>();
		monsterPoolGreen = new Dictionary<int, EnemyPoolerObject>();
		monsterPoolBlue = new Dictionary<int, EnemyPoolerObject>();

		monsterPoolBombRed = new Dictionary<int, EnemyPoolerObject>();
		monsterPoolBombGreen = new Dictionary<int, EnemyPoolerObject>();
		monsterPoolBombBlue = new Dictionary<int, EnemyPoolerObject>();

		monsterPoolUndef = new Dictionary<int, EnemyPoolerObject>();
		monsterPoolWhite = new Dictionary<int, EnemyPoolerObject>();

		floatyTextPool = new Dictionary<int, FloatyTextPoolerObject>();

		// Load Asset
		// ASSET
		GameObject loadedAssetEnemyRed = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityRed", enemyParent);
		// These loaded objects serve only as templates: they are cloned by Instantiate below and
		// destroyed at the end of Start.
		GameObject loadedAssetEnemyGreen = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityGreen", enemyParent);
		GameObject loadedAssetEnemyBlue = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityBlue", enemyParent);

		GameObject loadedAssetEnemyBombRed = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityBombRed", enemyParent);
		GameObject loadedAssetEnemyBombGreen = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityBombGreen", enemyParent);
		GameObject loadedAssetEnemyBombBlue = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityBombBlue", enemyParent);

		GameObject loadedAssetEnemyUndef = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityUndef", enemyParent);
		GameObject loadedAssetEnemyWhite = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityWhite", enemyParent);

		// FLOATY TEXT
		GameObject loadedAssetFloatyText = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/FloatyText", enemyParent);

		//POOL
		GameObject newMonsterObject = null;
		// Both locals are reused by every loop below and hold only the object currently being
		// registered.
		EnemyEntity newMonsterObjComp = null;

		// RED MONSTER POOL
		for (int i = 0; i < 20; i++)
		{
			// ------
			newMonsterObject = Instantiate(loadedAssetEnemyRed);
			// The clone is reparented explicitly because Instantiate with only the template does
			// not give it enemyParent as its parent.
			newMonsterObject.transform.SetParent(enemyParent);
			newMonsterObject.transform.position = poolObjInitialPos;
			// GetComponentInChildren also searches the clone itself. If no EnemyEntity is found,
			// the entry stores null and a later spawn of that entry would fail when it calls
			// OnSpawned.
			newMonsterObjComp = newMonsterObject.GetComponentInChildren<EnemyEntity>();

			// Instance IDs differ for every live object, so Add never meets a duplicate key here.
			monsterPoolRed.Add(newMonsterObject.GetInstanceID(), new EnemyPoolerObject(newMonsterObject, newMonsterObjComp));

			newMonsterObject.SetActive(false);

			// ------
			newMonsterObject = Instantiate(loadedAssetEnemyGreen);
			newMonsterObject.transform.SetParent(enemyParent);
			newMonsterObject.transform.position = poolObjInitialPos;
			newMonsterObjComp = newMonsterObject.GetComponentInChildren<EnemyEntity>();

			monsterPoolGreen.Add(newMonsterObject.GetInstanceID(), new EnemyPoolerObject(newMonsterObject, newMonsterObjComp));

			newMonsterObject.SetActive(false);

			// ------
			newMonsterObject = Instantiate(loadedAssetEnemyBlue);
			newMonsterObject.transform.SetParent(enemyParent);
			newMonsterObject.transform.position = poolObjInitialPos;
			newMonsterObjComp = newMonsterObject.GetComponentInChildren<EnemyEntity>();

			monsterPoolBlue.Add(newMonsterObject.GetInstanceID(), new EnemyPoolerObject(newMonsterObject, newMonsterObjComp));

			newMonsterObject.SetActive(false);
		}

		// BOMB OBJECT POOL
		for (int i = 0; i < 10; i++)
		{
			// ------
			newMonsterObject = Instantiate(loadedAssetEnemyBombRed);
			newMonsterObject.transform.SetParent(enemyParent);
			newMonsterObject.transform.position = poolObjInitialPos;
			newMonsterObjComp = newMonsterObject.GetComponentInChildren<EnemyEntity>();

			monsterPoolBombRed.Add(newMonsterObject.GetInstanceID(), new EnemyPoolerObject(newMonsterObject, newMonsterObjComp));

			newMonsterObject.SetActive(false);

			// ------
			newMonsterObject = Instantiate(loadedAssetEnemyBombGreen);
			newMonsterObject.transform.SetParent(enemyParent);
			newMonsterObject.transform.position = poolObjInitialPos;
			newMonsterObjComp = newMonsterObject.GetComponentInChildren<EnemyEntity>();

			monsterPoolBombGreen.Add(newMonsterObject.GetInstanceID(), new EnemyPoolerObject(newMonsterObject, newMonsterObjComp));

			newMonsterObject.SetActive(false);

			// ------
			newMonsterObject = Instantiate(loadedAssetEnemyBombBlue);
			newMonsterObject.transform.SetParent(enemyParent);
			newMonsterObject.transform.position = poolObjInitialPos;
			newMonsterObjComp = newMonsterObject.GetComponentInChildren<EnemyEntity>();

			monsterPoolBombBlue.Add(newMonsterObject.GetInstanceID(), new EnemyPoolerObject(newMonsterObject, newMonsterObjComp));

			newMonsterObject.SetActive(false);

			// ------
			newMonsterObject = Instantiate(loadedAssetEnemyUndef);
			newMonsterObject.transform.SetParent(enemyParent);
			newMonsterObject.transform.position = poolObjInitialPos;
			newMonsterObjComp = newMonsterObject.GetComponentInChildren<EnemyEntity>();

			monsterPoolUndef.Add(newMonsterObject.GetInstanceID(), new EnemyPoolerObject(newMonsterObject, newMonsterObjComp));

			newMonsterObject.SetActive(false);

			// ------
			newMonsterObject = Instantiate(loadedAssetEnemyWhite);
			newMonsterObject.transform.SetParent(enemyParent);
			newMonsterObject.transform.position = poolObjInitialPos;
			newMonsterObjComp = newMonsterObject.GetComponentInChildren<EnemyEntity>();

			monsterPoolWhite.Add(newMonsterObject.GetInstanceID(), new EnemyPoolerObject(newMonsterObject, newMonsterObjComp));

			newMonsterObject.SetActive(false);
		}

		// FLOATY TEXT POOL
		for (int i = 0; i < 10; i++)
		{
			// ------
			newMonsterObject = Instantiate(loadedAssetFloatyText);
			newMonsterObject.transform.SetParent(enemyParent);
			newMonsterObject.transform.position = poolObjInitialPos;
			FloatyText newFloatyTextComp = newMonsterObject.GetComponentInChildren<FloatyText>();

			floatyTextPool.Add(newMonsterObject.GetInstanceID(), new FloatyTextPoolerObject(newMonsterObject, newFloatyTextComp));

			newMonsterObject.SetActive(false);
		} // for (int i = 0; i < 10; i++)

		// unload asset
		UnityEngine.Object.Destroy(loadedAssetEnemyRed);
		UnityEngine.Object.Destroy(loadedAssetEnemyGreen);
		UnityEngine.Object.Destroy(loadedAssetEnemyBlue);

		UnityEngine.Object.Destroy(loadedAssetEnemyBombRed);
		UnityEngine.Object.Destroy(loadedAssetEnemyBombGreen);
		UnityEngine.Object.Destroy(loadedAssetEnemyBombBlue);

		UnityEngine.Object.Destroy(loadedAssetEnemyUndef);
		UnityEngine.Object.Destroy(loadedAssetEnemyWhite);

		UnityEngine.Object.Destroy(loadedAssetFloatyText);
	} // void Start()

	/// <summary>
	/// Returns an active EnemyEntity of the requested element, reusing an idle entry when one
	/// exists. It returns null when the element has no pool or when Start has not yet created the
	/// pools.
	/// </summary>
	public EnemyEntity spawnEnemyObject(GameElement _elem)
	{
		// This is null for an element with no case in getDictForEnemy, and for every element
		// before Start has run.
		Dictionary<int, EnemyPoolerObject> selectedPool = getDictForEnemy(_elem);

		if(selectedPool != null)
		{
			// This is a linear scan in dictionary order, so the first idle entry found is reused.
			// The pool is not changed inside the loop, so the enumeration stays valid.
			foreach(KeyValuePair<int, EnemyPoolerObject> curObj in selectedPool)
			{
				if(curObj.Value.isActive == false)
				{
					// found Inactive obj
					curObj.Value.isActive = true;
					// OnSpawned runs while the object is still inactive and only afterwards is
					// SetActive(true) called, so the entity is reset before it becomes visible.
					curObj.Value.enemComp.OnSpawned();
					curObj.Value.pObj.SetActive(true);

					return curObj.Value.enemComp;
				}
			}

			// pool is full. can't find inactive pool
			// push new on pool

			GameObject loadedAsset = null;
			// This branch is reached only when every entry is marked active. For example, a 21st
			// red spawn while all 20 red objects are in use lands here.
			switch (_elem) 
			{
				case GameElement.RED:   loadedAsset = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityRed", enemyParent); break;
				case GameElement.GREEN: loadedAsset = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityGreen", enemyParent); break;
				case GameElement.BLUE:  loadedAsset = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityBlue", enemyParent); break;

				case GameElement.BOMB_RED:   loadedAsset = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityBombRed", enemyParent); break;
				case GameElement.BOMB_GREEN: loadedAsset = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityBombGreen", enemyParent); break;
				case GameElement.BOMB_BLUE:  loadedAsset = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityBombBlue", enemyParent); break;

				case GameElement.UNDEF:   loadedAsset = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityUndef", enemyParent); break;
				case GameElement.WHITE: loadedAsset = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EnemyEntityWhite", enemyParent); break;
			}

			// This covers both a missing case and a null result from createGameObjectPrefab.
			if(loadedAsset != null)
			{
				// The object returned by createGameObjectPrefab is itself added to the pool rather
				// than cloned. It is placed at the parking position and kept after this call.
				loadedAsset.transform.position = poolObjInitialPos;
				EnemyEntity newEneComp = loadedAsset.GetComponentInChildren<EnemyEntity>();
				EnemyPoolerObject newPooledObject = new EnemyPoolerObject(loadedAsset, newEneComp);

				// Added after the scan has ended. Pools only grow this way and are never trimmed,
				// so the 21st red spawn leaves 21 red entries for later reuse.
				selectedPool.Add(loadedAsset.GetInstanceID(), newPooledObject);

				newPooledObject.isActive = true;
				newEneComp.OnSpawned();

				return newEneComp;
			}

			// Since this switch has the same cases as getDictForEnemy, this null return here comes
			// only from createGameObjectPrefab returning null.
			return null;
		}
		else
		{
			// ERROR
			return null;
		}
	} // public EnemyEntity spawnEnemyObject(GameElement _elem)

	/// <summary>
	/// Returns an enemy to its pool. The element passed in must be the one it was spawned with,
	/// otherwise the lookup searches the wrong pool and the call does nothing.
	/// </summary>
	public void despawnEnemyObject(GameElement _elem, EnemyEntity _enem)
	{
		GameObject despawningObj = _enem.gameObject;
		Dictionary<int, EnemyPoolerObject> selectedPool = getDictForEnemy(_elem);

		if(selectedPool != null)
		{
			// This uses the ID of the GameObject that holds the EnemyEntity. It matches a pool key
			// only when that component sits on the pooled root object itself rather than on a
			// child of it.
			int objId = despawningObj.GetInstanceID();

			// check if its within one of the pool
			if(selectedPool.ContainsKey(objId) == true)
			{
				// yes, is within pool
				selectedPool[objId].isActive = false;
				// After this the entry's isActive flag is false, so the next spawn of this element
				// can return the same object again.
				despawningObj.SetActive(false);
				despawningObj.transform.position = poolObjInitialPos;
			} 
			else
			{
				// not included
			}
		}
	} // public void despawnEnemyObject(GameElement _elem, EnemyEntity _enem)

	/// <summary>
	/// Maps each of the eight pooled elements to its dictionary. Any other value falls through the
	/// switch and returns null, which every caller treats as "no pool".
	/// </summary>
	private Dictionary<int, EnemyPoolerObject> getDictForEnemy (GameElement _elem)
	{
		Dictionary<int, EnemyPoolerObject> selectedPool = null;

		switch (_elem) 
		{
			case GameElement.RED:   selectedPool = monsterPoolRed; break;
			case GameElement.GREEN: selectedPool = monsterPoolGreen; break;
			case GameElement.BLUE:  selectedPool = monsterPoolBlue; break;

			case GameElement.BOMB_RED:   selectedPool = monsterPoolBombRed; break;
			case GameElement.BOMB_GREEN: selectedPool = monsterPoolBombGreen; break;
			case GameElement.BOMB_BLUE:  selectedPool = monsterPoolBombBlue; break;

			case GameElement.UNDEF:   selectedPool = monsterPoolUndef; break;
			case GameElement.WHITE: selectedPool = monsterPoolWhite; break;
		}

		return selectedPool;
	}

	// floaty text
	public FloatyText spawnFloatyText()
	{
		// This is null until Start has run, and then spawning returns null.
		if(floatyTextPool != null)
		{
			// Uses the same first-idle scan and OnSpawned-then-activate order as spawnEnemyObject.
			foreach(KeyValuePair<int, FloatyTextPoolerObject> curObj in floatyTextPool)
			{
				if(curObj.Value.isActive == false)
				{
					// found Inactive obj
					curObj.Value.isActive = true;
					curObj.Value.floatyText.OnSpawned();
					curObj.Value.pObj.SetActive(true);

					return curObj.Value.floatyText;
				}
			}

			// pool is full. can't find inactive pool
			// push new on pool
			GameObject loadedAsset = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/FloatyText", enemyParent);

			// When every floating-text entry is in use, one more is created and kept, so this pool
			// also only grows.
			if(loadedAsset != null)
			{
				loadedAsset.transform.position = poolObjInitialPos;
				FloatyText newFloatyComp = loadedAsset.GetComponentInChildren<FloatyText>();
				FloatyTextPoolerObject newPooledObject = new FloatyTextPoolerObject(loadedAsset, newFloatyComp);

				floatyTextPool.Add(loadedAsset.GetInstanceID(), newPooledObject);

				newPooledObject.isActive = true;
				newFloatyComp.OnSpawned();

				return newFloatyComp;
			}

			return null;
		} 
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Has the same lookup rules as despawnEnemyObject: text objects that are not in the pool, or
	/// whose component is on a child object, are ignored. Passing a null _text throws.
	/// </summary>
	public void despawnFloatyText(FloatyText _text)
	{
		GameObject despawningObj = _text.gameObject;

		if(floatyTextPool != null)
		{
			int objId = despawningObj.GetInstanceID();

			// check if its within one of the pool
			if(floatyTextPool.ContainsKey(objId) == true)
			{
				// yes, is within pool
				floatyTextPool[objId].isActive = false;
				despawningObj.SetActive(false);
				despawningObj.transform.position = poolObjInitialPos;
			} 
			else
			{
				// not included
			}
		}
	}
}
