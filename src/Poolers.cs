/*
 * Plain records that pair a pooled object with an isActive flag, which each constructor starts
 * false. The enemy and floaty-text records also keep their component, and since PoolerObject is a
 * struct, copies of it do not share the flag.
 */
using UnityEngine;

public struct PoolerObject
{
	public bool isActive;
	public Object pObj;

	public PoolerObject(Object _obj)
	{
		pObj = _obj;
		isActive = false;
	}
}

public class EnemyPoolerObject
{
	public bool isActive;
	public GameObject pObj;
	public EnemyEntity enemComp;

	public EnemyPoolerObject(GameObject _obj, EnemyEntity _enem)
	{
		pObj = _obj;
		isActive = false;
		enemComp = _enem;
	}
}

public class FloatyTextPoolerObject
{
	public bool isActive;
	public GameObject pObj;
	public FloatyText floatyText;

	public FloatyTextPoolerObject(GameObject _obj, FloatyText _txt)
	{
		pObj = _obj;
		isActive = false;
		floatyText = _txt;
	}
}
